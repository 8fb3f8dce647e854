using System;

using rlo220g;
using EvdeFen.Sql;

namespace rlo220g
{
	/// <summary>
	/// Appends inserted rows to a sheet through one POST body and maps the returned range back to
	/// per-row Ids; the COLUMNS orientation is rejected in Vt.
	/// </summary>
	class AppendRowsOperation : jDk, aI, bI, jE
	{
		private jrn[] values;

		private YPu rangeHandler = new YPu();

		public AppendRowsOperation() : base()
		{
		}

		public AppendRowsOperation(jrn[] values) : base()
		{
			this.values = values;
		}

		override public void Vt()
		{
			// Inserts are built only as rows appended below the data, so a column-oriented sheet
			// is refused before any request is prepared.
			if(xa.wp(((jDY)this).N.yG("Orientation"), "COLUMNS"))
			{
				throw YjV.k("500", "[{0}] statement does not support [{1}] dimension", "INSERT", "COLUMNS");
			}
			base.Vt();
		}

		override public void VV()
		{
			// Get columns to insert.
			this.k(jZr.l(((jDY)this).m, cup, ""));
		}

		override public void Vy(OD X)
		{
			// Perform an Insert.
			this.k(values);
		}

		public void k(jrn[] values)
		{
			// Create POST body
			((jDY)this).d = new Yjc(); ((jZl)((jDY)this).d).C(rangeHandler); 
			SheetRequestBase.N(null, (Yjc)((jDY)this).d, ((jDY)this).t);
			YT body = new YT(); 
			body.F("/json/range", "'" + this.Q() + "'!" + this.d().H(), jQ<ju>.ajv);
			int row;
			row = 0;
			cuq = this.Y();
			cus = this.W();
			b = ((jDY)this).N.yG("Orientation");
			bool autoAdjustRange;
			autoAdjustRange = xa.wF(((jDY)this).N.yG("AutoAdjustRange"), false);
			bool forceDateFormat;
			forceDateFormat = ((jDY)this).g.wf("ForceDateFormat", true);
			int maxRange;
			maxRange = this.d().S() - this.d().k();
			EvdeFen.Sql.ColumnInfo[] columns;
			columns = ((jDY)this).k.N();
			int valueIndex;
			for(valueIndex = 0; valueIndex < values.Length; valueIndex++ )
			{
				jrn value;
				value = values[valueIndex];
				string ID;
				// A row that carries a value under the key column is rejected below, since an
				// appended row gets its position from the sheet, not from the caller.
				ID = (value.ContainsKey(cup) ? xa.wO((string)value.E(cup), "") : "");
				if(!xa.hw(ID))
				{
					throw YjV.k("500", "Inserts with ID is not supported");
				}
				int idRange;
				// When the id range spans more than one column, those leading cells are written
				// empty so data cells land after them.
				idRange = cuk.k();
				if(idRange > 1)
				{
					int idColumn;
					for(idColumn = 0; idColumn < idRange; idColumn++ )
					{
						body.F("/json/values[" + (row) + "][" + (idColumn) + "]", "", jQ<ju>.ajv);
					}
				}

				int columnCount;
				columnCount = 0;
				int columnLimit;
				columnLimit = cuk.S() - cuk.k();
				EvdeFen.Sql.ColumnInfo[] rowColumns;
				rowColumns = columns;
				int columnIndex;
				for(columnIndex = 0; columnIndex < rowColumns.Length; columnIndex++ )
				{
					EvdeFen.Sql.ColumnInfo info;
					info = rowColumns[columnIndex];
					// Without auto-adjust and with a positive limit, columns are written until the
					// count passes the limit; the loop then stops for the rest of the row.
					if(autoAdjustRange || columnLimit <= 0 || columnCount <= columnLimit)
					{
						columnCount++;
						int rangeNum;
						// The ordinal is 1-based and the first sheet column is not part of the
						// data, so ordinal 2 maps to cell index 0; for example ordinal 5 becomes
						// index 3 before the id offset.
						rangeNum = (xa.wS(info.GetExtraInfo("ordinal"), info.GetOrdinal() + 1) - 2);
						if(rangeNum > -1 && (rangeNum <= maxRange || maxRange == -1))
						{
							// Shifts past the extra id columns; with an id range of 3, index 3
							// becomes 5.
							rangeNum += (idRange - 1);
							string name;
							name = info.GetColumnName().ToLower();
							string value2;
							value2 = (value.ContainsKey(name) ? xa.wO((string)value.E(name), "") : "");
							if(autoAdjustRange)
							{
								this.o(xa.wS(ID, 0), info.GetColumnName());
							}
							int dataType;
							dataType = info.GetDataType();
							// Data types 5 and 6 are date and datetime columns; FormatDate picks
							// DateFormat for 5 and DateTimeFormat for 6.
							if(forceDateFormat && (dataType == 5 || dataType == 6))
							{
								value2 = jZr.W(((jDY)this).N, value2);
								value2 = FormatDate(info, value2);
							}
							// A number column's value goes out as a JSON number and a boolean column's true/false as a JSON
							// boolean, so RAW stores a number or boolean, not text; an empty or other value stays text.
							body.F("/json/values[" + (row) + "][" + (rangeNum) + "]", value2, (dataType == 11 || dataType == 8) ? jQ<ju>.T : (dataType == 3 && xa.wF(value2, false) == xa.wF(value2, true)) ? ju.Boolean : jQ<ju>.ajv);
						}
					}
					else 
					{
						break;
					}
				}
				row++;
			}
			// The append URL carries the connection's query string plus the InsertDataOption
			// property as given.
			this.cuh = (this.B() + ":append?" + SheetRequestBase.Q(((jDY)this).N) + "&insertDataOption=" + ((jDY)this).N.yG("InsertDataOption"));
			((jDY)this).N.qK("postdata", body.ToString());
			// R() selects whether the response yields the written values or just the updated
			// range; the range path feeds __responserange, which YPu parses for the first Id.
			if(this.R())
			{
				this.S = "/json/updates/updatedData/values";
				((jDY)this).N.qK("elementpath#", "json/updates/updatedData/range");
			}
			else 
			{
				this.S = "/json/updates";
				((jDY)this).N.qK("elementpath#", "json/updates/updatedRange");
			}
			((jDY)this).N.qK("elementname#", "__responserange");
			((jDY)this).N.qK("header", "false");
		}

