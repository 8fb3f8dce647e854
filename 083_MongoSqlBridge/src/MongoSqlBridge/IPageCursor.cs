/*
 * Tracks a page index and collects items for that page.
 */
namespace MongoSqlBridge;

internal interface IPageCursor
{
  int GetPageIndex();

  void SetPageIndex(int index);

  void AddItem(ITe item);

  ItemList<ITe> GetItems();
}
