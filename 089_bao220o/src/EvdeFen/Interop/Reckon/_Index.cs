/*
 * Picks one entry from a "+"-separated attribute value, using a 1-based index passed as the only
 * parameter. It splits that entry on "*" into exactly two parts and returns the second part.
 */
using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Returns the value of the item at the specified index.
    /// </summary>
    internal class _Index : Formatter {

		public string GetValue(string[] attributes, string[] parameters) {
            int index;
			string[] rows;
			string row;
            string[] rowValues;
			string returnString;
            if (attributes.Length > 1) {
                throw new FormatterException(Utilities.GetName(this), "This formatter accepts only single valued attributes.");
            }
            if (attributes.Length < 1 || attributes[0] == null) {
                throw new FormatterException(Utilities.GetName(this), "The attribute does not exist. This formatter cannot be called with non-existant attributes.");
            }
            if (parameters.Length != 1) {
                throw new FormatterException(Utilities.GetName(this), "Formatter accepts only one parameter");
            }
            // A non-numeric parameter makes int.Parse throw its own exception, not a
            // FormatterException.
            index = int.Parse(parameters[0]);
            rows = Utilities.Split(attributes[0], false, "+");
            // The index is 1-based. Zero, negative values, values above the entry count and a null
            // split result are all rejected here.
            if (rows == null || rows.Length < index || index < 1) {
                throw new FormatterException(Utilities.GetName(this), "Index was outside the bounds of the items attribute.");
            }
            row = rows[index - 1];
            rowValues = Utilities.Split(row, false, "*");
            // For example, parameter "2" with entries "A*x" and "B*y" selects "B*y", which splits
            // into two parts, so "y" is returned. An entry that does not split into exactly two
            // parts is an error.
            if (rowValues.Length != 2) {
                throw new FormatterException(Utilities.GetName(this), "Format of item indexed is not valid.");
            }
            returnString = rowValues[1];
            return returnString;
        }

		public string GetSchema() {
            string selfPath = "";
            return selfPath;
		}
    }
}
