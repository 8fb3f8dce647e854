namespace EvdeFen.Sql;

/// <summary>
/// This interface provides ways to being notified when ResultSet needs the next page.
/// An instance of this interface is passed in when IPageResult.NextPage() is called
/// Client needs to do something before paging forward to hold the data of current page.
/// It could be:
/// 1. clear current page if the result set is boundless
/// 2. cache current page for re-use
/// 3. moving the current page into the passed in cachePage
/// </summary>
/// <since>5.0</since>
public interface INextPageWatcher
{
  /// <summary>
  /// Registered through IResultSet.AddNextPageWatcher. OnNextPage gets the sender, and OnPageEnd
  /// gets the PageInfo of the page that follows.
  /// </summary>
  void OnNextPage(object sender);
  void OnPageEnd(PageInfo nextPage);
}
