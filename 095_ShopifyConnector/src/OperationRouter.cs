/*
 * Dispatches an EXECUTEOPERATION request by its operationName, passing Request to one operation
 * class through context.Cs. Names are checked in a fixed order and the first match wins. A name
 * that matches none of them falls through with no call and no error.
 */
namespace ShopifyConnector {
    internal class OperationRouter : MetafieldRequestBase, IActionHandler {
        // Implement ExecuteOperation Commands
        public void ExecuteOperation(IRequestContext context) {
            // Must stay first, because every branch below passes on Request and this class never
            // sets Request itself.
            Initialize(context);
            string operationName = context.Wv("operationName");
            n.V(context.Wv("constraintType"), operationName);
            if (StringUtil.xy(operationName, "GetOAuthAccessToken")) {
                context.Cs((IActionHandler) new iZe(), Request);
            } else if (StringUtil.xy(operationName, "GetOAuthAuthorizationURL")) {
                context.Cs((IActionHandler) new iZN(), Request);
            } else if (StringUtil.xy(operationName, "SendInvite") || StringUtil.xy(operationName, "SendInvoice")) {
                context.Cs((IActionHandler) new InvoiceSendOperation(), Request);
            } else if (StringUtil.xy(operationName, "CompleteDraftOrder")) {
                context.Cs((IActionHandler) new DraftOrderCompleteOperation(), Request);
            } else if (StringUtil.xy(operationName, "AssignDefaultAddress")) {
                context.Cs((IActionHandler) new CustomerAddressSetDefaultOperation(), Request);
            } else if (StringUtil.xy(operationName, "CreateAccountActivationUrl")) {
                context.Cs((IActionHandler) new CustomerAccountActivationOperation(), Request);
            } else if (StringUtil.xy(operationName, "ListProduct")) {
                context.Cs((IActionHandler) new ProductListingUpdateOperation(), Request);
            } else if (StringUtil.xy(operationName, "RestoreComment")) {
                context.Cs((IActionHandler) new CommentRestoreOperation(), Request);
            } else if (StringUtil.xy(operationName, "ApproveComment")) {
                context.Cs((IActionHandler) new CommentApproveOperation(), Request);
            } else if (StringUtil.xy(operationName, "ChangeSpamStatus")) {
                context.Cs((IActionHandler) new CommentSpamOperation(), Request);
            }
        }
        public string GetPostData() {
            return null;
        }
    }
}
