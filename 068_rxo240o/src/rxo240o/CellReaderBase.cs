namespace rxo240o
{
	/// <summary>
	/// Base cell reader: walks the bounds in s row by row, left to right, and widens them as cells
	/// are written.
	/// </summary>
	internal abstract class CellReaderBase : ICellCursor
	{
		public CellArea s = new CellArea();

		private int currentRow = -1;
		private int currentColumn = -1;

		public abstract string RN(string type);
		public abstract string Uh();
		public abstract string UC();

		public abstract void Yl(int pos, int len);
		public abstract void Yv(int pos, int len);
		public abstract void YW(int pos, int len);
		public abstract void YK(int pos, int len);
		public abstract bool Uf();

		public virtual bool Ui()
		{
			bool result;

			// The -1/-1 start means the first call moves to the second cell of the bounds, so
			// callers place the cursor with Rh and RS before walking.
			if ((currentRow == -1) && (currentColumn == -1))
			{
				currentRow = s.x;
				currentColumn = s.f;
			}

			// At the last column it wraps to the first column of the next row; the result is
			// whether the new position is still inside the bounds.
			if (currentColumn >= s.drm)
			{
				currentColumn = s.f;
				currentRow++;
			}
			else
			{
				currentColumn++;
			}

			result = s.y(currentRow, currentColumn);

			return result;
		}

		public virtual int US()
		{
			int row;

			row = currentRow;

			return row;
		}

		public virtual int UN()
		{
			int col;

			col = currentColumn;

			return col;
		}

		public virtual void Rh(int row)
		{
			currentRow = row;
		}

		public virtual void RS(int column)
		{
			currentColumn = column;
		}

		public virtual void RC(string value)
		{
			ExtendBounds();
		}

		public virtual void Rf(string value)
		{
			ExtendBounds();
		}

		public virtual void RP(string value)
		{
			ExtendBounds();
		}

		public virtual void RY(string value)
		{
			ExtendBounds();
		}

		/// <summary>
		/// Writes past the current last row or column widen the bounds so later reads include the
		/// new cells.
		/// </summary>
		private void ExtendBounds()
		{
			if (s.h < currentRow)
			{
				s.h = currentRow;
			}
			if (s.drm < currentColumn)
			{
				s.drm = currentColumn;
			}
		}
	}
}
