/*
 * Downloads a Docs item in a requested format and writes the bytes to a local file. Execute
 * resolves the resource id and splits it at the colon into a kind and a key. It builds a download
 * URL whose host and parameters depend on the kind; spreadsheets also switch the token scope to
 * "wise". The response text is converted to bytes, using the charset parameter when one is given,
 * and written to the path in localfile. Size, format and path are then reported on the context.
 */
using System;

namespace App.Sorting
{
	internal class DocumentExportOperation: DocsToolBase, IRequestHandler
	{
		public string GetEmptyText()
		{
			return "";
		}

		public void Execute(RequestContext context)
		{
			string spreadsheetExportUrl = "https://spreadsheets.google.com/feeds/download/spreadsheets/Export?key=";
			string presentationExportUrl = "https://docs.google.com/feeds/download/presentations/Export?id=";
			string documentExportUrl = "https://docs.google.com/feeds/download/documents/export/Export?id=";
			string drawingExportUrl = "https://docs.google.com/feeds/download/drawings/Export?id=";
			string scope = null;
			string exportUrl = null;
			string id = null;
			byte[] data;
			string name = null;
			string response = null;
			string pdfLink = null;
			string format = null;
			string charset = null;
			string token;
			string[] idParts;
			bool check = ! FeatureChecker.B();
			// When FeatureChecker.B() returns false, the request is refused at once, before any
			// parameter is read.
			if ( ! check ) throw ErrorFactory.h("DocsExportException", "This operation is not supported in the GAE platform.");
				this.ahm = context;
				scope = DocsToolBase.DocsScope;
				exportUrl = null;
				id = context.ES("id");
				name = context.ES("name");
				format = context.ES("format");
				check = FeatureChecker.tG(format);
				if ( check ) throw new GoogleApiException("Format parameter must be specified");
				// format is lower-cased once here, so every comparison below accepts XLS, Csv and
				// similar spellings.
				format = format.ToLower();
				charset = context.ES("charset");
				check = ! FeatureChecker.tG(name) || ! FeatureChecker.tG(id);
				if ( ! check ) throw ErrorFactory.h("DocsExportException", "You must specify either name or Id.");
				id = this.ResolveResourceId(context, name, false);
				// The id must contain exactly one colon. For example, spreadsheet:abc gives kind
				// spreadsheet and key abc, while a:b:c gives three parts and is rejected.
				idParts = id.Split(new char[] { ':' });
				check = idParts.Length == 2;
				if ( ! check ) throw ErrorFactory.h("DocsExportException", "The Id specified is invalid.");
				// For spreadsheets, xls and ods add no gid, while csv, pdf, tsv and html add gid
				// taken from the sheet parameter. A format outside this list leaves the URL with
				// only the key.
				check = ! idParts[0].ToLower().Equals("spreadsheet");
				if ( ! check )
				{
					scope = "wise";
					exportUrl = spreadsheetExportUrl + idParts[1];
					check = ! format.Equals("xls");
					if ( ! check ) exportUrl = exportUrl + "&exportFormat=xls";
					else
					{
						check = ! format.Equals("csv");
						if ( ! check ) exportUrl = exportUrl + "&exportFormat=csv&gid=" + FeatureChecker.tq(context.ES("sheet"));
						else
						{
							check = ! format.Equals("pdf");
							if ( ! check ) exportUrl = exportUrl + "&exportFormat=pdf&gid=" + FeatureChecker.tq(context.ES("sheet"));
							else
							{
								check = ! format.Equals("ods");
								if ( ! check ) exportUrl = exportUrl + "&exportFormat=ods";
								else
								{
									check = ! format.Equals("tsv");
									if ( ! check ) exportUrl = exportUrl + "&exportFormat=tsv&gid=" + FeatureChecker.tq(context.ES("sheet"));
									else
									{
										check = ! format.Equals("html");
										if ( ! check ) exportUrl = exportUrl + "&exportFormat=html&gid=" + FeatureChecker.tq(context.ES("sheet"));
									}
								}
							}
						}
					}
				}
				else
				{
					check = ! idParts[0].ToLower().Equals("document");
					if ( ! check )
					{
						// Documents send the format twice, as exportFormat and as format;
						// presentations and drawings send it only as exportFormat.
						exportUrl = documentExportUrl + FeatureChecker.tq(idParts[1]);
						string baseUrl = exportUrl;
						exportUrl = baseUrl + "&exportFormat=" + FeatureChecker.tq(format) + "&format=" + FeatureChecker.tq(format);
					}
					else
					{
						check = ! idParts[0].ToLower().Equals("presentation");
						if ( ! check )
						{
							exportUrl = presentationExportUrl + FeatureChecker.tq(idParts[1]);
							exportUrl = exportUrl + "&exportFormat=" + FeatureChecker.tq(format);
						}
						else
						{
							check = ! idParts[0].ToLower().Equals("drawing");
							if ( ! check )
							{
								exportUrl = drawingExportUrl + FeatureChecker.tq(idParts[1]);
								exportUrl = exportUrl + "&exportFormat=" + FeatureChecker.tq(format);
							}
							else
							{
								// For pdf and file kinds the URL is not built from the key: the
								// caller's pdflink is used as the download URL as is. Any other
								// kind leaves exportUrl null.
								check = ! idParts[0].ToLower().Equals("pdf") && ! idParts[0].ToLower().Equals("file");
								if ( ! check )
								{
									pdfLink = context.ES("pdflink");
									check = FeatureChecker.tG(pdfLink);
									if ( check ) throw ErrorFactory.h("DocsExportException", "The PDF link must be specified for downloading a file.");
									exportUrl = pdfLink;
								}
							}
						}
					}
				}

				// The token is requested here, after the kind is known, because the spreadsheet
				// branch changes scope.
				token = this.X(context, scope);
				response = this.N(HttpMethods.Q, "", token, exportUrl, "3.0");
				check = ! FeatureChecker.tG(charset);
				if ( ! check ) data = FeatureChecker.Ot(response);
				else data = FeatureChecker.kD(response, charset);
				// An empty byte array stops the request before any file is written.
				check = data.Length == 0;
				if ( check ) throw ErrorFactory.h("DocsExportException", "No data was returned from the export.");
				// A localfile path is required; without one the request fails after the download
				// has already happened.
				check = FeatureChecker.tG(context.ES("localfile"));
				if ( ! check ) FeatureChecker.X(context, data, context.ES("localfile"));
				else throw ErrorFactory.h("DocsExportException", "Either LocalFile or FileData must be specified.");

				// size is the length of the response string.
				context.uG("size", response.Length.ToString());
				context.uG("format", context.ES("format"));
				context.uG("localfile", context.ES("localfile"));
				context.uG("success", "true");
				context.ua("Document exported", null);
		}

		public DocumentExportOperation()
		{
		}
	}
}
