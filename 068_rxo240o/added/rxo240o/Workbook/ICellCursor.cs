namespace rxo240o {
	/// <summary>
	/// A cursor over the cells of a sheet area (CellReaderBase and its readers); nothing calls through it.
	/// </summary>
	internal interface ICellCursor {
	}
}
