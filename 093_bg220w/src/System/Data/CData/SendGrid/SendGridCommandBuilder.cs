namespace System.Data.CData.SendGrid {
  using System;
  using System.Data;
  using System.Data.Common;

  /// <summary>
  /// A builder used to derive queries from a SendGrid command.
  /// </summary>
  public class SendGridCommandBuilder : DbCommandBuilder {
    /// <remarks>
    /// Initializes a SendGridCommandBuilder.
    /// </remarks>
    public SendGridCommandBuilder() : base() {
      // The quote characters come from the shared configuration and fall back to square brackets.
      // UnquoteIdentifier only recognises a leading '[', so changing these affects that method as
      // well.
      base.QuotePrefix = global::EvdeFen.Sql.DbConfig.Default.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierOpenQuote, "[");
      base.QuoteSuffix = global::EvdeFen.Sql.DbConfig.Default.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierCloseQuote, "]");
    }

    /// <summary>
    /// Initializes a SendGridCommandBuilder with the specified SendGridDataAdapter.
    /// </summary>
    /// <param name="dataAdapter">The SendGridDataAdapter to handling statement generation for.</param>
    public SendGridCommandBuilder(SendGridDataAdapter dataAdapter) : this() {
      // Assigning DataAdapter goes through the base setter, which in turn calls
      // SetRowUpdatingHandler.
      DataAdapter = dataAdapter;
    }

    /// <summary>
    /// Returns the schema information for the specified command to populate the Parameters collection of the specified SendGridCommand object.
    /// </summary>
    /// <param name="command">The SendGridCommand referencing the stored procedure for which to derive parameter information.</param>
    public static void DeriveParameters(SendGridCommand command) {
      if (command == null) {
        // A null command is rejected before any work, and the exception is routed through the
        // shared trace and translate helper.
        throw global::EvdeFen.Sql.SEHelper.TraceAndTranslate(new ArgumentNullException("command"));
      }
      try {
        // Parameter information is filled in place on the given command's Parameters collection.
        command.FillDeriveParameters();
      } catch (OutOfMemoryException e) { // user action; reset connection state
        // After these failures, an open connection is closed so that its state is reset. The null
        // checks mean a command without a connection is skipped.
        if (!(command==null || command.Connection==null) && command.Connection.State == System.Data.ConnectionState.Open) {
          command.Connection.Close();
        }
      } catch (StackOverflowException e) { // user action; reset connection state
        if (!(command==null || command.Connection==null) && command.Connection.State == System.Data.ConnectionState.Open) {
          command.Connection.Close();
        }
      }
	  }

    /// <summary>
    /// Enables the builder to be notified of events that occur during the row-updating event.
    /// </summary>
    /// <param name="parameter">The parameter to which the additional modifications are applied.</param>
    /// <param name="dataRow">The DataRow under consideration.</param>
    /// <param name="statementType">The structure of the command to be considered for the row.</param>
    /// <param name="whereClause">Indicates whether the parameter is to be used for the WHERE clause.</param>
    protected override void ApplyParameterInfo(DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
      // No provider-specific parameter adjustments are applied; the base-generated parameters are
      // used as they are.
      return;
    }
    /// <summary>
    /// Wraps the specified identifier in start/end identifier characters or other designated quote wrappers.
    /// </summary>
    /// <param name="unquoted">The string to be wrapped.</param>
    /// <returns>The specified identifier wrapped in start/end identifier characters or other designated quote wrappers.</returns>
    public override string QuoteIdentifier(string unquoted) {
      // Backslashes are escaped first, so the backslashes added in front of the brackets are not
      // doubled again. For example, a]b becomes [a\]b] with the default quotes.
      unquoted = unquoted.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
      string quoted = QuotePrefix + unquoted + QuoteSuffix;
      return quoted;
    }

    /// <summary>
    /// Given a quoted identifier, returns the correct unquoted form of that identifier.
    /// </summary>
    /// <param name="quoted">The quoted version of the identifier.</param>
    /// <returns>The unquoted identifier, with embedded quote characters properly unescaped.</returns>
    public override string UnquoteIdentifier(string quoted) {
      // A null or empty identifier is returned unchanged rather than indexed.
      if (String.IsNullOrEmpty(quoted)) {
        return quoted;
      } else if (quoted[0] == '[') {
        // This strips exactly one leading and one trailing character. It assumes the closing
        // character is present and does not check it, and only a leading '[' triggers unquoting,
        // whatever QuotePrefix is configured to.
        quoted = quoted.Substring(1, quoted.Length - 2);
        // This reverses the escaping in QuoteIdentifier. The bracket escapes are undone before the
        // doubled backslash is collapsed, so \\[ does not become \[ and then [.
        quoted = quoted.Replace("\\[", "[").Replace("\\]", "]").Replace("\\\\", "\\");
      }
      return quoted;
    }

    /// <summary>
    /// The SendGridDataAdapter for which to automatically generate commands.
    /// </summary>
    public new SendGridDataAdapter DataAdapter {
      get {
        // The base DataAdapter is cast back, so a value set through the base type must also be a
        // SendGridDataAdapter.
        return (SendGridDataAdapter)base.DataAdapter;
      }
      set {
        base.DataAdapter = value;
      }
    }

    /// <summary>
    /// Gets the command reset w/ DeleteCommand.
    /// </summary>
    public new SendGridCommand GetDeleteCommand() {
      return (SendGridCommand) base.GetDeleteCommand();
    }

    
    /// <summary>
    /// Gets the command reset w/ DeleteCommand.
    /// </summary>
    public new SendGridCommand GetDeleteCommand(bool useColumnsForParameterNames) {
      return (SendGridCommand) base.GetDeleteCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// Gets the command reset w/ InsertCommand.
    /// </summary>
    public new SendGridCommand GetInsertCommand() {
      return (SendGridCommand) base.GetInsertCommand();
    }

    
    /// <summary>
    /// Gets the command reset w/ InsertCommand.
    /// </summary>
    public new SendGridCommand GetInsertCommand(bool useColumnsForParameterNames) {
      return (SendGridCommand) base.GetInsertCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// Generate the name to be used by a Parameter object.
    /// </summary>
    /// <param name="ordinal">The number with which to suffix the given name.</param>
    /// <returns>The name of the parameter created add with the given ordinal suffixed.</returns>
    protected override string GetParameterName(int ordinal) {
      // Parameters are named by position, as @p1, @p2 and so on. GetParameterPlaceholder reuses
      // this, so the SQL text and the parameter names stay identical.
      return "@p" + ordinal;
    }

    /// <summary>
    /// Returns the name of the specified parameter in the format of @name.
    /// </summary>
    /// <param name="name">The parameter name to obtain a name for.</param>
    /// <returns>The name in the specified format.</returns>
    protected override string GetParameterName(string name) {
      // This form is used when useColumnsForParameterNames is true. For example, a column Email
      // gives @Email.
      return "@" + name;
    }

    /// <summary>
    /// Returns the placeholder for the parameter in the associated SQL statement.
    /// </summary>
    /// <param name="ordinal">The number to be included as part of the parameter's name.</param>
    /// <returns>The name of the parameter with the given ordinal added as a suffix.</returns>
    protected override string GetParameterPlaceholder(int ordinal) {
      return GetParameterName(ordinal);
    }

    /// <summary>
    /// Gets the schema table from the results of the specified SELECT command.
    /// </summary>
    /// <param name="srcCommand">The SELECT command from which to retrieve a schema.</param>
    /// <returns>Returns the schema table from the results of the specified SELECT command.</returns>
    protected override DataTable GetSchemaTable(DbCommand srcCommand) {
      // SchemaOnly with KeyInfo asks for column and key metadata without fetching rows. The base
      // builder needs the key columns to build the WHERE clauses for UPDATE and DELETE.
      IDataReader rdr = srcCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
      try {
        return rdr.GetSchemaTable();
      } finally {
      	// The reader is closed even if GetSchemaTable throws, so the connection is not left with
      	// an open reader.
      	rdr.Close();
      }
    }

    /// <summary>
    /// Gets the command reset w/ UpdateCommand.
    /// </summary>
    public new SendGridCommand GetUpdateCommand() {
      return (SendGridCommand) base.GetUpdateCommand();
    }

    
    /// <summary>
    /// Gets the command reset w/ UpdateCommand.
    /// </summary>
    public new SendGridCommand GetUpdateCommand(bool useColumnsForParameterNames) {
      return (SendGridCommand) base.GetUpdateCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// Registers the SendGridCommandBuilder with the result of command generation.
    /// </summary>
    protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
      // The base class calls this once when the adapter is attached and once when it is detached.
      // If the adapter is the current one, the handler is removed; otherwise it is added. That
      // keeps exactly one subscription per attached adapter.
      if (adapter == base.DataAdapter) {
        ((SendGridDataAdapter)adapter).RowUpdating -= new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
      } else {
        ((SendGridDataAdapter)adapter).RowUpdating += new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
      }
    }

    /// <summary>
    /// Delegate to allow base.RowUpdatingHandler.
    /// </summary>
    void OnRowUpdatingHandler(object sender, RowUpdatingEventArgs e) {
      // The base RowUpdatingHandler is protected, so this private method is the delegate that the
      // adapter event can hold.
      this.RowUpdatingHandler(e);
    }

    /// <summary>
    /// Gets the ConflictOption for the records to be written.
    /// </summary>
    public override System.Data.ConflictOption ConflictOption {
      get {
        // The getter always returns OverwriteChanges, so generated UPDATE and DELETE commands
        // match rows on key columns only and do not compare the original values.
        return System.Data.ConflictOption.OverwriteChanges;
      }
    }
  }
}
