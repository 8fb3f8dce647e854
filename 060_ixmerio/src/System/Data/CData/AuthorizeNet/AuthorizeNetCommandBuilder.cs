using ProviderEngine;

using System;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.AuthorizeNet {
  /// <summary>
  /// The AuthorizeNet CommandBuilder.
  /// </summary>
  public class AuthorizeNetCommandBuilder : DbCommandBuilder {
    /// <summary>
    /// Initializes a new instance of the <see cref="AuthorizeNetCommandBuilder"/> class.
    /// </summary>
    public AuthorizeNetCommandBuilder() {
      // The opening quote comes from provider configuration, with "[" used when none is set.
      // QuoteIdentifier and UnquoteIdentifier rely on this prefix.
      QuotePrefix = ProviderConfig.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierOpenQuote, "[");
      QuoteSuffix = ProviderConfig.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierCloseQuote, "]");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthorizeNetCommandBuilder"/> class.
    /// </summary>
    /// <param name="dataAdapter">The AuthorizeNetDataAdapter to use.</param>
    public AuthorizeNetCommandBuilder(AuthorizeNetDataAdapter dataAdapter) : this() {
      // Assigning through the property lets the base builder register the row-updating handler on
      // the adapter.
      DataAdapter = dataAdapter;
    }

    /// <summary>
    /// Derive parameters for the AuthorizeNetCommand.
    /// </summary>
    /// <param name="command">The AuthorizeNetCommand to use.</param>
    ///<exception cref='System.ArgumentNullException'>If command is null</exception>
    public static void DeriveParameters(AuthorizeNetCommand command) {
      // The argument is checked before the try block, so a null command surfaces as a wrapped
      // ArgumentNullException and is never swallowed.
      if ((command == null)) {
        throw ExceptionHelper.Wrap(new ArgumentNullException("command"));
      }
      try {
        // The command fills its own parameter collection. Only out-of-memory and stack-overflow
        // failures are caught below; every other exception propagates to the caller.
        command.FillDeriveParameters();
      } catch (OutOfMemoryException) {
        // After an out-of-memory failure, an open connection is closed and the exception is not
        // rethrown, so the caller gets no error. The non-short-circuit & evaluates every operand.
        if (((command != null) 
              & (command.Connection != null) 
              & (command.Connection.State == ConnectionState.Open))) {
          command.Connection.Close();
        }
      } catch (StackOverflowException) {
        // This has the same handling as the out-of-memory case: an open connection is closed and
        // the exception is dropped.
        if (((command != null) 
              & (command.Connection != null) 
              & (command.Connection.State == ConnectionState.Open))) {
          command.Connection.Close();
        }
      }
    }
    
    /// <summary>
    /// Applies the parameter info.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <param name="dataRow">The data row.</param>
    /// <param name="statementType">Type of the statement.</param>
    /// <param name="whereClause">if set to <c>true</c> [where clause].</param>
    protected override void ApplyParameterInfo(global::System.Data.Common.DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
    }

    /// <summary>
    /// Gets the name of the quoted.
    /// </summary>
    /// <param name="unquoted">The unquoted String.</param>
    /// <returns>The quoted identifier.</returns>
    public override global::System.String QuoteIdentifier(global::System.String unquoted) {
      // Backslashes are escaped first so that the backslashes added for "[" and "]" are not
      // doubled again. For example, a]b\c becomes a\]b\\c, and with the default quotes the result
      // is [a\]b\\c].
      unquoted = unquoted.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");

      // The configured prefix and suffix wrap the result, but the escaping above always targets
      // "[" and "]" whatever quotes are configured.
      global::System.String quoted = (QuotePrefix + unquoted) + QuoteSuffix;
      return quoted;
    }

    /// <summary>
    /// Removes the quoting from an identifier.
    /// </summary>
    /// <param name="quoted">The quoted input.</param>
    /// <returns>The original identifier.</returns>
    public override global::System.String UnquoteIdentifier(global::System.String quoted) {
      // Null or empty input is returned unchanged.
      if (!(string.IsNullOrEmpty(quoted))) {
        // Only input starting with "[" is unquoted, and it is assumed to end with the closing
        // quote; the last character is dropped without being checked. Input with any other first
        // character is returned as given.
        if ((quoted[0] == '[')) {
          quoted = quoted.Substring(1, (quoted.Length - 2));
          // The escapes are undone in the reverse order of QuoteIdentifier so that an escaped
          // backslash does not combine with a following bracket. For example, a\]b\\c becomes
          // a]b\c.
          quoted = quoted.Replace("\\[", "[").Replace("\\]", "]").Replace("\\\\", "\\");
        }
      }
      return quoted;
    }

    /// <summary>
    /// Gets or sets the AuthorizeNetDataAdapter.
    /// </summary>
    /// <value>The AuthorizeNetDataAdapter to use.</value>
    public AuthorizeNetDataAdapter DataAdapter {
      get {
        // The base value is cast. Only an AuthorizeNetDataAdapter or null is expected here,
        // because the setter accepts nothing else.
        AuthorizeNetDataAdapter value = ((AuthorizeNetDataAdapter)(base.DataAdapter));
        return value;
      }
      set {
        base.DataAdapter = value;
      }
    }
    
    /// <summary>
    /// Auto generate the DeleteCommand.
    /// </summary>
    /// <returns>The AuthorizeNetCommand for Delete.</returns>
    ///<exception cref='System.InvalidOperationException'>If AuthorizeNetDataAdapter is null</exception>
    public AuthorizeNetCommand GetDeleteCommand() {
      AuthorizeNetCommand cmd = ((AuthorizeNetCommand)(base.GetDeleteCommand()));
      return cmd;
    }

    /// <summary>
    /// Auto generate the DeleteCommand.
    /// </summary>
    /// <param name="useColumnsForParameterNames">
    /// Determines parameter names are based on or not.
    /// </param>
    /// <returns>The AuthorizeNetCommand for Delete.</returns>
    ///<exception cref='System.InvalidOperationException'>If AuthorizeNetDataAdapter is null</exception>
    public AuthorizeNetCommand GetDeleteCommand(bool useColumnsForParameterNames) {
      AuthorizeNetCommand cmd = ((AuthorizeNetCommand)(base.GetDeleteCommand(useColumnsForParameterNames)));
      return cmd;
    }

    /// <summary>
    /// Automatic generation of the InsertCommand.
    /// </summary>
    /// <returns>The AuthorizeNetCommand for Insert.</returns>
    ///<exception cref='System.InvalidOperationException'>If AuthorizeNetDataAdapter is null</exception>
    public AuthorizeNetCommand GetInsertCommand() {
      AuthorizeNetCommand cmd = ((AuthorizeNetCommand)(base.GetInsertCommand()));
      return cmd;
    }

    /// <summary>
    /// Automatic generation of the InsertCommand.
    /// </summary>
    /// <param name="useColumnsForParameterNames">
    /// Determines parameter names are based on or not.
    /// </param>
    /// <returns>The AuthorizeNetCommand for Insert.</returns>
    ///<exception cref='System.InvalidOperationException'>If AuthorizeNetDataAdapter is null</exception>
    public AuthorizeNetCommand GetInsertCommand(bool useColumnsForParameterNames) {
      AuthorizeNetCommand cmd = ((AuthorizeNetCommand)(base.GetInsertCommand(useColumnsForParameterNames)));
      return cmd;
    }
    
    /// <summary>
    /// Returns the name of the specified parameter for updating the Format.
    /// </summary>
    /// <param name="ordinal">The ordinal.</param>
    /// <returns>The parameter name.</returns>
    protected override global::System.String GetParameterName(global::System.Int32 ordinal) {
      // Positional names take the form @p0, @p1 and so on, built from the ordinal.
      global::System.String paramName = "@p" + ordinal;
      return paramName;
    }

    /// <summary>
    /// Returns the name of the specified parameter for updating the Format.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>The parameter name.</returns>
    protected override global::System.String GetParameterName(global::System.String name) {
      // Column-based names are the column name prefixed with "@". For example, Amount becomes
      // @Amount.
      global::System.String paramName = "@" + name;
      return paramName;
    }
    
    /// <summary>
    /// Gets the name of the parameter placeholder.
    /// </summary>
    /// <param name="ordinal">The ordinal.</param>
    /// <returns>The parameter name.</returns>
    protected override global::System.String GetParameterPlaceholder(global::System.Int32 ordinal) {
      // Placeholders in generated SQL reuse the positional names, so the text and the parameter
      // collection stay matched.
      String paramName = this.GetParameterName(ordinal);
      return paramName;
    }
    
    /// <summary>
    /// Returns the schema table.
    /// </summary>
    /// <param name="srcCommand">The AuthorizeNetCommand.</param>
    /// <returns>The schema.</returns>
    protected override DataTable GetSchemaTable(DbCommand srcCommand) {
      // KeyInfo together with SchemaOnly asks for column and key metadata without rows; the
      // builder needs key columns to form WHERE clauses.
      IDataReader reader = srcCommand.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly);
      try {
        return reader.GetSchemaTable();
      } finally {
        // The reader is closed even if schema retrieval throws, so the connection is not left
        // busy.
        reader.Close();
      }
    }
    
    /// <summary>
    /// Auto generate the UpdateCommand.
    /// </summary>
    /// <returns>The AuthorizeNetCommand for Update.</returns>
    ///<exception cref='System.InvalidOperationException'>If AuthorizeNetDataAdapter is null</exception>
    public AuthorizeNetCommand GetUpdateCommand() {
      AuthorizeNetCommand cmd = ((AuthorizeNetCommand)(base.GetUpdateCommand()));
      return cmd;
    }

    /// <summary>
    /// Auto generate the UpdateCommand.
    /// </summary>
    /// <param name="useColumnsForParameterNames">
    /// Determines parameter names are based on or not.
    /// </param>
    /// <returns>The AuthorizeNetCommand for Update.</returns>
    ///<exception cref='System.InvalidOperationException'>If AuthorizeNetDataAdapter is null</exception>
    public AuthorizeNetCommand GetUpdateCommand(bool useColumnsForParameterNames) {
      AuthorizeNetCommand cmd = ((AuthorizeNetCommand)(base.GetUpdateCommand(useColumnsForParameterNames)));
      return cmd;
    }
    
    /// <summary>
    /// Called when [row updating].
    /// </summary>
    /// <param name="adapter">The adapter.</param>
    protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
      // The base builder calls this both when attaching and when detaching an adapter. If the
      // adapter is still the current one, the handler is removed; otherwise it is added. Changing
      // this check would leave duplicate or stale handlers.
      if ((adapter == base.DataAdapter)) {
        ((AuthorizeNetDataAdapter)(adapter)).RowUpdating -= new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
      }
      else {
        ((AuthorizeNetDataAdapter)(adapter)).RowUpdating += new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
      }
    }
    
    /// <summary>
    /// Called when [row updating handler].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Data.Common.RowUpdatingEventArgs"/> instance containing the event data.</param>
    private void OnRowUpdatingHandler(object sender, RowUpdatingEventArgs e) {
      // Forwarding to the base handler lets the base builder supply the generated command for each
      // row being updated.
      this.RowUpdatingHandler(e);
    }

    /// <summary>
    /// Whether rows are used for conflict detection.
    /// </summary>
    public override ConflictOption ConflictOption {
      get { 
        // This is fixed at OverwriteChanges, and there is no setter. Generated UPDATE and DELETE
        // statements therefore match on key values only and do not compare original column values.
        ConflictOption value = ConflictOption.OverwriteChanges;
        return value;
      }
    }
  }
}
