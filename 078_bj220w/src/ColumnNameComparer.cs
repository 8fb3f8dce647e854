/*
 * Orders ValueRow objects by the value Hn returns for "ColumnName", using string.Compare. If
 * either row is null, the rows compare equal. eo supplies the same value as a row's key.
 */
namespace bj220w {
    using System;
    
    internal class ColumnNameComparer : KeyComparer<ValueRow> {
        public override int gW(ValueRow left, ValueRow right) {
            if ((left != null && right != null)) {
                string[] keys = new string[] {
                        "ColumnName"};
                int result = 0;
                // If Hn throws uT, result keeps its last value, which is 0 when the throw happens
                // on the first key.
                try {
                    for (int i = 0; (i < keys.Length); i = (i + 1)) {
                        string leftValue = left.Hn(keys[i]);
                        string rightValue = right.Hn(keys[i]);
                        result = string.Compare(leftValue, rightValue);
                        if ((result != 0)) {
                            break;
                        }
                    }

                }
                catch (uT ) {
                }

                return result;
            }
            else {
                return 0;
            }
        }
        
        protected internal override string eo(ValueRow row) {
            try {
                return row.Hn("ColumnName");
            }
            catch (uT ) {
                // A uT from Hn gives an empty key instead of an exception.
                return "";
            }
        }
    }
}
