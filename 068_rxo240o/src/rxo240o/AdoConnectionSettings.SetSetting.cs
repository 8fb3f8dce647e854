using System;

namespace rxo240o
{
	sealed partial class AdoConnectionSettings : ConnectionSettings
	{
		/// <summary>
		/// Applies one connection setting by keyword and reports whether the keyword is known. The
		/// value is converted to its field's type (string, bool or Int32) before it is stored. A
		/// recognised keyword returns true once the conversion succeeds. If the conversion throws,
		/// the exception leaves the method, nothing is assigned and the field keeps its previous
		/// value. Setting the same keyword twice overwrites the field.
		/// </summary>
		public override bool TrySetSetting(string keyword, object value)
		{
			// Every keyword literal is lowercase with no spaces, and the chain runs in
			// alphabetical order. Each literal appears once, so at most one branch matches. A
			// duplicate literal further down would never be reached, because the first match
			// returns.
			if (ldz.Compare(keyword, "accesskey") == 0)
            {
				// String settings accept any object. Convert.ToString stores null as String.Empty
				// rather than null and formats other types with their own ToString, so an Int32 of
				// 5 is stored as "5".
				this.U = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "aggregatefiles") == 0)
			{
				// Boolean settings go through Convert.ToBoolean. The strings "true" and "false"
				// match in any case, a numeric value is true when non-zero, and null gives false.
				// A string such as "1" or "yes" throws FormatException.
				this.f = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "allowformula") == 0)
			{
				B = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "authkey") == 0)
			{
				J = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "authscheme") == 0)
			{
				F = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "authtoken") == 0)
			{
				L = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "autocache") == 0)
			{
				M = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "awsaccesskey") == 0)
			{
				// awsaccesskey, azureaccesskey and the plain accesskey each write their own field,
				// so setting one leaves the others unchanged.
				this.g = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "awsexternalid") == 0)
			{
				a = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "awsprincipalarn") == 0)
			{
				w = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "awsregion") == 0)
			{
				R = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "awsrolearn") == 0)
			{
				V = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "awssecretkey") == 0)
			{
				b = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "awssessiontoken") == 0)
			{
				t = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "awswebidentitytoken") == 0)
			{
				s = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "azureaccesskey") == 0)
			{
				o = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "azureenvironment") == 0)
			{
				lcz = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "azuresharedaccesssignature") == 0)
			{
				d = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "azurestorageaccount") == 0)
			{
				h = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "azuretenant") == 0)
			{
				X = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "batchsize") == 0)
			{
				// Integer settings go through Convert.ToInt32. A string is parsed with the current
				// culture and must be a whole number, so "2.5" throws FormatException. A double is
				// rounded to the nearest even value, so 2.5 becomes 2 and 3.5 becomes 4. Values
				// outside the Int32 range throw OverflowException, and null gives 0.
				lda = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "browsableschemas") == 0)
			{
				this.i = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "bufferchanges") == 0)
			{
				ldb = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "cacheconnection") == 0)
			{
				this.C = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "cachelocation") == 0)
			{
				E = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "cachemetadata") == 0)
			{
				ldc = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "cacheprovider") == 0)
			{
				Q = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "cachetolerance") == 0)
			{
				ldd = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "callbackurl") == 0)
			{
				p = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "charset") == 0)
			{
				K = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "clientculture") == 0)
			{
				// clientculture and culture further down are separate keywords with separate
				// fields.
				y = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "connectionlifetime") == 0)
			{
				lde = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "connectiontype") == 0)
			{
				this.N = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "credentialslocation") == 0)
			{
				z = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "culture") == 0)
			{
				this.JU = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "customheaders") == 0)
			{
				JJ = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "customurlparams") == 0)
			{
				JF = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "definetables") == 0)
			{
				JL = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "directoryretrievaldepth") == 0)
			{
				// Kept as a string, unlike the Int32 settings. No numeric parsing happens here, so
				// any text is accepted and the method returns true.
				this.Jg = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "emptyvaluemode") == 0)
			{
				Ja = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "enableoledbcompatibility") == 0)
			{
				this.T = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "excelfile") == 0)
			{
				Jw = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "firewallpassword") == 0)
			{
				JR = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "firewallport") == 0)
			{
				ldf = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "firewallserver") == 0)
			{
				JV = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "firewalltype") == 0)
			{
				Jb = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "firewalluser") == 0)
			{
				Jt = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "folderid") == 0)
			{
				Js = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "generateschemafiles") == 0)
			{
				Jo = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "hascrosssheetreferences") == 0)
			{
				ldg = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "header") == 0)
			{
				JM = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "ignorecalcerror") == 0)
			{
				ldh = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "includecustomnames") == 0)
			{
				P = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "includedropboxteamresources") == 0)
			{
				u = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "includeitemsfromalldrives") == 0)
			{
				this.D = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "includesubdirectories") == 0)
			{
				ldi = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "initiateoauth") == 0)
			{
				Jd = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "kerberoskdc") == 0)
			{
				Jh = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "kerberoskeytabfile") == 0)
			{
				JX = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "kerberosrealm") == 0)
			{
				this.Ji = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "kerberosservicekdc") == 0)
			{
				// The service KDC and service realm keywords write fields distinct from
				// kerberoskdc and kerberosrealm.
				this.JC = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "kerberosservicerealm") == 0)
			{
				JE = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "kerberosspn") == 0)
			{
				this.JQ = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "kerberosticketcache") == 0)
			{
				Jp = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "kerberosuser") == 0)
			{
				JK = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "location") == 0)
			{
				Jy = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "logfile") == 0)
			{
				this.JN = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "logmodules") == 0)
			{
				Jz = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "maxlogfilecount") == 0)
			{
				// maxlogfilecount is converted to Int32, while maxlogfilesize just below is kept
				// as text, so only the count is checked for a whole number here.
				ldj = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "maxlogfilesize") == 0)
			{
				// Stored as text without parsing, so any string is accepted.
				FU = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "maxrows") == 0)
			{
				ldk = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "metadatadiscoveryuri") == 0)
			{
				FJ = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "mfaserialnumber") == 0)
			{
				FF = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "mfatoken") == 0)
			{
				FL = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "nullvaluemode") == 0)
			{
				Fg = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "nullvalues") == 0)
			{
				Fa = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthaccesstoken") == 0)
			{
				Fw = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthaccesstokensecret") == 0)
			{
				FR = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthaccesstokenurl") == 0)
			{
				FV = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthauthorizationurl") == 0)
			{
				Fb = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthclientid") == 0)
			{
				Ft = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthclientsecret") == 0)
			{
				Fs = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthexpiresin") == 0)
			{
				// oauthexpiresin, like oauthtokentimestamp further down, is kept as a string, and
				// no number or time parsing happens at this point.
				Fo = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthgranttype") == 0)
			{
				FM = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthincludecallbackurl") == 0)
			{
				ldl = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthjwtcert") == 0)
			{
				Fd = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthjwtcertpassword") == 0)
			{
				Fh = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthjwtcertsubject") == 0)
			{
				FX = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthjwtcerttype") == 0)
			{
				Fi = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthjwtissuer") == 0)
			{
				FC = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthjwtsubject") == 0)
			{
				FE = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthparams") == 0)
			{
				FQ = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthpasswordgrantmode") == 0)
			{
				Fp = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthrefreshtoken") == 0)
			{
				FK = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthrefreshtokenurl") == 0)
			{
				Fy = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthrequesttokenurl") == 0)
			{
				FN = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthsettingslocation") == 0)
			{
				Fz = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthtokentimestamp") == 0)
			{
				LU = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthverifier") == 0)
			{
				LJ = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oauthversion") == 0)
			{
				LF = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "offline") == 0)
			{
				O = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "oraclenamespace") == 0)
			{
				LL = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "orientation") == 0)
			{
				Lg = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "other") == 0)
			{
				La = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "password") == 0)
			{
				Lw = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "pathseparator") == 0)
			{
				LR = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "poolidletimeout") == 0)
			{
				// The four pool settings are independent Int32 fields. Each is converted on its
				// own, and none is compared with another here.
				ldm = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "poolmaxsize") == 0)
			{
				ldn = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "poolminsize") == 0)
			{
				ldo = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "poolwaittime") == 0)
			{
				ldp = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "projectid") == 0)
			{
				LV = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "proxyauthscheme") == 0)
			{
				Lb = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "proxyautodetect") == 0)
			{
				ldq = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "proxyexceptions") == 0)
			{
				Lt = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "proxypassword") == 0)
			{
				Ls = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "proxyport") == 0)
			{
				ldr = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "proxyserver") == 0)
			{
				Lo = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "proxyssltype") == 0)
			{
				LM = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "proxyuser") == 0)
			{
				Ld = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "pseudocolumns") == 0)
			{
				Lh = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "readonly") == 0)
			{
				n = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "recalculate") == 0)
			{
				lds = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "region") == 0)
			{
				// region and awsregion are different keywords writing different fields.
				LX = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "rowscandepth") == 0)
			{
				ldt = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "rtk") == 0)
			{
				Li = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "scope") == 0)
			{
				LC = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "secretkey") == 0)
			{
				// secretkey and awssecretkey are different keywords writing different fields.
				LE = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sharepointedition") == 0)
			{
				LQ = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "showemptyrows") == 0)
			{
				ldu = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "skiptop") == 0)
			{
				ldv = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sshauthmode") == 0)
			{
				Lp = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sshclientcert") == 0)
			{
				LK = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sshclientcertpassword") == 0)
			{
				Ly = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sshclientcertsubject") == 0)
			{
				LN = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sshclientcerttype") == 0)
			{
				Lz = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sshpassword") == 0)
			{
				this.gU = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sshuser") == 0)
			{
				this.gJ = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sslclientcert") == 0)
			{
				gF = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sslclientcertpassword") == 0)
			{
				gL = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sslclientcertsubject") == 0)
			{
				this.gg = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sslclientcerttype") == 0)
			{
				ga = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sslmode") == 0)
			{
				gw = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "sslservercert") == 0)
			{
				this.gR = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "ssoexchangeurl") == 0)
			{
				gV = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "ssologinurl") == 0)
			{
				gb = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "ssoproperties") == 0)
			{
				gt = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "storagebaseurl") == 0)
			{
				gs = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "stringdecode") == 0)
			{
				this.S = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "tables") == 0)
			{
				go = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "temporarytokenduration") == 0)
			{
				// Kept as a string like the other duration-style settings above, so it is accepted
				// without numeric parsing.
				this.gM = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "timeout") == 0)
			{
				ldw = Convert.ToInt32(value);
				return true;
			}
			else if (ldz.Compare(keyword, "typedetectionscheme") == 0)
			{
				gd = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "uri") == 0)
			{
				this.gh = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "useconnectionpooling") == 0)
			{
				ldx = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "usefastinsert") == 0)
			{
				ldy = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "uselakeformation") == 0)
			{
				j = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "user") == 0)
			{
				gX = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "userdefinedviews") == 0)
			{
				this.gi = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "usevirtualhosting") == 0)
			{
				H = Convert.ToBoolean(value);
				return true;
			}
			else if (ldz.Compare(keyword, "verbosity") == 0)
			{
				this.gC = Convert.ToString(value);
				return true;
			}
			else if (ldz.Compare(keyword, "views") == 0)
			{
				gE = Convert.ToString(value);
				return true;
			}
			// Reached only when no literal matched. Nothing has been assigned, so a false result
			// means the configuration is unchanged.
			return false;
		}
	}
}
