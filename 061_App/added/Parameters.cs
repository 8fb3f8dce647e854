using System;
using System.Collections.Generic;

namespace App.Cryptography {
	/// <summary>
	/// The named values of a request, of its inputs and of a response row (names compare without case). A name ending
	/// in '#' (Set("header:name#", v)) adds one more indexed value under the name without the '#'; Get gives the
	/// value of a name, or its first indexed value. The coded names of the part's files: FP (set), QS (get),
	/// Fj (add an indexed value), Pl (remove), Qw (count), FQ (indexed value, counted from 1), kP (set an indexed
	/// value), Qz (the names that match a pattern), Pi (whether any value is set), Pk (the values by name).
	/// </summary>
	internal class ResponseParameters {
		private readonly JsonDictionary values = new JsonDictionary();
		private readonly Dictionary<string, List<string>> indexed = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private bool isError;
		private string errorCode;
		private string errorDescription;

		public string Get(string name) {
			object value = values.Get(name);
			if (value != null || values.ContainsKey(name)) {
				return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			List<string> list;
			return indexed.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
		}

		public void Set(string name, string value) {
			if (name.EndsWith("#")) {
				Fj(name.Substring(0, name.Length - 1), value);
				return;
			}
			values.Put(name, value);
		}

		internal string QS(string name) { return Get(name); }
		internal void FP(string name, string value) { Set(name, value); }

		internal void Fj(string name, string value) {
			List<string> list;
			if (!indexed.TryGetValue(name, out list)) {
				list = new List<string>();
				indexed[name] = list;
			}
			list.Add(value);
		}

		internal void Pl(string name) {
			values.Remove(name);
			indexed.Remove(name);
		}

		public int Count(string name) {
			List<string> list;
			if (indexed.TryGetValue(name, out list)) {
				return list.Count;
			}
			return values.ContainsKey(name) ? 1 : 0;
		}

		internal int Qw(string name) { return Count(name); }

		/// <summary>
		/// The indexed value at index (from 0; the value of a name that has no indexed values is at 0).
		/// </summary>
		public string GetAt(string name, int index) {
			List<string> list;
			if (indexed.TryGetValue(name, out list)) {
				return index < list.Count ? list[index] : null;
			}
			return index == 0 ? Get(name) : null;
		}

		/// <summary>
		/// The indexed value at position (from 1).
		/// </summary>
		internal string FQ(string name, int position) { return GetAt(name, position - 1); }

		/// <summary>
		/// Sets the indexed value at index (from 0; the list grows to reach it).
		/// </summary>
		public void SetAt(string name, string value, int index) {
			List<string> list;
			if (!indexed.TryGetValue(name, out list)) {
				list = new List<string>();
				indexed[name] = list;
			}
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		internal void kP(string name, string value, int index) { SetAt(name, value, index); }

		/// <summary>
		/// The names with a value that match pattern ("*" for all, "prefix*" for those that start with prefix).
		/// </summary>
		internal string[] Qz(string pattern) {
			string prefix = pattern.EndsWith("*") ? pattern.Substring(0, pattern.Length - 1) : null;
			List<string> names = new List<string>();
			foreach (string name in values.KeyList()) {
				if (prefix == null ? FeatureFlags.vw(name, pattern) : name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
					names.Add(name);
				}
			}
			return names.ToArray();
		}

		internal bool Pi() { return values.Count > 0 || indexed.Count > 0; }

		internal JsonDictionary Pk() { return values; }

		public bool IsError() { return isError; }
		public void IsError(bool value) { isError = value; }
		public string ErrorCode() { return errorCode; }
		public void ErrorCode(string value) { errorCode = value; }
		public string ErrorDescription() { return errorDescription; }
		public void ErrorDescription(string value) { errorDescription = value; }

		/// <summary>
		/// Copies every value (and indexed value) of this into target; with overwrite false a name target already has
		/// keeps its value.
		/// </summary>
		internal void Nv(ResponseParameters target, bool overwrite) {
			foreach (string name in values.KeyList()) {
				if (overwrite || target.Get(name) == null) {
					target.values.Put(name, values.Get(name));
				}
			}
			foreach (KeyValuePair<string, List<string>> pair in indexed) {
				if (overwrite || !target.indexed.ContainsKey(pair.Key)) {
					target.indexed[pair.Key] = new List<string>(pair.Value);
				}
			}
		}
	}

	/// <summary>
	/// The parameters of one request (and the rows its response gives).
	/// </summary>
	internal class BatchRequestItem : ResponseParameters {
	}

	/// <summary>
	/// A command's inputs (they always go to its request as they are, so pass-through changes nothing).
	/// </summary>
	internal class InputParameters : BatchRequestItem {
		internal void SetPassThrough(bool value) {
		}
	}
}
