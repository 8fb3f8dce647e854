/*
 * Runs a contacts export as a chain of HTTP calls and returns the exported files as rows, at most
 * PageSize rows per call to jF. On the first call it either sends a GET (when cvr.HB() is true) or
 * POSTs an export request, then polls the job until it is no longer pending and passes the file
 * URLs to OpenFiles. OpenFiles keeps all but the first URL in the statement state under
 * FileUrlsKey, and OpenFile starts a reader on the first one. ReadRows then emits rows and marks
 * the last row of a full page with rows@next. Later calls find the iterator in the statement state
 * and continue from it or from the next file.
 */
namespace bg220w {
	internal class ContactsExportObject : qpD, ISendGridOperation, IRowReceiver {
		public void jF(OperationContext context) {
			D(context);
			string nextPage = context.Tn("rows@next");
			pageProvider = (StatementPages) context.Tq("pageprovider");
			iterator = (pKq) (StatementStateStore.C(context).oH("iterator"));

			// There are three cases. A stored iterator with no rows@next needs no work. A stored
			// iterator with rows@next continues through OpenFile. With no iterator, a new export
			// is started.
			if (iterator != null && TextHelpers.oW(nextPage)) {
				// Do nothing.
			} else if (iterator != null) {
				OpenFile(nextPage);
			} else {
				string url = cvr.Ha();
				s.nT("tablename", cvp);
				s.nT("query:table", cvp);
				s.nT("repeatelementxpath", "/json");
				s.nT("url", url);

				qWi provider = new qWi();

				if (cvr.HB() == true) {
					s.nT("requesttype", "GET");
					context.BV((ISendGridOperation) provider, s);
				} else {
					s.nT("requesttype", "POST");
					s.nT("postdata", cvr.Hx());

					// The column map has to exist before rows are read, and OpenFile also builds
					// it if it is still null.
					BuildColumnMap();

					bool found = false;
					NamedValueItem[] exportRows = context.Bw((ISendGridOperation) provider, s);

					// If the response has no first row, or that row has no id, no export job was
					// returned. In that case the list fetched by a GET on the same url is searched
					// for a ready job whose urls pass IsJsonFile.
					if (exportRows == null || exportRows[0] == null || TextHelpers.oW(exportRows[0].Tl("id"))) {
						// Options to get the list of contacts are limited. Try to fetch the url from throttled job status calls.
						s.nT("requesttype", "GET");
						s.nT("postdata", "");
						NamedValueItem[] jobs = context.Bw((ISendGridOperation) provider, s);

						foreach (NamedValueItem job in jobs) {
							if (job != null && TextHelpers.CB(job.Tl("status"), "ready") && IsJsonFile(job.Tl("urls"))) {
								found = true;

								// The urls field is a comma-separated list, and only the first
								// matching job is used.
								string[] urls = TextHelpers.rS(job.Tl("urls"), ",");
								OpenFiles(urls);
								break;
							}
						}

						if (found == false) {
							throw new OperationException("500", "Could not retrieve Contacts.");
						}
					} else {
						string jobId = exportRows[0].Tl("id");
						// Job status is read from the export url with the job id appended, so an
						// id of abc turns url U into U/abc.
						url += "/" + jobId;
						s.nT("url", url);
						s.nT("requesttype", "GET");
						s.nT("postdata", "");
						NamedValueItem[] statusRows = context.Bw((ISendGridOperation) provider, s);

						if (statusRows[0] == null || TextHelpers.oW(statusRows[0].Tl("status"))) {
							throw new OperationException("500", "Problem retrieving job status.");
						}
						
						// Poll while the export job is pending.
						string status = statusRows[0].Tl("status");
						// The same GET is repeated while the status reads pending. Any other
						// status leaves the loop, and only ready goes on to open the files.
						while (TextHelpers.CB(status, "pending")) {
							statusRows = context.Bw((ISendGridOperation) provider, s);
							status = statusRows[0].Tl("status");
						}

						if (TextHelpers.CB(statusRows[0].Tl("status"), "ready")) {
							string fileUrls = statusRows[0].Tl("urls");
							string[] urls = TextHelpers.rS(fileUrls, ",");
							OpenFiles(urls);
						} else {
							throw new OperationException("500", "Problem exporting contacts.");
						}
					}
				}
			}
		}

		private void BuildColumnMap() {
			// Maps each /json/<output name> path to its column name, starting from a new map on
			// every call.
			columnMap = new WGf();
			foreach (EvdeFen.Sql.ColumnInfo column in cvq.ju()) {
				string outputName = column.GetExtraInfo("other:outputname");
				columnMap.y("/json/" + outputName, column.GetColumnName());
			}
		}

		private bool IsJsonFile(string url) {
			return TextHelpers.ai(url, ".json", true);
		}

