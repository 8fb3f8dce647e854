/*
 * Static helpers for byte arrays, integers and text: bounded array copies, two integer-to-byte
 * encodings, delimiter splitting, number parsing, case-insensitive comparison, and conversion
 * between strings and bytes in UTF-8 or the platform default encoding. Slice and ToBytesOrEmpty
 * both end in CopyRange, so non-null input always comes back as a new array. ByteWriter.WriteInt
 * relies on EncodeInt.
 */
using System;
using System.Text;


using System.Globalization;

namespace App.BingAdo {
    internal sealed class TextCodec : BinaryBase {
        public static byte[] ToBytesOrEmpty(byte[] data) {
            byte[] result = (data == null) ? BinaryBase.l : CopyRange(data, 0, data.Length);
            return result;
        }
        /// <summary>
        /// Clamps instead of throwing. With a 10-byte array, offset 12 and length 5 become 10 and
        /// 0, giving an empty copy; offset -3 becomes 0; and offset 8 with length 5 is cut to 2
        /// bytes. Null data yields BinaryBase.l.
        /// </summary>
        public static byte[] Slice(byte[] data, int offset, int length) {
            byte[] result;
            bool emptyParam = data==null;
            if(emptyParam) {
                result = BinaryBase.l;
            } else {
                bool isValidOff = (offset >= 0);
                if(!isValidOff) {
                    offset = 0; //init
                } else {
                    bool inBounds = (offset <= data.Length);
                    if(!inBounds) {
                        offset = data.Length; //set
                    }
                }

                bool isValidLen = (length >= 0);
                if(!isValidLen) {
                    length = 0; //size
                }

                bool isCopySafu = (offset+length <= data.Length);
                if(!isCopySafu) {
                    length = data.Length-offset; //copylen
                }

                result = CopyRange(data, offset, length);              

            }
            return result;
        }
        private static byte[] CopyRange(byte[] data, int offset, int length) {
            byte[] copy = new byte[length];
            RuntimeUtil.CopyBytes(data, offset, copy, 0, length);
            byte[] result = copy;
            return result;
        }
        /// <summary>
        /// Writes the fewest bytes that hold value, lowest byte first. High zero bytes are dropped
        /// while more than one byte remains, so 0x1234 becomes {0x34, 0x12} and 0 becomes {0}. A
        /// negative value keeps all four bytes because its top byte is never zero.
        /// </summary>
        internal static byte[] EncodeInt(int value) {
            int size = 4;
            uint mask = 0xff000000;
            while((size > 1) && (value & mask) == 0) {
                --size;
                mask >>= 8;
            }
            byte[] bytes = new byte[size];
            int j = 0;
            while(j < size) {
                bytes[j] = (byte) value;
                ++j; value >>= 8;
            }
            byte[] result = bytes;
            return result;
        }
        /// <summary>
        /// Writes big-endian into exactly size bytes, capped at 4, and drops higher bits: value
        /// 0x12345 with size 2 gives {0x23, 0x45}.
        /// </summary>
        internal static byte[] EncodeIntFixed(int value, int size) {
            size = System.Math.Min(size, 4);
            byte[] bytes = new byte[size];
            int i = 0;
            while(i < size) {
                bytes[size - i++ - 1] = (byte) (value & 0xFF);
                value >>= 8;
            }
            byte[] result = bytes;
            return result;
        }
        /// <summary>
        /// Splits on any single character found in delimiters. A null or empty text gives an empty
        /// array.
        /// </summary>
        public static string[] SplitTrim(string text, string delimiters, bool trim, bool keepEmpty) {
            bool isNull = (text==null) || (text.Length==0);
            string[] result;
            if(isNull) {
                result = new string[0];
            } else {
                char[] chars = text.ToCharArray(); //source
                char[] delims = delimiters.ToCharArray(); //delimiters
                ObjectList parts = new ObjectList(); //store
                int start = 0, pos = 0, d, from, to;
                while(pos < chars.Length) { // try each
                    d = 0;
                    while(d < delims.Length) {
                        bool matched = (chars[pos] == delims[d]);
                        // On a delimiter, the span from start to pos is optionally trimmed by
                        // moving from and to inward. In "a, ,b" the second span begins at 2 and
                        // ends at 3, trims to an empty span, and is kept only if keepEmpty is set.
                        if(matched) { // match token @ pos,d
                            from = start;
                            to = pos;
                            bool hasSpace = trim;
                            if(hasSpace) {
                                while((from < to) && char.IsWhiteSpace(chars[from])) {
                                    ++from;
                                }
                                while((from < to) && char.IsWhiteSpace(chars[to-1])) {
                                    --to;
                                }
                            }
                            bool request = (from!=to) || keepEmpty;
                            if(request) {//this token found in string
                                parts.Add(StringHelper.K(text, from, to));
                            }
                            start = pos + 1;
                            break;
                        }
                        ++d;
                    }
                    ++pos;
                }

                // Text after the last delimiter is added here. A trailing delimiter leaves start
                // equal to the length, so no empty final part is added even with keepEmpty.
                bool hasExtra = (start < text.Length);
                if(hasExtra) { //remaining string
                    string rest = StringHelper.s(text, start);
                    if(trim) {
                        rest = rest.Trim(); //remove whitespace
                    }
                    if((rest.Length > 0) || keepEmpty) {
                        parts.Add(rest);
                    }
                }
                result = (string[])parts.ToArray(typeof(string));
            }
            return result;
        }
        public static long ParseLong(string text) {
            long value = ParseLongRadix(text, 10);
            return value;
        }
        /// <summary>
        /// Only radix 16 changes the parse style; any other radix is read as a decimal integer.
        /// HexNumber accepts no 0x prefix, and long.Parse throws on malformed or overflowing input.
        /// </summary>
        public static long ParseLongRadix(string text, int radix) {
            NumberStyles ns = (radix == 16) ? NumberStyles.HexNumber : NumberStyles.Integer;
            long value = long.Parse(text, ns);
            return value;
        }
        public static char CharAt(TextBuilder builder, int index) {
            char ch = builder.J(index);
            return ch;
        }
        /// <summary>
        /// end is exclusive and becomes a length of end - start for builder.y.
        /// </summary>
        public static string SubstringOf(TextBuilder builder, int start, int end) {
            string ch = builder.y(start, end - start);
            return ch;
        }
        public static string SubstringToEnd(TextBuilder builder, int start) {
            string s1 = SubstringOf(builder, start, builder.s());
            return s1;
        }
        public static string SubstringFrom(string text, int start) {
            string ch = text.Substring(start);
            return ch;
        }
        public static string SubstringRange(string text, int start, int end) {
            string ch = text.Substring(start, end-start);
            return ch;
        }
        public static bool EqualsIgnoreCase(string left, string right) {
            bool r = (CompareIgnoreCase(left,right) == 0);
            return r;
        }
        /// <summary>
        /// Ordinal comparison ignoring case, so culture rules play no part. A null string sorts
        /// before any other, and two nulls are equal.
        /// </summary>
        public static int CompareIgnoreCase(string left, string right) {
            int r = System.String.Compare(left, right, StringComparison.OrdinalIgnoreCase);
            return r;
        }
        internal static string DecodeDefault(byte[] data) {
            string text = GetStringDefault(data, 0, data.Length);
            return text;
        }
        /// <summary>
        /// Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET Core,
        /// so bytes from the default helpers can differ by runtime.
        /// </summary>
        internal static System.Text.Encoding DefaultEncoding() {
            System.Text.Encoding encoding = System.Text.Encoding.Default;
            return encoding;
        }
        internal static string GetStringDefault(byte[] data, int offset, int count) {
            string text = DefaultEncoding().GetString(data, offset, count);
            return text;
        }
        internal static string DecodeUtf8Trimmed(byte[] data) {
            string text;
            // Only one trailing zero byte is removed: {0x41, 0, 0} decodes to A followed by a NUL
            // character.
            bool endsWithZero = ((data != null) && (data.Length > 0) && (data[data.Length-1]==0));
            if(endsWithZero) {
                text = DecodeUtf8(data, 0, data.Length-1);
            } else {
                text = DecodeUtf8(data, 0, data.Length);
            }
            return text;
        }
        internal static string DecodeUtf8(byte[] data, int offset, int count) {
            string text = System.Text.Encoding.UTF8.GetString(data, offset, count);
            return text;
        }
        internal static byte[] GetBytesDefault(string text) {
            byte[] bytes = DefaultEncoding().GetBytes(text);
            return bytes;
        }
        internal static byte[] EncodeUtf8(string text) {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            return bytes;
        }
        /// <summary>
        /// Parses into Int32 before widening, so eight digits with the top bit set come out
        /// negative, with FFFFFFFF giving -1.
        /// </summary>
        internal static long ParseHex(string text) { //hex to int
            long value = Int32.Parse(text, NumberStyles.HexNumber);
            return value;
        }
    }
}
