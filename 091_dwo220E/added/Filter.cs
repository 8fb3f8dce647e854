using System;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
	/// <summary>
	/// Hands what a SELECT asks for to the reading operation's item: L its LIMIT (limit), v its OFFSET
	/// (offset), G the values its WHERE gives ("=") to the table's columns that name a request filter in their
	/// other:filter information. Q ends the filter.
	/// </summary>
	internal sealed class SelectFilter {
		private readonly SqlSelectStatement select;
		private readonly TableColumnList table;
		private readonly StatementType type;
		private readonly MIRORELItem item;

		public SelectFilter(SqlSelectStatement select, TableColumnList table, StatementType type, MIRORELItem item) {
			this.select = select;
			this.table = table;
			this.type = type;
			this.item = item;
		}

		public void L(MIRORELItem target) {
			if(select.GetLimit() > -1 && select.GetOffset() <= 0) target.SetAttr("limit", Vn.cd(select.GetLimit()));
		}

		public void v(MIRORELItem target) {
			if(select.GetOffset() > 0) target.SetAttr("offset", Vn.cd(select.GetOffset()));
		}

		public void G(MIRORELItem target, TableColumnList columns) {
			foreach(ColumnInfo column in columns.D()) {
				string filter = column.GetExtraInfo("other:filter");
				if(Vn.cm(filter)) continue;
				string value = au.rn(select.GetCriteria(), column.GetColumnName());
				if(value != null) target.SetAttr(filter, value);
			}
		}

		public void Q() {
		}
	}
}
