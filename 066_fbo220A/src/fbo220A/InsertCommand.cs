/*
 * Sends an insert as a JSON request. When the metadata factory defines an insert action for the
 * target table, the request is first pointed at that action's URL, which is filled from the
 * statement's column values and prefixed by the table's company URL.
 */
using EvdeFen.Sql;
using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A { 
    #region pACK
    internal class InsertCommand : InsertCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            MetadataFactory mfa = new MetadataFactory();
            base.Prepare(context);
            SqlParser sqlParser = (SqlParser)commandContext.GetContextData("query");
            string tableName = sqlParser.GetStatement().GetTableName();

            // The action key is the table name, an underscore and the insert statement name, all
            // lowercased; if the statement name were "Insert", table "SalesOrders" would give
            // "salesorders_insert".
            string insertAction = (tableName + "_" + CommandHelper.GetStatementName(StatementType.INSERT)).ToLower();
            if (mfa.HasAction(insertAction))
            {
                TableInfo tableInfo = CommandHelper.GetTableInfo(context, tableName, true);

                ItemList<NameValue> entries = ConstructRequestEntries(sqlParser.GetStatement().GetColumns());
                string text = CommandHelper.FormatUrl(entries, mfa.GetActionUrlFormat(insertAction));
                // The "other:fullCompanyUrl" prefix is the company-qualified base URL that
                // ListTablesCommand.AddTableRow recorded for this table.
                requestUrl = tableInfo.GetExtraInfo("other:fullCompanyUrl") + text;
            }

            isGetOperation = false;
            isUpdateDeleteOperation = true;
            isFuzzyConditionAllowed = true;
            isLeftCriteriaValueAllowed = true;

            mfa.ApplyParameters(context, parameters);

            requestFormat = "JSON";

            requestBody = mfa.BuildRequestBody(context);

            this.SendRequest(context);
        }

        /// <summary>
        /// Pairs each statement column's name with its evaluated value as a string, in column
        /// order, for FormatUrl to put into the action's URL format.
        /// </summary>
        private ItemList<NameValue> ConstructRequestEntries(SqlCollection<SqlColumn> columns)
        {
            ItemList<NameValue> result = new ItemList<NameValue>();
            for (int i = 0; i < columns.Size(); i++)
            {
                SqlColumn column = columns.Get(i);

                result.Add(new NameValue(column.GetColumnName(), column.GetValueExpr().Evaluate()
                    .GetValueAsString("")));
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
