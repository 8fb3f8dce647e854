namespace EvdeFen.Sql {
	/// <summary>
	/// Where the next page of a paged result starts (INextPageWatcher.OnPageEnd).
	/// </summary>
	public class PageInfo {
	}
}
