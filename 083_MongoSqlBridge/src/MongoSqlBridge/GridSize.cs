using System.Data.Common;
using System.Data.CData.Base;

namespace MongoSqlBridge
{
    /// <summary>
    /// Both counts start at zero until assigned; nothing here checks their range.
    /// </summary>
    sealed class GridSize
    {
        public int Rows;
        public int Columns;
    }
}
