namespace rxo240o {
	/// <summary>
	/// A workbook that the sheet readers work on (WorkbookAdapter read and write, ForwardOnlyWorkbookAdapter forward-only read):
	/// gR/gA open and close it, UU saves it, UR/UA add and drop a sheet, gx lists the sheets, gO the
	/// named ranges, Ux one named range, gT the focused sheet's dimension, UO focuses a sheet; UB/UZ
	/// set the current row and column, UT/UQ read the current cell (typed / raw),
	/// UM its type, RQ/RM/RJ write its value, type and formula, Ri a column format, UJ recalculates,
	/// Yh/YC insert and Yf/YP delete rows and columns, YY freezes panes.
	/// </summary>
	internal interface IWorkbook {
		void gR();
		void gA();
		void UU(bool overwrite);
		void UR(string sheet);
		void UA(string sheet);
		NJv[] gx();
		Jfg<string, string> gO();
		string Ux(string name);
		string gT();
		void UO(string sheet);
		string UT(string type);
		string UQ();
		string UM();
		void UB(int value);
		void UZ(int value);
		void RQ(string value);
		void RM(string value);
		void RJ(string value);
		void Ri(string value);
		void UJ();
		void Yh(int start, int count);
		void YC(int start, int count);
		void Yf(int start, int count);
		void YP(int start, int count);
		void YY(int start, int count);
	}
}
