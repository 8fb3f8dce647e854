namespace rxo240o {
	/// <summary>
	/// A cell area, 0-based: x first row, h last row, f first column, drm last column; -1 where a
	/// bound is not known. r("A1:C5") reads one ("B2" a single cell, "A:C" columns only, "2:5" rows
	/// only, an empty text an unknown area); y() tells whether the area is wholly unknown, y(row,
	/// column) whether a cell lies inside it, V() a copy.
	/// </summary>
	internal class CellArea {
		public int x = -1;

		public int h = -1;

		public int f = -1;

		public int drm = -1;

		public static CellArea r(string reference) {
			CellArea area = new CellArea();
			if (PY.FM(reference)) {
				return area;
			}
			string text = reference;
			int sheetEnd = text.LastIndexOf('!');
			if (sheetEnd >= 0) {
				text = text.Substring(sheetEnd + 1);
			}
			text = text.Replace("$", "").Trim();
			string[] parts = text.Split(':');
			int[] first = CellReferences.e(parts[0]);
			int[] last = parts.Length > 1 ? CellReferences.e(parts[1]) : first;
			area.x = first[0] < 0 ? -1 : first[0] - 1;
			area.f = first[1] < 0 ? -1 : first[1] - 1;
			area.h = last[0] < 0 ? -1 : last[0] - 1;
			area.drm = last[1] < 0 ? -1 : last[1] - 1;
			return area;
		}

		/// <summary>A copy of the area.</summary>
		public CellArea V() {
			CellArea copy = new CellArea();
			copy.x = x;
			copy.h = h;
			copy.f = f;
			copy.drm = drm;
			return copy;
		}

		public bool y() {
			return x < 0 && h < 0 && f < 0 && drm < 0;
		}

		public bool y(int row, int column) {
			return (x < 0 || row >= x) && (h < 0 || row <= h) && (f < 0 || column >= f) && (drm < 0 || column <= drm);
		}
	}
}
