namespace ft220W;

/// <summary>
/// Exchanges OAuth credentials for tokens and outputs the access token, the refresh token and the
/// expiry as a single row.
/// </summary>
class OAuthAccessTokenOp : ENJ
{
	protected internal doo u;

	public void hV(ENQ context)
	{
			u = doo.Ut(context);
		if (!oCm.Ah(context.aq("scope")))
		{
			u.vn().i("scope", context.aq("scope"));
		}

		this.R(context, u);
		string mode = context.aq("AuthMode");
		try
		{
			// The comparison "WEB" selects mode 0; anything else, including an empty value,
			// selects mode 1.
			if (!oCm.Ah(mode) && oCm.VU(mode, "WEB"))
			{
				dEm.O(u, context, true, 0);
			}
			else
			{
				dEm.O(u, context, true, 1);
			}
		}
		catch (ENT ex)
		{
			string descriptionParam = oCm.bj(context.aq("errorDescriptionParameterName"), "error");
			string error = (string)u.vr().Q("error");
			// A provider error is reported with its description only when no access token was
			// obtained. The description's parameter name defaults to "error".
			if (!oCm.Ah(error) && oCm.Ah(u.n()))
			{
				string message = oCm.qU(error);
				string description = (string)u.vr().Q(descriptionParam);
				if (!oCm.Ah(description))
				{
					message = message + " : " + oCm.qU(description);
				}

				throw ErrorFactory.i("500", message);
			}

			if (ex.F().Equals("Timeout. Please try again."))
			{
				throw ErrorFactory.i("500", "Request timed out. Either there is a server issue, or you've entered wrong credentials or wrong callback url.");
			}

			throw ex;
		}

		t(context, u);
	}

	public virtual void R(ENQ context, doo oauth)
	{
	}

	public virtual void t(ENQ context, doo oauth)
	{
		context.TI("OAuthAccessToken", oauth.vg());
		context.TI("OAuthRefreshToken", oauth.SQ());
		context.TI("ExpiresIn", "" + oauth.Sz());
		context.dq();
	}

	public string Mg()
	{
		return "";
	}
}
