/*
 * Holds one child collection's column map and XML buffers, which WriteCollectionOutputs fills row
 * by row and writes into a single output column.
 */
using System;
using EvdeFen.Sql;
using System.Data.SqlTypes;

namespace bao220o {
    class QbCollectionInfo {
        public String CollectionName = "";
        public String OutputColumn = "";
        public ObjectMap ColumnMap = new ObjectMap();
        public TextBuilder RowXml = new TextBuilder();
        public TextBuilder RowsXml = new TextBuilder();
        public String Key = "";
        public QbCollectionInfo() {
        }
    }
}
