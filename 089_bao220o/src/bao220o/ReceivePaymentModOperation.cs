using System;

namespace bao220o
{
    class ReceivePaymentModOperation:ReceivePaymentOperationBase,IQbOperation
    {
        public string pu()
        {
            string result = "";

            return result;
        }

        public void rz(OperationContext context)
        {
            TSn payment = new TSn(context);

            try
            {
                string setting = context.Oz("");
                this.Xd(setting, 6d);

                this.UpdateReceivePayment(context, payment);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
        }

        protected internal override int Cm()
        {
            int result = 1;

            return result;
        }

        private void UpdateReceivePayment(OperationContext context, TSn payment)
        {
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                payment.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            string id = context.Oz("id");
            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "ReceivePayment");

            this.D(context, "ReceivePaymentQuery", aZC.cpp);

            try
            {
                this.G(context, payment, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, payment.CN());
            }

            this.Y(context, "ReceivePaymentQuery", payment.Ce());

            this.Y(context, payment);

            this.D(context, "ReceivePaymentMod", null);

            try
            {
                this.Q(context, payment);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, payment.CN());
            }

            this.Y(context, "ReceivePaymentMod", null);

            this.i(context, payment);
            this.K(context, payment, "");
        }
    }
}
