/*
 * Writes a row of a product-like table through a REST PUT. It picks the payload root and the
 * result XPath, sends the writable properties, and receives each returned row in ApplyRowKey,
 * which sets ReturnedIdName and ReturnedIdValue. For ProductVariants it then GETs the variant to
 * find its parent product_id. Finally it updates and creates metafields against that id.
 */
namespace ShopifyConnector
{
  internal class ProductUpdateTable : MetafieldRequestBase, IActionHandler, IRowHandler
  {
    private bool dynamic = false;

    public void Qg(IRequestContext a) {
        WriteProducts(a);
    }

    public string Qt() {
        return GetDisplayName();
    }

    public void QE(DataRecord v) {
        ApplyRowKey(v);
    }

    public void WriteProducts(IRequestContext a) {

        Initialize(a); 
        dynamic = StringUtil.xf(this.TableInfo.GetExtraInfo("other:dynamicTable"), false);

        bool includeCustomFields = this.Connection.gF("IncludeCustomFields", false);

        this.M.e();
        string url = this.Request.WJ("shopurl") + this.M.q();
        string insertRoot;
        string draftOrderID = null;

        // ProductsTableSetup sets other:insertRoot for dynamic tables, for example /json/product/
        // for Products.
        if (dynamic) 
        {
          insertRoot = this.TableInfo.GetExtraInfo("other:insertRoot");
        }
        else if (IsOrdersTable) 
        {
          insertRoot = "/json/order/";
        } 
        else {
          insertRoot = this.Request.WJ("insertRoot");
        }

        string postData = this.BuildJsonPayload(this.GetWritableProperties(), insertRoot, StringUtil.LV(((ShopifySqlBuilder)(object) this.M).GetStatementText() ,"operation=set", false));

        string xpath;
        // The XPath is chosen in this order: table info for dynamic tables, then
        // crudRepeatElementXPath, then repeatElementXPathSingle. When wy holds for
        // repeatElementXPathSingle, repeatElementXPath is used instead.
        if (dynamic) 
        {
          xpath = this.TableInfo.GetExtraInfo("other:repeatElementXPathSingle");
        } else if (!StringUtil.wy(a.Wv("crudRepeatElementXPath"))) 
        {
          xpath = a.Wv("crudRepeatElementXPath");
        } else if (StringUtil.wy(a.Wv("repeatElementXPathSingle"))) 
        {
          xpath = a.Wv("repeatElementXPath");
        } else {
          xpath = a.Wv("repeatElementXPathSingle");
        }
        
        this.Request.vr("url", url);
        this.Request.vr("requesttype", "PUT");
        this.Request.vr("repeatElementXpath", xpath);
        this.Request.vr("postdata", postData);

        // Passing this object as the row handler routes each row of the PUT response through QE to
        // ApplyRowKey.
        this.Context.kv(new ShopifyRestRequest(), this.Request, (IRowHandler) this);


        if (StringUtil.xy(this.TableName, "ProductVariants")) {
            // The statement's id criterion is placed into variants/<id>.json to fetch the variant
            // record.
            string productId = ColumnInfoHelper.eN(this.Parser.GetStatement().GetCriteria(), "id");

            DataRecord variantMd = this.Context.WH();
            StringUtil.Le(this.Request, variantMd, false);

            string productVarientUrl = variantMd.WJ("shopUrl") + "variants/" + productId + ".json";
            string productVarientXPath = "/json/variant";
            string productVarientRequestType = "GET";

			variantMd.vr("url", productVarientUrl);
			variantMd.vr("repeatElementXPath", productVarientXPath);
			variantMd.vr("requestType", productVarientRequestType);

            DataRecord[] cached = this.Context.CJ(new ShopifyRestRequest(), variantMd);

            if (cached.Length > 0)
            {
                var item = cached[0];

                // draftOrderID receives the variant's product_id, and it stays null for every
                // other table.
                draftOrderID = item.WJ("product_id");
            }

		}

        string newIdFromProvider = ColumnInfoHelper.eN(this.Parser.GetStatement().GetCriteria(), "id");
        
        if (dynamic && includeCustomFields && this.MatchMetafieldColumns(newIdFromProvider, draftOrderID)) {
          this.UpdateMetafields();
        }

        // When wy holds for draftOrderID, the statement id is used alone with an empty second
        // argument. Otherwise the parent id goes first, so variant 7 of product 3 gives (3, 7).
        this.CreateMetafields(StringUtil.wy(draftOrderID) ? newIdFromProvider : draftOrderID, StringUtil.wy(draftOrderID) ? "" : newIdFromProvider);
        this.ApplyAffectedRows();
    }

    public string GetDisplayName() {
        string ret = null;
        return ret;
    }

    public void ApplyRowKey(DataRecord v) {

      // Draft orders take their key from id. Other tables use GetInsertReturnedIdName, and when
      // that field reads null the row's id field is used.
      string idName = StringUtil.xf(Request.WJ("isdraftorder"), false) ? "id" : GetInsertReturnedIdName(dynamic);
	  string iD = null;

	  if (!StringUtil.wy(idName)) {
        iD = v.WJ(idName);
      }

      if (iD == null) {
        iD = v.WJ("id");
      }

      if (!StringUtil.wy(iD)) {
        ReturnedIdName = "id";
      }

      // ProductListings and ProductOptions report the key under ProductId instead of id.
      if (!StringUtil.wy(iD) && StringUtil.LL(new string[]{"ProductListings", "ProductOptions"}, this.TableName, true)) {
        ReturnedIdName = "ProductId";
      }

      ReturnedIdValue = iD;
    }
  }
}
