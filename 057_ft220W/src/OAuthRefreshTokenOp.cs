namespace ft220W;

/// <summary>
/// Refreshes the OAuth token and outputs the new tokens as a single row.
/// </summary>
class OAuthRefreshTokenOp : ENJ
{
	public string Mg()
	{
		return null;
	}

	public void hV(ENQ context)
	{
		doo oauth = doo.Ut(context);
		oauth.PU("refresh");
		this.Q(context, oauth);
		dEm.O(oauth, context, true, 0);
		this.E(context, oauth);
	}

	public virtual void Q(ENQ context, doo oauth)
	{
	}

	public virtual void E(ENQ context, doo oauth)
	{
		context.TI("OAuthAccessToken", oauth.vg());
		context.TI("OAuthRefreshToken", oauth.SQ());
		context.TI("ExpiresIn", "" + oauth.Sz());
		context.dq();
	}
}
