using System;

namespace bao220o
{
    class VendorCreditModOperation:VendorCreditOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TDS credit = new TDS(context);

            try
            {
                this.UpdateVendorCredit(context, credit);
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

        private void UpdateVendorCredit(OperationContext context, TDS credit)
        {
            string id = context.Oz("id");
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                credit.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "VendorCredit");

            this.D(context, "VendorCreditQuery", null);

            try
            {
                this.j(context, credit, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, credit.CN());
            }

            this.Y(context, "VendorCreditQuery", credit.Ce());

            this.n(context, credit);

            this.D(context, "VendorCreditMod", null);

            try
            {
                this.G(context, credit);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, credit.CN());
            }

            this.Y(context, "VendorCreditMod", null);

            this.R(context, credit);
            this.E(context, credit);
        }
    }
}
