/*
 * Builds insert, update and delete commands for the ServiceNow data adapter. Identifier quote
 * characters come from the driver configuration, and identifiers are escaped with backslashes.
 * Parameters are named positionally as @p plus the ordinal. Column metadata is read through a
 * schema-only reader. The builder hooks the adapter's RowUpdating event so that the base builder
 * can supply the generated commands.
 */
using EvdeFen.Sql; using System; using System.ComponentModel; using System.Collections; using System.Collections.Generic; using System.ComponentModel.Design; using System.Data; using System.Data.Common; using System.Drawing.Design; using System.Text; using System.Text.RegularExpressions;namespace System.Data.CData.ServiceNow {
    public class ServiceNowCommandBuilder : System.Data.Common.DbCommandBuilder {
     
        public ServiceNowCommandBuilder() 
        {

            // Falls back to square brackets when the configuration sets no opening or closing
            // quote.
            QuotePrefix = App.Data.DriverConfiguration.optionBuilder.GetConfigAsString(DbOptions.IdentifierOpenQuote, "[");
            QuoteSuffix = App.Data.DriverConfiguration.optionBuilder.GetConfigAsString(DbOptions.IdentifierCloseQuote, "]");
         }
        /// <summary>
        /// Chains to the default constructor so the quote characters are set before the adapter is
        /// attached.
        /// </summary>
        public ServiceNowCommandBuilder(ServiceNowDataAdapter dataAdapter) : this () 
        {
            this.DataAdapter = dataAdapter;
        }

        public static void DeriveParameters(ServiceNowCommand command) {
            // A null command is reported as a ServiceNow-specific exception instead of a plain
            // ArgumentNullException.
            if (command == null) { throw App.Data.ErrorFactory.ToServiceNowException(new ArgumentNullException("command")); }
            try {
                command.FillDeriveParameters();
        
            } catch(OutOfMemoryException) {
                if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open) { command.Connection.Close(); }
            } catch(StackOverflowException) {
                if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open) { command.Connection.Close(); }
            }
        }

        /// <summary>
        /// No provider-specific settings are copied from the schema row onto the parameter.
        /// </summary>
        override protected void ApplyParameterInfo(System.Data.Common.DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
            
        }
  
        public override string QuoteIdentifier(string unquoted) {
            // Backslashes are escaped first, so the backslashes added before brackets are not
            // doubled. For example, a]b becomes a\]b and, with the default quotes, [a\]b].
            unquoted = unquoted.Replace("\\","\\\\").Replace("[","\\[").Replace("]","\\]");
            string hhrQ = QuotePrefix + unquoted + QuoteSuffix;
            return hhrQ;
        }
  
        public override string UnquoteIdentifier(string quoted) {
            if (string.IsNullOrEmpty(quoted)) { return quoted; }
            // Only a value starting with '[' is unquoted, and one character is dropped from each
            // end. For example, [a\]b] becomes a\]b and then a]b.
            if (quoted[0] == '[') {
                quoted = quoted.Substring(1, quoted.Length-2);
                quoted = quoted.Replace("\\[","[").Replace("\\]","]").Replace("\\\\","\\");
            }
            return quoted;
        }
  
        public new ServiceNowDataAdapter DataAdapter {
            get { return (ServiceNowDataAdapter)base.DataAdapter; }
            set { base.DataAdapter = value; }
        }
  
        public new ServiceNowCommand GetDeleteCommand() { return (ServiceNowCommand)base.GetDeleteCommand(); }
    
        public new ServiceNowCommand GetDeleteCommand(bool useColumnsForParameterNames) { return (ServiceNowCommand)base.GetDeleteCommand(useColumnsForParameterNames); }
    
        public new ServiceNowCommand GetInsertCommand() { return (ServiceNowCommand)base.GetInsertCommand(); }
    
        public new ServiceNowCommand GetInsertCommand(bool useColumnsForParameterNames) { return (ServiceNowCommand)base.GetInsertCommand(useColumnsForParameterNames); }
      
        protected override string GetParameterName(int ordinal) { return "@p" + ordinal; }
      
        protected override string GetParameterName(string name) { return "@" + name; }
      
        protected override string GetParameterPlaceholder(int ordinal) { return GetParameterName(ordinal); }
      
        protected override System.Data.DataTable GetSchemaTable(System.Data.Common.DbCommand srcCommand) {
            // KeyInfo asks for key columns, which the base builder needs for update and delete
            // WHERE clauses. The finally block closes the reader even if reading the schema
            // throws.
            IDataReader reader = srcCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
            try { return reader.GetSchemaTable(); } 
            finally { reader.Close(); }
        }
    
        public new ServiceNowCommand GetUpdateCommand() { return (ServiceNowCommand)base.GetUpdateCommand(); }
    
        public new ServiceNowCommand GetUpdateCommand(bool useColumnsForParameterNames) { return (ServiceNowCommand)base.GetUpdateCommand(useColumnsForParameterNames); }
      
        protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter) {
            // The base builder passes the adapter it already holds when detaching and the new
            // adapter when attaching. Comparing against the stored adapter therefore picks between
            // unsubscribing and subscribing.
            if (adapter == base.DataAdapter) {
                ((ServiceNowDataAdapter)adapter).RowUpdating -= new RowUpdatingEventHandler(OnRowUpdatingHandler);
            } else {
                ((ServiceNowDataAdapter)adapter).RowUpdating += new RowUpdatingEventHandler(OnRowUpdatingHandler);
            }
        }
    
        private void OnRowUpdatingHandler(object sender, System.Data.Common.RowUpdatingEventArgs e) {
            RowUpdatingHandler(e);
        }
    
        public override ConflictOption ConflictOption {
            // The getter reports OverwriteChanges whatever value is assigned, so generated WHERE
            // clauses match on key columns only.
            get { return System.Data.ConflictOption.OverwriteChanges; }
        }
  
    }
}
