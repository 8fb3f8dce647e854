/*
 * Stores four integers set once by the constructor and hands each back through its own accessor;
 * the accessor letters do not follow the field order.
 */
namespace rxo240o
{
    internal class NWY
    {
        private int second;
        private int third;
        private int fourth;
        private int first;

        public NWY(int first, int second, int third, int fourth)
        {
            this.first = first;
            this.second = second;
            this.third = third;
            this.fourth = fourth;
        }

        public int y()
        {
            int retVal = second;
            return retVal;
        }

        public int E()
        {
            int retVal = third;
            return retVal;
        }

        public int G()
        {
            int retVal = fourth;
            return retVal;
        }

        public int I()
        {
            int retVal = first;
            return retVal;
        }
    }
}
