using EvdeFen.Sql;

namespace bs220P
{
	internal class KCP : CzR
    {
        #region KCP Class

        #region KCP Methods

        public KCP(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess)
        {
            this.czg = ((SmartsheetDataConnection)(connection));
        }

        public override RtV<ks> uJ(string tableName)
        {
            RtV<ks> keys;
            keys = new RtV<ks>();
            // Attachments link to sheets by SheetId; this is the only foreign key reported, and
            // other tables get an empty list.
            if (Cxg.V(tableName, "Info_Attachments"))
            {
                keys.Add(new ks("SheetId", "Info_Sheets", "Id"));
            }
            return keys;
        }
        #endregion
        #endregion
    }
}
