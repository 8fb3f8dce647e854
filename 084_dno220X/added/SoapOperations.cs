using System;
using System.Collections.Generic;

namespace dno220X
{
    /// <summary>
    /// Base of the SOAP operations the part registers under its script names and holds no source of: posts one
    /// call of <see cref="Method"/> with the body the operation builds from its input, and reads the response into
    /// rows (one per element at a result path).
    /// </summary>
    internal abstract class SoapOperationBase : NetSuiteSoapOperation, IProviderOperation
    {
        public virtual string fI() { return ""; }

        /// <summary>The SOAP method.</summary>
        protected abstract string Method { get; }

        /// <summary>The body element of the call.</summary>
        protected abstract string Body(qAx props);

        /// <summary>The paths (below the envelope) whose elements become rows.</summary>
        protected abstract string[] Results { get; }

        /// <summary>The path of an element whose simple values go into every row (null: none).</summary>
        protected virtual string Shared { get { return null; } }

        /// <summary>Whether the call signs in (a passport or token passport in the header).</summary>
        protected virtual bool SignIn { get { return true; } }

        /// <summary>Whether the header carries the write preferences.</summary>
        protected virtual bool Writes { get { return false; } }

        /// <summary>The values the call needs.</summary>
        protected virtual string[] Required { get { return new string[0]; } }

        protected string Messages(qAx props)
        {
            return string.Format("urn:messages_{0}.platform.webservices.netsuite.com", props.Do("nsversion"));
        }

        /// <summary>The method element around the inner XML.</summary>
        protected string Wrap(qAx props, string inner)
        {
            return "    <" + Method + " xmlns=\"" + Messages(props) + "\">\r\n" + inner + "    </" + Method + ">\r\n";
        }

        /// <summary>A record reference element.</summary>
        protected static string Ref(string element, string type, string internalId, string externalId)
        {
            return "      <" + element + " xsi:type=\"platformCore:RecordRef\""
                + (xG.AI(type) ? "" : " type=\"" + xG.ub(type) + "\"")
                + (xG.AI(internalId) ? "" : " internalId=\"" + xG.ub(internalId) + "\"")
                + (xG.AI(externalId) ? "" : " externalId=\"" + xG.ub(externalId) + "\"") + "/>\r\n";
        }

        public virtual void ft(qAx props)
        {
            C = props;
            RequireValue("webservicesurl");
            foreach (string name in Required)
            {
                RequireValue(name);
            }
            InitializeSoap(SignIn);
            Soap.K(GetWebServicesUrl());
            Soap.g(Method);
            Soap.Q(Messages(props));
            string header = Soap.v();
            if (Writes)
            {
                header += BuildPreferences(props);
            }
            header += SearchPreferences(props);
            Soap.y(header);
            Soap.O(Body(props));
            Soap.K(GetEndpointUrl());
            string response = Soap.K();
            SoapResponseReader parser = new SoapResponseReader(props);
            if (!xG.AI(props.Do("pusherrors")))
            {
                parser.Q(xG.Rt(props.Do("pusherrors"), false));
            }
            string lower = Method.ToLowerInvariant();
            parser.XA(StatusPath(lower));
            var details = new qTd<string>();
            details.Add(StatusPath(lower) + "/statusdetail");
            parser.C(details);
            parser.Shared(Shared);
            var paths = new qTd<string>();
            foreach (string path in Results)
            {
                paths.Add("/envelope/body/" + path);
            }
            parser.p(response, paths);
        }

        /// <summary>The status element of the response.</summary>
        protected virtual string StatusPath(string method)
        {
            return "/envelope/body/" + Results[0].Substring(0, Results[0].LastIndexOf('/')) + "/status";
        }

        /// <summary>The search preferences (page size, body fields only) where the input gives them.</summary>
        protected virtual string SearchPreferences(qAx props)
        {
            if (xG.AI(props.Do("pagesize")) && xG.AI(props.Do("bodyfieldsonly")))
            {
                return "";
            }
            return "    <platformMsgs:searchPreferences>\r\n"
                + (xG.AI(props.Do("bodyfieldsonly")) ? "" : "      <platformMsgs:bodyFieldsOnly>" + xG.ub(props.Do("bodyfieldsonly")) + "</platformMsgs:bodyFieldsOnly>\r\n")
                + (xG.AI(props.Do("pagesize")) ? "" : "      <platformMsgs:pageSize>" + xG.ub(props.Do("pagesize")) + "</platformMsgs:pageSize>\r\n")
                + "    </platformMsgs:searchPreferences>\r\n";
        }
    }

