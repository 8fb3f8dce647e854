using System.Collections.Generic;

namespace rlo220g {
	/// <summary>The batchUpdate requests of the sheet procedures: Run sends the requests of a body to the SpreadsheetId's spreadsheet.</summary>
	internal static class BatchUpdate {
		public static jcx[] Run(jlb context, string spreadsheetId, YT body) {
			return Google.Send(context, "POST", Google.Sheets + xa.hh(spreadsheetId) + ":batchUpdate", body.ToString(), "/json/replies");
		}

		/// <summary>The sheet properties the settings give (SheetId, Title, Index, grid sizes, Hidden, RightToLeft...) under a path; the names of the fields given.</summary>
		public static string Properties(YT body, jcx settings, string path) {
			object[] fields = {
				"SheetId", "sheetId", ju.Number, "Title", "title", ju.String, "Index", "index", ju.Number, "SheetType", "sheetType", ju.String,
				"RowCount", "gridProperties/rowCount", ju.Number, "ColumnCount", "gridProperties/columnCount", ju.Number,
				"FrozenRowCount", "gridProperties/frozenRowCount", ju.Number, "FrozenColumnCount", "gridProperties/frozenColumnCount", ju.Number,
				"HideGridlines", "gridProperties/hideGridlines", ju.Boolean, "Hidden", "hidden", ju.Boolean, "RightToLeft", "rightToLeft", ju.Boolean
			};
			List<string> given = new List<string>();
			for(int i = 0; i < fields.Length; i += 3) {
				string value = settings.yG((string)fields[i]);
				if(!xa.hw(value)) {
					body.F(path + "/" + fields[i + 1], value, (ju)fields[i + 2]);
					if(i > 0) {
						given.Add(((string)fields[i + 1]).Replace('/', '.'));
					}
				}
			}
			return string.Join(",", given);
		}
	}

