/*
 * Defines two dynamic tables, Products and ProductVariants, by setting their properties on the
 * request context and calling Wx after each set. It does nothing when ColumnInfoHelper.QW returns
 * false.
 */
namespace ShopifyConnector
{
	internal class ProductsTableSetup : IActionHandler {

		public void Qg(IRequestContext a) {
			DefineTables(a);
		}

		public string Qt() {
			return GetDisplayName();
		}

		public void DefineTables(IRequestContext a) {

			if (!ColumnInfoHelper.QW(a)) return;

			ConnectionInfo connection = (ConnectionInfo)a.Wr("connection");

			a.CH("Id", "Products");
			a.CH("TableName", "Products");
			a.CH("TableType", "TABLE");
			a.CH("BaseSchemaName", connection.GetSchemaName());
			a.CH("BaseCatalogName", connection.GetCatalogName());
			// other:dynamicTable makes ProductUpdateTable read other:insertRoot and
			// other:repeatElementXPathSingle from these table properties rather than from the
			// request.
			a.CH("other:dynamicTable", "true");
			a.CH("other:mfUrl", "products/{id}/metafields.json");
			a.CH("other:repeatElementXPath", "/json/products");
			a.CH("other:repeatElementXPathSingle", "/json/product");
			a.CH("other:insertRoot", "/json/product/");
			a.CH("insertReturnedId", "product_id");
			a.CH("isSpecificKeySelect", "true");			

			a.Wx();

		    a.CH("Id", "ProductVariants");
		    a.CH("TableName", "ProductVariants");
		    a.CH("TableType", "TABLE");
		    a.CH("BaseSchemaName", connection.GetSchemaName());
		    a.CH("BaseCatalogName", connection.GetCatalogName());
		    a.CH("other:dynamicTable", "true");
		    a.CH("other:mfUrl", "products/{product_id}/variants/{id}/metafields.json");
		    a.CH("other:repeatElementXPath", "/json/variants");
		    a.CH("other:repeatElementXPathSingle", "/json/variant");
		    a.CH("other:insertRoot", "/json/variant/");
		    a.CH("insertReturnedId", "variant_id");
		    a.CH("isSpecificKeySelect", "true");

		    a.Wx();
		}


		public string  GetDisplayName(){
			return null;
		}
	}

}
