using System;

namespace bao220o
{
    class PriceLevelModOperation:PriceLevelOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TYX priceLevel = new TYX(context);

            try
            {
                string setting = context.Oz("");
                this.Xd(setting, 4d);

                this.UpdatePriceLevel(context, priceLevel);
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

        private void UpdatePriceLevel(OperationContext context, TYX priceLevel)
        {
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                priceLevel.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            string id = context.Oz("id");
            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "PriceLevel");

            this.D(context, "PriceLevelQuery", null);

            try
            {
                this.R(context, priceLevel, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, priceLevel.CN());
            }

            this.Y(context, "PriceLevelQuery", priceLevel.Ce());

            this.j(context, priceLevel);

            this.G(context, priceLevel);

            this.D(context, "PriceLevelMod", null);

            try
            {
                this.R(context, priceLevel);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, priceLevel.CN());
            }

            this.Y(context, "PriceLevelMod", null);

            this.Q(context, priceLevel, "");
        }
    }
}
