using System;

namespace bao220o
{
    class PurchaseOrderModOperation:PurchaseOrderOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TSJ order = new TSJ(context);

            try
            {
                this.UpdatePurchaseOrder(context, order);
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

        private void UpdatePurchaseOrder(OperationContext context, TSJ order)
        {
            VendorComponent vendor = new VendorComponent(context);

            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                order.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            string id = context.Oz("id");
            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "PurchaseOrder");

            this.D(context, "PurchaseOrderQuery", null);

            try
            {
                this.G(context, order, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, order.CN());
            }

            this.Y(context, "PurchaseOrderQuery", order.Ce());

            for (int index = 0; index < order.U(); index++)
            {
                if (order.xp(index).Contains("%"))
                {
                    order.G(index);
                    index--;
                }
            }

            string vendorId = context.Oz("vendorid");
            string vendorName = context.Oz("vendorname");
            if (!TextHelpers.oG(vendorName) || !TextHelpers.oG(vendorId))
            {
                this.D(context, "VendorQuery", null);

                try
                {
                    if (!TextHelpers.oG(vendorName))
                    {
                        this.OA(context, vendor, vendorName);
                        order.Wp(vendorName);
                    }
                    else
                    {
                        this.OJ(context, vendor, vendorId);
                        order.WW(vendorId);
                    }
                }
                catch (Exception ex)
                {
                    throw new YK(ex);
                }
                finally
                {
                    this.D(context, null, vendor.CN());
                }

                this.Y(context, "VendorQuery", vendor.Ce());
            }

            order.Wx(this.P(context, "vendor", ""));

            this.i(context, order, "update");

            this.o(context, order);
            this.f(context, order);

            this.D(context, "PurchaseOrderMod", null);

            try
            {
                this.j(context, order);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, order.CN());
            }

            this.Y(context, "PurchaseOrderMod", null);

            this.b(context, order);
            this.i(context, order);
        }

        protected internal override int Cm()
        {
            int result = 1;

            return result;
        }
    }
}
