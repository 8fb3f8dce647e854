using System;
using System.Data.Common;
using System.Data;

using EvdeFen.Sql;

namespace System.Data.CData.Square {
/// <summary>
/// Automatically generates single-table commands for DataAdapter updates. 
/// </summary>
public class SquareCommandBuilder : DbCommandBuilder {
    /// <summary>
    /// Constructs a new instance of the <see cref="SquareCommandBuilder"/> class.
    /// </summary>
    public SquareCommandBuilder() { 
        // The quote characters come from provider-wide options, with square brackets as the
        // fallback. The escaping in QuoteIdentifier and UnquoteIdentifier is hard-coded to
        // brackets either way.
        this.QuotePrefix = global::SquareConnector.ProviderSetup.Options.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierOpenQuote, "[");
        this.QuoteSuffix = global::SquareConnector.ProviderSetup.Options.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierCloseQuote, "]");
    }
    /// <summary>
    /// Constructs a new instance of the <see cref="SquareCommandBuilder"/> class.
    /// </summary>
    public SquareCommandBuilder(SquareDataAdapter dataAdapter) : this() {
        this.DataAdapter = dataAdapter;
    }

    /// <summary>
    /// Retrieves parameter information from the stored procedure specified in the System.Data.CData.Square.SquareCommand
    /// and populates the parameters of its System.Data.CData.Square.SquareCommand.Parameters.
    /// </summary>
    /// <param name="command">The System.Data.CData.Square.SquareCommand referencing the stored procedure for which to derive parameters.</param>
    public static void DeriveParameters(SquareCommand command) {
        // The null check is done here so callers get the provider's exception wrapping rather than
        // a null dereference inside FillDeriveParameters.
        if (command == null) throw global::SquareConnector.ExceptionFactory.V(new ArgumentNullException("command"));
    
        try {
            command.FillDeriveParameters();
        } catch (OutOfMemoryException) {
            // On these two fatal errors an open connection is closed and the exception is
            // swallowed. The caller gets no error, and the command's Parameters may be only partly
            // filled.
            if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open)
                command.Connection.Close();
        } catch (StackOverflowException) {
            if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open)
                command.Connection.Close();
        }
    }

    #region DbCommandBuilder Overrides

    /// <summary>
    /// Applies the parameter information.
    /// </summary>
    protected override void ApplyParameterInfo(DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
    }

    /// <summary>
    /// Returns a properly escaped quoted identifier.
    /// </summary>
    public override string QuoteIdentifier(string unquoted) {
        // Backslashes are escaped first so the backslashes added for the brackets are not doubled
        // afterwards. For example, a]b becomes a\]b, and with the default "[" and "]" quotes the
        // result is [a\]b].
        unquoted = unquoted.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
        string quoted = QuotePrefix + unquoted + QuoteSuffix;
        return quoted;
    }

    /// <summary>
    /// Returns the unescaped unquoted identifier.
    /// </summary>
    public override string UnquoteIdentifier(string quoted) {
        if (string.IsNullOrEmpty(quoted))
            return quoted;
        
        // Only input that starts with "[" is unwrapped, and the last character is dropped on the
        // assumption that it is the closing quote. Any other input is returned unchanged, escapes
        // included.
        if (quoted[0] == '[') {
            quoted = quoted.Substring(1, quoted.Length - 2);
            // This undoes QuoteIdentifier in reverse order: brackets first, then doubled
            // backslashes. For example, [a\]b] becomes a\]b after the outer characters are cut,
            // then a]b.
            quoted = quoted.Replace("\\[", "[").Replace("\\]", "]").Replace("\\\\", "\\");
        }
        return quoted;
    }

    /// <summary>
    /// Gets or sets the SquareDataAdapter for wich to automatically generate INSERT, UPDATE and DELETE statements.
    /// </summary>
    public new SquareDataAdapter DataAdapter {
        get { return (SquareDataAdapter)base.DataAdapter; }
        set { base.DataAdapter = value; }
    }

    /// <summary>
    /// Gets the automatically generated System.Data.CData.Square.SquareCommand object deleting a row in the database.
    /// </summary>
    public new SquareCommand GetDeleteCommand() {
        return (SquareCommand)base.GetDeleteCommand();
    }
    /// <summary>
    /// Gets the automatically generated System.Data.CData.Square.SquareCommand object deleting a row in the database
    /// .
    /// </summary>
    /// <param name="useColumnsForParameterNames">Whether to generate parameter names from column names.</param>
    public new SquareCommand GetDeleteCommand(bool useColumnsForParameterNames) {
        return (SquareCommand)base.GetDeleteCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// Gets the automatically generated System.Data.CData.Square.SquareCommand object inserting a row into the database.
    /// </summary>
    public new SquareCommand GetInsertCommand() {
        return (SquareCommand)base.GetInsertCommand();
    }
    /// <summary>
    /// Gets the automatically generated System.Data.CData.Square.SquareCommand object inserting a row into the database.
    /// </summary>
    /// <param name="useColumnsForParameterNames">Whether to generate parameter names from column names.</param>
    public new SquareCommand GetInsertCommand(bool useColumnsForParameterNames) {
        return (SquareCommand)base.GetInsertCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// Gets the name of the specified parameter in the format @p#.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <see cref="GetParameterName(Int32)"/> method uses the @p#  convention for the parameter name. For example, a parameter that
    /// is the first in the collection is named @p1..
    /// </para>
    /// </remarks>
    protected override string GetParameterName(int ordinal) {
        // Ordinal parameters are named @p followed by the number, for example @p1.
        // GetParameterPlaceholder reuses this, so names and placeholders in generated SQL always
        // match.
        return "@p" + ordinal;
    }
    /// <summary>
    /// Gets the name of the specified parameter in the format @[parameter name].
    /// </summary>
    /// <returns>The name of the parameter with the correct prefix attached.</returns>
    protected override string GetParameterName(string name) {
        return "@" + name;
    }
    /// <summary>
    /// Gets the placeholder for the specified parameter in the format @p#.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <see cref="GetParameterPlaceholder(Int32)"/> method uses the @p# convention for the parameter place holder. For
    /// example the parameter placeholder that corresponds to the first parameter in the collection is @p1.
    /// </para>
    /// </remarks>
    protected override string GetParameterPlaceholder(int ordinal) {
        return this.GetParameterName(ordinal);
    }

    /// <summary>
    /// Returns the schema table for the specified command object.
    /// </summary>
    /// <param name="srcCommand">A System.Data.CData.Square.SquareCommand for which to retrieve the System.Data.DataTable.</param>
    protected override DataTable GetSchemaTable(DbCommand srcCommand) {
        // KeyInfo together with SchemaOnly asks only for column and key metadata, which is what
        // the base class needs to build the WHERE clauses. No rows are requested.
        IDataReader reader = srcCommand.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly);
        try {
            return reader.GetSchemaTable();
        } finally {
            // The reader is closed in finally so the connection is free for the next command even
            // when GetSchemaTable throws.
            reader.Close();
        }
    }

    /// <summary>
    /// Gets the automatically generated System.Data.CData.Square.SquareCommand object used to update the database.
    /// </summary>
    public new SquareCommand GetUpdateCommand() {
        return (SquareCommand)base.GetUpdateCommand();
    }
    /// <summary>
    /// Gets the automatically generated System.Data.CData.Square.SquareCommand object used to update the database.
    /// </summary>
    /// <param name="useColumnsForParameterNames">Whether to generate parameter names from column names.</param>
    public new SquareCommand GetUpdateCommand(bool useColumnsForParameterNames) {
        return (SquareCommand)base.GetUpdateCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// Registers or unregisters the row updating handler on the given adapter.
    /// </summary>
    protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
        // DbCommandBuilder calls this both when it attaches to an adapter and when it lets go of
        // one. An adapter equal to the current DataAdapter is the one being released, so the
        // handler comes off. Any other adapter is new and gets the handler. Every adapter passed
        // here must be a SquareDataAdapter, or the cast throws.
        if (adapter == base.DataAdapter) {
            ((SquareDataAdapter)adapter).RowUpdating -= new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
        } else {
            ((SquareDataAdapter)adapter).RowUpdating += new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
        }
    }
    /// <summary>
    /// Handles the System.Data.CData.Square.SquareDataAdapter.RowUpdating event.
    /// </summary>
    /// <param name="sender">The sender of the event,</param>
    /// <param name="e">Event arguments.</param>
    private void OnRowUpdatingHandler(object sender, RowUpdatingEventArgs e) {
        // Passes the event to the base class, which fills in the generated command for the row
        // being updated.
        base.RowUpdatingHandler(e);
    }

    #endregion
    
    #region DbCommandBuilder Properties

    /// <summary>
    /// Fixed at OverwriteChanges with no setter. Generated UPDATE and DELETE commands therefore
    /// match rows by key only and do not check original values for conflicts.
    /// </summary>
    public override ConflictOption ConflictOption {
        get { return ConflictOption.OverwriteChanges; }
    }
    
    #endregion
}
}
