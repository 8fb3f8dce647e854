using EvdeFen.Sql;

namespace bs220P
{
	internal class SmartsheetForeignKeyDataAccess : ForeignKeyDataAccess
    {
        #region SmartsheetForeignKeyDataAccess Class

        #region SmartsheetForeignKeyDataAccess Methods

        public SmartsheetForeignKeyDataAccess(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess)
        {
            this.czg = ((SmartsheetDataConnection)(connection));
        }

        public override RtV<ForeignKeyLink> uJ(string tableName)
        {
            RtV<ForeignKeyLink> keys;
            keys = new RtV<ForeignKeyLink>();
            // Attachments link to sheets by SheetId; this is the only foreign key reported, and
            // other tables get an empty list.
            if (Cxg.V(tableName, "Info_Attachments"))
            {
                keys.Add(new ForeignKeyLink("SheetId", "Info_Sheets", "Id"));
            }
            return keys;
        }
        #endregion
        #endregion
    }
}
