/*
 * Two formatters each take a single attribute value made of items joined by '+', where each item
 * is a pair joined by '*', and return one side of a chosen pair. Both run the same checks in the
 * same order: exactly one non-null value, then exactly one parameter, then that parameter read as
 * a 1-based item index. KnY returns the text after '*'. KnG returns the text before '*' only when
 * it parses as a number, and otherwise returns an empty string. Validation failures raise
 * ScriptException tagged with StringUtil.RM(this).
 */
using System;

namespace rqo220f {
    internal class KnY : vRt {
        public string uj(string[] values, string[] parameters) {
            int index;
            string[] items;
            string item;
            string[] parts;
            string result;
            // Together with the next check, this requires exactly one value, and that value must
            // not be null.
            bool ok = values.Length <= 1;
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "This formatter accepts only single valued attributes.");
            }
            ok = values.Length >= 1 && values[0] != null;
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "The attribute does not exist. This formatter cannot be called with non-existant attributes.");
            }
            ok = parameters.Length == 1;
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "Formatter accepts only one parameter");
            }
            // Non-numeric or out-of-range parameter text throws int.Parse's own exception, not
            // ScriptException.
            index = int.Parse(parameters[0]);
            items = StringUtil.dc(values[0], false, "+");
            // The index is 1-based and must lie in 1..items.Length. With two items, 0 and 3 are
            // rejected and 2 selects items[1].
            ok = items != null && items.Length >= index && !(index < 1);
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "Index was outside the bounds of the items attribute.");
            }
            item = items[index - 1];
            // Each selected item must break into exactly two parts around "*". If StringUtil.dc yields the
            // pieces between '+', then for "3*abc+x*y" and index 1 the item is "3*abc" and this
            // method returns "abc".
            parts = StringUtil.dc(item, false, "*");
            // A '*' missing from the item, or a second '*' in it, fails here if dc splits on every
            // '*'.
            ok = parts.Length == 2;
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "Format of item indexed is not valid.");
            }
            result = parts[1];
            return result;
        }
        /// <summary>
        /// Returns an empty string in every case.
        /// </summary>
        public string wB() {
            string result = "";
            return result;
        }
        public KnY() {
        }
    }
    internal class KnG : vRt {
        public string uj(string[] values, string[] parameters) {
            int index;
            string[] items;
            string item;
            string[] parts;
            string result;
            bool ok = values.Length <= 1;
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "This formatter accepts only single valued attributes.");
            }
            ok = values.Length >= 1 && values[0] != null;
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "The attribute does not exist. This formatter cannot be called with non-existant attributes.");
            }
            ok = parameters.Length == 1;
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "Formatter accepts only one parameter");
            }
            index = int.Parse(parameters[0]);
            items = StringUtil.dc(values[0], false, "+");
            ok = items != null && items.Length >= index && !(index < 1);
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "Index was outside the bounds of the items attribute.");
            }
            item = items[index - 1];
            parts = StringUtil.dc(item, false, "*");
            ok = parts.Length == 2;
            if (!ok) {
                throw new ScriptException(StringUtil.RM(this), "Format of item indexed is not valid.");
            }
            // A numeric left part is returned and anything else gives "". For "3*abc" the result
            // is "3"; for "x*y" it is "".
            ok = !IsInteger(parts[0]) && !this.IsNumber(parts[0]);
            if (!ok) {
                result = parts[0];
            } else {
                result = "";
            }
            return result;
        }
        /// <summary>
        /// The number must fit in int and follow the current culture's format. Text that overflows
        /// int returns false here, but IsNumber may still accept it.
        /// </summary>
        public bool IsInteger(string text) {
            try {
                int.Parse(text);
                return true;
            } catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// double.Parse also accepts decimals and exponents such as "1.5e3", read with the current
        /// culture.
        /// </summary>
        public bool IsNumber(string text) {
            try {
                double.Parse(text);
                return true;
            } catch (Exception) {
                return false;
            }
        }
        public string wB() {
            string result = "";
            return result;
        }
        public KnG() {
        }
    }
}
