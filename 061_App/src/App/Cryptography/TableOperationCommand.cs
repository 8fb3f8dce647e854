/*
 * Carries out table-level write operations named by the operation parameter: creating a table,
 * dropping a table or inserting an entity. Execute first checks that both an operation and a table
 * are given. It refuses all three operations when Xg reports false for ConnectionPermissions.r. It
 * then prepares and signs the request with the right path and HTTP method and hands it to the
 * matching sub-command through Mh. An entity insert first tries to create the table, then checks
 * that the property names, types and values line up.
 */
using System;

namespace App.Cryptography
{
    internal class TableOperationCommand : TableRequestHelper, ICommand
    {
        public string GetDescription()
        {
            string query = "";
            return query;
        }

        public void Execute(IRequestContext responseObj)
        {
            var request = responseObj.Qv();
            responseObj.Qh().Nv(request, false);

            ConnectionRequestSettings.u(responseObj, request);

            DataConnection connection = (DataConnection)responseObj.Qe("connection");
            bool isExecuteEnabled = connection.Xg(ConnectionPermissions.r);

            ICommand subProcess;

            string operation = responseObj.QG("operation");
            // The table name comes from table, or from tableName when table fails the lp check.
            string tableName = responseObj.QG("table").lp() ? responseObj.QG("tableName") : responseObj.QG("table");
            if (operation.lp())
            {
                throw OperationError.A("Execute Operation", "An operation was not specified", new object[0]);
            }
            else if (tableName.lp())
            {
                throw new MirorelException("Azure Error", "No table specified.");
            }

            // Only the three known operations are refused here. An unknown operation reaches the
            // final else and fails as unsupported.
            if (!isExecuteEnabled)
            {
                if (operation.Equals("azureCreateTable"))
                {
                    throw MessageFormatter.H("CreateTable", "The provider does not allow the \"{0}\" operation.", new object[] { "CreateTable" });
                }
                else if (operation.Equals("azureDropTable"))
                {
                    throw MessageFormatter.H("DropTable", "The provider does not allow the \"{0}\" operation.", new object[] { "DropTable" });
                }
                else if (operation.Equals("azureCreateEntity"))
                {
                    throw MessageFormatter.H("CreateEntity", "The provider does not allow the \"{0}\" operation.", new object[] { "CreateEntity" });
                }
            }

            string version = TableRequestHelper.GetServiceVersion(responseObj);
            // The accept header is set before the branches, so every request built below asks for
            // JSON.
            TableRequestHelper.SetJsonAcceptHeader(request);

            if (operation.Equals("azureCreateTable"))
            {
                TableRequestHelper.PrepareRequest(responseObj, request, "Tables", "POST", version);
                subProcess = new CreateTableRequest();
            }
            else if (operation.Equals("azureDropTable"))
            {
                // A drop addresses the table as Tables('name') with DELETE; for example, table
                // Orders gives Tables('Orders').
                TableRequestHelper.PrepareRequest(responseObj, request, "Tables(\'" + tableName + "\')", "DELETE", version);
                subProcess = new DropTableRequest();
            }
            else if (operation.Equals("azureCreateEntity"))
            {
                // The create-table call uses the same request object. Any exception it raises,
                // whatever the cause, is swallowed so that the insert still runs. PrepareRequest
                // is then called again below to point the request at the table itself.
                try
                {
                    TableRequestHelper.PrepareRequest(responseObj, request, "Tables", "POST", version);
                    responseObj.Mo(new CreateTableRequest(), request);
                }
                catch (Exception)
                {
                }

                TableRequestHelper.PrepareRequest(responseObj, request, tableName, "POST", version);
                int propCount = responseObj.QU("propertyname");
                int propTypeCount = responseObj.QU("propertytype");
                int propValueCount = responseObj.QU("propertyvalue");

                // All three counts must be equal. For example, 3 names, 3 types and 2 values are
                // rejected before the entity request is sent, although the create-table attempt
                // has already run.
                if (!(propCount == propTypeCount && propCount == propValueCount && propTypeCount == propValueCount))
                {
                    throw OperationError.A("Table Insert", "The property count doesn't match.", new object[0]);
                }

                for (int i = 0; i < propCount; i++)
                {
                    // Each property type is converted through EdmTypeMapper.ConvertTypeName and
                    // stored back with kP at the same index i.
                    request.kP("propertytype", EdmTypeMapper.ConvertTypeName(responseObj.MB("propertytype", i)), i);
                }

                subProcess = new CreateEntityRequest();
            }
            else
            {
                throw OperationError.A("Execute Operation", "Unsupported operation: {0}.", new object[] { operation });
            }
            responseObj.Mh(subProcess, request);
        }
    }
}
