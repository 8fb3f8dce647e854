using System;

namespace ft220W
{
	internal sealed class RestrictKeyword : TNN, TXU
	{
		public RestrictKeyword(TXs keyword)
		{
			this.tag = keyword;
			this.tagName = efc.A(keyword);
			this.fileName = tag.T.ebf;
			this.otherwise = null;

			dQo scripts = tag.O();
			if (scripts != null && scripts.B() > 0)
			{
				x = 1;
			}

			if (x == 0)
			{
				TNg.Q(keyword.n());
				if (!((keyword.n().q) is ScriptKeyword))
				{
					throw new TXk(this.eg(), this.eg() + " can only appear at the top of the script.", keyword);
				}
			}

			dQw attributes = keyword.ebl.A();
			while (attributes.VI())
			{
				TXl attribute = (TXl)attributes.eZ();
				string name = attribute.Q();
				string value = attribute.F();

				if (name.ToLower().StartsWith("user"))
					userKW = new Tsk(value, tag);
				else if (dEU.R(name, "role"))
					roleKW = new Tsk(value, tag);
				else if (dEU.R(name, "authtoken"))
					authTokenKW = new Tsk(value, tag);
				else if (dEU.R(name, "visibility"))
					M = !dEU.R(value, "local"); /* Only global allowed to sys database */
				else if (dEU.R(name, "authscheme"))
					authSchemeKW = new Tsk(value, tag);
				else if (dEU.R(name, "method"))
					methodKW = new Tsk(value, tag);
				else
					throw new TXk(this.eg(), "Unknown attribute " + name + ".", keyword);
			}
		}

		public RestrictKeyword(string user, string role, string fileName)
		{
			if (!Tls.Q(user))
				userKW = new Tsk(user, (TXs)null);

			if (!Tls.Q(role))
				roleKW = new Tsk(role, (TXs)null);

			this.fileName = fileName;
		}

		public void oY(TNv v)
		{
			if (x == 1)
			{
				if (P(v))
				{
					dQw ji = tag.O().A();
					while (ji.VI())
					{
						TNN rbKw = (TNN)((TXs)ji.eZ()).q;
						if (rbKw != null)
						{
							rbKw.oY(v);
						}
					}
				}
				else
				{
					if (this.otherwise != null)
					{
						this.otherwise.oY(v);
					}
				}
			}
		}

