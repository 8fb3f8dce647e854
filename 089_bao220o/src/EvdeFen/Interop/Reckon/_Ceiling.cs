/*
 * Counts the entries in a single attribute value whose entries are separated by "+", and returns
 * the count as a string.
 */
using System;
using System.Text;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Returns the number of items in the specified attribute.
    /// </summary>
    internal class _Ceiling : Formatter {

		public string GetValue(string[] attributes, string[] parameters) {
            if (attributes.Length > 1) {
                throw new FormatterException(Utilities.GetName(this), "This formatter accepts only single valued attributes.");
            }
            // With exactly one non-null attribute guaranteed past this point, the split below
            // always has a value to work on.
            if (attributes.Length < 1 || attributes[0] == null) {
                throw new FormatterException(Utilities.GetName(this), "The attribute does not exist. This formatter cannot be called with non-existant attributes.");
            }
            if (parameters.Length > 0) {
				throw new FormatterException(Utilities.GetName(this), "Formatter accepts no parameters.");
			}
            string[] rows = Utilities.Split(attributes[0], false, "+");
            // When Split returns null the result is "0"; otherwise the length is converted, e.g.
            // three pieces give "3".
            string returnString = rows == null ? "0" : Utilities.Convert(rows.Length);
            return returnString;
        }

		public string GetSchema() {
            string selfPath = "";
            return selfPath;
		}
    }
}
