using EvdeFen.Sql;

namespace fx220L
{
	/// Class that supplies the parent table references of a table
	internal class XpX : pGY
    {
        /// constructor method
        /// <param name="datax">the <c>IDataConnection</c> used for connecting with source</param>
        /// <param name="dataAccess">the <c>IDataAccess</c> object used for connecting with source</param>
        public XpX(IDataConnection datax, IDataAccess dataAccess) : base(datax, dataAccess) { }
        /// returns the parent table references of the given table
        /// <param name="tableName">the table name to be supplied</param>
        ///
        /// <returns>
        /// the references; the Drives table refers to SharePointSites when sites are included
        /// </returns>
		public override AYU<pGY.wm> hc(string tableName)
		{
			AYU<pGY.wm> result = new AYU<pGY.wm>();
			// The Drives-to-SharePointSites reference exists only when the IncludeSharePointSites
			// connection property is true. It defaults to false.
			bool cbB = bh.GU(q.GetConnectionProperty("IncludeSharePointSites"), false);
			if (cbB && bh.GF(tableName, "Drives"))
			{
				// Drives.SiteId refers to SharePointSites.Id.
				result.Add(new pGY.wm("SiteId", "SharePointSites", "Id"));
			}
			return result;
		}
	}
}