		private void OpenFile(string url) {
			// Only a value that starts with http opens a new file. Any other value reads the next
			// page from the existing iterator.
			if (TextHelpers.aj(url, "http", true) == true) {
				s.nT("url", url);

				if (columnMap == null) {
					BuildColumnMap();
				}

				fileReader = new qWV(columnMap);
				fileReader.C(true);

				iterator = new pKq();
				iterator.j = cvo.Bd(fileReader, s);
				iterator.j.qB(PageSize * 5);

				// Saving the iterator in the statement state lets a later jF call find it and
				// resume instead of starting a new export.
				StatementStateStore.C(cvo).MY("iterator", iterator);
			}

			// Continue. This will iterate on the current iterator.
			ReadRows();
		}

		private void OpenFiles(string[] urls) {
			if (urls == null || urls.Length == 0) {
				throw new NoRowsException("No records in this table");
			}

			// The first URL is removed before the list is saved, so the stored list holds only the
			// files still to be read. With a single URL the stored list is empty.
			pKY<string> remainingUrls = TextHelpers.Td(urls);
			string firstUrl = remainingUrls.BT(0);
			remainingUrls.Remove(firstUrl);
			StatementStateStore.L(StatementStateStore.C(cvo), FileUrlsKey, remainingUrls);
			OpenFile(firstUrl);
		}

		private void ReadRows() {
			int count = 0;

			try {
				// Reading stops after PageSize rows or when the reader runs out. The 1000th row
				// gets rows@next so that another page is requested.
				while (iterator.j.TZ() && count < PageSize) {
					NamedValueItem row = iterator.j.qF();
					count++;

					if (count == PageSize) {
						row.nT("rows@next", TextHelpers.O());
					}

					iterator.j.qj(cvo);
				}
			} catch (OperationException) {
				// On a failed read, an empty iterator replaces the stored one before the exception
				// is rethrown, so the next call does not resume from this reader.
				StatementState stateStore = (StatementState) cvo.Tq("statestore");
				stateStore.MY("iterator", new pKq());
				throw;
			}

			// When the current file is exhausted, the next stored URL is passed to
			// pageProvider.FV, removed from the list, and the shortened list is saved. If no URLs
			// are left, nothing is queued.
			if (iterator.j.TZ() == false) {
				pKY<string> remainingUrls = (pKY<string>) StatementStateStore.X(StatementStateStore.C(cvo), FileUrlsKey);

				if (remainingUrls != null && remainingUrls.nH() > 0) {
					pageProvider.FV(remainingUrls.BT(0));
					remainingUrls.Remove(remainingUrls.BT(0));
					StatementStateStore.L(StatementStateStore.C(cvo), FileUrlsKey, remainingUrls);
				}
			}

			cvo.Tq().TZ(true);
			WGf firstRow = null;

			// The reader's content is also parsed as comma-separated text with newline-separated
			// rows, and the first line is taken as the headers.
			DelimitedTextReader parser = new DelimitedTextReader(TextHelpers.Tu(fileReader.HB()), ",", "\n", true);
			WGA lines = parser.Fo(0, -1);

			if (lines != null && lines.y() >= parser.w()) {
				WGA headers = (WGA) lines.qs(0);

				for (int lineIndex = 1; lineIndex < lines.y(); lineIndex++) {
					WGA fields = (WGA) lines.qs(lineIndex);

					for (int fieldIndex = 0; fieldIndex < fields.y(); fieldIndex++) {
						string value = fields.qs(fieldIndex).ToString();

						// A field of -- counts as empty, and empty values or headers are skipped.
						// A header such as First Name becomes the key firstname.
						if (TextHelpers.CB(value, "--")) {
							value = "";
						}

						string header = headers.qs(fieldIndex).ToString().ToLower();

						if ((TextHelpers.oW(value) || TextHelpers.oW(header)) == false) {
							cvo.BH(TextHelpers.ac(header, " ", ""), value);
						}
					}

					// The first emitted row is kept so that values under output names can be
					// copied below.
					if (firstRow == null) {
						firstRow = (WGf) cvo.Tq().Tu();
					}

					cvo.Ts();
				}
			}

			// Copy values stored under output names to their column names.
			if (firstRow != null && firstRow.qY() > 0) {
				foreach (EvdeFen.Sql.ColumnInfo column in cvq.ju()) {
					string outputName = TextHelpers.CO(column.GetExtraInfo("other:outputname"), column.GetColumnName());

					if (firstRow.ContainsKey(outputName) == true) {
						firstRow.y(column.GetColumnName().ToLower(), firstRow.qT(outputName));
					}
				}
			}
		}

		public void jH(NamedValueItem row) {
		}

		public string jd() {
			string result = null;
			return result;
		}

		/// <summary>
		/// The number of rows returned per call of jF.
		/// </summary>
		private static readonly int PageSize = 1000;
		private static readonly string FileUrlsKey = "FileUrls";

		private StatementPages pageProvider;
		private WGf columnMap;
		private pKq iterator;
		private qWV fileReader;
	}
}
