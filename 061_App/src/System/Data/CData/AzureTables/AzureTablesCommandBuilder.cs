/*
 * Generates insert, update and delete commands for the Azure Tables provider on top of
 * DbCommandBuilder. The base class reads the select command's schema through GetSchemaTable, names
 * parameters through GetParameterName and GetParameterPlaceholder, and quotes names through
 * QuoteIdentifier, while the typed Get*Command methods only cast what the base returns.
 * Identifiers are wrapped in configured quote characters with brackets and backslashes escaped.
 * The row-updating hook follows whichever adapter is assigned, and conflict detection is fixed to
 * OverwriteChanges.
 */
using System;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using App.Cryptography;

namespace System.Data.CData.AzureTables {
  public class AzureTablesCommandBuilder : DbCommandBuilder {
    /// <summary>
    /// Quote characters come from configuration and fall back to square brackets when no value is
    /// set.
    /// </summary>
    public AzureTablesCommandBuilder() : base() {
      QuotePrefix = ConfigSource.l.GetConfigAsString(DbOptions.IdentifierOpenQuote, "[");
      QuoteSuffix = ConfigSource.l.GetConfigAsString(DbOptions.IdentifierCloseQuote, "]");
    }

    public AzureTablesCommandBuilder(AzureTablesDataAdapter dataAdapter) : this() {
      this.DataAdapter = dataAdapter;
    }

    /// <summary>
    /// A null command is rejected through ErrorFactory.W. OutOfMemoryException and
    /// StackOverflowException from FillDeriveParameters close the command's connection if it is
    /// open and are not rethrown, while every other exception propagates unchanged.
    /// </summary>
    public static void DeriveParameters(AzureTablesCommand command) {
      if (command == null) {
        throw ErrorFactory.W(new ArgumentNullException("command"));
      }
      try {
        command.FillDeriveParameters();
      } catch (OutOfMemoryException) {
        if (command != null && command.Connection != null) {
          if (command.Connection.State == ConnectionState.Open) {
            command.Connection.Close();
          }
        }
      } catch (StackOverflowException) {
        if (command != null && command.Connection != null) {
          if (command.Connection.State == ConnectionState.Open) {
            command.Connection.Close();
          }
        }
      }
    }

    /// <summary>
    /// Left empty, so parameters created by the base builder keep whatever type and size it
    /// assigned.
    /// </summary>
    protected override void ApplyParameterInfo(DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
    }

    /// <summary>
    /// Backslashes are doubled before brackets are escaped, so the backslashes added for brackets
    /// are not doubled again. For example, a]b becomes [a\]b] with the default quotes. A null
    /// argument throws from Replace.
    /// </summary>
    public override string QuoteIdentifier(string unquoted) {
      unquoted = unquoted.Replace(@"\", @"\\").Replace("[", @"\[").Replace("]", @"\]");
      string tmp = QuotePrefix + unquoted + QuoteSuffix;
      return tmp;
    }

    /// <summary>
    /// Null or empty input is returned as is, and so is any text not starting with '['. Otherwise
    /// the first and last characters are dropped whatever they are, so at least two characters are
    /// needed, and the escapes are undone; for example, [a\]b] goes back to a]b.
    /// </summary>
    public override string UnquoteIdentifier(string quoted) {
      string tmp = null;
      if (string.IsNullOrEmpty(quoted)) {
        tmp = quoted;
      } else {
        if (quoted[0] == '[') {
          quoted = quoted.Substring(1, quoted.Length - 2);
          quoted = quoted.Replace(@"\[", "[").Replace(@"\]", "]").Replace(@"\\", @"\");
        }
        tmp = quoted;
      }
      return tmp;
    }

    new public AzureTablesDataAdapter DataAdapter {
      get {
        AzureTablesDataAdapter tmp = (AzureTablesDataAdapter)base.DataAdapter;
        return tmp;
      }
      set {
        base.DataAdapter = value;
      }
    }

    new public AzureTablesCommand GetDeleteCommand() {
      AzureTablesCommand tmp = (AzureTablesCommand)base.GetDeleteCommand();
      return tmp;
    }

    new public AzureTablesCommand GetDeleteCommand(bool useColumnsForParameterNames) {
      AzureTablesCommand tmp = (AzureTablesCommand)base.GetDeleteCommand(useColumnsForParameterNames);
      return tmp;
    }

    new public AzureTablesCommand GetInsertCommand() {
      AzureTablesCommand tmp = (AzureTablesCommand)base.GetInsertCommand();
      return tmp;
    }

    new public AzureTablesCommand GetInsertCommand(bool useColumnsForParameterNames) {
      AzureTablesCommand tmp = (AzureTablesCommand)base.GetInsertCommand(useColumnsForParameterNames);
      return tmp;
    }

    protected override string GetParameterName(int ordinal) {
      string tmp = "@p" + ordinal;
      return tmp;
    }

    protected override string GetParameterName(string name) {
      string tmp = "@" + name;
      return tmp;
    }

    protected override string GetParameterPlaceholder(int ordinal) {
      string tmp = GetParameterName(ordinal);
      return tmp;
    }

    /// <summary>
    /// KeyInfo is requested so the schema carries key columns, which the base builder needs for
    /// WHERE clauses. The reader is closed in finally even if GetSchemaTable throws.
    /// </summary>
    protected override DataTable GetSchemaTable(DbCommand srcCommand) {
      IDataReader dr = srcCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
      try {
        return dr.GetSchemaTable();
      } finally {
        dr.Close();
      }
    }

    new public AzureTablesCommand GetUpdateCommand() {
      AzureTablesCommand tmp = (AzureTablesCommand)base.GetUpdateCommand();
      return tmp;
    }

    new public AzureTablesCommand GetUpdateCommand(bool useColumnsForParameterNames) {
      AzureTablesCommand tmp = (AzureTablesCommand)base.GetUpdateCommand(useColumnsForParameterNames);
      return tmp;
    }

    /// <summary>
    /// Called with the adapter currently held, this removes the handler; with any other adapter it
    /// adds it, so one method covers both detaching an old adapter and attaching a new one. An
    /// adapter that is not an AzureTablesDataAdapter fails the cast.
    /// </summary>
    protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
      if (adapter == DataAdapter) {
        ((AzureTablesDataAdapter)adapter).RowUpdating -= new RowUpdatingEventHandler(OnRowUpdatingHandler);
      } else {
        ((AzureTablesDataAdapter)adapter).RowUpdating += new RowUpdatingEventHandler(OnRowUpdatingHandler);
      }
    }

    void OnRowUpdatingHandler(object sender, RowUpdatingEventArgs e) {
      RowUpdatingHandler(e);
    }

    /// <summary>
    /// Only the getter is overridden, so it reports OverwriteChanges regardless of any value given
    /// to the inherited setter. Under this option, generated updates and deletes match rows by key
    /// columns only.
    /// </summary>
    public override ConflictOption ConflictOption {
      get {
        return System.Data.ConflictOption.OverwriteChanges;
      }
    }
  }
}
