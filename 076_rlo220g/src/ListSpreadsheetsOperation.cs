/*
 * Lists the sheets of spreadsheets by first finding spreadsheet files through a Drive search and
 * then requesting each spreadsheet's sheet properties. fp builds the Drive query and picks the ids
 * from a spreadsheetid filter, from a name search, or from every file found. LoadSpreadsheetIds
 * pages through DriveSearchOperation, whose rows arrive in fs, and LoadSheets then requests each
 * id in turn. Both steps pass their parameters through the shared property set N.
 */
using System;

using rlo220g;

namespace rlo220g
{
	internal class ListSpreadsheetsOperation : SheetRequestBase, IOperation, IRowHandler
	{
		private RowList<jcx> files = new RowList<jcx>();

		private PIQ<string> spreadsheetIds = new PIQ<string>();

		public void fp(jlb connection)
		{
			Vi(connection); 
			bool useTrashData;
			useTrashData = xa.wF(((OperationBase)this).N.yG("ShowTrashedFiles"), false);
			string baseQuery;
			// Trashed files are excluded unless ShowTrashedFiles is true; the mime type limits
			// results to spreadsheets in both cases.
			baseQuery = (useTrashData ? "mimeType='application/vnd.google-apps.spreadsheet'" : "trashed=false" + " and " + "mimeType='application/vnd.google-apps.spreadsheet'");

			((OperationBase)this).N.qK("requesttype", "GET");
			((OperationBase)this).N.qK("query", baseQuery);

			EvdeFen.Sql.ColumnInfo[] cols;
			cols = ((OperationBase)this).k.N();
			int i;
			for(i = 0; i < cols.Length; i++)
			{
				EvdeFen.Sql.ColumnInfo col;
				col = cols[i];
				// Each requested column gets its other:xpath mapping written into N before any
				// request is made.
				StatementHelper.I("other:xpath", ((OperationBase)this).N, col, "");
			}

			PZl<string, ColumnCriterion> filters;
			filters = this.c.g();
			if(filters.F() > 0)
			{
				// A spreadsheetid filter is used directly as a comma-separated id list with no
				// Drive search, and it takes precedence over spreadsheetname.
				if((filters.ContainsKey("spreadsheetid")))
				{
					string[] spreadSheetIDs;
					spreadSheetIDs = xa.hS(filters.S("spreadsheetid").m(), ",");
					foreach(string id in spreadSheetIDs)
					{
						this.spreadsheetIds.Add(id);
					}
				}
				else if((filters.ContainsKey("spreadsheetname")))
				{
					string[] spreadSheetNames;
					spreadSheetNames = xa.hS(filters.S("spreadsheetname").m(), ",");
					PIQ<string> spreadSheetName;
					spreadSheetName = xa.rn(spreadSheetNames);
					string query;
					// A spreadsheetname filter replaces the query with one built by l from the
					// comma-separated names before the search runs.
					query = this.l(spreadSheetName, "", false);
					((OperationBase)this).N.qK("query", query);
					this.LoadSpreadsheetIds();
				} 
				else
				{
					this.LoadSpreadsheetIds();
				}
				this.LoadSheets(this.spreadsheetIds);
			}
			else
			{
				this.LoadSpreadsheetIds();
				this.LoadSheets(this.spreadsheetIds);
			}
		}

		private void LoadSpreadsheetIds()
		{
			// Loop through all pages of data.
			int tR;
			tR = -1;
			// tR holds the file count from before each page. The loop stops when a page adds
			// nothing or when the last row has no NextPageToken; otherwise that token is sent back
			// to fetch the next page.
			while(tR < this.files.k())
			{
				tR = this.files.k();
				((OperationBase)this).N.qK("columnFilters", "id,name,driveId,mimeType");
				((OperationBase)this).F.pi(new DriveSearchOperation(), ((OperationBase)this).N, this);
				if(this.files.k() > 0 && !xa.hw(this.files.W().yG("NextPageToken")))
				{
					((OperationBase)this).N.qK("NextPageToken", this.files.W().yG("NextPageToken"));
				}
				else 
				{
					// No further query can be retrieved.
					break;
				}
			}

			if(this.files.k() > 0)
			{
				// Now loop through the retrieved files to get the Spreadsheet Ids
				foreach(jcx data in this.files)
				{
					this.spreadsheetIds.Add(data.yG("id"));
				}
			}
		}
		 
		private void LoadSheets(PIQ<string> spreadSheetIDs)
		{
			foreach(string id in spreadSheetIDs)
			{
				string url;
				// includeGridData=false requests spreadsheet metadata without cell data, and the
				// APIKey is appended as key when one is set.
				url = (xa.hw(((OperationBase)this).N.yG("APIKey")) ? ("https://sheets.googleapis.com/v4/spreadsheets/" + id + "?includeGridData=false") : ("https://sheets.googleapis.com/v4/spreadsheets/" + id + "?includeGridData=false&key=" + ((OperationBase)this).N.yG("APIKey")));
				((OperationBase)this).N.qK("repeatElementXpath", "/json/sheets/properties");
				((OperationBase)this).N.qK("url", url);
				try
				{
					((OperationBase)this).F.nJ(new SheetValuesReader(), ((OperationBase)this).N);
				}
				catch(System.Exception ex)
				{
					// An xT failure is handed to ListSheetsOperation for the same properties and request; any
					// other error becomes a 500.
					if(ex is xT)
					{
						new ListSheetsOperation().C(((OperationBase)this).N,((OperationBase)this).F);
					}
					else 
					{
						throw new Tn("500", xa.rq(ex));
					}
				}
			}

		}

		public string fz()
		{
			return null;
		}

		public void fs(jcx data)
		{
			files.Add(data);
		}
	}
}
