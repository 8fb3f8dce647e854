/*
 * Discovers metafield columns for the Products or ProductVariants table from live data. It runs
 * only while o is true, and clears o at once. It starts a bulk query over product or variant
 * metafields and downloads the JSONL result through JsonlDownloader. It then adds one column per
 * distinct metafield key to u.
 */
namespace ShopifyConnector
{
	internal class ProductMetaFieldsTable : TableBase
	{
		public override StringMap OH()
		{
			return BuildResourceMap();
		}

		public override void OE()
		{
			ExtractMetaFields();
		}

		public override void QE(DataRecord v)
		{
			HandleRow(v);
		}

		public StringMap BuildResourceMap()
		{
			StringMap result = new StringMap();

			result.y("products", "ProductsInternal.rsd");
			result.y("productvariants", "ProductVariantsInternal.rsd");

			return result;
		}

		public void ExtractMetaFields()
		{
			if (!o)
			{
				return;
			}

			o = false;

			// Whether base.Q matches ProductVariants decides if the query nests the metafields
			// under each product's variants.
			this.e = StringUtil.xy(base.Q, "ProductVariants");

			string catalog = n.GetSchemaName();
			string schema = n.GetCatalogName();

			string q = this.e ?
				"{products {edges {node {id, variants {edges {node {id, metafields {edges {node {namespace, key, value, type, description}}}}}}}}}}" :
				"{products {edges {node {id, metafields {edges {node {namespace, key, value, type, description}}}}}}}";

			string query = new BulkQueryRunner(q).Execute(((ConnectionBase)this).s);

			var metaFields = ((ConnectionBase)this).s.CJ(new JsonlDownloader(query, null), ((ConnectionBase)this).s.Wr());

			foreach (var m in metaFields)
			{
				string key = m.WJ("key");
				// Records without a key cannot name a column, so they are skipped.
				if (StringUtil.wy(key)) continue;

				MetaFieldDefinition column = new MetaFieldDefinition(key, m.WJ("type"), key, "", m.WJ("description"));
				column.e("other:isMetaField", "true");
				column.e("namespace", m.WJ("namespace"));
				column.e("value_type", m.WJ("type"));
				column.w(catalog);
				column.m(schema);

				// A key already cached is skipped, so a key seen on many products adds one column.
				// The namespace and type of its first occurrence are the ones kept.
				if (metafieldCache.ContainsKey(key)) continue;
				metafieldCache.h(key, string.Empty);

				u.Add(column);
			}
		}

		public void HandleRow(DataRecord v) { }

		private ItemList<string> shopifyQualifierColumns = new ItemList<string>();
		private ItemList<string> shopifyOrderQualifierColumns = new ItemList<string>(); 

		private Dictionary2<string, string> metafieldCache = new Dictionary2<string, string>();
	}
}
