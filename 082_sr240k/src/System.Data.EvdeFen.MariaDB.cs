/*
 * Defines an AtX whose UB call builds a fresh XDF tied to this instance.
 */
namespace sr240k
{
    internal sealed class DefaultStatementSource : AtX
    {
        public DefaultStatementSource(object state) : base(null, state)
        {
        }

        protected internal override AHG UB()
        {
            // Each call creates a new XDF; nothing is cached.
            AHG result = new XDF(false, (AtX)this);
            return result;
        }
    }
}
