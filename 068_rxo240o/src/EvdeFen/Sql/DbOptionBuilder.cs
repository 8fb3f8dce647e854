/*
 * Collects driver options keyed by DbOptions and returns them through typed getters. Config can be
 * chained and stores a value only the first time an option is set. Each getter checks the runtime
 * type of the stored object and returns the caller's fallback when the option is missing or holds
 * another type. DbOption reads its settings through these getters.
 */
using rxo240o;

namespace EvdeFen.Sql {
	public class DbOptionBuilder {
		Jfg<DbOptions, object> _options = new Jfg<DbOptions, object>();

		/// <summary>
		/// First write wins: Config(X, true).Config(X, false) leaves X true, because SetOption
		/// ignores keys that are already present.
		/// </summary>
		public DbOptionBuilder Config(DbOptions option, object val) {
			SetOption(option, val);
			return this;
		}

		public string GetConfigAsString(DbOptions configName) {
			return GetConfigAsString(configName, "");
		}

		public string GetConfigAsString(DbOptions configName, string nullValue) {
			object o = GetOption(configName);
			if(o is string) {
				return (string)o;
			}

			// A string array stored for the option is passed to PY.pn with a comma and true,
			// instead of being returned as an array.
			if(o is string[]) {
				return PY.pn(",", (string[])o, true);
			}

			return nullValue;
		}

		public string[] GetConfigAsStringArray(DbOptions configName) {
			return GetConfigAsStringArray(configName, new string[] { });
		}

		public string[] GetConfigAsStringArray(DbOptions configName, string[] nullValue) {
			object o = GetOption(configName);
			if(o is string[]) {
				return (string[])o;
			} else {
				return nullValue;
			}
		}

		public bool GetConfigAsBoolean(DbOptions configName) {
			return GetConfigAsBoolean(configName, false);
		}

		public bool GetConfigAsBoolean(DbOptions configName, bool nullValue) {
			object o = GetOption(configName);
			if(o is bool) {
				return (bool)o;
			} else {
				return nullValue;
			}
		}

		public int GetConfigAsInteger(DbOptions configName) {
			// The fallback is -1 when the option is absent or is not a boxed int; a stored long or
			// short also gets the fallback.
			return GetConfigAsInteger(configName, -1);
		}

		public int GetConfigAsInteger(DbOptions configName, int nullValue) {
			object o = GetOption(configName);
			if(o is int) {
				return (int)o;
			} else {
				return nullValue;
			}
		}

		public object GetConfigAsObject(DbOptions configName) {
			object o = GetOption(configName);
			return o;
		}

		public object GetConfigAsObject(DbOptions configName, object nullValue) {
			object o = GetOption(configName);
			if(o == null) {
				return nullValue;
			} else {
				return o;
			}
		}

		public void Clear() {
			_options.Clear();
		}

		public void Copy(DbOptionBuilder obj) {
			// Calls y directly instead of going through SetOption, so SetOption's ContainsKey
			// check does not apply to copied keys.
			JZh keys = PY.gp<DbOptions, object>(obj._options);
			while(keys.WD()) {
				DbOptions name = (DbOptions)keys.We();
				this._options.y(name, obj._options.y(name));
			}
		}

		void SetOption(DbOptions configName, object configValue) {
			if(!this._options.ContainsKey(configName)) {
				this._options.y(configName, configValue);
			}
		}

		object GetOption(DbOptions configName) {
			if(this._options.ContainsKey(configName)) {
				return this._options.y(configName);
			} else {
				return null;
			}
		}
	}
}
