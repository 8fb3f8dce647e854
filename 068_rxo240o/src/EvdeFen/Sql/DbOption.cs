/*
 * Turns the options gathered in a DbOptionBuilder into a snapshot of driver capability settings.
 * The constructor reads each setting once through a typed getter with a fallback, so later Config
 * calls on the builder do not reach an existing DbOption. The getters just return the stored
 * fields.
 */
namespace EvdeFen.Sql {
	public sealed class DbOption {
		public bool SourceResolvesAliases;
		public bool SupportsAccessMultipleIdSelect;
		public string[] PreferredDateFormats;
		public string[] PreferredTimeFormats;
		public string[] ServerSideFunctions;
		public bool HasDynamicProperty;
		public bool SourceResolvesConstantColumns;
		public bool AllowMultipleConnections;
		public string[] SqlCap;
		public bool SupportTransaction;

		/// <summary>
		/// A missing or wrongly typed option falls back to false or an empty array.
		/// ServerSideFunctions uses the one-argument overload, whose fallback is also an empty
		/// array. AllowMultipleConnections and SqlCap are never read from the builder: they are
		/// always true and null.
		/// </summary>
		public DbOption(DbOptionBuilder builder) {
			SourceResolvesAliases = builder.GetConfigAsBoolean(DbOptions.SourceResolvesAliases, false);
			SupportsAccessMultipleIdSelect = builder.GetConfigAsBoolean(DbOptions.SupportsAccessMultipleIdSelect, false);
			PreferredDateFormats = builder.GetConfigAsStringArray(DbOptions.PreferredDateFormats, new string[] { });
			PreferredTimeFormats = builder.GetConfigAsStringArray(DbOptions.PreferredTimeFormats, new string[] { });
			ServerSideFunctions = builder.GetConfigAsStringArray(DbOptions.ServerSideFunctions);
			HasDynamicProperty = builder.GetConfigAsBoolean(DbOptions.HasDynamicProperty, false);
			SourceResolvesConstantColumns = builder.GetConfigAsBoolean(DbOptions.SourceResolvesConstantColumns, false);

			SupportTransaction = builder.GetConfigAsBoolean(DbOptions.SupportTransaction, false);
			AllowMultipleConnections = true;
			SqlCap = null;
		}

		public bool GetSourceResolvesAliases() {
			return SourceResolvesAliases;
		}

		public bool GetSupportsAccessMultipleIdSelect() {
			return SupportsAccessMultipleIdSelect;
		}

		public string[] GetPreferredDateFormats() {
			return PreferredDateFormats;
		}

		public string[] GetPreferredTimeFormats() {
			return PreferredTimeFormats;
		}

		public string[] GetServerSideFunctions() {
			return ServerSideFunctions;
		}

		public bool GetHasDynamicProperty() {
			return HasDynamicProperty;
		}

		public bool GetSourceResolvesConstantColumns() {
			return SourceResolvesConstantColumns;
		}
	}
}
