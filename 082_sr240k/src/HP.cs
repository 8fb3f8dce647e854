/*
 * HP's string form comes from an HH built from the instance and g.
 */
namespace sr240k
{
    internal class HP : Hb
    {
        internal int g = 1;
        internal HP()
        {
        }

        public override string ToString()
        {
            // Each call passes g's current value.
            HH hh = new HH(this, g);
            string s = hh.ToString();
            return s;
        }
    }
}
