/*
 * Holds one row change: its kind, column names, values, key columns, key values, key index, skip
 * flag and position. Nested builder Hm either stores lists of its own or writes straight into the
 * RowValues it created. F moves the lists over and requires values for any non-skipped row that
 * isn't a delete. k reports whether the row has its key value.
 */
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	internal partial class RowValues
	{
		private Ogr<string> columns;
		private Ogr<string> values;
		private Ogr<string> keyColumns;
		private OzO<string, object> keyValues;
		private int keyIndex;
		private bool skip;
		private RowChangeKind mutationType;
		private int position;

		/// <summary>
		/// Only the nested builder Hm creates instances, so every RowValues passes the checks in Hm.F().
		/// </summary>
		private RowValues()
		{
			this.keyValues = new OzO<string, object>();
		}

		/// <summary>
		/// An insert always passes. Otherwise keyColumns must be set and keyIndex must not exceed
		/// xt(), or this throws. The result is whether keyValues holds the column name at keyIndex.
		/// </summary>
		public bool k()
		{			
			if(mutationType == RowChangeKind.Insert)
			{
				return true;
			}		
			if(this.keyValues == null)
			{
				return false;
			}			
			if(this.keyColumns == null || this.keyIndex > this.keyColumns.xt())
			{
				throw new MIRORELException("300", "Set of values do not contain a value for the key column.");
			}
			return this.keyValues.ContainsKey(this.keyColumns.fe(this.keyIndex));
		}

		public bool W()
		{
			return skip;
		}	

		public RowChangeKind U()
		{
			return mutationType;
		}

		public Ogr<string> b()
		{
			return this.columns;
		}

		public Ogr<string> N()
		{
			return values;
		}

		public Ogr<string> y()
		{
			return this.keyColumns;
		}

		public int Q()
		{
			return position;
		}

		public sealed class Hm
		{
			private Ogr<string> fields;
			private Ogr<string> fieldValues;
			private Ogr<string> keys;
			private RowValues target;

			private Hm()
			{
				this.target = new RowValues();
				this.fields = new Ogr<string>();
				this.fieldValues = new Ogr<string>();
				this.keys = new Ogr<string>();
			}

			public static Hm T()
			{			
				return new Hm();
			}

			public Hm D(RowChangeKind type)
			{
				this.target.mutationType = type;
				return this;
			}

			public Hm F(string name, string value)
			{
				this.fields.Add(name);
				this.fieldValues.Add(value);
				return this;
			}

			public Hm k(bool skip)
			{
				this.target.skip = skip;
				return this;
			}

			public Hm Q(Ogr<string> keyColumns)
			{
				if(keyColumns != null)
				{
					this.keys.N(keyColumns);
				}
				return this;
			}

			/// <summary>
			/// This and U replace the builder's lists rather than adding to them and cannot be
			/// chained. F uses them only if they are non-empty.
			/// </summary>
			public void b(Ogr<string> names)
			{
				fields = names;
			}

			public void U(Ogr<string> values)
			{
				fieldValues = values;
			}

			public Hm S(int position)
			{
				this.target.position = position;
				return this;
			}

			/// <summary>
			/// Each key name maps to null; k checks only that the name is present.
			/// </summary>
			public Hm o(Ogr<string> keyNames)
			{
				foreach(string key in keyNames)
				{
					this.target.keyValues.cl(key, null);
				}
				return this;
			}

			public Hm X(int keyIndex)
			{
				this.target.keyIndex = keyIndex;
				return this;
			}

			public RowValues F()
			{
				// With no fields, columns becomes an empty list rather than null.
				if(fields != null && fields.xt() > 0)
				{
					this.target.columns = fields;
				}
				if(this.target.columns == null)
				{
					this.target.columns = new Ogr<string>();
				}
				// An empty value list leaves values null, which the check below rejects for rows
				// that are neither skipped nor deletes.
				if(fieldValues != null && fieldValues.xt() > 0)
				{
					this.target.values = new Ogr<string>(fieldValues.xt());
					this.target.values.N(fieldValues);
				}
				if(keys != null && keys.xt() > 0)
				{
					this.target.keyColumns = keys;
				}
				// Example: an Update built with no values throws. The same with k(true), or a
				// Delete, returns a row whose values are null.
				if(!this.target.W())
				{
					if(!(this.target.values != null || this.target.mutationType == RowChangeKind.Delete))
					{
						throw new MIRORELException("WriteMutation", "You need to pass a set of values for insert and update mutation types.");
					}
				}
				return this.target;
			}		
		}
	}
}
