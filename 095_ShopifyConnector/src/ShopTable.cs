/*
 * Sends a REST GET to the shop's shop.json asking only for the id field, and returns the /json
 * element as the row. The request is prepared by Initialize.
 */
namespace ShopifyConnector
{
	internal class ShopTable : MetafieldRequestBase, IActionHandler
	{
		public void Qg(IRequestContext a) {
			DefineShopRequest(a);
		}

		public string Qt() {
			return GetDisplayName();
		}

		public void DefineShopRequest(IRequestContext a) {
			Initialize(a);

			ShopifyHelper.CreateGraphQlRequest(n);

			string shopUrl = Request.WJ("ShopUrl");

			Request.vr("url", shopUrl + "shop.json?fields=id");
			Request.vr("repeatElementXpath", "/json");
			Request.vr("requesttype", "GET");

			a.CJ(new ShopifyRestRequest(), Request);
		}

		public string GetDisplayName() {
			string ret = "";
			return ret;
		}
	}
}
