using System;

namespace rxo240o
{
	/// <summary>
	/// Read-only view of a range's first row; writes and structure changes throw, except the call
	/// forwarded in RP.
	/// </summary>
	internal class HeaderRowReader : CellReaderBase
	{
		private CellReaderBase inner;
		private bool columnNames;
		private bool useColumnLetterNames;

		public HeaderRowReader(CellReaderBase reader, bool columnNames, bool useColumnLetterNames)
		{
			inner = reader;
			this.columnNames = columnNames;
			this.useColumnLetterNames = useColumnLetterNames;
			s = inner.s.V();
			// Bounds are cut down to the single first row.
			s.h = s.x;
		}

		public override bool Ui()
		{
			bool retVal;

			retVal = base.Ui();

			inner.Rh(this.US());
			inner.RS(this.UN());

			return retVal;
		}

		public override String RN(string type)
		{
			string retVal = null;

			// When the first row does not hold column names, its cells read as null.
			if (columnNames)
			{
				retVal = inner.RN(type);
			}

			return retVal;
		}

		public override String Uh()
		{
			string retVal = null;

			if (columnNames)
			{
				retVal = inner.Uh();
			}

			return retVal;
		}

		public override void Rh(int row)
		{
			base.Rh(row);
			inner.Rh(row);
		}

		public override void RS(int column)
		{
			base.RS(column);
			inner.RS(column);
		}

		public override String UC()
		{
			string label;

			label = inner.UC();

			return label;
		}

		public override void RC(string value)
		{
			throw LocalizedMessageTable.m("ExcelException", "The \"{0}\" method is not supported.", new Object[] { "HeaderRange.setCellValue" });
		}

		public override void Rf(string value)
		{
			throw LocalizedMessageTable.m("ExcelException", "The \"{0}\" method is not supported.", new Object[] { "HeaderRange.setCellType" });
		}

		public override void RP(string value)
		{
			inner.RP(value);
		}

		public override void Yl(int pos, int length)
		{
			throw LocalizedMessageTable.m("ExcelException", "The \"{0}\" method is not supported.", new Object[] { "HeaderRange.insertRows" });
		}

		public override void Yv(int pos, int length)
		{
			throw LocalizedMessageTable.m("ExcelException", "The \"{0}\" method is not supported.", new Object[] { "HeaderRange.insertColumns" });
		}

		public override void YW(int pos, int length)
		{
			throw LocalizedMessageTable.m("ExcelException", "The \"{0}\" method is not supported.", new Object[] { "HeaderRange.deleteRows" });
		}

		public override void YK(int pos, int length)
		{
			throw LocalizedMessageTable.m("ExcelException", "The \"{0}\" method is not supported.", new Object[] { "HeaderRange.deleteColumns" });
		}

		public override bool Uf()
		{
			bool retVal;

			retVal = false;

			return retVal;
		}

		/// <summary>
		/// With column letter names, it returns the letter name from NMg.q; otherwise "R" plus num
		/// + 1, so 0 gives "R1".
		/// </summary>
		public string t(int num)
		{
			string address;
			if (useColumnLetterNames)
			{
				address = NMg.q(num);
			}
			else
			{
				address = "R" + (num + 1);
			}

			return address;
		}

		/// <summary>
		/// Parses a name made by t; letter names must be all letters, and other names need an "R"
		/// followed by a number. Anything else throws.
		/// </summary>
		public int E(string address)
		{
			string _address;
			int value;

			if (PY.FM(address))
			{
				throw LocalizedMessageTable.m("ExcelException", "Sheet is invalid: {0}", new Object[] { address });
			}

			int val;
			_address = PY.Fw(address);
			if (useColumnLetterNames)
			{
				for (int i = 0; i < _address.Length; i++)
				{
					if (!PY.Jz(_address[i]))
					{
						throw LocalizedMessageTable.m("ExcelException", "Sheet is invalid: {0}", new Object[] { address });
					}
				}
				value = NMg.o(_address);
			}
			else
			{
				if (!_address.StartsWith("R"))
				{
					throw LocalizedMessageTable.m("ExcelException", "Sheet is invalid: {0}", new Object[] { address });
				}
				_address = StringUtil.o(_address, 1);
				val = PY.EO(_address, -1);
				if (val == -1)
				{
					throw LocalizedMessageTable.m("ExcelException", "Sheet is invalid: {0}", new Object[] { address });
				}
				value = val - 1;
			}

			return value;
		}
	}
}
