/*
 * Lists the service's tables. Execute works out a company-specific relative path, fetches the
 * service document through ServiceDocumentCommand with this instance as owner, and then AddTables
 * emits one row per collection. The relativeUrl and isNavCompany fields carry state from Execute
 * into AddTables, so AddTables relies on Execute having run first on the same instance.
 */
using EvdeFen.Sql;
using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A { 
    #region pACK
    internal class ListTablesCommand : ListTablesCommandBase, ICommand, ICommandOwner
    {
        public void Execute(IDataContext context)
        {
            // When CanExecute reports false, the command produces no rows.
            if (!CommandHelper.CanExecute(context))
            {
                return;
            }

            MetadataFactory mfa = new MetadataFactory();
            base.Prepare(context);
            isGetOperation = false;
            isUpdateDeleteOperation = true;
            mfa.ApplyParameters(context, parameters);
            requestBody = mfa.BuildRequestBody(context);
            string company = parameters.Get("company");
            isNavCompany = mfa.IsNavCompany();

            // A company is turned into a relative path only when it is not a NAV company;
            // otherwise relativeUrl stays empty and collections sit directly under the base URL.
            if (!Utils.IsNullOrEmpty(company) && !isNavCompany)
            {
                string urlString = parameters.Get("url");
                // The search branch needs "/api/" together with "/v1.0/" or "/v2.0/" in the URL.
                // It queries the companies entity set and takes the first row whose id or name
                // equals the company exactly, giving "companies(<id>)/"; with no match,
                // relativeUrl stays empty.
                if (!(urlString.IndexOf("/api/") <= -1 || (urlString.IndexOf("/v1.0/") <= -1 && urlString.IndexOf("/v2.0/") <= -1)))
                {
                    string baseURL = urlString;
                    parameters.Set("url", baseURL);
                    parameters.Set("urltype", "search");
                    parameters.Set("entityset", "companies");
                    ParameterSet[] responses = context.ExecuteCommand(new ODataSearchCommand(), parameters);
                    foreach (var node in responses)
                    {
                        if (company.Equals(node.Get("id")) || company.Equals(node.Get("name")))
                        {
                            relativeUrl = "companies(" + node.Get("id") + ")/";
                            break;
                        }
                    }
                }
                else
                {
                    // Any other URL addresses the company by key: single quotes are doubled
                    // (O'Neil becomes O''Neil), the result is URL-encoded, and every "+" in it
                    // becomes "%20".
                    relativeUrl = "Company('" + Utils.Replace(Utils.UrlEncode(Utils.Replace(company, "'", "''")), "+", "%20") + "')/";
                }

            }

            ServiceDocumentCommand serviceDocumentCommand = new ServiceDocumentCommand();
            context.RunCommand(serviceDocumentCommand, parameters, this);

            AddTables(context, serviceDocumentCommand.GetDocument());
        }

        public void AddTables(IDataContext context, ServiceDocument document)
        {
            string baseUrl = parameters.Get("url");
            if (!baseUrl.EndsWith("/"))
            {
                baseUrl = baseUrl + "/";
            }

            string url = "";
            string name = "";

            foreach (Workspace workspace in document.Workspaces)
            {
                foreach (CollectionInfo node in workspace.Collections)
                {
                    name = node.Name;
                    string fullUrl = baseUrl + (!Utils.IsNullOrEmpty(relativeUrl) ? relativeUrl : "");
                    // The names company, companies, subscriptions and entitydefinitions, in any
                    // case, hang off the base URL without the company path. With baseUrl "B/" and
                    // relativeUrl "companies(7)/", "customers" gives "B/companies(7)/customers"
                    // while "companies" gives "B/companies".
                    if (Utils.EqualsIgnoreCase(name, "company") || Utils.EqualsIgnoreCase(name, "companies") || Utils.EqualsIgnoreCase(name, "subscriptions") || 
Utils.EqualsIgnoreCase(name, "entitydefinitions"))
                    {
                        url = baseUrl + name;
                    }
                    else
                    {
                        url = fullUrl + Utils.Replace(Utils.UrlEncode(Utils.Replace(name, "'", "''")), "+", "%20");
                    }

                    // "Singleton" applies only to the company collection, and only when a company
                    // parameter is set.
                    String tableKind = !Utils.IsNullOrEmpty(parameters.Get("company")) && Utils.EqualsIgnoreCase(name, "company") ? "Singleton" : "EntitySet";
                    AddTableRow(context, url, tableKind, name, fullUrl, isNavCompany);
                }
            }
        }

        /// <summary>
        /// Other commands read these row values back: UpdateCommand and DeleteCommand read
        /// "other:TableHref" for the Company table, InsertCommand reads "other:fullCompanyUrl", and
        /// SearchCommand reads "customAPIEntity". NextRow is called last, after every value has
        /// been set.
        /// </summary>
        public static void AddTableRow(IDataContext context, string url, string tableKind, string tableName, string fullCompanyUrl, bool isNavCompany)
        {
            context.SetContextData("TableName", tableName);
            context.SetContextData("other:TableHref", url);
            context.SetContextData("other:TableKind", tableKind);
            context.SetContextData("other:fullCompanyUrl", fullCompanyUrl);
            context.SetContextData("TableType", "TABLE");
            context.SetContextData("entity", tableName);
            if (isNavCompany && !MetadataFactory.IsStandardEntity(tableName))
            {
                context.SetContextData("customAPIEntity", "true");
            }

            context.NextRow();
        }
        public string GetHelp()
        {
            string result = "";
            return result;
        }

        private string relativeUrl = "";
        private bool isNavCompany = false;
    }
    #endregion
}
