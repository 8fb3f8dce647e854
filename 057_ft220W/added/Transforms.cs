using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace ft220W {
	/// <summary>
	/// A transform of a result's schema and rows (CacheExecutor chains them with ChainedTransform): Sb may give other columns, Sc other rows.
	/// This one leaves both as they are.
	/// </summary>
	internal class RowTransform {
		public virtual void Sb(TransformEventArgs args) {
		}

		public virtual void Sc(TransformEventArgs args) {
		}
	}

	/// <summary>
	/// The built-in transform of column names: names longer than the longest name allowed (B) are cut, upper-cased
	/// when asked (H), and characters outside the identifier pattern (A) become underscores.
	/// </summary>
	internal sealed class oXE : RowTransform {
		private int maxLength;
		private bool upperCase;
		private Regex identifier;

		public void B(int maxLength) {
			this.maxLength = maxLength;
		}

		public void H(bool upperCase) {
			this.upperCase = upperCase;
		}

		public void A(string pattern) {
			identifier = new Regex(pattern);
		}

		public override void Sb(TransformEventArgs args) {
			ColumnInfo[] columns = args.TransformedColumns ?? args.Columns;
			if (columns == null) {
				return;
			}
			ColumnInfo[] renamed = new ColumnInfo[columns.Length];
			for (int i = 0; i < columns.Length; i++) {
				ColumnInfo c = columns[i];
				renamed[i] = new ColumnInfo(c.GetTableName(), null, Name(c.GetColumnName()), null, c.GetDataType(), c.GetColumnSize());
			}
			args.TransformedColumns = renamed;
		}

		private string Name(string name) {
			if (identifier != null) {
				char[] chars = name.ToCharArray();
				for (int i = 0; i < chars.Length; i++) {
					if (!identifier.IsMatch(chars[i].ToString())) {
						chars[i] = '_';
					}
				}
				name = new string(chars);
			}
			if (maxLength > 0 && name.Length > maxLength) {
				name = name.Substring(0, maxLength);
			}
			return upperCase ? name.ToUpperInvariant() : name;
		}
	}
}

namespace ft220W {
	/// <summary>A list of tables (as IndexInfoComparer is of indexes), in catalog, schema and table-name order; Sr names a table.</summary>
	internal class TableInfoComparer : TEs<TableInfo> {
		public TableInfoComparer(TableInfo[] tables) : base(tables) {
		}

		public override int TZ(TableInfo a, TableInfo b) {
			int ret = v(a.GetCatalogName(), b.GetCatalogName());
			if (ret == 0) {
				ret = v(a.GetSchemaName(), b.GetSchemaName());
			}
			return ret != 0 ? ret : v(a.GetTableName(), b.GetTableName());
		}

		protected internal override string Sr(TableInfo table) {
			return table.GetTableName();
		}
	}
}
