namespace EvdeFen.Sql {
	/// <summary>
	/// The data type a formula yields (IFormula.GetResultDataType).
	/// </summary>
	public class ResultDataType {
		public int ColumnSize;
		public int Precision;
		public int Scale;
	}
}
