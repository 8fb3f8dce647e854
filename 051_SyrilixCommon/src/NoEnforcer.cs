/*
 * Restriction enforcer that returns every value unchanged and is built with ThrowException off.
 */
namespace Syrilix.Common
{
    public class NoEnforcer : RestrictionEnforcer
    {
        public NoEnforcer() : base(false)
        {
        }

        protected override string GetEscapedValue(string value)
        {
            return value;
        }
    }
}
