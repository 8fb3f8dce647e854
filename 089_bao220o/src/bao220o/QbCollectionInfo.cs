using System;
using EvdeFen.Sql;
using System.Data.SqlTypes;

namespace bao220o {
    class QbCollectionInfo {
        public String CollectionName = "";
        public String OutputColumn = "";
        public aUW ColumnMap = new aUW();
        public ava RowXml = new ava();
        public ava RowsXml = new ava();
        public String Key = "";
        public QbCollectionInfo() {
        }
    }
}
