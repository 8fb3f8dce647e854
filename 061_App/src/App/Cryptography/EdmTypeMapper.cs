/*
 * Maps between OData Edm type names, integer type codes and JSON type names. ParseEdmTypeCode
 * turns a name into a code by suffix matching. GetEdmTypeName and GetJsonTypeName turn a code back
 * into a name, falling back to "Edm.String" or "string" for any unlisted code. GetWiderNumericType
 * picks the wider of two Edm numeric names. The mapping is lossy: Edm.Int16 parses to 11, which
 * comes back as Edm.Int32, and codes 5 and 6 both become Edm.DateTime, though the JSON names keep
 * date and datetime apart.
 */
using System;
using System.IO.Compression;

namespace App.Cryptography {
	internal class EdmTypeMapper {	
		public static string ConvertTypeName(string typeName) {
			// The code comes from EdmTypeParser.I, so ParseEdmTypeCode is not involved on this
			// path.
			string returncmd = GetEdmTypeName(EdmTypeParser.I(typeName));
			return returncmd;
		}

		public static string GetEdmTypeName(int typeCode) {
			// Starts as Edm.String, so any code not listed, such as 16 from an unmatched parse,
			// falls back to it.
			string returncmd = "Edm.String";
			if(typeCode == 8)
				returncmd = "Edm.Double";
			else if(typeCode == 7)
				returncmd = "Edm.Decimal";
			else if(typeCode == 3)
				returncmd = "Edm.Boolean";
			else if(typeCode == 17)
				returncmd = "Edm.Time";
			else if(typeCode == 5 || typeCode == 6) 
				returncmd = "Edm.DateTime";
			else if(typeCode == 11)
				returncmd = "Edm.Int32";
			else if(typeCode == 12)
				returncmd = "Edm.Int64";
			else if(typeCode == 1) 
				returncmd = "Edm.Binary";
			else if(typeCode == 9)
				returncmd = "Edm.Guid";
			return returncmd;
		}

		public static string GetJsonTypeName(int typeCode) {
			string returncmd = "string";
			if(typeCode == 8)
				returncmd = "double";
			else if(typeCode == 7)
				returncmd = "decimal";
			else if(typeCode == 3)
				returncmd = "boolean";
			else if(typeCode == 17)
				returncmd = "time";
			else if(typeCode == 5)
				returncmd = "date";
			else if(typeCode == 6) 
				returncmd = "datetime";
			else if(typeCode == 11)
				returncmd = "integer";
			else if(typeCode == 12)
				returncmd = "long";
			else if(typeCode == 1) 
				returncmd = "binary";
			else if(typeCode == 9)
				returncmd = "uuid";
			return returncmd;
		}

		public static int ParseTypeCode(string typeName) {
			// Passes false for allowGuid, so "Edm.Guid" yields 16, which GetEdmTypeName turns into
			// Edm.String.
			int returncmd = ParseEdmTypeCode(typeName, false);
			return returncmd;
		}

		public static int ParseEdmTypeCode(string typeName, bool allowGuid) {
			int returncmd = 0;
			// Checks use EndsWith, so a qualified name such as "x.Edm.Int64" still matches, and
			// "Edm.Date" cannot catch "Edm.DateTime" because that name does not end with it.
			// "Edm.Time" alone needs an exact match. A null typeName throws NullReferenceException
			// at the first check.
			if(typeName.EndsWith("Edm.Boolean"))
				returncmd = 3;
			else if(typeName.EndsWith("Edm.Date"))
				returncmd = 5;
			else if(typeName.EndsWith("Edm.DateTime") || typeName.EndsWith("Edm.DateTimeOffset"))
				returncmd = 6;
			else if(typeName.Equals("Edm.Time") || typeName.EndsWith("Edm.TimeOfDay"))
				returncmd = 17;
			else if(typeName.EndsWith("Edm.Double") || typeName.EndsWith("Edm.Single"))
				returncmd = 8;
			else if(typeName.EndsWith("Edm.Decimal"))
				returncmd = 7;
			else if(typeName.EndsWith("Edm.Byte") || typeName.EndsWith("Edm.SByte") || typeName.EndsWith("Edm.Int16") || typeName.EndsWith("Edm.Int32"))
				returncmd = 11;
			else if(typeName.EndsWith("Edm.Int64"))
				returncmd = 12;
			else if(typeName.EndsWith("Edm.Binary"))
				returncmd = 1;
			else if(allowGuid && typeName.EndsWith("Edm.Guid"))
				returncmd = 9;
			else {
				// 16 is returned for every unmatched name and is absent from both name tables, so
				// it maps back to the string fallbacks.
				returncmd = 16;
			}
			return returncmd;
		}

		public static string GetWiderNumericType(string first, string second) {
			string returncmd;
			// The first test that succeeds for either argument decides, in the order Double,
			// Decimal, Int64, Int32, Int16, SByte, Byte; for example, Int32 and Decimal give
			// Edm.Decimal.
			if(StringHelper2.vw(first, "Edm.Double") || StringHelper2.vw(second, "Edm.Double")) {
				returncmd = "Edm.Double";
			}
			else if(StringHelper2.vw(first, "Edm.Decimal") || StringHelper2.vw(second, "Edm.Decimal")) {
				returncmd = "Edm.Decimal";
			}
			else if(StringHelper2.vw(first, "Edm.Int64") || StringHelper2.vw(second, "Edm.Int64")) {
				returncmd = "Edm.Int64";
			}
			else if(StringHelper2.vw(first, "Edm.Int32") || StringHelper2.vw(second, "Edm.Int32")) {
				returncmd = "Edm.Int32";
			}
			else if(StringHelper2.vw(first, "Edm.Int16") || StringHelper2.vw(second, "Edm.Int16")) {
				returncmd = "Edm.Int16";
			}
			else if(StringHelper2.vw(first, "Edm.SByte") || StringHelper2.vw(second, "Edm.SByte")) {
				returncmd = "Edm.SByte";
			}
			else if(StringHelper2.vw(first, "Edm.Byte") || StringHelper2.vw(second, "Edm.Byte")) {
				returncmd = "Edm.Byte";
			}
			else
				returncmd = first;
			// When no test succeeds, first comes back unchanged, whatever second holds.
			return returncmd ;
		}

	}
}
