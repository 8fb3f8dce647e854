namespace ShopifyConnector {
    /// <summary>
    /// Deletes a row through a REST request and always reports one affected row.
    /// </summary>
    internal class DeleteOperation : MetafieldRequestBase, IActionHandler {
        // SET OPERATION FIELDS FOR DELETE
        public void ExecuteDelete(IRequestContext context) {
            Initialize(context);
            // Call method to request the url and store the URL
            M.e();
            string url = Request.WJ("shopurl") + M.q();
            Request.vr("url", url);
            // Determine the correct request type because comments uses POST to mark inappropriate
            if (StringUtil.xy(Q, "Comments")) {
                Request.vr("requesttype", "POST");
            } else {
                Request.vr("requesttype", "DELETE");
            }
            // REQUEST METHOD INVOCATION
            Request.vr("repeatElementXpath", "/json");
            Context.Cs((IActionHandler) new ShopifyRestRequest(), Request);
            // The affected-row count is fixed at 1 and does not depend on the response.
            Context.CH("@affectedrows", "1");
            Context.Wx();
        }
        public string GetPostData() {
            return null;
        }
    }
}
