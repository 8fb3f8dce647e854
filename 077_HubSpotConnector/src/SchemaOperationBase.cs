/*
 * Serves as the base for schema-changing operations. Execute reads which of create, update or
 * delete the operationName selects, validates the input, lets the subclass fill the shared request
 * client, and then either writes a failure row or sends one REST request. GetHttpMethod and the
 * subclass's BuildPath supply the request's method and URL, and each response row comes back
 * through ApplyResult into FillResponse. API errors that IsRecoverableError accepts become an
 * error row instead of an exception.
 */
namespace HubSpotConnector {
    using System;

    internal abstract class SchemaOperationBase : HubSpotBatchConnector, IRequestHandler, IDefinitionReader {
        protected internal bool isDelete;

        protected internal bool isUpdate;

        protected internal bool isCreate;

        public void Execute(ActionContext g) {
            // Each flag is set by comparing operationName with the subclass's names; when none
            // matches, GetHttpMethod still yields DELETE.
            this.isDelete = StringHelper.oE(g.Dl("operationName"), this.GetDeleteOperationName());
            this.isUpdate = StringHelper.oE(g.Dl("operationName"), this.GetUpdateOperationName());
            this.isCreate = StringHelper.oE(g.Dl("operationName"), this.GetCreateOperationName());
            this.Configure(g);
            string h = HubSpotBatchConnector.GetFullyQualifiedName(g);
            this.ValidateInput(h);
            string y = this.ResolvePropertyName(g, h);
            // SendSchemaFields must run before client.ToString, which captures the body built so
            // far.
            this.SendSchemaFields();
            string ab = this.client.ToString();
            // An update whose body passes the Qj test sends nothing and writes a single
            // Success=false row.
            bool ac = !this.isUpdate || !StringHelper.Qj(ab);

            if (!ac) {
                g.RJ("Success", "false");
                g.WI();
            } else {
                this.SendRequest(g, h, y, ab);
            }
        }

        /// <summary>Gets the name of the create operation.</summary>
        protected internal abstract string GetCreateOperationName();

        /// <summary>Gets the name of the update operation.</summary>
        protected internal abstract string GetUpdateOperationName();

        /// <summary>Gets the name of the delete operation.</summary>
        protected internal abstract string GetDeleteOperationName();

        protected internal abstract string GetOperationTarget();

        protected internal abstract string GetRequiredParamsMessage();

        protected internal abstract string BuildPath(string p0, string p1);

        /// <summary>
        /// Throws the subclass's required-parameters message when the name passes the Qj test.
        /// </summary>
        protected internal virtual void ValidateInput(string g) {
            bool h = !StringHelper.Qj(g);

            if (!h) {
                throw ErrorFactory2.CreateSqlError(this.GetRequiredParamsMessage());
            }
        }

        /// <summary>
        /// Only CustomProperty update and delete need a column name, which comes from
        /// GetColumnInternalName; every other case yields string.Empty.
        /// </summary>
        private string ResolvePropertyName(ActionContext g, string h) {
            string y;
            bool ab = !StringHelper.oE(this.GetOperationTarget(), "CustomProperty");

            if (!ab) {
                y = this.isUpdate || this.isDelete ? HubSpotBatchConnector.GetColumnInternalName(g, h) : string.Empty;
            } else {
                y = string.Empty;
            }

            return y;
        }

        private void SendRequest(ActionContext g, string h, string y, string ab) {
            string ac = this.BuildPath(h, y);
            string ad = this.GetHttpMethod();
            this.SetRequestParameters(g, ac, ad, ab);
            this.ExecuteRequest(g);
        }

        private string GetHttpMethod() {
            string g;
            bool h = !this.isCreate;

            if (!h) {
                g = "POST";
            } else {
                h = !this.isUpdate;

                if (!h) {
                    g = "PATCH";
                } else {
                    g = "DELETE";
                }
            }

            return g;
        }

