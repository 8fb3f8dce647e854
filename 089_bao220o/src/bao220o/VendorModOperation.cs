using System;

namespace bao220o
{
    class VendorModOperation:VendorOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            VendorComponent vendor = new VendorComponent(context);

            try
            {
                this.UpdateVendor(context, vendor);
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

        private void UpdateVendor(OperationContext context, VendorComponent vendor)
        {
            string id = context.Oz("id");
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                vendor.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "Vendor");

            this.D(context, "VendorQuery", null);

            try
            {
                this.OJ(context, vendor, id);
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

            this.Y(context, vendor);

            this.D(context, "VendorMod", null);

            try
            {
                this.M(context, vendor);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, vendor.CN());
            }

            this.Y(context, "VendorMod", null);

            this.o(context, vendor);
            this.A(context, vendor);
        }
    }
}
