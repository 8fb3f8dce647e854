/*
 * Turns a set of row maps into one Google Sheets values append request and maps the reply back to
 * result Ids. The rows come either from the statement (VV) or from the constructor (Vy), and k
 * writes each row into a JSON body cell by cell, then sets the request URL, post data and response
 * paths. UpdatedRangeStep, registered on the reader in k, pulls the first Id and the updated row
 * count out of the returned range, and the result handlers Vt(jcx) and VV(jcx) stamp those Ids on
 * each result.
 */
using System;

using rlo220g;
using EvdeFen.Sql;

namespace rlo220g
{
	class AppendRowsOperation : InsertOperationBase, IOperation, IRowHandler, IInsertOperation
	{
		/// <summary>
		/// Rows handed in through the constructor; only Vy reads them, while VV builds its own rows
		/// from the statement.
		/// </summary>
		private ObjectMap[] values;

		/// <summary>
		/// Shared between k, which registers it on the reader, and the result handlers, which read
		/// its T and O once the response has been parsed.
		/// </summary>
		private UpdatedRangeStep rangeHandler = new UpdatedRangeStep();

		public AppendRowsOperation() : base()
		{
		}

		public AppendRowsOperation(ObjectMap[] values) : base()
		{
			this.values = values;
		}

		override public void Vt()
		{
			// A COLUMNS orientation is rejected before base setup runs; the body k builds always
			// addresses values[row][column].
			if(xa.wp(((OperationBase)this).N.yG("Orientation"), "COLUMNS"))
			{
				throw ErrorBuilder.k("500", "[{0}] statement does not support [{1}] dimension", "INSERT", "COLUMNS");
			}
			base.Vt();
		}

		override public void VV()
		{
			// Get columns to insert.
			this.k(RowHelpers.l(((OperationBase)this).m, cup, ""));
		}

		override public void Vy(SourceTableRows X)
		{
			// Perform an Insert.
			this.k(values);
		}

