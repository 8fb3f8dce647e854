/*
 * Checks a connection by running a real table request. When both SharedAccessSignature and Tables
 * pass the lp checks, it discovers the columns of the first listed table; otherwise it lists the
 * tables. Success is reported through Me and QX. Any exception is wrapped in a DataAccessException
 * whose message starts with Test connection failed.
 */
using System;

namespace App.Cryptography
{
    internal class TestConnectionCommand : ICommand
    {
        public string GetDescription()
        {
            string query = "";
            return query;
        }

        public void Execute(IRequestContext responseObj)
        {
            var request = responseObj.Qv();
            ConnectionRequestSettings.u(responseObj, request);

            try
            {
                EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)responseObj.Qe("connection");

                // This matches the hint in ListTablesCommand: with a signature and a Tables list,
                // the first table named is queried instead of the table list.
                if (!connection.GetConnectionProperty("SharedAccessSignature").lp() && !connection.GetConnectionProperty("Tables").lp())
                {
                    string[] tables = connection.GetConnectionProperty("Tables").vq(true, ",");
                    request.FP("tablename", tables[0]);
                    responseObj.Mh(new TableColumnDiscovery(), request);
                }
                else
                {
                    responseObj.Mh(new ListTablesCommand(), request);
                }
                responseObj.Me("success", "true");
                responseObj.QX();
            }
            catch (Exception e)
            {
                throw new DataAccessException("Test connection failed: " + e.YH());
            }
        }
    }
}
