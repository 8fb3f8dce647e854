using System;

namespace bao220o
{
    class ChargeModOperation:ChargeOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            Tqb charge = new Tqb(context);

            try
            {
                this.UpdateStatementCharge(context, charge);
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

        private void UpdateStatementCharge(OperationContext context, Tqb charge)
        {
            string id = context.Oz("id");
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                charge.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "StatementCharge");

            this.D(context, "ChargeQuery", null);

            try
            {
                this.l(context, charge, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, charge.CN());
            }

            this.Y(context, "ChargeQuery", charge.Ce());

            base.Y(context, charge);

            this.D(context, "ChargeMod", null);

            try
            {
                this.t(context, charge);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, charge.CN());
            }

            this.Y(context, "ChargeMod", null);

            this.W(context, charge);
            this.c(context, charge);
        }

        protected internal override int Cm()
        {
            int result = 1;

            return result;
        }
    }
}
