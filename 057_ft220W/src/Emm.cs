namespace ft220W;

/// <summary>
/// Builds the OAuth authorization URL and outputs it as a row.
/// </summary>
class Emm : ENJ
{
	public string Mg()
	{
		return "";
	}

	public void hV(ENQ context)
	{
		doo oauth = doo.Ut(context);
		if (!oCm.Ah(context.aq("scope")))
		{
			oauth.vn().i("scope", context.aq("scope"));
		}

		u(context, oauth);
		string url = dEm.E(oauth, context, true);
		G(context, url);
	}

	public virtual void u(ENQ context, doo oauth)
	{
	}

	public virtual void G(ENQ context, string url)
	{
		context.TI("url", url);
		context.dq();
	}
}
