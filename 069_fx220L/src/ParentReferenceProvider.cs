using EvdeFen.Sql;

namespace fx220L
{
	/// Class that supplies the parent table references of a table
	internal class ParentReferenceProvider : ParentReferenceProviderBase
    {
        /// constructor method
        /// <param name="datax">the <c>IDataConnection</c> used for connecting with source</param>
        /// <param name="dataAccess">the <c>IDataAccess</c> object used for connecting with source</param>
        public ParentReferenceProvider(IDataConnection datax, IDataAccess dataAccess) : base(datax, dataAccess) { }
        /// returns the parent table references of the given table
        /// <param name="tableName">the table name to be supplied</param>
        ///
        /// <returns>
        /// the references; the Drives table refers to SharePointSites when sites are included
        /// </returns>
		public override AYU<ParentReferenceProviderBase.TableReference> hc(string tableName)
		{
			AYU<ParentReferenceProviderBase.TableReference> result = new AYU<ParentReferenceProviderBase.TableReference>();
			// The Drives-to-SharePointSites reference exists only when the IncludeSharePointSites
			// connection property is true. It defaults to false.
			bool cbB = bh.GU(q.GetConnectionProperty("IncludeSharePointSites"), false);
			if (cbB && bh.GF(tableName, "Drives"))
			{
				// Drives.SiteId refers to SharePointSites.Id.
				result.Add(new ParentReferenceProviderBase.TableReference("SiteId", "SharePointSites", "Id"));
			}
			return result;
		}
	}
}
