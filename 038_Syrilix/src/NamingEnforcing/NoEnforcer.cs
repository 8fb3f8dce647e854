/*
 * Returns every value unchanged and is created with ThrowException off, so it never rejects
 * anything.
 */
namespace Syrilix.NamingEnforcing
{
    internal class NoEnforcer : RestrictionEnforcer
    {
        public NoEnforcer() : base(false)
        {
        }

        protected override string GetEscapedValue(string valueToEnforce, string originalValue)
        {
            return valueToEnforce;
        }
    }
}
