/*
 * Posts a new entity or relation to a target. Yh validates the field lists and builds the Graph
 * API URL from Version, Target and RelationType. It encodes the fields into a form body, hands
 * that body to SetEntityId and then calls ExecutePost. GetRequestBody returns an empty string.
 */
using System;

namespace FacebookConnector
{
    internal class GraphInsertRequest : PostOperationBase, IQueryRequest
    {
        public void Yh(SelectRequest request)
        {
            Context = request;
            string relation = request.fJ("RelationType");
            // Unless the relation is likes, FieldName, Fieldvalue and FieldType must all have the
            // same count, and that count must be at least one. For example, two names with one
            // value throws InsertEntityException.
            bool flag = relation.Equals("likes") || (request.fc("FieldName") == request.fc("Fieldvalue") && request.fc("Fieldvalue") == request.fc("FieldType") && request.fc("FieldName") >= 1);
            if (!flag)
            {
                throw ErrorMessages.CreateException("InsertEntityException", "An invalid insert was attempted. Make sure that at least one writable field is specified in the insert.", new object[0]);
            }
            SetPathPrefix("/json");
            string url = "";
            string target = request.fJ("Target");
            url = string.Concat(new string[]
            {
                string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version")),
                target,
                "/",
                relation,
                "/?"
            });
            DateRangeParser parser = new DateRangeParser();
            try
            {
                string body = "";
                for (int i = 0; i < request.fc("FieldName"); i++)
                {
                    string fieldName = request.BP("FieldName", i);
                    string fieldType = request.BP("FieldType", i);
                    string fieldValue = request.BP("Fieldvalue", i);
                    // Values of type date or datetime go through ResolveValue, using the one
                    // DateRangeParser created above, before they are encoded.
                    flag = !fieldType.Equals("date") && !fieldType.Equals("datetime");
                    if (!flag)
                    {
                        fieldValue = ResolveValue(parser, fieldValue);
                    }
                    flag = i <= 0;
                    if (!flag)
                    {
                        body += "&";
                    }
                    // Field names are lowercased, and each name and value passes through qc. Pairs
                    // are joined by '&', with no '&' before the first pair.
                    body = body + StringHelper.qc(fieldName.ToLower()) + "=" + StringHelper.qc(fieldValue);
                }
                SetEntityId(body);
            }
            catch (Exception ex)
            {
                // Any failure while building the body, including one raised by ResolveValue,
                // surfaces as a QueryException.
                throw new QueryException(ex);
            }
            ExecutePost(request, url);
        }

        public override string GetRequestBody()
        {
            return "";
        }
    }
}
