namespace EvdeFen.Sql {
	/// <summary>The option builder's forms that provider parts call and 068's copy lacks.</summary>
	public static class DbOptionBuilderExtensions {
		/// <summary>Several values for one option, kept as a string[].</summary>
		public static DbOptionBuilder Config(this DbOptionBuilder builder, DbOptions option, params string[] values) {
			return builder.Config(option, (object)values);
		}
	}
}
