namespace EvdeFen.Sql {
	/// <summary>
	/// The normalizations a provider names in its options (DbOptions.NormalizationOptions), named as in
	/// NormalizationOptions; SqlParser.Normalize applies ResolveTableAlias. DEFAULT_NORMALIZATIONS: all of them.
	/// </summary>
	public class NormalizationOption {
		public static readonly string[] DEFAULT_NORMALIZATIONS = System.Enum.GetNames(typeof(NormalizationOptions));

		private readonly string[] names;

		public NormalizationOption() : this(DEFAULT_NORMALIZATIONS) {
		}

		private NormalizationOption(string[] names) {
			this.names = names;
		}

		/// <summary>The normalizations of a comma-separated list of names.</summary>
		public static NormalizationOption BuildNormalizationOption(string names) {
			return BuildNormalizationOption(names.Split(','));
		}

		/// <summary>The normalizations of a list of names.</summary>
		public static NormalizationOption BuildNormalizationOption(string[] names) {
			return new NormalizationOption(System.Array.ConvertAll(names, n => n.Trim()));
		}

		/// <summary>Whether the option names the normalization.</summary>
		public bool IsEnabled(NormalizationOptions option) {
			return System.Array.Exists(names, n => string.Equals(n, option.ToString(), System.StringComparison.OrdinalIgnoreCase));
		}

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
