using System.Collections.Generic;

namespace rlo220g {
	/// <summary>The batchUpdate requests of the sheet procedures: Run sends the requests of a body to the SpreadsheetId's spreadsheet.</summary>
	internal static class BatchUpdate {
		public static jcx[] Run(jlb context, string spreadsheetId, JsonBody body) {
			return Google.Send(context, "POST", Google.Sheets + xa.hh(spreadsheetId) + ":batchUpdate", body.ToString(), "/json/replies");
		}

		/// <summary>The sheet properties the settings give (SheetId, Title, Index, grid sizes, Hidden, RightToLeft...) under a path; the names of the fields given.</summary>
		public static string Properties(JsonBody body, jcx settings, string path) {
			object[] fields = {
				"SheetId", "sheetId", JsonValueKind.Number, "Title", "title", JsonValueKind.String, "Index", "index", JsonValueKind.Number, "SheetType", "sheetType", JsonValueKind.String,
				"RowCount", "gridProperties/rowCount", JsonValueKind.Number, "ColumnCount", "gridProperties/columnCount", JsonValueKind.Number,
				"FrozenRowCount", "gridProperties/frozenRowCount", JsonValueKind.Number, "FrozenColumnCount", "gridProperties/frozenColumnCount", JsonValueKind.Number,
				"HideGridlines", "gridProperties/hideGridlines", JsonValueKind.Boolean, "Hidden", "hidden", JsonValueKind.Boolean, "RightToLeft", "rightToLeft", JsonValueKind.Boolean
			};
			List<string> given = new List<string>();
			for(int i = 0; i < fields.Length; i += 3) {
				string value = settings.yG((string)fields[i]);
				if(!xa.hw(value)) {
					body.F(path + "/" + fields[i + 1], value, (JsonValueKind)fields[i + 2]);
					if(i > 0) {
						given.Add(((string)fields[i + 1]).Replace('/', '.'));
					}
				}
			}
			return string.Join(",", given);
		}
	}

