/*
 * Writes OAuth endpoints and chosen connection properties into an ENI settings object. cN fixes
 * the order: O stores the connection and settings, R writes the callback flag and mode-specific
 * URLs, Q runs only in SSO mode, and Sr is an empty subclass hook. Every v, E and R overload ends
 * in u.
 */
using System;
using EvdeFen.Sql;

namespace ft220W
{
	internal abstract class EaX : EzU
	{
		protected internal string cni;

		protected internal string e;

		protected internal string cnj;

		protected internal string s;

		protected internal enum OAuthMode
		{
			OAUTHV2,
			OAUTHV1,
			UNKNOWN,
			SSO
		}

		/// <summary>
		/// Selects the URLs R writes; UNKNOWN and SSO write none there.
		/// </summary>
		protected internal OAuthMode cnk;

		protected internal IDataConnection cnl;

		protected internal ENI cnm;

		protected internal string p;

		protected internal string j;

		protected internal string a = EaY.O;

		/// <summary>
		/// Written by R as the useEvdeFenCallback setting.
		/// </summary>
		protected internal bool A;

		public virtual void cN(ENQ context, IDataConnection connection, ENI settings)
		{
			O(context, connection, settings);
			// R must follow O because it uses the cnm and cnl that O sets.
			R();
			if (cnk == OAuthMode.SSO)
			{
				Q();
			}
			Sr();
		}

		public virtual void O(ENQ context, IDataConnection connection, ENI settings)
		{
			cnl = connection;
			cnm = settings;
			oYo.L(settings, connection);
		}

		public virtual void R()
		{
			cnm.Tf("useEvdeFenCallback", oCm.Aq(A));
			switch (cnk)
			{
			case OAuthMode.OAUTHV2:
				EaY.G(cnl, cnm, p, j, a);
				cnm.Tf("access_token_url", cnj);
				cnm.Tf("authorize_url", cni);
				break;
			case OAuthMode.OAUTHV1:
				EaY.v(cnl, cnm, p, j, a);
				cnm.Tf("authorize_url", cni);
				cnm.Tf("request_token_url", e);
				cnm.Tf("access_token_url", cnj);
				cnm.Tf("scope", s);
				break;
			}
		}

		public virtual void Q()
		{
			v("usesso");
			v("SSOProvider");
			v("SSOLoginUrl");
			v("SSOUser");
			v("SSOPassword");
			try
			{
				// Any exception while reading or walking SSOProperties is caught and dropped, so
				// the earlier v copies stay and cN still reaches Sr.
				dQh properties = oYo.B(cnl.GetConnectionProperty("SSOProperties"));
				dQw keys = properties.v();
				while (keys.VI())
				{
					string name = (string)keys.eZ();
					string value = (string)properties.Q(name);
					cnm.Tf(name, value);
				}
			}
			catch (Exception)
			{
			}
		}

		public virtual void Sr()
		{
		}

		protected internal bool v(string name)
		{
			return v(name, false);
		}

		protected internal bool v(string name, bool required)
		{
			return E(name, required, null, false);
		}

		protected internal bool E(string name, bool required, string allowedValues, bool trimSlash)
		{
			return R(name, required, allowedValues, trimSlash, null);
		}

		protected internal bool R(string name, bool required, string allowedValues, bool trimSlash, string defaultValue)
		{
			return u(name, required, allowedValues, trimSlash, defaultValue, true);
		}

		protected internal virtual bool u(string name, bool required, string allowedValues, bool trimSlash, string defaultValue, bool preferSettings)
		{
			bool result = true;
			// A value on the connection is used, but preferSettings lets a value already in the
			// settings replace it, e.g. connection 'a/', settings 'b/', trimSlash true stores 'b'
			// under W(name).
			if (!oCm.Ah(cnl.GetConnectionProperty(name)))
			{
				string propertyValue = ((!preferSettings || oCm.Ah(cnm.hr(name))) ? cnl.GetConnectionProperty(name) : cnm.hr(name));
				propertyValue = t(propertyValue, trimSlash);
				D(name, propertyValue, allowedValues);
				cnm.Tf(W(name), propertyValue);
			}
			else
			{
				// With no connection value, required without a default throws a 500 error; a
				// default is stored untrimmed and unvalidated; otherwise nothing is written and
				// false is returned.
				if (required && oCm.Ah(defaultValue))
				{
					string value = "500";
					string message = "{0} connection property is required.";
					object[] args = new string[1] { name };
					throw ErrorFactory.A(value, message, args);
				}
				if (!oCm.Ah(defaultValue))
				{
					cnm.Tf(W(name), defaultValue);
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		protected internal virtual string t(string value, bool trimSlash)
		{
			if (!trimSlash)
			{
				return value;
			}
			// One trailing slash is targeted, so 'x//' becomes 'x/'.
			if (value.EndsWith("/"))
			{
				return dEU.L(value, 0, value.Length - 1);
			}
			return value;
		}

		/// <summary>
		/// Lets subclasses store a property under another settings key.
		/// </summary>
		protected internal virtual string W(string name)
		{
			return name;
		}

		protected internal static void D(string name, string value, string allowedValues)
		{
			// A null list skips the check; otherwise the value must match one comma-separated
			// entry by oCm.VU, else a 500 error names both value and property.
			if (allowedValues != null)
			{
				bool valid = false;
				string[] array = oCm.VE(allowedValues, ",");
				foreach (string allowed in array)
				{
					valid = valid || oCm.VU(allowed, value);
				}
				if (!valid)
				{
					string code = "500";
					string message = "The specified value: [{0}] is not valid for property: [{1}].";
					object[] args = new string[2] { value, name };
					throw ErrorFactory.A(code, message, args);
				}
			}
		}
	}
}