		public bool P(TNv v)
		{
			Tsa userDatabase = TmR.j(); /* It's a user database system reference */
			string curuser = userDatabase == null ? v.A().lU("") : userDatabase.N().v();

			string methodsStr = this.methodKW == null? null : this.methodKW.G(v);
			if (methodsStr != null)
			{
				bool match = false;
				string[] methods = oCm.y(methodsStr, true, new char[] {',', ';', ' ', '\t', '\n'}, true, true);
				if (methods != null && methods.Length > 0)
				{
					for (int methodsArrayIndex0 = 0; !match && methodsArrayIndex0 < methods.Length; methodsArrayIndex0++)
					{
						string method = methods[methodsArrayIndex0];
						match = oCm.VU("*", method) || oCm.VV(curuser, method);
					}
				}
				if (!match)
				{
					return false;
				}
			}

			bool ret = false;
			string user = this.userKW == null? null : this.userKW.G(v);
			string roles = this.roleKW == null? null : this.roleKW.G(v);

			string[] rolesArray = SplitList(roles);

			string[] authtokensArray = this.authTokenKW == null? null : oCm.y(this.authTokenKW.G(v), true, new char[] {',', ';', ' ', '\t', '\n'}, true, true);
			string effuserpassword = null;
			string effauthtoken = null;
			bool fromSSOInfo = false;

			/* User database offer all propertiesKW specified by request */
			if (userDatabase != null)
			{
				effuserpassword = userDatabase.J();
				effauthtoken = userDatabase.N().B(TlX.H); /* default */
				if (effauthtoken == null)
				{
					effauthtoken = userDatabase.N().B(TlX.o); /* global password sign */
				}

				if (effauthtoken == null)
				{
					effauthtoken = userDatabase.N().B(TlX.P); /* required by user decision */
				}

				if (effauthtoken == null)
				{
					effauthtoken = userDatabase.N().O("@" + TlX.a); /* current user security handler */
					fromSSOInfo = userDatabase.N().j().IndexOf("@" + TlX.a) > 0;
				}

				if (effauthtoken == null)
				{
					effauthtoken = L(userDatabase);
					if (effauthtoken != null)
					{
						fromSSOInfo = true;
					}
				}
			}

			if (effauthtoken == null)
			{
				effauthtoken = v.edl.dxr; /* Web Agent user security handler */
			}

			if (user != null && (!Tls.Q(effuserpassword)))
			{
				ret = oCm.Vr(effuserpassword, SplitList(user));
			}

			if ((rolesArray != null) && (!ret) && (!Tls.Q(effuserpassword)))
			{
				for (int q = 0; q < rolesArray.Length; q++)
				{
					if (userDatabase.n(rolesArray[q]))
					{
						ret = true;
						break;
					}
				}
			}

			if (authtokensArray != null && !ret && !Tls.Q(effauthtoken))
			{
				for (int q = 0; q < authtokensArray.Length; q++)
				{
					if (effauthtoken.Equals(authtokensArray[q]))
					{
						ret = true;
						break;
					}
				}
			}

			if (!ret)
			{
				TNv root = v.R(v.L(), v.edr, v.eds);
				root.edl = Tlz.x(v.edl);
				root.edl.l = null;
				ENQ xOSecurity = new TXo(root);

				string cleanFilename = Tls.Tv(this.fileName);
				string cleanRoot = Tls.Tv(v.edl.r);
				if (cleanFilename.IndexOf(cleanRoot) != -1 && cleanRoot.Length < cleanFilename.Length)
				{
					cleanFilename = dEU.s(cleanFilename, cleanRoot.Length);
				}

				if (!oCm.Ah(TNJ.g) && !oCm.Ah(effuserpassword))
				{
					ENI param = xOSecurity.dS();
					param.Tf(TlX.R, effuserpassword); /* Authenticating user */
					param.Tf(TlX.E, ""); /* passsword empty */
					if (userDatabase != null)
					{
						param.Tf(TlX.c, curuser); /* If not specified the current user */
						param.Tf(TlX.K, userDatabase.N().r());
					}
					else
					{
						param.Tf(TlX.c, curuser);
					}

					param.Tf(TlX.N, cleanFilename);
					param.Tf(TlX.a, effauthtoken);
					param.Tf(TlX.l, user);
					param.Tf(TlX.v, roles);
					param.Tf(TlX.q, "true");
					ENI[] out0 = xOSecurity.bp(TNJ.g, param, xOSecurity.dM());
					if (out0 != null && out0.Length > 0)
					{
						ENI res = out0[0];
						string wres = res.hr(TlX.t);
						this.resultToken = res.hr(TlX.G);
						this.resultTokenFormat = res.hr(TlX.w);
						if (wres != null && dEU.R(wres, "true"))
						{
							ret = true;
						}
					}

					if (!ret)
					{
						effuserpassword = null; /* the next try, we will use the request credentials & effauthtoken */
					}
				}

				if (!ret)
				{
					string effuser = "";
					string effuserpassword0 = effuserpassword;
					string scheme = "";
					if (userDatabase != null)
					{
						string authString = v.A("").lU("Authorization");
						if (authString != null && authString.Length > 0)
						{
							string[] authElements = dEU.E(authString, " ");
							if (authElements.Length > 1)
							{
								scheme = authElements[0];
								string credentials = authElements[1];
								if (scheme.ToLower().Equals("basic"))
								{
									effuserpassword0 = Tls.TG(credentials); /* The current user/password login */
									int pos = effuserpassword0.IndexOf(':');
									if (pos >= 0)
									{
										effuser = dEU.s(effuserpassword0, pos + 1);
										effuserpassword0 = dEU.L(effuserpassword0, 0, pos);
									}
								}
								else if (scheme.ToLower().Equals("bearer")) /* Assume OpenID Connect */
								{
									effuserpassword0 = "SSO"; /* Only for compatibility with previous SSO implementation */
									effuser = credentials; /* auth token */
								}
							}
						}
					}

					if (!oCm.Ah(TNJ.e))
					{
						if ((!Tls.Q(effuserpassword0)) || (!Tls.Q(effauthtoken)))
						{
							ENI param = xOSecurity.dS(); /* The current user/password login */
							param.Tf(TlX.R, effuserpassword0);
							param.Tf(TlX.U, effuser);
							param.Tf(TlX.x, scheme); /* Authentication scheme */
							param.Tf(TlX.a, effauthtoken);
							param.Tf(TlX.s, fromSSOInfo.ToString());
							ENI[] out0 = xOSecurity.bp(TNJ.e, param, xOSecurity.dM());
							if (out0 != null && out0.Length > 0)
							{
								ENI res = out0[0];
								string wres = res.hr(TlX.t);
								this.resultToken = res.hr(TlX.G);
								this.resultTokenFormat = res.hr(TlX.w);
								if (wres != null && dEU.R(wres, "true"))
								{
									if (userDatabase != null)
									{
										effuserpassword = userDatabase.J();
									}

									if (Tls.Q(effuserpassword))
									{
										effuserpassword = res.hr(TlX.R);
									}
									else if (!Tls.B(effuserpassword, res.hr(TlX.R)))
									{
										effuserpassword = res.hr(TlX.R);
									}
								}
							}
						}
					}

					if (!oCm.Ah(TNJ.g))
					{
						if (!Tls.Q(effuserpassword) || !Tls.Q(effauthtoken)) /* empty auth token enable default @agentpassword or @userpassword */
						{
							ENI param = xOSecurity.dS();
							param.Tf(TlX.R, effuserpassword); /* Authenticating user */
							param.Tf(TlX.E, ""); /* passsword empty */
							if (userDatabase != null)
							{
								param.Tf(TlX.c, curuser); /* If not specified the current user */
								param.Tf(TlX.K, userDatabase.N().r());
							}
							else
							{
								param.Tf(TlX.c, curuser);
							}

							param.Tf(TlX.N, cleanFilename);
							param.Tf(TlX.l, user);
							param.Tf(TlX.v, roles);
							param.Tf(TlX.q, "false");
							ENI[] out0 = xOSecurity.bp(TNJ.g, param, xOSecurity.dM());
							if (out0 != null && out0.Length > 0)
							{
								ENI res = out0[0];
								string wres = res.hr(TlX.t);
								this.resultToken = res.hr(TlX.G);
								this.resultTokenFormat = res.hr(TlX.w);
								if (wres != null && dEU.R(wres, "true"))
								{
									ret = true;
								}
							}
						}
					}
				}
			}

			if (ret && !Tls.Q(effuserpassword))
			{
				((TsB)v.w.Q("_mirorel")).Y = effuserpassword;
			}

			if (x != 1 && !ret && userDatabase != null)
			{
				TNC headerEntry = v.A("");
				/* We need an 401 outside it. */
				string scheme = authSchemeKW == null ? "Basic" : authSchemeKW.G(v);
				if (oCm.VV(scheme, "Basic"))
				{
					headerEntry.YY("WWW-Authenticate", "Basic realm=\"EvdeFen Web Server\"");
				}
				if (oCm.VV(scheme, "NTLM"))
				{
					headerEntry.YY("WWW-Authenticate", "NTLM");
				}
				if (oCm.VV(scheme, "Negotiate"))
				{
					headerEntry.YY("WWW-Authenticate", "Negotiate");
				}
				if (oCm.VV(scheme, "Digest"))
				{
					headerEntry.YY("WWW-Authenticate", "Digest");
				}

				TNC env = v.A("_response");
				if (Tls.Q(effuserpassword))
				{
					env.YY("statuscode", "401");
					env.YY("statusdescription", "Unauthorized.");
					userDatabase.i().B(401, "Unauthorized.");
				}
				else
				{
					env.YY("statuscode", "403");
					env.YY("statusdescription", "Forbidden.");
					userDatabase.i().B(403, "Forbidden.");
				}
			}
			return ret;
		}

