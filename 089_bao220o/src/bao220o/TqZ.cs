namespace bao220o
{
    class TqZ : TqX, aZS
    {
        public TqZ()
        {
        }

        public TqZ(OperationContext d)
        {
            aZC.XB(d, this);
        }
    }
}
