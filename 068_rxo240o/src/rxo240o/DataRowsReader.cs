using System;

namespace rxo240o
{
	/// <summary>
	/// View of a range without its first row; cursor moves are also applied to the wrapped reader,
	/// so both point at the same cell.
	/// </summary>
	internal class DataRowsReader : CellReaderBase
	{
		private CellReaderBase inner;
		private bool isEmpty;

		public DataRowsReader(CellReaderBase reader)
		{
			inner = reader;
			s = inner.s.V();
			s.x++;
			// A range made of the first row alone is kept one row high and flagged empty, so an
			// append goes into that row rather than the one after it.
			if (s.h < s.x)
			{
				isEmpty = true;
				s.h = s.x;
			}
			else
			{
				isEmpty = false;
			}

			this.RS(s.f);
			this.Rh(s.x);
		}

		public override bool Ui()
		{
			bool retVal;

			retVal = base.Ui();
			inner.RS(this.UN());
			inner.Rh(this.US());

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

		public override String RN(string type)
		{
			string value;

			value = inner.RN(type);

			return value;
		}

		public override String Uh()
		{
			string value;

			value = inner.Uh();

			return value;
		}

		public override String UC()
		{
			string label;

			label = inner.UC();

			return label;
		}

		/// <summary>
		/// Any write clears the empty flag.
		/// </summary>
		public override void RC(string value)
		{
			base.RC(value);
			inner.RC(value);
			isEmpty = false;
		}

		public override void Rf(string value)
		{
			base.Rf(value);
			inner.Rf(value);
			isEmpty = false;
		}

		public override void RP(string value)
		{
			base.RP(value);
			inner.RP(value);
			isEmpty = false;
		}

		public override void RY(string value)
		{
			base.RY(value);
			inner.RY(value);
			isEmpty = false;
		}

		public override void Yl(int pos, int len)
		{
			inner.Yl(pos, len);
		}

		public override void Yv(int pos, int len)
		{
			inner.Yv(pos, len);
		}

		public override void YW(int pos, int len)
		{
			inner.YW(pos, len);
		}

		public override void YK(int pos, int len)
		{
			inner.YK(pos, len);
		}

		public override bool Uf()
		{
			return isEmpty;
		}
	}
}
