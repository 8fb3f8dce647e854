using System;
using System.Data.Common;
using System.Runtime.CompilerServices;
using EvdeFen.Sql;
using EvdeFen.Sql.Expressions;
using Xamarin.Forms;

namespace ft220W
{
	/// <summary>
	/// Rewrites general column names in a statement to shortened cache column names, reusing one
	/// generated name per table and column so repeated references agree.
	/// </summary>
	internal class CacheColumnNameShortener : SqlModifier
	{
		private static string[] Vowels = new string[]
		{
			"a",
			"e",
			"i",
			"o",
			"u",
			"y",
			"A",
			"E",
			"I",
			"O",
			"U",
			"Y"
		};

		private bool removeVowels;

		private int maxLength;

		private dQB<string, string> columnNames;

		public CacheColumnNameShortener()
		{
			this.columnNames = new dQB<string, string>();
		}

		/// <summary>
		/// A length of -1 turns off truncation and conflict handling in F.
		/// </summary>
		public void k(int length)
		{
			this.maxLength = length;
		}

		public void i(bool remove)
		{
			this.removeVowels = remove;
		}

		protected override SqlColumn Visit(SqlColumn column)
		{
			if (column is SqlGeneralColumn)
			{
				SqlTable table = column.GetTable();
				SqlTable resolvedTable = base._statement.GetResolvedTable((table == null) ? null : table.GetName());
				string columnName = column.GetColumnName();
				// Keyed by resolved full table name plus column, e.g. "T[Name]", so the same
				// column reached through different aliases maps to one cache name.
				string key = oCm.fB(resolvedTable.GetFullName() + "[" + columnName + "]");
				string text;
				if (this.columnNames.ContainsKey(key))
				{
					text = this.columnNames.A(key);
				}
				else
				{
					text = CacheColumnNameShortener.F(this.columnNames, resolvedTable, columnName, this.maxLength, this.removeVowels);
					this.columnNames.R(key, text);
				}
				SqlGeneralColumn result;
				// Only columns in the select list keep their alias; columns used elsewhere, such
				// as in WHERE or ORDER BY, are rebuilt without one.
				if (base._statement.GetColumns().IndexOf(column) > -1)
				{
					result = new SqlGeneralColumn(column.GetTable(), text, column.GetAlias(), column.GetValueExpr());
				}
				else
				{
					result = new SqlGeneralColumn(column.GetTable(), text, column.GetValueExpr());
				}
				return result;
			}
			if (column is SqlSubQueryColumn)
			{
				// The subquery is cloned and modified separately; the original column is returned
				// when the modifier reports no change.
				SqlQueryStatement sqlQueryStatement = (SqlQueryStatement)((SqlSubQueryExpression)column.GetExpr()).GetQuery().Clone();
				if (base.Modify(new SqlParser(sqlQueryStatement)))
				{
					return new SqlSubQueryColumn(column.GetAlias(), new SqlSubQueryExpression(sqlQueryStatement));
				}
				return column;
			}
			return base.Visit(column);
		}

		/// <summary>
		/// Derives a cache column name: strips vowels if asked, cuts to length minus one, then
		/// renames on conflict within the same table.
		/// </summary>
		public static string F(dQB<string, string> names, SqlTable table, string columnName, int length, bool removeVowels)
		{
			string text = columnName;
			if (removeVowels)
			{
				string text2 = null;
				for (int i = 0; i < CacheColumnNameShortener.Vowels.Length; i++)
				{
					text2 = CacheColumnNameShortener.Vowels[i];
					text = text.Replace(text2, "");
				}
			}
			if (length != -1)
			{
				// One character is held back, so a length of 10 keeps at most 9 characters; a
				// length of 1 becomes 0 and skips truncation.
				length--;
				if (length > 0 && text.Length > length)
				{
					text = dEU.L(text, 0, length);
				}
				if (CacheColumnNameShortener.HasConflict(names, table, text))
				{
					text = CacheColumnNameShortener.ResolveConflict(names, table, text, length);
					if (text == null)
					{
						// Raised when every prefix has been tried and the name is empty.
						throw oNz.C("ColumnNameNormalizer", "Cannot resolve the conflicted column [{0}]", new object[]
						{
							columnName
						});
					}
				}
			}
			return text;
		}

		/// <summary>
		/// A conflict exists only when another column of the same table, matched by the key prefix
		/// "table[", already maps to this name.
		/// </summary>
		private static bool HasConflict(dQB<string, string> names, SqlTable table, string name)
		{
			bool result = false;
			if (names != null)
			{
				string text = oCm.fB(table.GetFullName() + "[");
				dQw dqw = names.B();
				while (dqw.VI())
				{
					string text2 = (string)dqw.eZ();
					if (oCm.VU(name, names.A(text2)) && text2.Length > text.Length)
					{
						string text3 = dEU.L(text2, 0, text.Length);
						if (oCm.VU(text, text3))
						{
							return true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Drops the last character and appends the smallest free counter that fits in length. With
		/// length 9 and name "ABCDEFGHI", the prefix "ABCDEFGH" leaves room for one digit, so
		/// "ABCDEFGH0" through "ABCDEFGH9" are tried before recursing on "ABCDEFG".
		/// </summary>
		private static string ResolveConflict(dQB<string, string> names, SqlTable table, string name, int length)
		{
			string result;
			if (oCm.Ah(name))
			{
				result = null;
			}
			else
			{
				string prefix = dEU.L(name, 0, name.Length - 1);
				int num = length - prefix.Length;
				int num2 = 0;
				for (;;)
				{
					// Once the counter has more digits than the free space, a shorter prefix is
					// used; recursion ends with null when the name becomes empty.
					if (num2.ToString().Length > num)
					{
						result = CacheColumnNameShortener.ResolveConflict(names, table, prefix, length);
						break;
					}
					if (!CacheColumnNameShortener.HasConflict(names, table, prefix + num2))
					{
						result = prefix + num2;
						break;
					}
					num2++;
				}
			}
			return result;
		}
	}
}
