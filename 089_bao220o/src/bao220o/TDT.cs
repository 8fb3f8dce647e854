namespace bao220o
{
    class TDT : TDa, aZS {

        public TDT()
        {
        }

        public TDT(OperationContext context)
        {
            aZC.XB(context, this);
        }
    }
}