		public string R()
		{
			return resultToken;
		}

		public string B()
		{
			return resultTokenFormat;
		}

		public void oh(TXs subtag)
		{
			if (subtag.q is Tsv)
			{
				this.tag.n(subtag);
				otherwise = (Tsv)subtag.q;
			}
		}

		public static string L(Tsa userDatabase)
		{
			if (userDatabase == null)
			{
				return null;
			}

			string result = null;
			string path = userDatabase.N().u();
			string basePath = userDatabase.N().O();
			string rest = dEU.s(path, basePath.Length);
			if (rest.Length > 1)
			{
				foreach (string segment in dEU.E(rest, "/"))
				{
					if (segment.StartsWith("@") && segment.Length > 1)
					{
						result = dEU.s(segment, 1);
						break;
					}
				}
			}
			return result;
		}

		private static string[] SplitList(string value)
		{
			if (oCm.Ah(value))
			{
				return null;
			}

			string[] items = oCm.y(value, true, new char[] {',', ';', '\t', '\n'}, true, true);
			if (value.IndexOf('\\') < 0)
			{
				return items;
			}

			string[] escapedItems = oCm.m(value, true, new char[] {',', ';', '\t', '\n'}, true, true, true);
			string[] result = new string[items.Length + escapedItems.Length];
			for (int q = 0; q < items.Length && q < escapedItems.Length; q++)
			{
				result[q * 2] = items[q];
				result[q * 2 + 1] = escapedItems[q];
			}
			return result;
		}

