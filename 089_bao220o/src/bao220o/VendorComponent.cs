namespace bao220o
{
    class VendorComponent : VendorComponentBase, aZS {

        public VendorComponent()
        {
        }

        public VendorComponent(OperationContext context)
        {
            aZC.XB(context, this);
        }
    }
}
