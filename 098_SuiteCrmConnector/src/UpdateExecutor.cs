/*
 * Updates one record in two calls. FetchRecord sends a SELECT built from the same statement, with
 * this object as the row handler, and HandleResponse notes whether a row came back. Only then is
 * the statement rebuilt as an UPDATE through AddSingleUpdate and sent as set_entry. When no row is
 * found, nothing is sent and no error is raised.
 */
using System;

namespace SuiteCrmConnector {
    internal class UpdateExecutor: SuiteCrmOperation, IOperation, IRecordHandler {
        private bool found=false;

        public void Execute(ImportRequest request)
        {
            this.Initialize(request,true);

            this.FetchRecord(request);

            bool cond=!this.found;

            if(!cond) {
                // The fetch parameters are cleared and Kind is switched before AddSingleUpdate,
                // which builds the set_entry list around the session parameter.
                this.queryBuilder.parameters.Clear();

                this.queryBuilder.Kind=EvdeFen.Sql.StatementType.UPDATE;

                StringEnumerator<ApiParameter> parameterEnum=this.restParameters.w();

                try {
                    while(parameterEnum.MoveNext()) {
                        ApiParameter parameter=parameterEnum.Current;

                        // Only the first parameter named session is carried over; the loop stops
                        // there.
                        cond=!StringUtil.lp(parameter.Name,"session");

                        if(!cond) {
                            this.queryBuilder.AddSingleUpdate(parameter);

                            break;
                        }
                    }
                } finally {
                    cond=parameterEnum==null;

                    if(!cond) {
                        ((System.IDisposable)parameterEnum).Dispose();
                    }
                }

                this.restParameters.Clear();

                this.restParameters.k(this.queryBuilder.parameters);

                this.requestBuilder.b(0);

                // A fresh builder starts the body again, so nothing of the fetch request remains
                // in it.
                this.requestBuilder=new JsonBuilder("input_type=json&response_type=json&");

                this.WriteMethod(this.queryBuilder.methodName);

                this.requestBuilder.mf(this.CreateRestParameters().Serialize());

                this.requestSettings.dK("postdata",this.requestBuilder.ToString());

                this.requestSettings.dK("url",this.endpointUrl);

                this.requestSettings.dK("repeatelementXpath","/json/");
                request.ie(new PagingDecorator(new RestPostExecutor()),this.requestSettings);
            }
        }

        private void FetchRecord(ImportRequest request)
        {
            // The SELECT may turn into get_entry when the WHERE is just the key, which is the path
            // that finds the record by its id.
            this.queryBuilder.Kind=EvdeFen.Sql.StatementType.SELECT;

            this.queryBuilder.BuildParameters();

            this.WriteMethod(this.queryBuilder.methodName);
            
            this.restParameters.k(this.queryBuilder.parameters);

            this.requestBuilder.mf(this.CreateRestParameters().Serialize());

            this.requestSettings.dK("postdata",this.requestBuilder.ToString());
            this.requestSettings.dK("url",this.endpointUrl);
            this.requestSettings.dK("repeatelementXpath","/json/entry_list");
            request.Td(new RestPostExecutor(),this.requestSettings,this);
        }

        /// <summary>
        /// A returned row marks the record as found, unless it is the service's warning that the
        /// entry was deleted or does not exist.
        /// </summary>
        public void HandleResponse(ListRecord record)
        {
            // Each row overwrites found, so the last row handled decides.
            this.found=!StringUtil.lp(record.dX("name_value_list_name",0),"warning");
        }

        public string GetText()
        {
            string text=null;

            return text;
        }
    }
}
