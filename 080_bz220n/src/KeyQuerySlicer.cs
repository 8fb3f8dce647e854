using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class KeyQuerySlicer : QuerySlicerBase {
  /// <summary>
  /// Registers, per table name, the key columns used to split a query on that table; names are
  /// matched as written here.
  /// </summary>
  public override void UM () {
  C.q("orders", new string[] { "ItemsOrderId" });
  C.q("inventory", new string[] { "ProductSku_p" });
  C.q("orderitems", new string[] { "ItemId" });
  C.q("products", new string[] { "Sku" });
  C.q("customers", new string[] { "Id" });
  C.q("customeraddresses", new string[] { "CustomerId" });
  C.q("customeraddress", new string[] { "AddressId" });
  C.q("productimages", new string[] { "ProductId" });
  C.q("productcategories", new string[] { "ProductId" });
  C.q("productwebsites", new string[] { "ProductId" });
  C.q("catalogattributeset", new string[] { "attributeSetId" });
  }

  public KeyQuerySlicer () {
  }


}
}
