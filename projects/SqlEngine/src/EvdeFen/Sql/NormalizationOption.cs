namespace EvdeFen.Sql {
	/// <summary>
	/// The normalizations a provider names in its options (DbOptions.NormalizationOptions), named as in
	/// NormalizationOptions; nothing in the build applies them yet. DEFAULT_NORMALIZATIONS: all of them.
	/// </summary>
	public class NormalizationOption {
		public static readonly string[] DEFAULT_NORMALIZATIONS = System.Enum.GetNames(typeof(NormalizationOptions));

		/// <summary>The default normalizations changed by a comma-separated list ("-Name" takes one out, "+Name" or "Name" adds one).</summary>
		public static string[] AddToDefaultNormalizations(string changes) {
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>(DEFAULT_NORMALIZATIONS);
			foreach (string change in changes.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)) {
				string name = change.Trim().TrimStart('+', '-');
				names.RemoveAll(n => string.Equals(n, name, System.StringComparison.OrdinalIgnoreCase));
				if (!change.Trim().StartsWith("-")) names.Add(name);
			}
			return names.ToArray();
		}
	}
}
