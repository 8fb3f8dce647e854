namespace bao220o
{
    class TDT : TDa, aZS {

        public TDT()
        {
        }

        public TDT(aCF context)
        {
            aZC.XB(context, this);
        }
    }
}