    /// <summary>Base of the calls over a list of records ("record" values, raw XML), as addList is.</summary>
    internal abstract class ListCallOperationBase : SoapOperationBase
    {
        protected override bool Writes { get { return true; } }

        protected override string Body(qAx props)
        {
            var body = new qGG();
            for (int index = 0; index < props.DG("record"); index++)
            {
                body.su(props.XN("record", index));
            }
            return Wrap(props, body.ToString());
        }

        protected override string[] Results
        {
            get { return new[] { Method.ToLowerInvariant() + "response/writeresponselist/writeresponse" }; }
        }

        protected override string StatusPath(string method)
        {
            return "/envelope/body/" + method + "response/writeresponselist/writeresponse/status";
        }
    }

    /// <summary>Base of the asynchronous list calls: the job they start is the row.</summary>
    internal abstract class AsyncListCallOperationBase : ListCallOperationBase
    {
        protected override string[] Results
        {
            get { return new[] { Method.ToLowerInvariant() + "response/asyncstatusresult" }; }
        }

        protected override string StatusPath(string method)
        {
            return "/envelope/body/" + method + "response/asyncstatusresult/status";
        }
    }

    /// <summary>netsuiteSearch: the "query" search element; each record is a row with the paging values of the result.</summary>
    internal class SearchOperation : SoapOperationBase
    {
        protected override string Method { get { return "search"; } }
        protected override string[] Required { get { return new[] { "query" }; } }
        protected override string Body(qAx props) { return props.Do("query"); }
        protected override string[] Results { get { return new[] { "searchresponse/searchresult/recordlist/record", "searchresponse/searchresult/searchrowlist/searchrow" }; } }
        protected override string Shared { get { return "/envelope/body/searchresponse/searchresult"; } }
        protected override string StatusPath(string method) { return "/envelope/body/searchresponse/searchresult/status"; }
    }

    /// <summary>netsuiteSearchMoreWithId: the page "pageindex" of the search "searchid".</summary>
    internal class SearchMoreWithIdOperation : SearchOperation
    {
        protected override string Method { get { return "searchMoreWithId"; } }
        protected override string[] Required { get { return new[] { "searchid", "pageindex" }; } }

        protected override string Body(qAx props)
        {
            return Wrap(props, "      <searchId>" + xG.ub(props.Do("searchid")) + "</searchId>\r\n      <pageIndex>" + xG.ub(props.Do("pageindex")) + "</pageIndex>\r\n");
        }

        protected override string[] Results { get { return new[] { "searchmorewithidresponse/searchresult/recordlist/record", "searchmorewithidresponse/searchresult/searchrowlist/searchrow" }; } }
        protected override string Shared { get { return "/envelope/body/searchmorewithidresponse/searchresult"; } }
        protected override string StatusPath(string method) { return "/envelope/body/searchmorewithidresponse/searchresult/status"; }
    }

    /// <summary>netsuiteGetAll: every record of the type "recordtype".</summary>
    internal class GetAllOperation : SoapOperationBase
    {
        protected override string Method { get { return "getAll"; } }
        protected override string[] Required { get { return new[] { "recordtype" }; } }

        protected override string Body(qAx props)
        {
            return Wrap(props, "      <record recordType=\"" + xG.ub(props.Do("recordtype")) + "\"/>\r\n");
        }

