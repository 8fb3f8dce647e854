namespace rxo240o {
	/// <summary>
	/// A cursor over the cells of a sheet area (NJQ and its readers): Ui moves to the next cell, US/UN
	/// give its row and column, Rh/RS place the cursor, RN/Uh read the cell (typed / raw), UC its type,
	/// RC/Rf/RP/RY write value, type, formula and format, Yl/Yv/YW/YK insert and delete columns and
	/// rows, Uf tells whether the cursor moves forward only.
	/// </summary>
	internal interface NMZ {
		bool Ui();
		int US();
		int UN();
		void Rh(int row);
		void RS(int column);
		string RN(string type);
		string Uh();
		string UC();
		void RC(string value);
		void Rf(string value);
		void RP(string value);
		void RY(string value);
		void Yl(int index, int count);
		void Yv(int index, int count);
		void YW(int index, int count);
		void YK(int index, int count);
		bool Uf();
	}
}
