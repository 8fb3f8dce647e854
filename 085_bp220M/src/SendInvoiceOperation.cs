using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;

namespace bp220M
{
    /// <summary>
    /// Sends an invoice by rewriting the inputs into a POST to invoicing/invoices/{id}/send and
    /// running it through ApiRequestRunner.
    /// </summary>
    internal class SendInvoiceOperation : IOperation
    {
        public void qT(OperationContext context)
        {
            ScriptItem input = context.HP();
            Ad.kX(context.HD(), input, false);

            string invoiceId = context.Hm("invoiceid");
            // baseurl must end with "/", because the path is appended directly.
            input.mH("url", context.Hm("baseurl") + "invoicing/invoices/" + invoiceId + "/send");
            input.mH("requesttype", "POST");
            input.mH("repeatElementXpath", "/json");

            context.sr(new ApiRequestRunner(), input);
        }

        public string qX()
        {
            string result = null;
            return result;
        }
    }
}
