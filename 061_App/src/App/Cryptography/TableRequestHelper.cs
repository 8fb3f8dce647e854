/*
 * Shared helpers that turn a request into a signed call to a table service. PrepareRequest works
 * out the account, then the resource and HTTP method from the parsed SQL statement when there is
 * one. It then either appends a shared access signature to customurlparams or signs the request
 * through SignRequest, and finally sets url from BuildBaseUrl and the given path.
 * GetServiceVersion picks the version from the backend and any sv= entry in the signature.
 * SetJsonAcceptHeader adds the JSON accept header pair.
 */
using System;
using System.Data;
using EvdeFen.Sql;
using App.Cryptography;

namespace App.Cryptography
{
    internal class TableRequestHelper
    {
        /// <summary>
        /// Handles the HTTP calls for every API operation.
        /// </summary>
        public static void PrepareRequest(IRequestContext responseObj, ResponseParameters request, string path, string method, string version)
        {
            request.Pl("user");
            request.Pl("password");
            string resource = path;

            ConnectionRequestSettings.u(responseObj, request);
            DataConnection connection = (DataConnection)responseObj.Qe("connection");
            string backend = connection.GetConnectionProperty("backend");

            // Get account
            string account = request.QS("account");
            if (backend.vw("AzureStack") && !account.lp() && account.IndexOf('.') > -1)
            {
                account = account.A(0, account.IndexOf('.'));
                if (account.IndexOf('/') > -1)
                {
                    account = account.J(account.LastIndexOf('/') + 1);
                }
            }
            // The emulator account is an address, so only the segment after the last slash is used
            // for signing; its address is path-style, so that segment also starts the signed resource.
            if (backend.vw("Emulator") && !account.lp())
            {
                account = account.J(account.LastIndexOf('/') + 1);
            }

            // -- Table query related info
            string contentType = null;
            EvdeFen.Sql.SqlParser statement = (EvdeFen.Sql.SqlParser)responseObj.Qe("query");
            if (statement != null && !statement.IsStoredProcedure())
            {
                // The signed resource switches to the statement's table when path fails the lp
                // check. The url at the end is still built from path, so the url and the signed
                // resource can differ.
                resource = path.lp() ? statement.GetStatement().GetTableName() : path;
                if (!resource.lp())
                {
                    resource = resource.lG();
                }

                EvdeFen.Sql.StatementType type = statement.GetStatementType();
                string pk = null;
                string rk = null;

                SetJsonAcceptHeader(request);

                // Only these four statement types resolve the table through SqlHelper.O, and
                // resource is replaced by the name it returns.
                if (type == EvdeFen.Sql.StatementType.SELECT || type == EvdeFen.Sql.StatementType.UPDATE || type == EvdeFen.Sql.StatementType.INSERT || type == EvdeFen.Sql.StatementType.DELETE)
                {
                    EvdeFen.Sql.TableInfo table = SqlHelper.O(responseObj, resource, false);
                    resource = table.GetTableName();
                }

                if (type == EvdeFen.Sql.StatementType.SELECT)
                {
                    // For a SELECT the method argument is ignored and the request is signed as
                    // GET.
                    method = "GET";
                    pk = SqlHelper.rB(statement.GetSelect().GetCriteria(), "PartitionKey");
                    rk = SqlHelper.rB(statement.GetSelect().GetCriteria(), "RowKey");

                    // A point read is built only when the criteria hold both keys and nothing else and
                    // SupportsGetOnPKFilter allows it (as the request's address does, its quotes doubled and
                    // its keys escaped as they are sent); otherwise the request queries the whole table.
                    if (!pk.lp() && !rk.lp() && QueryOptionsBuilder.OnlyKeys(statement.GetSelect().GetCriteria()) && connection.Nz("SupportsGetOnPKFilter", true))
                    {
                        resource += ("(PartitionKey='{0}',RowKey='{1}')".xv(new string[] { Uri.EscapeUriString(pk.Replace("'", "''")), Uri.EscapeUriString(rk.Replace("'", "''")) }));
                    }
                }
                else if (type == EvdeFen.Sql.StatementType.UPDATE)
                {
                    pk = SqlHelper.rB(statement.GetUpdate().GetCriteria(), "PartitionKey");
                    rk = SqlHelper.rB(statement.GetUpdate().GetCriteria(), "RowKey");
                    // Updates and deletes address one entity by its keys, so both keys must be
                    // found in the criteria. A missing key throws before anything is signed.
                    if (pk.lp() || rk.lp())
                    {
                        throw OperationError.A("Execute Operation", "Both a PartitionKey and RowKey must be set to update a new record into the table.", new object[0]);
                    }

                    // The request carries httpmethod MERGE, while the method that is signed is
                    // POST. The id parameter is the full entity address: base url plus table plus
                    // key segment.
                    request.FP("httpmethod", "MERGE");

                    method = "POST";
                    resource += ("(PartitionKey='{0}',RowKey='{1}')".xv(new string[] { Uri.EscapeUriString(pk.Replace("'", "''")), Uri.EscapeUriString(rk.Replace("'", "''")) }));
                    request.FP("id", BuildBaseUrl(request, ((EvdeFen.Sql.IDataConnection)responseObj.Qe("connection")).GetConnectionProperty("backend")) + resource);
                }
                else if (type == EvdeFen.Sql.StatementType.DELETE)
                {
                    pk = SqlHelper.rB(statement.GetDelete().GetCriteria(), "PartitionKey");
                    rk = SqlHelper.rB(statement.GetDelete().GetCriteria(), "RowKey");
                    if (pk.lp() || rk.lp())
                    {
                        throw OperationError.A("Execute Operation", "Both a PartitionKey and RowKey must be set to insert a new record into the table.", new object[0]);
                    }

                    request.FP("httpmethod", "DELETE");

                    // A delete uses DELETE both for the httpmethod parameter and for the signed
                    // method.
                    method = "DELETE";
                    resource += ("(PartitionKey='{0}',RowKey='{1}')".xv(new string[] { Uri.EscapeUriString(pk.Replace("'", "''")), Uri.EscapeUriString(rk.Replace("'", "''")) }));
                    request.FP("id", BuildBaseUrl(request, ((EvdeFen.Sql.IDataConnection)responseObj.Qe("connection")).GetConnectionProperty("backend")) + resource);
                }
                else if (type == EvdeFen.Sql.StatementType.INSERT)
                {
                    // Insert keys come from the inserted columns rather than from a where clause.
                    // The resource stays the bare table name.
                    pk = SqlHelper.rN(statement.GetInsert().GetColumns(), "PartitionKey");
                    rk = SqlHelper.rN(statement.GetInsert().GetColumns(), "RowKey");
                    if (pk.lp() || rk.lp())
                    {
                        throw OperationError.A("Execute Operation", "Both a PartitionKey and RowKey must be set to delete a new record into the table.", new object[0]);
                    }

                    method = "POST";
                }
            }
            string sa = request.QS("SharedAccessSignature");

            // With a signature present, no shared key signing is done. After the ? check, the
            // signature is joined to customurlparams with & unless they already end in &. For
            // example, a=1 plus s gives a=1&s, and a=1& plus s also gives a=1&s.
            if (!sa.lp())
            {
                if (sa.StartsWith("?"))
                {
                    sa = sa.J(1);
                }

                if (!request.QS("customurlparams").lp())
                {
                    string current = request.QS("customurlparams");
                    if (!current.EndsWith("&"))
                    {
                        current = current + "&" + sa;
                    }
                    else
                    {
                        current += sa;
                    }
                    request.FP("customurlparams", current);
                }
                else
                {
                    request.FP("customurlparams", sa);
                }
            }
            else
            {
                // contentType is still null at this point, so SignRequest fills it in only for
                // POST and MERGE. contentMd5 is always passed as null.
                SignRequest(account, method, null, contentType, request, (backend.vw("Emulator") ? account + "/" : "") + resource, version);
            }

            request.FP("appendAcceptHeader", "false");
            // url is the base url plus path, or only the base url when path is null. Because the
            // base url ends in a slash, a path of Tables is appended directly after it.
            request.FP("url", path != null ? BuildBaseUrl(request, ((EvdeFen.Sql.IDataConnection)responseObj.Qe("connection")).GetConnectionProperty("backend")) + path : BuildBaseUrl(request, ((EvdeFen.Sql.IDataConnection)responseObj.Qe("connection")).GetConnectionProperty("backend")));
        }

