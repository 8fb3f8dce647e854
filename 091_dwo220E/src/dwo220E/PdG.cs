/*
 * Pdg hands nearly every call straight to J; only dp and ux add their own steps.
 */
namespace dwo220E
{
    internal sealed class Pdg : PdE, PdV
    {
        public void uf(bool enabled)
        {
            J.uf(enabled);
        }

        public void uK(bool enabled)
        {
            J.uK(enabled);
        }

        public override void dp()
        {
            // The base class runs its dp before J's dp.
            base.dp();
            J.dp();
        }

        public void ux(PdO target)
        {
            // Zero in gcu means no handle is held. Any other value goes to base.M.T, M.C and J.ug,
            // then J.L runs, all before J.ux(target).
            bool noPendingHandle = gcu == 0L;
            if (!noPendingHandle)
            {
                base.M.T(gcu);
                M.C(gcu);
                J.ug(gcu);
                J.L();
                // Reset so a later ux call skips this block.
                gcu = 0L;
            }
            J.ux(target);
        }

        public void cx(byte[] buffer, int offset, int count)
        {
            J.cx(buffer, offset, count);
        }

        public void dn(int value)
        {
            J.dn(value);
        }

        public void uY(int value)
        {
            J.uY(value);
        }

        public void rz()
        {
            J.rz();
        }

        public void uw()
        {
            J.uw();
        }

        public void uB(string text)
        {
            J.uB(text);
        }

        public void ug(long handle)
        {
            J.ug(handle);
        }
    }
}