        protected override string[] Results { get { return new[] { "getallresponse/getallresult/recordlist/record" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getallresponse/getallresult/status"; }
    }

    /// <summary>The get call of one record ("baseref").</summary>
    internal class GetOperation : SoapOperationBase
    {
        protected override string Method { get { return "get"; } }
        protected override string[] Required { get { return new[] { "baseref" }; } }
        protected override string Body(qAx props) { return Wrap(props, "      " + props.Do("baseref") + "\r\n"); }
        protected override string[] Results { get { return new[] { "getresponse/readresponse/record" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getresponse/readresponse/status"; }
    }

    /// <summary>netsuiteGetList: the references given as "basereftype#", "type#", "internalid#" and "scriptid#".</summary>
    internal class GetListOperation : SoapOperationBase
    {
        protected override string Method { get { return "getList"; } }

        protected override string Body(qAx props)
        {
            var body = new qGG();
            int count = Math.Max(props.DG("internalid"), props.DG("internalid#"));
            for (int index = 0; index < count; index++)
            {
                string refType = props.XN("basereftype", index) ?? props.XN("basereftype#", index) ?? "RecordRef";
                string type = props.XN("type", index) ?? props.XN("type#", index);
                string id = props.XN("internalid", index) ?? props.XN("internalid#", index);
                string scriptId = props.XN("scriptid", index) ?? props.XN("scriptid#", index);
                body.su("      <baseRef xsi:type=\"platformCore:" + xG.ub(refType) + "\"")
                    .su(xG.AI(type) ? "" : " type=\"" + xG.ub(type) + "\"")
                    .su(xG.AI(id) ? "" : " internalId=\"" + xG.ub(id) + "\"")
                    .su(xG.AI(scriptId) ? "" : " scriptId=\"" + xG.ub(scriptId) + "\"").su("/>\r\n");
            }
            return Wrap(props, body.ToString());
        }

        protected override string[] Results { get { return new[] { "getlistresponse/readresponselist/readresponse/record" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getlistresponse/readresponselist/status"; }
    }

    /// <summary>netsuiteGetCustomizationBasicInformation: the customization references of "customizationtype".</summary>
    internal class GetCustomizationBasicInformationOperation : SoapOperationBase
    {
        protected override string Method { get { return "getCustomizationId"; } }
        protected override string[] Required { get { return new[] { "customizationtype" }; } }

        protected override string Body(qAx props)
        {
            return Wrap(props, "      <customizationType getCustomizationType=\"" + xG.ub(props.Do("customizationtype")) + "\"/>\r\n      <includeInactives>"
                + (xG.Rt(props.Do("includeinactives"), false) ? "true" : "false") + "</includeInactives>\r\n");
        }

        protected override string[] Results { get { return new[] { "getcustomizationidresponse/getcustomizationidresult/customizationreflist/customizationref" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getcustomizationidresponse/getcustomizationidresult/status"; }
    }

    /// <summary>netsuiteGetAllCustomizations: the customizations of "customizationtype" with their records.</summary>
    internal class GetAllCustomizationsOperation : GetCustomizationBasicInformationOperation
    {
    }

    /// <summary>netsuiteSearchDeleted: the records of "type" deleted in the "deleteddate" range.</summary>
    internal class SearchDeletedOperation : SoapOperationBase
    {
        protected override string Method { get { return "getDeleted"; } }
        protected override string Body(qAx props) { return Wrap(props, props.Do("getdeletedfilter") ?? props.Do("filter") ?? ""); }
        protected override string[] Results { get { return new[] { "getdeletedresponse/getdeletedresult/deletedrecordlist/deletedrecord" }; } }
        protected override string Shared { get { return "/envelope/body/getdeletedresponse/getdeletedresult"; } }
        protected override string StatusPath(string method) { return "/envelope/body/getdeletedresponse/getdeletedresult/status"; }
    }

    /// <summary>netsuiteGetAsyncResults: a page of the results of the job "jobid".</summary>
    internal class GetAsyncResultsOperation : SoapOperationBase
    {
        protected override string Method { get { return "getAsyncResult"; } }
        protected override string[] Required { get { return new[] { "jobid" }; } }

        protected override string Body(qAx props)
        {
            return Wrap(props, "      <jobId>" + xG.ub(props.Do("jobid")) + "</jobId>\r\n      <pageIndex>" + xG.ub(xG.Ro(props.Do("pageindex"), "1")) + "</pageIndex>\r\n");
        }

        protected override string[] Results { get { return new[] { "getasyncresultresponse/asyncresult/writeresponselist/writeresponse" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getasyncresultresponse/asyncresult/writeresponselist/writeresponse/status"; }
    }

    /// <summary>netsuiteGetDataCenterUrls: the URLs of the account "accountid"; no sign-in.</summary>
    internal class GetDataCenterUrlsOperation : SoapOperationBase
    {
        protected override string Method { get { return "getDataCenterUrls"; } }
        protected override bool SignIn { get { return false; } }
        protected override string Body(qAx props) { return Wrap(props, "      <account>" + xG.ub(NormalizeAccountId(props.Do("accountid"))) + "</account>\r\n"); }
        protected override string[] Results { get { return new[] { "getdatacenterurlsresponse/getdatacenterurlsresult/datacenterurls" }; } }
    }

    /// <summary>netsuiteGetRoles: the roles the user may sign in with.</summary>
    internal class GetRolesOperation : SoapOperationBase
    {
        protected override string Method { get { return "getPassportRoles"; } }
        protected override string Body(qAx props) { return Wrap(props, ""); }
        protected override string[] Results { get { return new[] { "getpassportrolesresponse/getpassportrolesresult/wsrolelist/wsrole" }; } }
    }

    /// <summary>netsuiteGetSavedSearch: the saved searches of "searchtype".</summary>
    internal class GetSavedSearchOperation : SoapOperationBase
    {
        protected override string Method { get { return "getSavedSearch"; } }

        protected override string Body(qAx props)
        {
            return Wrap(props, "      <record searchType=\"" + xG.ub(props.Do("searchtype")) + "\"/>\r\n");
        }

        protected override string[] Results { get { return new[] { "getsavedsearchresponse/getsavedsearchresult/recordreflist/recordref" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getsavedsearchresponse/getsavedsearchresult/status"; }
    }

    /// <summary>netsuiteGetServerTime.</summary>
    internal class GetServerTimeOperation : SoapOperationBase
    {
        protected override string Method { get { return "getServerTime"; } }
        protected override string Body(qAx props) { return Wrap(props, ""); }
        protected override string[] Results { get { return new[] { "getservertimeresponse/getservertimeresult" }; } }
    }

    /// <summary>netsuiteLogin: signs in; the session cookie of the response is the row.</summary>
    internal class LoginOperation : SoapOperationBase
    {
        protected override string Method { get { return "login"; } }
        protected override string Body(qAx props) { return Wrap(props, ""); }
        protected override string[] Results { get { return new[] { "loginresponse/sessionresponse" }; } }
    }

    /// <summary>netsuiteLogout.</summary>
    internal class LogoutOperation : SoapOperationBase
    {
        protected override string Method { get { return "logout"; } }
        protected override string Body(qAx props) { return Wrap(props, ""); }
        protected override string[] Results { get { return new[] { "logoutresponse/sessionresponse" }; } }
    }

    /// <summary>netsuiteUpdateList.</summary>
    internal class UpdateListOperation : ListCallOperationBase
    {
        protected override string Method { get { return "updateList"; } }
    }

    /// <summary>netsuiteUpsertList.</summary>
    internal class UpsertListOperation : ListCallOperationBase
    {
        protected override string Method { get { return "upsertList"; } }
    }

    /// <summary>netsuiteUpdateListAsync.</summary>
    internal class UpdateListAsyncOperation : AsyncListCallOperationBase
    {
        protected override string Method { get { return "updateListAsync"; } }
    }

    /// <summary>netsuiteUpsertListAsync.</summary>
    internal class UpsertListAsyncOperation : AsyncListCallOperationBase
    {
        protected override string Method { get { return "upsertListAsync"; } }
    }

    /// <summary>netsuiteExecuteSoapRequest: posts the "soaprequest" body to the method "soapaction".</summary>
    internal class ExecuteSoapRequestOperation : SoapOperationBase
    {
        private string method = "";

        protected override string Method { get { return method; } }

        public override void ft(qAx props)
        {
            method = props.Do("soapaction") ?? "";
            base.ft(props);
        }

        protected override string Body(qAx props) { return props.Do("soaprequest") ?? ""; }
        protected override string[] Results { get { return new[] { method.ToLowerInvariant() + "response" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/" + method + "response/status"; }
    }

    /// <summary>netsuiteUploadFile: adds a File record with the "content" (base64) in "folderid".</summary>
    internal class UploadFileOperation : SoapOperationBase
    {
        protected override string Method { get { return "add"; } }
        protected override bool Writes { get { return true; } }

        protected override string Body(qAx props)
        {
            string ns = string.Format("urn:filecabinet_{0}.documents.webservices.netsuite.com", props.Do("nsversion"));
            return Wrap(props, "      <record xsi:type=\"fileCabinet:File\" xmlns:fileCabinet=\"" + ns + "\">\r\n        <fileCabinet:name>" + xG.ub(props.Do("name"))
                + "</fileCabinet:name>\r\n        <fileCabinet:content>" + xG.ub(props.Do("content")) + "</fileCabinet:content>\r\n"
                + (xG.AI(props.Do("folderid")) ? "" : "        <fileCabinet:folder internalId=\"" + xG.ub(props.Do("folderid")) + "\"/>\r\n") + "      </record>\r\n");
        }

        protected override string[] Results { get { return new[] { "addresponse/writeresponse" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/addresponse/writeresponse/status"; }
    }

    /// <summary>netsuiteDownloadFile: the File record "internalid" (its content is base64).</summary>
    internal class DownloadFileOperation : GetOperation
    {
        public override void ft(qAx props)
        {
            props.XG("baseref", "<baseRef xsi:type=\"platformCore:RecordRef\" type=\"file\" internalId=\"" + xG.ub(props.Do("internalid")) + "\"/>");
            base.ft(props);
        }
    }

    /// <summary>netsuiteDetachRelationship: detaches a contact from a record.</summary>
    internal class DetachRelationshipOperation : SoapOperationBase
    {
        protected override string Method { get { return "detach"; } }

        protected override string Body(qAx props)
        {
            return Wrap(props, "      <detachReference xsi:type=\"platformCore:DetachBasicReference\">\r\n"
                + Ref("platformCore:detachFrom", props.Do("detachfromrecordtype") ?? props.Do("attachtorecordtype"), props.Do("detachfrominternalid") ?? props.Do("attachtointernalid"), null)
                + Ref("platformCore:detachedRecord", props.Do("detachedrecordtype") ?? props.Do("attachmentrecordtype"), props.Do("detachedinternalid") ?? props.Do("attachmentinternalid"), null)
                + "      </detachReference>\r\n");
        }

        protected override string[] Results { get { return new[] { "detachresponse/writeresponse" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/detachresponse/writeresponse/status"; }
    }

    /// <summary>The detach call the Detach procedure sends (a record detached from another).</summary>
    internal class DetachOperation : DetachRelationshipOperation
    {
    }

    /// <summary>The posting transaction summary of the "fields" and "filters" (a page "pageindex").</summary>
    internal class PostingTransactionSummaryOperation : SoapOperationBase
    {
        protected override string Method { get { return "getPostingTransactionSummary"; } }

        protected override string Body(qAx props)
        {
            return Wrap(props, "      <fields>\r\n" + props.Do("fields") + "      </fields>\r\n      <filters>\r\n" + (props.Do("filters") ?? "") + "      </filters>\r\n      <pageIndex>"
                + xG.ub(xG.Ro(props.Do("pageindex"), "1")) + "</pageIndex>\r\n");
        }

        protected override string[] Results { get { return new[] { "getpostingtransactionsummaryresponse/getpostingtransactionsummaryresult/postingtransactionsummarylist/postingtransactionsummary" }; } }
        protected override string Shared { get { return "/envelope/body/getpostingtransactionsummaryresponse/getpostingtransactionsummaryresult"; } }
        protected override string StatusPath(string method) { return "/envelope/body/getpostingtransactionsummaryresponse/getpostingtransactionsummaryresult/status"; }
    }

    /// <summary>The budget exchange rates of the "filters".</summary>
    internal class BudgetExchangeRateOperation : SoapOperationBase
    {
        protected override string Method { get { return "getBudgetExchangeRate"; } }
        protected override string Body(qAx props) { return Wrap(props, props.Do("filters") ?? ""); }
        protected override string[] Results { get { return new[] { "getbudgetexchangerateresponse/getbudgetexchangerateresult/budgetexchangeratelist/budgetexchangerate" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getbudgetexchangerateresponse/getbudgetexchangerateresult/status"; }
    }

    /// <summary>The consolidated exchange rates of the "consolidatedexchangeratefilter".</summary>
    internal class ConsolidatedExchangeRateOperation : SoapOperationBase
    {
        protected override string Method { get { return "getConsolidatedExchangeRate"; } }

        protected override string Body(qAx props)
        {
            return Wrap(props, "       <platformCore:consolidatedExchangeRateFilter>\r\n" + props.Do("consolidatedexchangeratefilter") + "\r\n");
        }

        protected override string[] Results { get { return new[] { "getconsolidatedexchangerateresponse/getconsolidatedexchangerateresult/consolidatedexchangeratelist/consolidatedexchangerate" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getconsolidatedexchangerateresponse/getconsolidatedexchangerateresult/status"; }
    }

    /// <summary>The search of the "query" whose rows carry the aggregate elements ("elementname", "elementpath").</summary>
    internal class AggregateSearchOperation : SearchOperation
    {
    }

    /// <summary>The integration's governance: its concurrency limit ("integrationconcurrencylimit") and the limit's type ("limittype").</summary>
    internal class IntegrationGovernanceOperation : SoapOperationBase
    {
        protected override string Method { get { return "getIntegrationGovernanceInfo"; } }
        protected override string Body(qAx props) { return Wrap(props, ""); }
        protected override string[] Results { get { return new[] { "getintegrationgovernanceinforesponse/getintegrationgovernanceinforesult/integrationgovernanceinfo" }; } }
        protected override string StatusPath(string method) { return "/envelope/body/getintegrationgovernanceinforesponse/getintegrationgovernanceinforesult/status"; }
    }
}
