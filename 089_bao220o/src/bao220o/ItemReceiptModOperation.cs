using System;

namespace bao220o
{
    class ItemReceiptModOperation:ItemReceiptOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TYv receipt = new TYv(context);

            try
            {
                this.UpdateItemReceipt(context, receipt);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
        }

        public string pu()
        {
            string result = "";

            return result;
        }

        protected internal override int Cm()
        {
            int result = 1;

            return result;
        }

        private void UpdateItemReceipt(OperationContext context, TYv receipt)
        {
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                receipt.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            string id = context.Oz("id");
            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "ItemReceipt");

            this.D(context, "ItemReceiptQuery", null);

            try
            {
                this.l(context, receipt, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, receipt.CN());
            }

            this.Y(context, "ItemReceiptQuery", receipt.Ce());

            this.n(context, receipt);

            this.D(context, "ItemReceiptMod", null);

            try
            {
                this.h(context, receipt);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, receipt.CN());
            }

            this.Y(context, "ItemReceiptMod", null);

            this.v(context, receipt);
            this.P(context, receipt);
        }
    }
}
