/*
 * Minimal DbParameter whose properties only store what callers assign; it is the type that
 * ParameterCollection's name-based members cast each item to.
 */
using System.Data;
using System.Data.Common;

namespace Syrilix.Data
{
    public class DataParameter : DbParameter
    {
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        /// <summary>
        /// Does nothing, so DbType keeps whatever was last assigned.
        /// </summary>
        public override void ResetDbType()
        {
        }
    }
}