	/// <summary>AddSheet: adds a sheet with the properties given.</summary>
	internal class AddSheetOperation : IOperation {
		public void fp(jlb context) {
			JsonBody body = new JsonBody();
			BatchUpdate.Properties(body, context.yL(), "/json/requests[0]/addSheet/properties");
			jcx[] replies = BatchUpdate.Run(context, context.ya("SpreadsheetId"), body);
			Google.Write(context, "SheetId", replies.Length == 0 ? null : replies[0].yG("addSheet.properties.sheetId"));
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>DeleteSheet: deletes the sheet of the SheetId.</summary>
	internal class DeleteSheetOperation : IOperation {
		public void fp(jlb context) {
			JsonBody body = new JsonBody();
			body.F("/json/requests[0]/deleteSheet/sheetId", context.ya("SheetId"), JsonValueKind.Number);
			BatchUpdate.Run(context, context.ya("SpreadsheetId"), body);
			Google.Write(context);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>UpdateSheet: changes the properties given of the sheet of the SheetId.</summary>
	internal class UpdateSheetOperation : IOperation {
		public void fp(jlb context) {
			JsonBody body = new JsonBody();
			string fields = BatchUpdate.Properties(body, context.yL(), "/json/requests[0]/updateSheetProperties/properties");
			body.F("/json/requests[0]/updateSheetProperties/fields", fields, JsonValueKind.String);
			BatchUpdate.Run(context, context.ya("SpreadsheetId"), body);
			Google.Write(context);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>FormatRange: gives the cells of the Range (A1) of the sheet a BackgroundColor (#rrggbb), Bold, FontSize and FontFamily.</summary>
	internal class FormatRangeOperation : IOperation {
		public void fp(jlb context) {
			JsonBody body = new JsonBody();
			string request = "/json/requests[0]/repeatCell/";
			body.F(request + "range/sheetId", context.ya("SheetId"), JsonValueKind.Number);
			if(!xa.hw(context.ya("Range"))) {
				A1Range range = new A1Range(context.ya("Range"));
				body.F(request + "range/startRowIndex", (range.d() - 1).ToString(), JsonValueKind.Number);
				body.F(request + "range/startColumnIndex", (range.k() - 1).ToString(), JsonValueKind.Number);
				if(range.g() > 0) {
					body.F(request + "range/endRowIndex", range.g().ToString(), JsonValueKind.Number);
				}
				if(range.S() > 0) {
					body.F(request + "range/endColumnIndex", range.S().ToString(), JsonValueKind.Number);
				}
			}
			List<string> fields = new List<string>();
			string colour = context.ya("BackgroundColor");
			if(!xa.hw(colour)) {
				string hex = colour.TrimStart('#');
				string[] names = { "red", "green", "blue" };
				for(int i = 0; i < 3; i++) {
					double part = int.Parse(hex.Substring(i * 2, 2), global::System.Globalization.NumberStyles.HexNumber) / 255.0;
					body.F(request + "cell/userEnteredFormat/backgroundColor/" + names[i], part.ToString("R", global::System.Globalization.CultureInfo.InvariantCulture), JsonValueKind.Number);
				}
				fields.Add("userEnteredFormat.backgroundColor");
			}
			string[] text = { "Bold", "bold", "FontSize", "fontSize", "FontFamily", "fontFamily" };
			for(int i = 0; i < text.Length; i += 2) {
				if(!xa.hw(context.ya(text[i]))) {
					body.F(request + "cell/userEnteredFormat/textFormat/" + text[i + 1], context.ya(text[i]), i == 0 ? JsonValueKind.Boolean : i == 2 ? JsonValueKind.Number : JsonValueKind.String);
					fields.Add("userEnteredFormat.textFormat." + text[i + 1]);
				}
			}
			body.F(request + "fields", string.Join(",", fields), JsonValueKind.String);
			BatchUpdate.Run(context, context.ya("SpreadsheetId"), body);
			Google.Write(context);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>CopySheet: copies the sheet to the DestinationSpreadsheetId's spreadsheet (named SheetName there when given); gives the copy's SheetId.</summary>
	internal class CopySheetOperation : IOperation {
		public void fp(jlb context) {
			string destination = context.ya("DestinationSpreadsheetId");
			JsonBody body = new JsonBody();
			body.F("/json/destinationSpreadsheetId", destination, JsonValueKind.String);
			jcx[] copy = Google.Send(context, "POST", Google.Sheets + xa.hh(context.ya("SpreadsheetId")) + "/sheets/" + xa.hh(context.ya("SheetId")) + ":copyTo", body.ToString(), null);
			string sheetId = copy[0].yG("sheetId");
			if(!xa.hw(context.ya("SheetName"))) {
				JsonBody rename = new JsonBody();
				rename.F("/json/requests[0]/updateSheetProperties/properties/sheetId", sheetId, JsonValueKind.Number);
				rename.F("/json/requests[0]/updateSheetProperties/properties/title", context.ya("SheetName"), JsonValueKind.String);
				rename.F("/json/requests[0]/updateSheetProperties/fields", "title", JsonValueKind.String);
				BatchUpdate.Run(context, destination, rename);
			}
			Google.Write(context, "SheetId", sheetId);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>Grows a sheet (T: its spreadsheet, sheet id, column count and row count) when a write goes past its size.</summary>
	internal static class SheetResizer {
		public static void T(jlb context, jcx settings, string spreadsheetId, string sheetId, string columns, string rows) {
			JsonBody body = new JsonBody();
			body.F("/json/requests[0]/updateSheetProperties/properties/sheetId", sheetId, JsonValueKind.Number);
			body.F("/json/requests[0]/updateSheetProperties/properties/gridProperties/columnCount", columns, JsonValueKind.Number);
			body.F("/json/requests[0]/updateSheetProperties/properties/gridProperties/rowCount", rows, JsonValueKind.Number);
			body.F("/json/requests[0]/updateSheetProperties/fields", "gridProperties.columnCount,gridProperties.rowCount", JsonValueKind.String);
			BatchUpdate.Run(context, spreadsheetId, body);
		}
	}

	/// <summary>
	/// The procedures' values (ExecuteOperation): W readies an operation's settings (a page token left from an earlier call is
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
