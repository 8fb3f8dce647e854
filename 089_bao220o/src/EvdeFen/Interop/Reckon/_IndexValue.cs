/*
 * Uses the same 1-based "+" then "*" lookup as _Index, but returns the first part of the chosen
 * entry. That part is returned only when it parses as a number; otherwise the result is an empty
 * string. isInt and isDouble test parsing by catching the exception a failed parse throws.
 */
using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Returns the numeric key of the item at the specified index, or an empty string.
    /// </summary>
    internal class _IndexValue : Formatter {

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
            // As in _Index, a non-numeric parameter throws from int.Parse rather than as a
            // FormatterException.
            index = int.Parse(parameters[0]);
            rows = Utilities.Split(attributes[0], false, "+");
            if (rows == null || rows.Length < index || index < 1) {
                throw new FormatterException(Utilities.GetName(this), "Index was outside the bounds of the items attribute.");
            }
            row = rows[index - 1];
            rowValues = Utilities.Split(row, false, "*");
            if (rowValues.Length != 2) {
                throw new FormatterException(Utilities.GetName(this), "Format of item indexed is not valid.");
            }
            // For entry "12*Widget" this returns "12", and for "abc*Widget" it returns "". A
            // decimal such as "1.5" fails isInt but can still pass isDouble, which depends on the
            // current culture's number format.
            returnString = !isInt(rowValues[0]) && !isDouble(rowValues[0]) ? "" : rowValues[0];
            return returnString;
		}

		/// <summary>
		/// Any exception from int.Parse yields false, including one for null or an out-of-range
		/// value.
		/// </summary>
		public bool isInt(string s) {
			try {
				int.Parse(s);
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public bool isDouble(string s) {
			try {
				double.Parse(s);
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public string GetSchema() {
            string selfPath = "";
            return selfPath;
		}
    }
}
