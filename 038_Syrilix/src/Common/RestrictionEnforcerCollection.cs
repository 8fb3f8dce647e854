/*
 * Chains several restriction enforcers into one, so escaping passes a value through each enforcer
 * in insertion order and unescaping undoes them from last to first.
 */
using System.Collections;
using System.Collections.Generic;
using Syrilix.NamingEnforcing;

namespace Syrilix.Common
{
	internal class RestrictionEnforcerCollection : RestrictionEnforcer, IEnumerable
	{
		private readonly IList<RestrictionEnforcer> _enforcers = new List<RestrictionEnforcer>();

		public RestrictionEnforcerCollection()
			: base(throwException: false)
		{
		}

		public RestrictionEnforcerCollection(IEnumerable<RestrictionEnforcer> enforcers)
			: base(throwException: false)
		{
			// Copies the given sequence, so later changes to the caller's collection do not alter
			// this chain.
			_enforcers = new List<RestrictionEnforcer>(enforcers);
		}

		public IEnumerator GetEnumerator()
		{
			return _enforcers.GetEnumerator();
		}

		public void Add(RestrictionEnforcer enforcer)
		{
			_enforcers.Add(enforcer);
		}

		protected override string GetEscapedValue(string valueToEnforce, string originalValue)
		{
			string text = valueToEnforce;
			foreach (RestrictionEnforcer enforcer in _enforcers)
			{
				// Each enforcer receives the previous enforcer's output but the same original
				// value; with no enforcers the input is returned unchanged.
				text = enforcer.Enforce(text, originalValue);
			}
			return text;
		}

		protected override string GetUnescapedValue(string value)
		{
			// Unescaping runs in the reverse order of escaping.
			for (int i = _enforcers.Count - 1; i >= 0; i--)
			{
				value = _enforcers[i].Unescape(value);
			}
			return value;
		}
	}
}
