/*
 * Sends an update as a JSON request built from the statement's parameters, and turns a not-found
 * server error into its own exception type. For the Company table with no Company connection
 * property, the request goes to the table's stored href instead of a built URL.
 */
using EvdeFen.Sql;
using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;using System.Linq;namespace fbo220A {
    #region pACK
    internal class UpdateCommand : UpdateCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            MetadataFactory mfa = new MetadataFactory();
            base.Prepare(context);
            isGetOperation = false;
            isUpdateDeleteOperation = true;
            isFuzzyConditionAllowed = true;
            isLeftCriteriaValueAllowed = true;

            mfa.ApplyParameters(context, parameters);

            requestFormat = "JSON";

            requestBody = mfa.BuildRequestBody(context);

            try
            {
                this.ExecuteRequest(context);
            }
            catch (ProcedureException ex)
            {
                // Only messages that contain "Resource not found" are rewrapped as
                // ResourceNotFoundException with the extracted message; every other
                // ProcedureException is thrown on.
                string newMessage = Utils.GetMessage(ex);
                if (!newMessage.Contains("Resource not found"))
                {
                    throw ex;
                }

                throw new ResourceNotFoundException(newMessage);
            }
        }

        protected internal override string BuildRequestUrl(ObjectMap<string, ColumnInfo> columns, TableInfo tableInfo, double value, bool 
flag, ParameterSet request, string text)
        {
            string result;

            // With no Company connection property, the Company table is addressed by its
            // "other:TableHref", the URL that ListTablesCommand.AddTableRow stored for it, and not
            // by a URL built from columns and keys.
            if (Utils.IsNullOrEmpty(dataConnection.GetConnectionProperty("Company")) && Utils.EqualsIgnoreCase(tableInfo.GetTableName(), "Company"))
            {
                result = tableInfo.GetExtraInfo("other:TableHref");
            }
            else
            {
                result = base.BuildRequestUrl(columns, tableInfo, value, flag, request, text);
            }

            return result;
        }
        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
    #endregion
}
