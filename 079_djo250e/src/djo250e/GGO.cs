/*
 * Carries saved GK indexes between GGV runs; IK does nothing.
 */
namespace djo250e
{
    internal sealed class GGO : ry
    {
        public GK r;

        public void IK()
        {
        }
    }
}
