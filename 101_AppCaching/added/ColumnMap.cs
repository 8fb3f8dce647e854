using EvdeFen.Sql;

namespace App.Caching
{
	/// <summary>
	/// The columns of a view, by position or by name (ignoring case): name (T), type code (q, m), key flag (Yv), the
	/// column itself (Y) and its extra properties (IF, e.g. "other:xPath").
	/// </summary>
	internal class ColumnMap
	{
		private readonly ColumnInfo[] columns;

		public ColumnMap(ColumnInfo[] columns)
		{
			this.columns = columns;
		}

		/// <summary>The number of columns.</summary>
		public int A()
		{
			return columns.Length;
		}

		public ColumnInfo Y(int index)
		{
			return columns[index];
		}

		public string T(int index)
		{
			return columns[index].GetColumnName();
		}

		public int q(int index)
		{
			return columns[index].GetDataType();
		}

		public bool Yv(int index)
		{
			return columns[index].GetIsKey();
		}

		public string IF(int index, string property)
		{
			return columns[index].GetExtraInfo(property);
		}

		public string IF(string name, string property)
		{
			int index = IndexOf(name);
			return index < 0 ? null : IF(index, property);
		}

		/// <summary>The type code of the named column; -1 when the view has no such column.</summary>
		public int m(string name)
		{
			int index = IndexOf(name);
			return index < 0 ? -1 : q(index);
		}

		/// <summary>The named column's name as the view holds it; null when it has no such column.</summary>
		public string Name(string name)
		{
			int index = IndexOf(name);
			return index < 0 ? null : T(index);
		}

		private int IndexOf(string name)
		{
			for (int i = 0; i < columns.Length; i++)
			{
				if (StringHelper.hs(columns[i].GetColumnName(), name))
				{
					return i;
				}
			}
			return -1;
		}
	}
}
