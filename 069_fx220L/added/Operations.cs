using EvdeFen.Sql;

namespace fx220L
{
	/// <summary>
	/// The base of the OAuth stored procedures: they get and refresh tokens through a browser and Microsoft's
	/// sign-in service, which this build cannot reach: refused (an OAuthAccessToken is given instead).
	/// </summary>
	internal abstract class OAuthOperation : WorksheetOperationBase, IOperation
	{
		public void aI(OperationContext context) {
			throw new ProviderException("OAuth", "The OAuth sign-in (" + GetType().Name + ") needs Microsoft's sign-in service, which this build cannot reach: give an OAuthAccessToken.");
		}

		public string au() {
			return null;
		}
	}

	/// <summary>GetOAuthAccessToken with the Azure managed identity (AzureMSI).</summary>
	internal sealed class XAN : OAuthOperation
	{
	}

	/// <summary>GetOAuthAccessToken.</summary>
	internal sealed class XpZ : OAuthOperation
	{
	}

	/// <summary>GetOAuthAuthorizationURL.</summary>
	internal sealed class XXC : OAuthOperation
	{
	}

	/// <summary>RefreshOAuthAccessToken.</summary>
	internal sealed class XXp : OAuthOperation
	{
	}

	/// <summary>GetAdminOAuthAuthorizationUrl.</summary>
	internal sealed class XpG : OAuthOperation
	{
	}

	/// <summary>AddWorksheet: adds a sheet named Name to the workbook WorkbookId; its row gives the sheet's id and name.</summary>
	internal sealed class Xpi : WorksheetOperationBase, IOperation
	{
		public void aI(OperationContext context) {
			x(context);
			ckg.TG("url", C(null) + "/items/" + ckg.GV("WorkbookId") + "/workbook/worksheets/add");
			ckg.TG("requesttype", "POST");
			ckg.TG("postdata", "{" + bh.GH("name", true) + ":" + bh.GH(ckg.GV("Name"), true) + "}");
			ckg.TG("repeatelementxpath", "/json");
			context.Be(new JsonRequest(), ckg);
		}

		public string au() {
			return null;
		}
	}
}
