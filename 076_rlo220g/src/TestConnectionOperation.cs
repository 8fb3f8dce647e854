using System;

namespace rlo220g {

    /// <summary>
    ///  Connection service that tests the connection and builds the request url for API key authentication.
    /// </summary>
    internal class TestConnectionOperation : TestConnectionOperationBase, IOperation {

        /// <summary>
        ///  Virtual method that implements behavior to verify the connection.
        /// </summary>
        public override void Vr() {
            // Without an API key, and with a spreadsheet or folder set, the test runs a real table
            // listing. With none set, it runs a one-file search.
            if (xa.hw(N.yG("APIKey"))) {
                if (!(xa.hw(N.yG("spreadsheetId")) && xa.hw(N.yG("spreadsheet")) && xa.hw(g.GetConnectionProperty("folder")))) {
                    try {
                        g.GetTables(null, null, null);
                    } catch (Exception ex) {
                        throw new Tn("500", "Test connection failed " + xa.rq(ex));
                    }
                } else {
                    N.qK("limit", "1");
                    N.qK("query", "mimeType='application/vnd.google-apps.spreadsheet'");
                    N.qK("columnFilters", "id,name,driveId,mimeType");
                    N.qK("authtoken", N.yG("token"));
                    // The search runs only when HTTPTestFile is empty.
                    if (xa.hw(g.GetConnectionProperty("HTTPTestFile"))) {
                        F.qX(new DriveSearchOperation(), N);
                    }
                }
            } else {
                base.Vr();
            }
        }

        /// <summary>
        ///  Builds the request url of the first spreadsheet with the API key.
        /// </summary>
        public override void Vb() {
            cuh = "https://sheets.googleapis.com/v4/spreadsheets/{0}?includeGridData=false&key={1}";
            string spreadsheetId;
            try {
                // Only the first Spreadsheet entry is used, and a missing value gives the same
                // error as the table listing.
                spreadsheetId = xa.hS(N.yG("spreadsheet"), ",")[0];
            } catch (Exception) {
                throw new Tn("500", "You must specify at least one Spreadsheet Id while using the APIKey authentication.");
            }
            cuh = xa.hu(cuh, new string[] { spreadsheetId, N.yG("APIKey") });
        }
    }
}
