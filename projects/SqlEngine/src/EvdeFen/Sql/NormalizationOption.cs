namespace EvdeFen.Sql {
	/// <summary>
	/// The normalizations a provider names in its options (DbOptions.NormalizationOptions), named as in
	/// NormalizationOptions; nothing in the build applies them yet. DEFAULT_NORMALIZATIONS: all of them.
	/// </summary>
	public class NormalizationOption {
		public static readonly string[] DEFAULT_NORMALIZATIONS = System.Enum.GetNames(typeof(NormalizationOptions));
	}
}
