using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace rlo220g {
	/// <summary>
	/// The requests of the part's Drive and Sheets operations: Send runs a JSON request with the operation's settings
	/// (its token, API key and error paths) and gives the rows at a path; Write pushes an operation's output row;
	/// Body builds a JSON body from name/value pairs of the settings.
	/// </summary>
	internal static class Google {
		public const string Drive = "https://www.googleapis.com/drive/v3/";
		public const string Sheets = "https://sheets.googleapis.com/v4/spreadsheets/";

		public static jcx[] Send(jlb context, string method, string url, string body, string rowPath) {
			return context.qX(new JsonRequestOperation(), Settings(context, method, url, body, rowPath));
		}

		/// <summary>The settings of a request: the address (with the API key), method, body and row path, the token and the error paths.</summary>
		public static jcx Settings(jlb context, string method, string url, string body, string rowPath) {
			jcx settings = new jcx();
			foreach(string name in new string[] { "OAuthAccessToken", "authtoken", "Timeout" }) {
				if(context.yL().yM(name) > 0) {
					settings.qK(name, context.ya(name));
				}
			}
			settings.qK("url", url + (xa.hw(context.ya("APIKey")) ? "" : (url.Contains("?") ? "&" : "?") + "key=" + xa.hh(context.ya("APIKey"))));
			settings.qK("requesttype", method);
			settings.qK("repeatElementXpath", rowPath);
			if(body != null) {
				settings.qK("postdata", body);
			}
			xa.T(settings, SheetRequestBase.r, SheetRequestBase.G, SheetRequestBase.j, SheetRequestBase.D, "EQUALS", null, null, "json");
			return settings;
		}

		/// <summary>Pushes the output row of an operation: the values given (name, value, ...).</summary>
		public static void Write(jlb context, params string[] values) {
			jcx row = new jcx();
			for(int i = 0; i + 1 < values.Length; i += 2) {
				row.qK(values[i], values[i + 1]);
			}
			context.Push(row);
		}

		/// <summary>Writes the settings that are given into a JSON body, each under its path (name, path, kind, ...).</summary>
		public static void Body(JsonBody body, jcx settings, params object[] fields) {
			for(int i = 0; i + 2 < fields.Length; i += 3) {
				string value = settings.yG((string)fields[i]);
				if(!xa.hw(value)) {
					body.F((string)fields[i + 1], value, (JsonValueKind)fields[i + 2]);
				}
			}
		}
	}

	/// <summary>
	/// Searches Drive's files (files.list): the settings query, columnFilters (the fields, * for all), NextPageToken,
	/// limit (or PageSize), TeamDriveId and TeamDriveSupport. Each file is a row of its fields, with ParentIds,
	/// OwnerName, OwnerEmail, Viewed and TeamDriveId as the part's tables name them, and the NextPageToken of its page.
	/// </summary>
	internal class DriveSearchOperation : IOperation {
		public void fp(jlb context) {
			string fields = xa.wO(context.ya("columnFilters"), "*");
			string url = Google.Drive + "files?q=" + xa.hh(context.ya("query")) + "&fields=" + xa.hh(fields == "*" ? "*" : "nextPageToken,files(" + fields + ")")
				+ "&pageSize=" + xa.wS(context.ya("limit"), xa.wS(context.ya("PageSize"), 1000));
			if(!xa.hw(context.ya("NextPageToken"))) {
				url += "&pageToken=" + xa.hh(context.ya("NextPageToken"));
			}
			if(!xa.hw(context.ya("TeamDriveId"))) {
				url += "&corpora=drive&driveId=" + xa.hh(context.ya("TeamDriveId")) + "&includeItemsFromAllDrives=true&supportsAllDrives=true";
			} else if(xa.wF(context.ya("TeamDriveSupport"), false)) {
				url += "&corpora=allDrives&includeItemsFromAllDrives=true&supportsAllDrives=true";
			}
			jcx settings = Google.Settings(context, "GET", url, null, "/json/files");
			settings.qK("elementpath#", "json/nextPageToken");
			settings.qK("elementname#", "NextPageToken");
			JsonRequestOperation reader = new JsonRequestOperation();
			reader.C(new FileNames());
			context.nJ(reader, settings);
		}

		public string fz() {
			return null;
		}

		/// <summary>Gives a file's values the names of the part's tables.</summary>
		private sealed class FileNames : RowStep {
			public override void VM(jcx row) {
				row.qK("ParentIds", row.yG("parents"));
				row.qK("Viewed", row.yG("viewedByMe"));
				row.qK("TeamDriveId", row.yG("driveId"));
				string owners = row.yG("owners");
				if(!xa.hw(owners) && owners.StartsWith("[")) {
					JArray list = JArray.Parse(owners);
					if(list.Count > 0) {
						row.qK("OwnerName", JsonRequestOperation.Text(list[0]["displayName"]));
						row.qK("OwnerEmail", JsonRequestOperation.Text(list[0]["emailAddress"]));
					}
				}
			}
		}
	}

	/// <summary>Lists the shared drives (drives.list): a row (id, name) each.</summary>
	internal class ListDrivesOperation : IOperation {
		public void fp(jlb context) {
			foreach(jcx row in Google.Send(context, "GET", Google.Drive + "drives?pageSize=100", null, "/json/drives")) {
				context.Push(row);
			}
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>CreateSpreadsheet: a Drive file of the spreadsheet type (Title, Description, Starred, Parents); gives its Id.</summary>
	internal class CreateSpreadsheetOperation : IOperation {
		public void fp(jlb context) {
			JsonBody body = new JsonBody();
			body.F("/json/mimeType", "application/vnd.google-apps.spreadsheet", JsonValueKind.String);
			Google.Body(body, context.yL(), "Title", "/json/name", JsonValueKind.String, "Description", "/json/description", JsonValueKind.String, "Starred", "/json/starred", JsonValueKind.Boolean);
			if(!xa.hw(context.ya("Parents"))) {
				string[] parents = xa.hS(context.ya("Parents"), ",");
				for(int i = 0; i < parents.Length; i++) {
					body.F("/json/parents[" + i + "]", parents[i].Trim(), JsonValueKind.String);
				}
			}
			jcx[] file = Google.Send(context, "POST", Google.Drive + "files?supportsAllDrives=true", body.ToString(), null);
			Google.Write(context, "Id", file[0].yG("id"));
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>DeleteSpreadsheet: deletes the Drive file of the Id.</summary>
	internal class DeleteSpreadsheetOperation : IOperation {
		public void fp(jlb context) {
			Google.Send(context, "DELETE", Google.Drive + "files/" + xa.hh(context.ya("Id")) + "?supportsAllDrives=true", null, null);
			Google.Write(context);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>
	/// DownloadDocument: the file of the Id, exported in FileFormat (a MIME type) when one is given; written to
	/// LocalFile (an existing file only with Overwrite) or given as FileData (BASE64 by default, or NONE).
	/// </summary>
	internal class DownloadDocumentOperation : IOperation {
		public void fp(jlb context) {
			string url = Google.Drive + "files/" + xa.hh(context.ya("Id")) + (xa.hw(context.ya("FileFormat")) ? "?alt=media" : "/export?mimeType=" + xa.hh(context.ya("FileFormat")));
			byte[] data = Download.Get(context, url);
			string localFile = context.ya("LocalFile");
			if(!xa.hw(localFile)) {
				if(File.Exists(localFile) && !xa.wF(context.ya("Overwrite"), false)) {
					throw new Tn("500", "The file [" + localFile + "] exists; set Overwrite to replace it.");
				}
				File.WriteAllBytes(localFile, data);
				Google.Write(context);
				return;
			}
			Google.Write(context, "FileData", xa.wp(context.ya("Encoding"), "NONE") ? Encoding.UTF8.GetString(data) : Convert.ToBase64String(data));
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>Bytes of a file from Drive (a request whose answer is no JSON).</summary>
	internal static class Download {
		public static byte[] Get(jlb context, string url) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + (xa.hw(context.ya("APIKey")) ? "" : "&key=" + xa.hh(context.ya("APIKey"))));
			string token = xa.wO(context.ya("OAuthAccessToken"), context.ya("authtoken"));
			if(!xa.hw(token)) {
				request.Headers["Authorization"] = "Bearer " + token;
			}
			try {
				using(WebResponse response = request.GetResponse())
				using(MemoryStream data = new MemoryStream()) {
					response.GetResponseStream().CopyTo(data);
					return data.ToArray();
				}
			} catch(WebException ex) {
				HttpWebResponse response = ex.Response as HttpWebResponse;
				throw new Tn(response == null ? "500" : ((int)response.StatusCode).ToString(), ex.Message, ex);
			}
		}
	}

	/// <summary>
	/// UploadDocument: a new Drive file (Name, Description, Starred, ParentIds, MIMEType) with the content of
	/// LocalFile or FileData (BASE64 or NONE), sent as a multipart upload; gives its Id.
	/// </summary>
	internal class UploadDocumentOperation : IOperation {
		public void fp(jlb context) {
			Google.Write(context, "Id", Upload.Send(context, "POST", Google.Drive.Replace("/drive/", "/upload/drive/") + "files?uploadType=multipart&supportsAllDrives=true", true));
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>UploadDocument with an Id: changes that file's metadata, and its content when LocalFile or FileData is given.</summary>
	internal class UpdateDocumentOperation : IOperation {
		public void fp(jlb context) {
			bool content = !xa.hw(context.ya("LocalFile")) || !xa.hw(context.ya("FileData"));
			string file = "files/" + xa.hh(context.ya("Id")) + "?supportsAllDrives=true";
			Google.Write(context, "Id", Upload.Send(context, "PATCH", content ? Google.Drive.Replace("/drive/", "/upload/drive/") + file + "&uploadType=multipart" : Google.Drive + file, false));
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>The metadata (and content) of an upload, as JSON or as a multipart/related body.</summary>
	internal static class Upload {
		public static string Send(jlb context, string method, string url, bool created) {
			JsonBody metadata = new JsonBody();
			Google.Body(metadata, context.yL(), "Name", "/json/name", JsonValueKind.String, "Description", "/json/description", JsonValueKind.String, "Starred", "/json/starred", JsonValueKind.Boolean, "MIMEType", "/json/mimeType", JsonValueKind.String);
			if(created && !xa.hw(context.ya("ParentIds"))) {
				string[] parents = xa.hS(context.ya("ParentIds"), ",");
				for(int i = 0; i < parents.Length; i++) {
					metadata.F("/json/parents[" + i + "]", parents[i].Trim(), JsonValueKind.String);
				}
			}
			string localFile = context.ya("LocalFile");
			string fileData = context.ya("FileData");
			if(xa.hw(localFile) && xa.hw(fileData)) {
				return Google.Send(context, method, url, metadata.ToString(), null)[0].yG("id");
			}
			byte[] data = !xa.hw(localFile) ? File.ReadAllBytes(localFile) : xa.wp(context.ya("Encoding"), "NONE") ? Encoding.UTF8.GetBytes(fileData) : Convert.FromBase64String(fileData);
			string boundary = "part" + Guid.NewGuid().ToString("N");
			string body = "--" + boundary + "\r\nContent-Type: application/json; charset=UTF-8\r\n\r\n" + metadata + "\r\n--" + boundary
				+ "\r\nContent-Type: " + xa.wO(context.ya("MIMEType"), "application/octet-stream") + "\r\nContent-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(data) + "\r\n--" + boundary + "--";
			jcx settings = Google.Settings(context, method, url, body, null);
			settings.qK("contenttype", "multipart/related; boundary=" + boundary);
			return context.qX(new JsonRequestOperation(), settings)[0].yG("id");
		}
	}
}
