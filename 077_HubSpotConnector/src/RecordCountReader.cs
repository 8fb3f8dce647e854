        /*
         * Runs a single POST request for a count and keeps the value read from its result. In
         * Total mode, a column "count" is mapped from "/json/total". Otherwise, the column named
         * by the query builder's mapper is mapped from that same property under
         * "/json/results/properties/". ReadCount keeps only the first non-empty value, and
         * GetCount returns it, or null when none was read.
         */
        using System;
            using System.Text;

            using EvdeFen.Sql;

namespace HubSpotConnector
    {
        internal sealed class RecordCountReader : HubSpotBatchConnector, IRequestHandler, IDefinitionReader
        {
            private readonly CountMode _procedureType;
            private readonly string _requestUrl;
            private readonly string _requestBody;
            private readonly string _responseKey;
            private string _response;

            public RecordCountReader(HubSpotQueryBuilder queryBuilder, CountMode procedureType, string requestUrl, string requestBody)
            {
                _procedureType = procedureType;
                _requestUrl = requestUrl;
                _requestBody = requestBody;
                // The response key doubles as the column name and, outside Total mode, as the
                // property name.
                _responseKey = procedureType == CountMode.Total ? "count" : queryBuilder.GetMapper();
            }

            public String GetCount()
            {
                string response = _response;
                return response;
            }
            public void ReadCount(ResultRow row)
            {
                // Later rows never replace the first non-empty value.
                if (StringHelper.IsNullOrEmpty(_response))
                {
                    _response = row.GetString(_responseKey);
                }
            }
            public string GetCountPagingToken()
            {
                // Returns null.
                string urlSelect = null;
                return urlSelect;
            }
            

            public void ExecuteCountQuery(ActionContext context)
            {
                Configure(context);

                // Configure must run first so that Settings and RequestSpec are prepared before
                // they are filled here.
                Settings.Set("GetAllRepeatElementTags", "false");
                RequestSpec.SetUrl(_requestUrl);
                RequestSpec.SetBody(_requestBody);
                RequestSpec.SetMethod("POST");
                RequestSpec.SetInsertPath("/json/");

                if (_procedureType == CountMode.Total)
                {
                    RequestSpec.AddColumn(_responseKey, "/json/total");
                }
                else
                {
                    RequestSpec.AddColumn(_responseKey, "/json/results/properties/" + _responseKey);
                }
                    ExecuteRequest(new RestRequestHandler(context), Settings, this, RequestSpec);

            }

    }
}