		public string eg()
		{
			return this.tagName;
		}

		/* 3th phase compile */
		public void og(TlC cc)
		{
			if (x == 0)
			{
				throw new ENT(TNm.O(eg(), "compile"), "The file MIRORELRestrictKeyWord only should be compiled via MIRORELRootKeyWord.");
			}

			if (cc is Tlp)
			{
				this.CompileJava((Tlp)cc);
			}
			else
			{
				cc.E(this.eg());
			}
		}

		private void CompileJava(Tlp jvc)
		{
			if (tag != null)
			{
				jvc.y(this.tag).i();
			}
			jvc.O("if (");
			jvc.A("MIRORELRestrictKeyWord", eg(), x, userKW, roleKW, authTokenKW, M, authSchemeKW, methodKW, "getFileBeingParsed()").O(".isAuthorized(");
			jvc.P().O(")) {").i().s();
			{
				dQw ji = tag.O().A();
				while (ji.VI())
				{
					TNN rbKw = (TNN)((TXs)ji.eZ()).q;
					if (rbKw != null)
					{
						rbKw.og(jvc);
					}
				}
			}
			if (otherwise != null)
			{
				jvc.L().O("} else {").i().s();
				this.otherwise.og(jvc);
			}
			jvc.L().O("}").i();
		}

		public string n(TlC cc)
		{
			if (x == 1)
			{
				throw new ENT(TNm.O(eg(), "compile"), "The block MIRORELRestrictKeyWord only should not be compiled via compileInit.");
			}

			if (cc is Tlp)
			{
				return this.CompileJavaInit((Tlp)cc);
			}
			else
			{
				cc.E(this.eg());
				return null;
			}
		}

		private string CompileJavaInit(Tlp jvc)
		{
			if (tag != null)
			{
				jvc.y(this.tag).i();
			}

			string result = jvc.R("MIRORELRestrictKeyWord", eg(), x, userKW, roleKW, authTokenKW, M, authSchemeKW, methodKW, "getFileBeingParsed()");
			jvc.v();
			return result;
		}

		public void C(string fileName)
		{
			this.fileName = fileName;
		}

		private string tagName;
		public int x;
		private TXs tag;
		private TNN otherwise;
		private Tsk roleKW;
		private Tsk userKW;
		private Tsk authTokenKW;
		private Tsk authSchemeKW;
		private Tsk methodKW;
		private string fileName;
		public bool M = true; // Visibility restriction
		private string resultToken = "";
		private string resultTokenFormat = "";

		internal static TNm efc = new TNm("restrict", "mirorel:restrict", "api:restrict", "arc:restrict");
	}
}
