using System.Collections;

namespace rxo240o {
	/// <summary>
	/// The map of part 068 for settings given by name (ExcelConnectionStringBuilder.UserInputProperties, ConnectionSettings.FillDefaults):
	/// j(key, value) stores a value, replacing the one held.
	/// </summary>
	internal class SettingsMap : Hashtable {
		public void j(object key, object value) {
			this[key] = value;
		}
	}
}