		private string FormatDate(EvdeFen.Sql.ColumnInfo info, string value)
		{
			string format;
			format = (info.GetDataType() == 5 ? "DateFormat" : "DateTimeFormat");
			string spreadSheetFormat;
			spreadSheetFormat = ((jDY)this).g.GetConnectionProperty(format);
			// With no configured format the value is left as the earlier conversion produced it.
			if(!xa.hw(spreadSheetFormat))
			{
				value = Ta.g(value).Os(spreadSheetFormat);
			}
			return value;
		}

		override public void VV(jcx data)
		{
			data.qK("Id", "" + (this.rangeHandler.T));
			this.q.Add(data);
		}

		override public void Vt(jcx r)
		{
			// Without returned values, one result per updated row is emitted, numbered upward from
			// the first row of the appended range.
			if(!this.R())
			{
				int i;
				for(i = 0; i < this.rangeHandler.O; i++ )
				{
					this.R(r, this.rangeHandler.T + i);
				}
			}
			else 
			{
				this.R(r, this.rangeHandler.T);
			}
		}

		public void R(jcx r, int id)
		{
			r.qK("Id", "" + id);
			r.qK("ErrorMessage", r.yG("message"));
			// Success is true only when the response carries no message.
			r.qK("Success", (r.yM("message") == 0 ? "True" : "False"));
			((jDY)this).F.yr();
		}
		
		public void z(jlb t)
		{
		}
	}

	internal sealed class YPu : Ymg
	{
		public override void Vb(jlb t)
		{
			this.columnsOrientation = xa.wp(t.ya("Orientation"), "COLUMNS");
		}

		public override void VM(jcx response)
		{
			string value = response.yG("__responserange");
			if(!xa.hw(value) && value.Contains("!"))
			{
				Yjn range = new Yjn(value.Substring(value.LastIndexOf("!") + 1));
				// Takes the starting row of the returned range, or its starting column when the
				// sheet is column-oriented.
				this.T = (this.columnsOrientation ? range.k() : range.d());
				this.O = xa.wS(response.yG("updatedRows"), -1);
			}
		}

		public override bool cp()
		{
			// T stays -1 until a response with a sheet-qualified range arrives.
			return this.T == -1;
		}

		public int T = -1;

		public int O = -1;

		private bool columnsOrientation = false;
	}
}