		public void k(ObjectMap[] values)
		{
			// Create POST body
			((OperationBase)this).d = new SheetValuesReader(); ((JsonRequestOperation)((OperationBase)this).d).C(rangeHandler); 
			SheetRequestBase.N(null, (SheetValuesReader)((OperationBase)this).d, ((OperationBase)this).t);
			JsonBody body = new JsonBody(); 
			// The sheet name is quoted before the '!' so a name with spaces still forms a valid A1
			// range.
			body.F("/json/range", "'" + this.Q() + "'!" + this.d().H(), jQ<JsonValueKind>.ajv);
			int row;
			row = 0;
			cuq = this.Y();
			cus = this.W();
			b = ((OperationBase)this).N.yG("Orientation");
			bool autoAdjustRange;
			autoAdjustRange = xa.wF(((OperationBase)this).N.yG("AutoAdjustRange"), false);
			bool forceDateFormat;
			forceDateFormat = ((OperationBase)this).g.wf("ForceDateFormat", true);
			int maxRange;
			// The width of the target range caps which column positions are written below; a value
			// of -1 lifts that cap.
			maxRange = this.d().S() - this.d().k();
			EvdeFen.Sql.ColumnInfo[] columns;
			columns = ((OperationBase)this).k.N();
			int valueIndex;
			for(valueIndex = 0; valueIndex < values.Length; valueIndex++ )
			{
				ObjectMap value;
				value = values[valueIndex];
				string ID;
				ID = (value.ContainsKey(cup) ? xa.wO((string)value.E(cup), "") : "");
				// A row that carries a non-empty value under the id column cup aborts the whole
				// request before anything is sent.
				if(!xa.hw(ID))
				{
					throw ErrorBuilder.k("500", "Inserts with ID is not supported");
				}
				int idRange;
				idRange = cuk.k();
				// When the id span is wider than one column, the first idRange cells of each row
				// are filled with empty strings, and data cells are shifted right by idRange - 1
				// below.
				if(idRange > 1)
				{
					int idColumn;
					for(idColumn = 0; idColumn < idRange; idColumn++ )
					{
						body.F("/json/values[" + (row) + "][" + (idColumn) + "]", "", jQ<JsonValueKind>.ajv);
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
					// Unless AutoAdjustRange is on or the limit is zero or less, columns are taken
					// until columnCount passes columnLimit; the loop then breaks, and any later
					// columns are left out of this row.
					if(autoAdjustRange || columnLimit <= 0 || columnCount <= columnLimit)
					{
						columnCount++;
						int rangeNum;
						// The ordinal extra info takes precedence over GetOrdinal()+1, and 2 is
						// subtracted: ordinal 2 maps to cell 0, and with idRange 3 it lands at
						// cell 2 after the shift. Ordinals below 2, or positions past maxRange,
						// are skipped.
						rangeNum = (xa.wS(info.GetExtraInfo("ordinal"), info.GetOrdinal() + 1) - 2);
						if(rangeNum > -1 && (rangeNum <= maxRange || maxRange == -1))
						{
							rangeNum += (idRange - 1);
							string name;
							name = info.GetColumnName().ToLower();
							string value2;
							// Values are looked up by the lower-cased column name; a missing key
							// writes an empty cell.
							value2 = (value.ContainsKey(name) ? xa.wO((string)value.E(name), "") : "");
							if(autoAdjustRange)
							{
								this.o(xa.wS(ID, 0), info.GetColumnName());
							}
							int dataType;
							dataType = info.GetDataType();
							// Types 5 and 6 pass through RowHelpers.W and then FormatDate while
							// ForceDateFormat is on, which is its default.
							if(forceDateFormat && (dataType == 5 || dataType == 6))
							{
								value2 = RowHelpers.W(((OperationBase)this).N, value2);
								value2 = FormatDate(info, value2);
							}
							// A number column's value goes out as a JSON number and a boolean column's true/false as a JSON
							// boolean, so RAW stores a number or boolean, not text; an empty or other value stays text.
							body.F("/json/values[" + (row) + "][" + (rangeNum) + "]", value2, (dataType == 11 || dataType == 8) ? jQ<JsonValueKind>.T : (dataType == 3 && xa.wF(value2, false) == xa.wF(value2, true)) ? JsonValueKind.Boolean : jQ<JsonValueKind>.ajv);
						}
					}
					else 
					{
						break;
					}
				}
				row++;
			}
			// The request posts to the range's :append endpoint, and the built body is stored as
			// postdata for the request layer.
			this.cuh = (this.B() + ":append?" + SheetRequestBase.Q(((OperationBase)this).N) + "&insertDataOption=" + ((OperationBase)this).N.yG("InsertDataOption"));
			((OperationBase)this).N.qK("postdata", body.ToString());
			// R() selects whether the response yields the written values or just the updated
			// range; the range path feeds __responserange, which UpdatedRangeStep parses for the first Id.
			if(this.R())
			{
				this.S = "/json/updates/updatedData/values";
				((OperationBase)this).N.qK("elementpath#", "json/updates/updatedData/range");
			}
			else 
			{
				this.S = "/json/updates";
				((OperationBase)this).N.qK("elementpath#", "json/updates/updatedRange");
			}
			((OperationBase)this).N.qK("elementname#", "__responserange");
			((OperationBase)this).N.qK("header", "false");
		}

		private string FormatDate(EvdeFen.Sql.ColumnInfo info, string value)
		{
			string format;
			// Type 5 reads the DateFormat connection property and any other type reads
			// DateTimeFormat; an empty property leaves the value unchanged.
			format = (info.GetDataType() == 5 ? "DateFormat" : "DateTimeFormat");
			string spreadSheetFormat;
			spreadSheetFormat = ((OperationBase)this).g.GetConnectionProperty(format);
			if(!xa.hw(spreadSheetFormat))
			{
				value = DateTimeText.g(value).Os(spreadSheetFormat);
			}
			return value;
		}

		override public void VV(jcx data)
		{
			// Every row handed here gets the same Id, the first one parsed from the response
			// range.
			data.qK("Id", "" + (this.rangeHandler.T));
			this.q.Add(data);
		}

		override public void Vt(jcx r)
		{
			// Without R(), one result is emitted per updated row, with consecutive Ids: a T of 5
			// and an O of 3 give Ids 5, 6 and 7, and an O of -1 emits none.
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
			// Success is True only when r.yM("message") returns 0, and the message text is copied
			// into ErrorMessage in either case.
			r.qK("Success", (r.yM("message") == 0 ? "True" : "False"));
			((OperationBase)this).F.yr();
		}
		
		public void z(jlb t)
		{
		}
	}

	internal sealed class UpdatedRangeStep : RowStep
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
				A1Range range = new A1Range(value.Substring(value.LastIndexOf("!") + 1));
				// Only the text after the last '!' is parsed as the range. T takes range.k() under
				// COLUMNS orientation and range.d() otherwise, and O reads updatedRows through
				// xa.wS with -1 as the fallback.
				this.T = (this.columnsOrientation ? range.k() : range.d());
				this.O = xa.wS(response.yG("updatedRows"), -1);
			}
		}

		public override bool cp()
		{
			// Returns true while no range has been parsed, that is, while T still holds its
			// starting value of -1.
			return this.T == -1;
		}

		public int T = -1;

		public int O = -1;

		private bool columnsOrientation = false;
	}
}
