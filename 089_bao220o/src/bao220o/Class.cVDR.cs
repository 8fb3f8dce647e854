namespace bao220o
{
    class TqZ : TqX, aZS
    {
        public TqZ()
        {
        }

        public TqZ(aCF d)
        {
            aZC.XB(d, this);
        }
    }
}
