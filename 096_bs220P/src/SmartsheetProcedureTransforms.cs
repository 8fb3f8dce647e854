/*
 * Defines row transforms on RowTransformBase. uN(OperationContext) prepares a run, uQ(Record)
 * rewrites each row, and the parameterless bool members report two constructor flags plus a
 * default of true. KRR maps rows onto a table's columns through IM. KRC turns the first row's
 * values into unique column names. KRK passes currency columns through WK.hi, and KRL rewrites
 * columns of three data-type codes through WK.yg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;
using System.Collections;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal abstract class RowTransformBase : KYz
    {
		private bool firstFlag;

		private bool secondFlag;
		/// <summary>
		/// The parameterless form sets both flags to false.
		/// </summary>
		public RowTransformBase() : this(false, false)
        {
		}

		public RowTransformBase(bool b, bool c)
        {
			this.firstFlag = b;
			this.secondFlag = c;
		}

		public virtual void ur(OperationContext reader)
        {
		}

		public virtual void uN(OperationContext reader)
        {
		}

		public abstract void uQ(Record row);

		public virtual void ui(Record row)
        {
		}

		/// <summary>
		/// True unless overridden; KRC returns its header setting instead.
		/// </summary>
		public virtual bool uN()
        {
			return true;
		}

		/// <summary>
		/// ui reports the constructor's first flag and uQ() the second.
		/// </summary>
		public virtual bool ui()
        {
			return this.firstFlag;
		}

		public virtual bool uQ()
        {
			return this.secondFlag;
		}
	}

	internal class KRR : RowTransformBase
    {
        private CxL columns;
        private bool initialized;
        private EvdeFen.Sql.SqlParser parser;
        private ColumnDefinitions table = new ColumnDefinitions();
        public override void uN(OperationContext reader)
        {
			// Loads the table definitions named by transform:tableName through IM.p and clears the
			// mapping, so the next row builds it again.
			string tableName = reader.Pt("transform:tableName");
			this.parser = (EvdeFen.Sql.SqlParser)reader.PJ("query");
			this.table = IM.p(reader, tableName);
			this.columns = new CxL();
			this.initialized = false;
		}

		public override void uQ(Record row)
        {
			// The mapping is built from the first row's PS() only and reused for every later row
			// in the run.
			if (this.initialized == false)
            {
				IM.w((CxL)row.PS(), this.table, this.parser.GetStatement(), this.columns, "other:mirror");
				this.initialized = true;
			}
			IM.j((CxL)row.PS(), (CgM)row.Pd(), this.columns);
		}
	}

	internal class KRC : RowTransformBase
    {
		protected internal bool u;
		private bool hasHeader;
		private bool pushDummy;
		private bool firstRow;
		private CxL columns;
		private CxL nameCounts;
		private bool respectCase;

		/// <summary>
		/// header, pushdummy and respectcase are read through WK.hB with false as the fallback.
		/// Both maps are cleared, so the next row is taken as the source of column names.
		/// </summary>
		public override void uN(OperationContext reader)
        {
			this.hasHeader = WK.hB(reader.Pt("header"), false);
			this.pushDummy = WK.hB(reader.Pt("transform:pushdummy"), false);
			this.columns = new CxL();
			this.nameCounts = new CxL();
			this.u = false;
			this.respectCase = WK.hB(reader.Pt("transform:respectcase"), false);
		}

		public override void uQ(Record row)
        {
			// An empty column map marks the first row. rows@next takes index 0, and each of the
			// row's values then names the next column.
			if (this.columns.H() == 0)
            {
				this.firstRow = true;
				int num = 0;
				this.columns.B("rows@next", num++);
				IEnumerator enumerator = (IEnumerator)row.Pd().GetEnumerator();
				try
				{
					while (((IEnumerator)enumerator).MoveNext())
					{
						object current = enumerator.Current;
						object obj = current;
						if (obj != null && obj is string) {
							// String values go through WK.sr and then WK.ss before they are used
							// as names.
							obj = WK.ss(WK.sr((string)obj));
						}
						// Values that are null, or strings of length 0, take their name from
						// R(num).
						if (obj == null || (obj is string && ((string)obj).Length == 0))
						{
							this.AddColumn(this.R(num), num++);
						}
						else
						{
							// A CgM value adds one column for each string it holds, each at the
							// next index.
							if (obj is CgM)
							{
								IEnumerator enumerator2 = ((CgM)obj).GetEnumerator();
								try
								{
									while (((IEnumerator)enumerator2).MoveNext())
									{
										object current2 = (string)enumerator2.Current;
										this.AddColumn((string)current2, num++);
									}
								}
								finally
								{
									IDisposable disposable = enumerator2 as IDisposable;
									if (disposable != null)
									{
										disposable.Dispose();
									}
								}
							}
							else
							{
								this.AddColumn((string)obj, num++);
							}
						}
					}
				}
				finally
				{
					IDisposable outerDisposable = enumerator as IDisposable;
					if (outerDisposable != null)
					{
						outerDisposable.Dispose();
					}
				}
			}
			else
            {
				// From the second row on, pushDummy is cleared, so ur can add a dummy row only up
				// to that point.
				this.firstRow = false;
				this.pushDummy = false;
			}
			// When u is true, a row with more values than the map has columns gets extra columns
			// named by W, one for each missing index.
			if (this.columns.H() < row.Pd().Count && this.u == true)
            {
				int num2 = this.columns.H();
				while (num2 < row.Pd().Count) {
					this.AddColumn(this.W(num2), num2);
					num2++;
				}
			}
			// Every row, including the first, is given the column map through Jm.
			row.Jm(this.columns);
		}

		protected internal virtual string W(int i)
        {
			return null;
		}

		/// <summary>
		/// Keeps names unique without regard to case. nameCounts holds the next suffix for each
		/// lower-cased name. Example: adding "id" three times gives id, id1 and id2. The first call
		/// stores 1, the second builds id1 and stores 2 for both id and id1, and the third builds
		/// id2.
		/// </summary>
		private void AddColumn(string name, int index)
        {
			if (this.respectCase == false) {
				name = name.ToLower();
			}
			if (this.nameCounts.ContainsKey(name.ToLower()) == true) {
				int count = (int)this.nameCounts.B(name.ToLower());
				string uniqueName = this.Numbered(name, count);
				// Skips suffixes already taken. For example, after columns id and id1, a second id
				// becomes id2, and 3 is stored for id and id2.
				while (this.nameCounts.ContainsKey(uniqueName.ToLower()) == true) {
					uniqueName = this.Numbered(name, ++count);
				}
				this.columns.B(uniqueName, index);
				this.nameCounts.B(name.ToLower(), count + 1);
				this.nameCounts.B(uniqueName.ToLower(), count + 1);
			}
			else {
				this.columns.B(name, index);
				this.nameCounts.B(name.ToLower(), 1);
			}
		}

		private string Numbered(string name, int count)
        {
			return name + count;
		}

		protected internal virtual string R(int i)
        {
			return "";
		}

		/// <summary>
		/// Reports whether the header setting was on, replacing the base's fixed true.
		/// </summary>
		public override bool uN()
        {
			return this.hasHeader;
		}

		/// <summary>
		/// uQ() and ui() both return the first-row flag, so both are true only while the
		/// name-giving row is being handled.
		/// </summary>
		public override bool uQ()
        {
			return this.firstRow;
		}

		public override bool ui()
        {
			return this.firstRow;
		}

		/// <summary>
		/// Puts one dummy row of "a" values, columns.Count of them, into the current output record
		/// through JF.
		/// </summary>
		public override void ur(OperationContext reader)
        {
			if (this.pushDummy == true)
            {
				CgM dummyRow = new CgM();
				for (int i = 0; i < this.columns.Count; i++)
                {
					dummyRow.Add("a");
				}
				reader.PJ().JF(dummyRow);
			}
		}
	}

	internal class KRK : RowTransformBase
    {
		private RtV<string> currencyColumns = new RtV<string>();
		private string tableName;

		/// <summary>
		/// Collects the columns whose iscurrency extra info WK.hB reads as true, with false when it
		/// is absent.
		/// </summary>
		public override void uN(OperationContext reader)
        {
			this.tableName = reader.Pt("tablename");
			EvdeFen.Sql.ColumnInfo[] array = IM.V(reader, this.tableName);
			for (int i = 0; i < array.Length; i++)
            {
				EvdeFen.Sql.ColumnInfo column = array[i];
				if (WK.hB(column.GetExtraInfo("iscurrency"), false) == true) {
					this.currencyColumns.Add(column.GetColumnName());
				}
			}
		}

		public override void uQ(Record row)
        {
			CxB<string> u = this.currencyColumns.f();
			try
            {
				while (u.MoveNext())
                {
					string name = u.get_Current();
					string value = row.Pi(name);
					// Only values for which WK.hq is false are rewritten, with WK.hi applied to
					// the row's value.
					if (WK.hq(value) == false) {
						row.tP(name, WK.hi(row.Pi(name)));
					}
				}
			}
			finally
			{
				if (u != null)
                {
					((IDisposable)u).Dispose();
				}
			}
		}
	}

	internal class KRL : RowTransformBase
    {
		private RtV<string> percentColumns = new RtV<string>();
		public override void uN(OperationContext reader)
        {
			EvdeFen.Sql.ColumnInfo[] array = IM.V(reader, reader.Pt("tablename"));
			for (int i = 0; i < array.Length; i++)
            {
				EvdeFen.Sql.ColumnInfo column = array[i];
				int dataType = column.GetDataType();
				// Only columns whose GetDataType() code is 7, 8 or 15 are collected.
				if (dataType == 7 || dataType == 8 || dataType == 15) {
					this.percentColumns.Add(column.GetColumnName());
				}
			}
		}

		public override void uQ(Record row)
        {
			CxB<string> u = this.percentColumns.f();
			try
            {
				while (u.MoveNext())
                {
					string name = u.get_Current();
					string value = row.Pi(name);
					// Only values for which WK.hq is false are rewritten, through WK.yg with "%"
					// as its second argument.
					if (WK.hq(value) == false)
                    {
						row.tP(name, WK.yg(value, "%", ""));
					}
				}
			}
			finally
            {
				if (u != null)
                {
					((IDisposable)u).Dispose();
				}
			}
		}
	}
}
