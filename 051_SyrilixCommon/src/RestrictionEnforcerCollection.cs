/*
 * Chains several restriction enforcers so they act as one: escaping passes the value through each
 * enforcer's Enforce in the order they were added, and unescaping passes it through each Unescape
 * from last to first. The list is filled by the constructor or by Add and is enumerated as it
 * stands.
 */
using System.Collections;
using System.Collections.Generic;

namespace Syrilix.Common
{
    public class RestrictionEnforcerCollection : RestrictionEnforcer, IEnumerable
    {
        #region Fields

        private readonly IList<RestrictionEnforcer> _enforcers = new List<RestrictionEnforcer>();

        #endregion

        #region C'tors

        public RestrictionEnforcerCollection() : base(false)
        {
        }

        public RestrictionEnforcerCollection(IEnumerable<RestrictionEnforcer> enforcers) : base(false)
        {
            // The sequence is copied into a new list, so later changes to the caller's collection
            // are not seen here.
            _enforcers = new List<RestrictionEnforcer>(enforcers);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _enforcers.GetEnumerator();
        }

        #endregion

        #region Methods

        public void Add(RestrictionEnforcer enforcer)
        {
            _enforcers.Add(enforcer);
        }

        #endregion

        #region RestrictionEnforcer Overrides

        protected override string GetEscapedValue(string value)
        {
            foreach (RestrictionEnforcer enforcer in _enforcers)
            {
                // Each enforcer receives the previous one's output; with no enforcers the value
                // comes back unchanged.
                value = enforcer.Enforce(value);
            }
            return value;
        }

        protected override string GetUnescapedValue(string value)
        {
            // Unescapes in the reverse order of escaping.
            for (int i = _enforcers.Count - 1; i >= 0; i--)
            {
                value = _enforcers[i].Unescape(value);
            }
            return value;
        }

        #endregion
    }
}