        /// <summary>
        /// Builds the string to sign as the method, content MD5, content type and date, each
        /// followed by a newline, then /account/resource. For example, GET for account acct on
        /// Tables gives GET, two empty lines, the date, then /acct/Tables. The date value is taken
        /// once, so the x-ms-date header and the signed string match.
        /// </summary>
        private static void SignRequest(string account, string method, string contentMd5, string contentType, ResponseParameters request, string resource, string version)
        {
            string now = DateTimeValue.I().L("r", true, System.Globalization.CultureInfo.InvariantCulture);
            // A POST or MERGE with no content type is signed as application/json.
            if (contentType.lp() && (method.vw("POST") || method.vw("MERGE")))
            {
                contentType = "application/json";
            }
            request.FP("header:name#", "x-ms-date");
            request.FP("header:value#", now);
            request.FP("header:name#", "x-ms-version");
            request.FP("header:value#", version);

            TextBuilder stringToSign = new TextBuilder();

            stringToSign.PB(method).PB("\n");
            stringToSign.PB(contentMd5.vJ("")).PB("\n");
            stringToSign.PB(contentType.vJ("")).PB("\n");
            stringToSign.PB(now).PB("\n");
            stringToSign.PB("/").PB(account).PB("/").PB(resource);
            try
            {
                string encodedMessage = SharedKeySigner.D(stringToSign.ToString().YF(), request.QS("AccessKey").mj()).mo();
                request.FP("header:name#", "Authorization");
                request.FP("header:value#", ("SharedKey " + account + ":" + encodedMessage));
            }
            catch (Exception e)
            {
                // Any failure while signing is thrown again with code 500 and the original
                // message.
                throw new MirorelException("500", e.YH());
            }
        }