        private void SetRequestParameters(ActionContext g, string h, string y, string ab) {
            this.e.KK("requesttype", y);
            this.e.KK("repeatelement", "/json/total");
            this.e.KK("url", h);
            // Create and update also send the body and set repeatelement again, this time to
            // /json.
            bool ac = !this.isUpdate && !this.isCreate;

            if (!ac) {
                this.e.KK("postdata", ab);
                this.e.KK("repeatelement", "/json");
            }
        }

        /// <summary>
        /// An ApiException is routed to HandleError; other exceptions propagate.
        /// </summary>
        private void ExecuteRequest(ActionContext g) {
            try {
                g.fZ(new RestRequestHandler(this.dgu), this.e, this);
            } catch (ApiException h) {
                this.HandleError(g, h);
            }
        }

        /// <summary>
        /// For a recoverable error, clears the current row's values and writes Success=false with
        /// the error code and message; any other ApiException is rethrown.
        /// </summary>
        private void HandleError(ActionContext g, ApiException h) {
            bool y = !this.IsRecoverableError(h);

            if (!y) {
                g.WM().Wb().Clear();
                g.WM().OW("*");
                g.RJ("Success", "false");
                g.RJ("ErrorCode", ErrorHelper.JY(h));
                g.RJ("ErrorMessage", StringHelper.kP(h));
                g.WI();
            } else {
                throw h;
            }
        }

        /// <summary>
        /// An error counts as recoverable when ErrorHelper.JJ accepts it or its message passes the
        /// bt test with either of the two texts.
        /// </summary>
        private bool IsRecoverableError(ApiException g) {
            bool h = ErrorHelper.JJ(g) || StringHelper.bt(g.q(), "Unable to infer object type from:", true) || StringHelper.bt(g.q(), "Couldn't find a Property with the given name", true);
            return h;
        }

        /// <summary>
        /// Throws the required-parameters message when ab is set and the field passes the Qj test.
        /// A value that fails the Qj test is checked by ValidateAttribute and written at /json plus
        /// h, lowercased when ac is set.
        /// </summary>
        protected internal virtual void SendField(ResultRow g, string h, string y, bool ab, bool ac) {
            bool ad = !ab || !StringHelper.Qj(g.Oc(y));

            if (!ad) {
                throw ErrorFactory2.CreateSqlError(this.GetRequiredParamsMessage());
            }

            ad = StringHelper.Qj(g.Oc(y));

            if (!ad) {
                HubSpotBatchConnector.ValidateAttribute(y, g);
                this.client.C("/json" + h, ac ? g.Oc(y).ToLower() : g.Oc(y), JsonFieldTypes < RequestMethod >.K);
            }
        }

        protected internal void SetField(ResultRow g, string h, string y) {
            this.SendField(g, h, y, false, false);
        }

        protected internal void SendRequestField(string g, string h, bool y, bool ab) {
            this.SendField(this.e, g, h, y, ab);
        }

        protected internal void PostBody(string g, string h) {
            this.client.o(true);
            this.client.C("/json" + g, h, JsonFieldTypes < RequestMethod >.I);
        }

        /// <summary>
        /// Skips rows whose status is "error"; for any other row, FillResponse builds one output
        /// row, which is passed through Ob and OD to WM() before WI.
        /// </summary>
        public void ApplyResult(ResultRow g) {
            ResultRow h = this.dgu.WK();
            h.ON(true);
            this.dgu.WM().ON(true);
            bool y = StringHelper.oE(g.Oc("status"), "error");

            if (!y) {
                this.FillResponse(g, h);
                this.dgu.WM().Ob(h.Wb());
                this.dgu.WM().OD(h.WD());
                this.dgu.WI();
            }
        }

        protected internal abstract void SendSchemaFields();

        protected internal abstract void FillResponse(ResultRow p0, ResultRow p1);

        public string GetDefaultResult() {
            string g = null;
            return g;
        }

        /// <summary>
        /// SendSchemaFields, its helpers and Execute all share this client, so every field for one
        /// request accumulates here.
        /// </summary>
        protected internal RequestClient client = new RequestClient();
    }
}
