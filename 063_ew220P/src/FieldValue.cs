/*
 * Holds one column value: the constructors store the name in J, the column metadata or null in l,
 * and the text in C.
 */
using EvdeFen.Sql;

namespace ew220P
{
	internal class FieldValue	{

		public string J;
		public ColumnInfo l;
		public string C;

		public FieldValue() {
			J = "";
			l = null;
			C = "";
		}

		public FieldValue(string name, ColumnInfo column, string value) {
			J = name;
			l = column;
			C = value;
		}
	}}
