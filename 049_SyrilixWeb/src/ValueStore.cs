using System;
using System.Collections.Generic;
using Syrilix.Common;
using Syrilix.Reflection;

namespace Syrilix.Web {
	/// <summary>
	/// This valuestore stores values and makes them available for templates. It is flat in nature.
	/// This mean that there are no retrieval methods on this object, one should use <see cref="TemplateApplicator"/> for this. 
	/// See <see cref="ValueStoreExtension.ApplyTemplate(IValueStore, string)"/> for more detail.
	/// </summary>
	internal class ValueStore : IValueStore {
		#region Private and Protected Members

		/// <summary>
		/// Contains all values stored in the valuestore.
		/// </summary>
		private readonly IDictionary<string, object> _values = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

		#endregion

		#region IValueStore Implementation

		/// <summary>
		/// Sets the value for the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.ArgumentNullException">Exception is thrown when one of the arguments is null or empty.</exception>
		public void SetValue(string name, object value) {
			if (string.IsNullOrEmpty(name)) {
				throw new ArgumentNullException("name");
			}

			// The longest prefix of the dotted name that already resolves to a value receives the
			// rest as a property. For "LastResponse.Status" with a stored LastResponse the
			// property is set on that object.
			PathUtility pathUtility = PathUtility.Property;
			string longestMatch = name;
			string keyName;
			while (true) {
				longestMatch = pathUtility.RemoveLastSegment(longestMatch);
				keyName = pathUtility.RemoveSubPathFromStart(longestMatch, name);

				if (string.IsNullOrEmpty(longestMatch)) {
					break;
				}

				object valueObject;
				if (!TryGetValue(_values, longestMatch, string.Empty, out valueObject)) {
					continue;
				}

				Reflect.SetPropertyValue(valueObject, keyName, value);
				return;
			}

			// No existing prefix found: the whole name becomes a new top-level key, dots included.
			_values[keyName] = value;
		}

		/// <summary>
		/// Gets the value for the specified name.
		/// </summary>
		/// <param name="key">The name.</param>
		/// <returns></returns>
		/// <exception cref="MissingValueStoreEntryException">Thrown when the value could not be found.</exception>
		public object GetValue(string key) {
			object value;
			bool success = TryGetValue(_values, key, string.Empty, out value);
			if (!success) {
				throw new MissingValueStoreEntryException(key);
			}
			return value;
		}

		/// <summary>
		/// Tries to retrieve the value for the given key and optional property name from the given <paramref name="values"/>.
		/// </summary>
		/// <param name="value">The value of the key/property name.</param>
		/// <param name="values">The dictionary with key/values.</param>
		/// <param name="key">The key.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>True if the contains the specified value, false otherwise.</returns>
		private static bool TryGetValue(IDictionary<string, object> values, string key, string propertyName, out object value) {
			value = null;
			// A dotted key that is not stored as a whole is split from the right: "A.B.C" tries
			// "A.B" with property "C", then "A" with "B.C".
			if (!key.Contains(".") && !values.ContainsKey(key)) {
				return false;
			}

			if (values.ContainsKey(key)) {
				if (string.IsNullOrEmpty(propertyName)) {
					value = values[key];
					return true;					
				}
				try {
					value = Reflect.GetPropertyValue(values[key], propertyName);	
				} catch (UnknownPropertyException) {
					return false;
				}
			    return true;
			}

			MoveKeyNamePartToPropertyName(ref key, ref propertyName);

			return TryGetValue(values, key, propertyName, out value);
		}

		private static void MoveKeyNamePartToPropertyName(ref string key, ref string propertyName) {
			PathUtility pathUtility = PathUtility.Property;
			propertyName = pathUtility.Combine(pathUtility.GetLeafName(key), propertyName);
			key = pathUtility.RemoveLastSegment(key);
		}

		/// <summary>
		/// Determines if a valuestore entry contains the specified property.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>True if the value could be found, false otherwise.</returns>
		public bool Contains(string propertyName) {
			object value;
			return TryGetValue(_values, propertyName, string.Empty, out value);
		}

		#endregion
	}
}
