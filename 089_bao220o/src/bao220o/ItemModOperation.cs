using System;

namespace bao220o
{
    class ItemModOperation:ItemOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TYD item = new TYD(context);

            try
            {
                UpdateItem(context, item);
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

        private void UpdateItem(OperationContext context, TYD item)
        {
            string includeRetElements = context.Oz("includeretelements");

            if (!TextHelpers.oG(includeRetElements))
            {
                item.CB("IncludeRetElements=" + context.Oz("includeretelements") + ",IncomeAccountRef,ExpenseAccount,SalesOrPurchase,SalesAndPurchase");
            }

            string id = context.Oz("id");
            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "Item");

            this.D(context, "ItemQuery", null);

            try
            {
                this.U(context, item, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, item.CN());
            }

            this.Y(context, "ItemQuery", item.Ce());

            if (context.Oz("newname") != null)
            {
                item.i(context.Oz("newname"));
            }

            this.Q(context, item);

            this.D(context, "ItemMod", null);

            try
            {
                this.S(context, item);

            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, item.CN());
            }

            this.Y(context, "ItemMod", null);

            this.n(context, item);
            this.E(context, item);
        }
    }
}
