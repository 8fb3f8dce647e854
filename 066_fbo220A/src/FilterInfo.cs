/*
 * Holds one filter's type, value, comparison operator and target table as plain fields, each set
 * through its own setter; nothing here validates or combines them, and GetTable returns the same
 * table object that SetTable was given.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;namespace fbo220A {
    #region mACK
    internal class FilterInfo
    {
        private string filterType;
        private string value;
        /// <summary>
        /// Starts as NONE, so a filter whose comparison is never set keeps that operator.
        /// </summary>
        private EvdeFen.Sql.ComparisonType 
comparison = EvdeFen.Sql.ComparisonType.NONE;
        private EvdeFen.Sql.SqlTable table;

        public FilterInfo()
        {
        }
        public string GetFilterType()
        {
            return filterType;
        }
        public void SetFilterType(string type)
        {
            filterType = type;
        }
        public void SetComparison(EvdeFen.Sql.ComparisonType opr)
        {
            comparison = opr;
        }
        public void SetValue(string str)
        {
            value = str;
        }
        public EvdeFen.Sql.SqlTable GetTable()
        {
            return table;
        }
        public void SetTable(EvdeFen.Sql.SqlTable table)
        {
            this.table = table;
        }
    }
    #endregion
}
