using System;

namespace rxo240o
{
	/// <summary>
	/// Cell reader over a bounded area that sends every cursor move and cell write on to
	/// workReader.
	/// </summary>
	internal class AreaCellReader : CellReaderBase
	{
		private IWorkbook workReader;

		public AreaCellReader(IWorkbook workReader, CellArea workBounds)
		{
			this.workReader = workReader;
			// The bounds object is used as given, so widening it on writes also changes it for
			// whoever owns it.
			s = workBounds;
			this.RS(s.f);
			this.Rh(s.x);
		}

		public override bool Ui()
		{
			bool retVal;

			retVal = base.Ui();

			workReader.UZ(this.UN());
			workReader.UB(this.US());

			return retVal;
		}

		public override String RN(string type)
		{
			string retVal;

			retVal = workReader.UT(type);

			return retVal;
		}

		public override String Uh()
		{
			string retVal;

			retVal = workReader.UQ();

			return retVal;
		}

		public override String UC()
		{
			string label;

			label = workReader.UM();

			return label;
		}

		public override void RS(int column)
		{
			base.RS(column);
			workReader.UZ(column);
		}

		public override void Rh(int famount)
		{
			base.Rh(famount);
			workReader.UB(famount);
		}

		public override void RC(string value)
		{
			base.RC(value);
			workReader.RQ(value);
		}

		public override void Rf(string value)
		{
			base.Rf(value);
			workReader.RM(value);
		}

		public override void RP(string value)
		{
			base.RP(value);
			workReader.RJ(value);
		}

		public override void RY(string value)
		{
			base.RY(value);
			workReader.Ri(value);
		}

		public override void Yl(int pos, int length)
		{
			workReader.Yh(pos, length);
		}

		public override void Yv(int pos, int length)
		{
			workReader.YC(pos, length);
		}

		public override void YW(int pos, int length)
		{
			workReader.Yf(pos, length);
		}

		public override void YK(int pos, int length)
		{
			workReader.YP(pos, length);
		}

		public override bool Uf()
		{
			bool qq;

			qq = false;

			return qq;
		}
	}
}