        /// <summary>
        /// AzureStack uses the account as given when it starts with http, adding a trailing slash
        /// if needed; otherwise the scheme is put in front. The emulator uses the account as the
        /// whole address. CosmosDB and every other backend build a host name around the account.
        /// Every result ends with a slash. The scheme comes from vY on usessl with true passed in.
        /// </summary>
        public static string BuildBaseUrl(ResponseParameters request, string backend)
        {
            string usessl = request.QS("usessl").vY(true) ? "https" : "http";
            string account = request.QS("account");
            return (
                (backend.vw("AzureStack") && !backend.lp())? (account.ToLower().StartsWith("http")? (account.EndsWith("/")?account : account + "/") : (account.EndsWith("/")?(usessl + "://" + account) : (usessl + "://" + account+ "/"))) : 
                (backend.vw("emulator") && !backend.lp()? (account.EndsWith("/")? account : account + "/") : 
                backend.vw("CosmosDB") && !backend.lp()? "{0}://{1}.table.cosmosdb.azure.com/".xv(new string[] { usessl, account }) : 
                "{0}://{1}.table.core.windows.net/".xv(new string[] { usessl, account })));
        }

        public static void SetJsonAcceptHeader(ResponseParameters request)
        {
            request.FP("header:name#", "Accept");
            request.FP("header:value#", "application/json");
        }

        /// <summary>
        /// CosmosDB keeps the default version. For other backends, an older fixed version is used
        /// when the signature fails the lp check. Otherwise the value of the signature's sv= entry
        /// is used, the last one if there are several. The parts come from vq with &amp;, so
        /// sig=y&amp;sv=X gives X.
        /// </summary>
        public static string GetServiceVersion(IRequestContext responseObj)
        {
            string version = "2019-02-02";

            EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)responseObj.Qe("connection");
            string backend = connection.GetConnectionProperty("backend");

            if (!"CosmosDB".vw(backend))
            {
                string SAS = connection.GetConnectionProperty("SharedAccessSignature");
                if (SAS.lp())
                {
                    version = "2014-02-14";
                }
                else
                {
                    if (SAS.StartsWith("?"))
                    {
                        SAS = SAS.J(1);
                    }

                    string[] parts = SAS.vq(true, "&");
                    foreach (string part in parts)
                    {
                        if (part.StartsWith("sv="))
                        {
                            string[] keyValue = part.vq(true, "=");
                            version = keyValue[1];
                        }
                    }
                }
            }
            return version; 
        }
    }
}
