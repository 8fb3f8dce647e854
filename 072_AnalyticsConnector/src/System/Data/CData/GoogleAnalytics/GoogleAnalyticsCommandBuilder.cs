/*
 * Generates insert, update and delete commands for the Google Analytics ADO.NET provider by
 * extending DbCommandBuilder. Identifiers are wrapped in configurable quote characters, and
 * parameters are named "@pN". The column schema used to build the commands comes from running the
 * source command in schema-only mode. The Get*Command methods only cast the base builder's results
 * to GoogleAnalyticsCommand.
 */
using System;
using System.Data;
using System.Data.Common;
using System.CodeDom.Compiler;

using AnalyticsConnector;

namespace System.Data.CData.GoogleAnalytics {
  public class GoogleAnalyticsCommandBuilder : DbCommandBuilder {
    

    public GoogleAnalyticsCommandBuilder() {
      // The quote characters come from provider configuration and fall back to "[" and "]" when
      // nothing is configured.
      this.QuotePrefix = GoogleAnalyticsConfig.OptionBuilder.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierOpenQuote, "[");
      this.QuoteSuffix = GoogleAnalyticsConfig.OptionBuilder.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierCloseQuote, "]");
    }

    public GoogleAnalyticsCommandBuilder(GoogleAnalyticsDataAdapter dataAdapter)
      : this() {
      this.DataAdapter = dataAdapter;
    }

    public static void DeriveParameters(GoogleAnalyticsCommand command) {
      // Only OutOfMemoryException and StackOverflowException are caught; for them, an open
      // connection is closed. Any other exception propagates to the caller.
      if (command == null) throw ExceptionFactory.p(new ArgumentNullException("command"));
      try {
        command.FillDeriveParameters();
      }
      catch(OutOfMemoryException) {
        if (command != null && command.Connection != null && (command.Connection.State == ConnectionState.Open))
          command.Connection.Close();
      }
      catch(StackOverflowException) {
        if (command != null && command.Connection != null && (command.Connection.State == ConnectionState.Open))
          command.Connection.Close();
      }
    }

    /// <summary>
    /// Parameters are left exactly as the base builder created them.
    /// </summary>
    protected override void ApplyParameterInfo(DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
    }

    public override string QuoteIdentifier(string unquoted) {
      // Backslashes are escaped first so that the backslashes added before brackets are not
      // doubled again. For example, a]b becomes [a\]b].
      unquoted = unquoted.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
      return QuotePrefix + unquoted + QuoteSuffix;
    }

    public override string UnquoteIdentifier(string quoted) {
      if (((string.IsNullOrEmpty(quoted)))){
        return quoted;
      }
      var prefix = quoted[0];
      if (prefix == '[') {
        // This runs only when the first character is '['. It strips the first and last characters,
        // then reverses the escaping, so [a\]b] gives back a]b.
        quoted = quoted.Substring(1, quoted.Length - 2);
        quoted = quoted.Replace("\\[", "[").Replace("\\]", "]").Replace("\\\\", "\\");
      }
      return quoted;
    }

    
    
    public new GoogleAnalyticsDataAdapter DataAdapter {
      get { return (GoogleAnalyticsDataAdapter) ((GoogleAnalyticsDataAdapter)base.DataAdapter); }
      set { base.DataAdapter = value; }
    }

    public new GoogleAnalyticsCommand GetDeleteCommand() {
      return (GoogleAnalyticsCommand) base.GetDeleteCommand();
    }

    public new GoogleAnalyticsCommand GetDeleteCommand(bool useColumnsForParameterNames) {
      return (GoogleAnalyticsCommand) base.GetDeleteCommand(useColumnsForParameterNames);
    }

    public new GoogleAnalyticsCommand GetInsertCommand() {
      return (GoogleAnalyticsCommand) base.GetInsertCommand();
    }

    public new GoogleAnalyticsCommand GetInsertCommand(bool useColumnsForParameterNames) {
      return (GoogleAnalyticsCommand) base.GetInsertCommand(useColumnsForParameterNames);
    }

    protected override string GetParameterName(int ordinal) {
      // For example, ordinal 3 gives "@p3". The placeholder uses the same text, so the SQL and the
      // parameter names always match.
      return "@p" + ordinal;
    }

    protected override string GetParameterName(string name) {
      return "@" + name;
    }

    protected override string GetParameterPlaceholder(int ordinal) {
      return GetParameterName(ordinal);
    }

    protected override DataTable GetSchemaTable(DbCommand srcCommand) {
      IDataReader dataReader = srcCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
      try{
        return dataReader.GetSchemaTable();
      }finally{
        // The reader is closed even if reading its schema throws.
        dataReader.Close();
      }
    }

    public new GoogleAnalyticsCommand GetUpdateCommand() {
      return (GoogleAnalyticsCommand) base.GetUpdateCommand();
    }

    public new GoogleAnalyticsCommand GetUpdateCommand(bool useColumnsForParameterNames) {
      return (GoogleAnalyticsCommand) base.GetUpdateCommand(useColumnsForParameterNames);
    }

    protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
      // The base builder passes the adapter it is replacing, which detaches the handler, or the
      // new adapter, which attaches it.
      if (adapter == base.DataAdapter) {
        ((GoogleAnalyticsDataAdapter) adapter).RowUpdating -= OnRowUpdatingHandler;
      } else {
        ((GoogleAnalyticsDataAdapter) adapter).RowUpdating += new RowUpdatingEventHandler(OnRowUpdatingHandler);
      }
    }

    private void OnRowUpdatingHandler(object sender, RowUpdatingEventArgs e) {
      this.RowUpdatingHandler(e);
    }

    public override ConflictOption ConflictOption {
      get{
        // OverwriteChanges makes the generated update and delete commands match rows by key
        // columns only.
        return System.Data.ConflictOption.OverwriteChanges;
      }
    }
  }
}
