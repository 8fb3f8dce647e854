/*
 * Base for action handlers that need only setup. ExecuteRequest initializes, calls the
 * OnAfterSetup hook, then passes the context and an empty dictionary to ColumnInfoHelper.m;
 * validation does nothing.
 */
using EvdeFen.Sql;
using EvdeFen.Sql.JsonLiquid;
using EvdeFen.Novus.Datasync;

namespace ShopifyConnector
{
	internal abstract class SimpleHandlerBase : MetafieldRequestBase, IActionHandler
	{
		public virtual void ExecuteRequest(IRequestContext context)
		{
			Initialize(context);
			OnAfterSetup();
			ColumnInfoHelper.m(context, new Dictionary2<string, ioo>(), new object());
		}

		public override void ValidateOperation()
		{
		}

		public virtual void OnAfterSetup()
		{
		}

		public string GetResourceName()
		{
			string text = "";
			return text;
		}

	}

}