	/// <summary>AddSheet: adds a sheet with the properties given.</summary>
	internal class Yjl : aI {
		public void fp(jlb context) {
			YT body = new YT();
			BatchUpdate.Properties(body, context.yL(), "/json/requests[0]/addSheet/properties");
			jcx[] replies = BatchUpdate.Run(context, context.ya("SpreadsheetId"), body);
			Google.Write(context, "SheetId", replies.Length == 0 ? null : replies[0].yG("addSheet.properties.sheetId"));
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>DeleteSheet: deletes the sheet of the SheetId.</summary>
	internal class Yjg : aI {
		public void fp(jlb context) {
			YT body = new YT();
			body.F("/json/requests[0]/deleteSheet/sheetId", context.ya("SheetId"), ju.Number);
			BatchUpdate.Run(context, context.ya("SpreadsheetId"), body);
			Google.Write(context);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>UpdateSheet: changes the properties given of the sheet of the SheetId.</summary>
	internal class YjZ : aI {
		public void fp(jlb context) {
			YT body = new YT();
			string fields = BatchUpdate.Properties(body, context.yL(), "/json/requests[0]/updateSheetProperties/properties");
			body.F("/json/requests[0]/updateSheetProperties/fields", fields, ju.String);
			BatchUpdate.Run(context, context.ya("SpreadsheetId"), body);
			Google.Write(context);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>FormatRange: gives the cells of the Range (A1) of the sheet a BackgroundColor (#rrggbb), Bold, FontSize and FontFamily.</summary>
	internal class Yjr : aI {
		public void fp(jlb context) {
			YT body = new YT();
			string request = "/json/requests[0]/repeatCell/";
			body.F(request + "range/sheetId", context.ya("SheetId"), ju.Number);
			if(!xa.hw(context.ya("Range"))) {
				Yjn range = new Yjn(context.ya("Range"));
				body.F(request + "range/startRowIndex", (range.d() - 1).ToString(), ju.Number);
				body.F(request + "range/startColumnIndex", (range.k() - 1).ToString(), ju.Number);
				if(range.g() > 0) {
					body.F(request + "range/endRowIndex", range.g().ToString(), ju.Number);
				}
				if(range.S() > 0) {
					body.F(request + "range/endColumnIndex", range.S().ToString(), ju.Number);
				}
			}
			List<string> fields = new List<string>();
			string colour = context.ya("BackgroundColor");
			if(!xa.hw(colour)) {
				string hex = colour.TrimStart('#');
				string[] names = { "red", "green", "blue" };
				for(int i = 0; i < 3; i++) {
					double part = int.Parse(hex.Substring(i * 2, 2), global::System.Globalization.NumberStyles.HexNumber) / 255.0;
					body.F(request + "cell/userEnteredFormat/backgroundColor/" + names[i], part.ToString("R", global::System.Globalization.CultureInfo.InvariantCulture), ju.Number);
				}
				fields.Add("userEnteredFormat.backgroundColor");
			}
			string[] text = { "Bold", "bold", "FontSize", "fontSize", "FontFamily", "fontFamily" };
			for(int i = 0; i < text.Length; i += 2) {
				if(!xa.hw(context.ya(text[i]))) {
					body.F(request + "cell/userEnteredFormat/textFormat/" + text[i + 1], context.ya(text[i]), i == 0 ? ju.Boolean : i == 2 ? ju.Number : ju.String);
					fields.Add("userEnteredFormat.textFormat." + text[i + 1]);
				}
			}
			body.F(request + "fields", string.Join(",", fields), ju.String);
			BatchUpdate.Run(context, context.ya("SpreadsheetId"), body);
			Google.Write(context);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>CopySheet: copies the sheet to the DestinationSpreadsheetId's spreadsheet (named SheetName there when given); gives the copy's SheetId.</summary>
	internal class YjS : aI {
		public void fp(jlb context) {
			string destination = context.ya("DestinationSpreadsheetId");
			YT body = new YT();
			body.F("/json/destinationSpreadsheetId", destination, ju.String);
			jcx[] copy = Google.Send(context, "POST", Google.Sheets + xa.hh(context.ya("SpreadsheetId")) + "/sheets/" + xa.hh(context.ya("SheetId")) + ":copyTo", body.ToString(), null);
			string sheetId = copy[0].yG("sheetId");
			if(!xa.hw(context.ya("SheetName"))) {
				YT rename = new YT();
				rename.F("/json/requests[0]/updateSheetProperties/properties/sheetId", sheetId, ju.Number);
				rename.F("/json/requests[0]/updateSheetProperties/properties/title", context.ya("SheetName"), ju.String);
				rename.F("/json/requests[0]/updateSheetProperties/fields", "title", ju.String);
				BatchUpdate.Run(context, destination, rename);
			}
			Google.Write(context, "SheetId", sheetId);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>Grows a sheet (T: its spreadsheet, sheet id, column count and row count) when a write goes past its size.</summary>
	internal static class YjE {
		public static void T(jlb context, jcx settings, string spreadsheetId, string sheetId, string columns, string rows) {
			YT body = new YT();
			body.F("/json/requests[0]/updateSheetProperties/properties/sheetId", sheetId, ju.Number);
			body.F("/json/requests[0]/updateSheetProperties/properties/gridProperties/columnCount", columns, ju.Number);
			body.F("/json/requests[0]/updateSheetProperties/properties/gridProperties/rowCount", rows, ju.Number);
			body.F("/json/requests[0]/updateSheetProperties/fields", "gridProperties.columnCount,gridProperties.rowCount", ju.String);
			BatchUpdate.Run(context, spreadsheetId, body);
		}
	}

	/// <summary>
	/// The procedures' values (Yjj): W readies an operation's settings (a page token left from an earlier call is
	/// dropped), k completes an output row (Success, True when the operation gave none).
	/// </summary>
	internal static class jZT {
		public static void W(jcx settings) {
			settings.yz("NextPageToken");
		}

		public static void k(jcx row) {
			if(row.yM("Success") == 0) {
				row.qK("Success", "True");
			}
		}
	}
}
