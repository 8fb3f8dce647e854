namespace rxo240o
{
	internal sealed partial class AdoConnectionSettings : ConnectionSettings
	{
		/// <summary>
		/// Looks up one connection setting by its lower-case key and hands back the field that
		/// holds it; returns true only when the key is one of the names listed below, false for any
		/// other name.
		/// </summary>
		public override bool TryGetSetting(string name, out object value)
		{
			// The out value starts as null so a caller that gets false back always sees null
			// rather than a value left over from an earlier lookup.
			value = null;
			// Every matched branch sets this to true and only the final else sets it to false, so
			// the single return at the end reports whether the name was recognised.
			bool result;
			// Each key is tested in turn through ldz.Compare, and a result of zero counts as a
			// match; the chain stops at the first key that matches, so two branches with the same
			// key would leave the second one unreachable.
			if (ldz.Compare(name, "accesskey") == 0)
			{
				// The matched field is boxed into object as it stands, with no conversion or
				// defaulting, so a caller gets the stored type and must cast it back to read it.
				value = this.U;
				result = true;
			}
			else if (ldz.Compare(name, "aggregatefiles") == 0)
			{
				value = this.f;
				result = true;
			}
			else if (ldz.Compare(name, "allowformula") == 0)
			{
				value = B;
				result = true;
			}
			else if (ldz.Compare(name, "authkey") == 0)
			{
				value = J;
				result = true;
			}
			else if (ldz.Compare(name, "authscheme") == 0)
			{
				value = F;
				result = true;
			}
			else if (ldz.Compare(name, "authtoken") == 0)
			{
				value = L;
				result = true;
			}
			else if (ldz.Compare(name, "autocache") == 0)
			{
				value = M;
				result = true;
			}
			else if (ldz.Compare(name, "awsaccesskey") == 0)
			{
				value = this.g;
				result = true;
			}
			else if (ldz.Compare(name, "awsexternalid") == 0)
			{
				value = a;
				result = true;
			}
			else if (ldz.Compare(name, "awsprincipalarn") == 0)
			{
				value = w;
				result = true;
			}
			else if (ldz.Compare(name, "awsregion") == 0)
			{
				value = R;
				result = true;
			}
			else if (ldz.Compare(name, "awsrolearn") == 0)
			{
				value = V;
				result = true;
			}
			else if (ldz.Compare(name, "awssecretkey") == 0)
			{
				value = b;
				result = true;
			}
			else if (ldz.Compare(name, "awssessiontoken") == 0)
			{
				value = t;
				result = true;
			}
			else if (ldz.Compare(name, "awswebidentitytoken") == 0)
			{
				value = s;
				result = true;
			}
			else if (ldz.Compare(name, "azureaccesskey") == 0)
			{
				value = o;
				result = true;
			}
			else if (ldz.Compare(name, "azureenvironment") == 0)
			{
				value = lcz;
				result = true;
			}
			else if (ldz.Compare(name, "azuresharedaccesssignature") == 0)
			{
				value = d;
				result = true;
			}
			else if (ldz.Compare(name, "azurestorageaccount") == 0)
			{
				value = h;
				result = true;
			}
			else if (ldz.Compare(name, "azuretenant") == 0)
			{
				value = X;
				result = true;
			}
			else if (ldz.Compare(name, "batchsize") == 0)
			{
				// Settings held in fields named with the ld prefix are returned the same way as
				// every other setting; the lookup does not treat them differently.
				value = lda;
				result = true;
			}
			else if (ldz.Compare(name, "browsableschemas") == 0)
			{
				value = this.i;
				result = true;
			}
			else if (ldz.Compare(name, "bufferchanges") == 0)
			{
				value = ldb;
				result = true;
			}
			else if (ldz.Compare(name, "cacheconnection") == 0)
			{
				value = this.C;
				result = true;
			}
			else if (ldz.Compare(name, "cachelocation") == 0)
			{
				value = E;
				result = true;
			}
			else if (ldz.Compare(name, "cachemetadata") == 0)
			{
				value = ldc;
				result = true;
			}
			else if (ldz.Compare(name, "cacheprovider") == 0)
			{
				value = Q;
				result = true;
			}
			else if (ldz.Compare(name, "cachetolerance") == 0)
			{
				value = ldd;
				result = true;
			}
			else if (ldz.Compare(name, "callbackurl") == 0)
			{
				value = p;
				result = true;
			}
			else if (ldz.Compare(name, "charset") == 0)
			{
				value = K;
				result = true;
			}
			else if (ldz.Compare(name, "clientculture") == 0)
			{
				value = y;
				result = true;
			}
			else if (ldz.Compare(name, "connectionlifetime") == 0)
			{
				value = lde;
				result = true;
			}
			else if (ldz.Compare(name, "connectiontype") == 0)
			{
				value = this.N;
				result = true;
			}
			else if (ldz.Compare(name, "credentialslocation") == 0)
			{
				value = z;
				result = true;
			}
			else if (ldz.Compare(name, "culture") == 0)
			{
				value = this.JU;
				result = true;
			}
			else if (ldz.Compare(name, "customheaders") == 0)
			{
				value = JJ;
				result = true;
			}
			else if (ldz.Compare(name, "customurlparams") == 0)
			{
				value = JF;
				result = true;
			}
			else if (ldz.Compare(name, "definetables") == 0)
			{
				value = JL;
				result = true;
			}
			else if (ldz.Compare(name, "directoryretrievaldepth") == 0)
			{
				value = this.Jg;
				result = true;
			}
			else if (ldz.Compare(name, "emptyvaluemode") == 0)
			{
				value = Ja;
				result = true;
			}
			else if (ldz.Compare(name, "enableoledbcompatibility") == 0)
			{
				value = this.T;
				result = true;
			}
			else if (ldz.Compare(name, "excelfile") == 0)
			{
				value = Jw;
				result = true;
			}
			else if (ldz.Compare(name, "firewallpassword") == 0)
			{
				value = JR;
				result = true;
			}
			else if (ldz.Compare(name, "firewallport") == 0)
			{
				// Port numbers are returned as stored; this method does no range check on them.
				value = ldf;
				result = true;
			}
			else if (ldz.Compare(name, "firewallserver") == 0)
			{
				value = JV;
				result = true;
			}
			else if (ldz.Compare(name, "firewalltype") == 0)
			{
				value = Jb;
				result = true;
			}
			else if (ldz.Compare(name, "firewalluser") == 0)
			{
				value = Jt;
				result = true;
			}
			else if (ldz.Compare(name, "folderid") == 0)
			{
				value = Js;
				result = true;
			}
			else if (ldz.Compare(name, "generateschemafiles") == 0)
			{
				value = Jo;
				result = true;
			}
			else if (ldz.Compare(name, "hascrosssheetreferences") == 0)
			{
				value = ldg;
				result = true;
			}
			else if (ldz.Compare(name, "header") == 0)
			{
				value = JM;
				result = true;
			}
			else if (ldz.Compare(name, "ignorecalcerror") == 0)
			{
				value = ldh;
				result = true;
			}
			else if (ldz.Compare(name, "includecustomnames") == 0)
			{
				value = P;
				result = true;
			}
			else if (ldz.Compare(name, "includedropboxteamresources") == 0)
			{
				value = u;
				result = true;
			}
			else if (ldz.Compare(name, "includeitemsfromalldrives") == 0)
			{
				value = this.D;
				result = true;
			}
			else if (ldz.Compare(name, "includesubdirectories") == 0)
			{
				value = ldi;
				result = true;
			}
			else if (ldz.Compare(name, "initiateoauth") == 0)
			{
				value = Jd;
				result = true;
			}
			else if (ldz.Compare(name, "kerberoskdc") == 0)
			{
				value = Jh;
				result = true;
			}
			else if (ldz.Compare(name, "kerberoskeytabfile") == 0)
			{
				value = JX;
				result = true;
			}
			else if (ldz.Compare(name, "kerberosrealm") == 0)
			{
				value = this.Ji;
				result = true;
			}
			else if (ldz.Compare(name, "kerberosservicekdc") == 0)
			{
				value = this.JC;
				result = true;
			}
			else if (ldz.Compare(name, "kerberosservicerealm") == 0)
			{
				value = JE;
				result = true;
			}
			else if (ldz.Compare(name, "kerberosspn") == 0)
			{
				value = this.JQ;
				result = true;
			}
			else if (ldz.Compare(name, "kerberosticketcache") == 0)
			{
				value = Jp;
				result = true;
			}
			else if (ldz.Compare(name, "kerberosuser") == 0)
			{
				value = JK;
				result = true;
			}
			else if (ldz.Compare(name, "location") == 0)
			{
				value = Jy;
				result = true;
			}
			else if (ldz.Compare(name, "logfile") == 0)
			{
				value = this.JN;
				result = true;
			}
			else if (ldz.Compare(name, "logmodules") == 0)
			{
				value = Jz;
				result = true;
			}
			else if (ldz.Compare(name, "maxlogfilecount") == 0)
			{
				// Limits such as the log file count, log file size, row cap and batch size are
				// returned unchanged, so a zero or negative value reaches the caller exactly as it
				// was set.
				value = ldj;
				result = true;
			}
			else if (ldz.Compare(name, "maxlogfilesize") == 0)
			{
				value = FU;
				result = true;
			}
			else if (ldz.Compare(name, "maxrows") == 0)
			{
				value = ldk;
				result = true;
			}
			else if (ldz.Compare(name, "metadatadiscoveryuri") == 0)
			{
				value = FJ;
				result = true;
			}
			else if (ldz.Compare(name, "mfaserialnumber") == 0)
			{
				value = FF;
				result = true;
			}
			else if (ldz.Compare(name, "mfatoken") == 0)
			{
				value = FL;
				result = true;
			}
			else if (ldz.Compare(name, "nullvaluemode") == 0)
			{
				value = Fg;
				result = true;
			}
			else if (ldz.Compare(name, "nullvalues") == 0)
			{
				value = Fa;
				result = true;
			}
			else if (ldz.Compare(name, "oauthaccesstoken") == 0)
			{
				value = Fw;
				result = true;
			}
			else if (ldz.Compare(name, "oauthaccesstokensecret") == 0)
			{
				value = FR;
				result = true;
			}
			else if (ldz.Compare(name, "oauthaccesstokenurl") == 0)
			{
				value = FV;
				result = true;
			}
			else if (ldz.Compare(name, "oauthauthorizationurl") == 0)
			{
				value = Fb;
				result = true;
			}
			else if (ldz.Compare(name, "oauthclientid") == 0)
			{
				value = Ft;
				result = true;
			}
			else if (ldz.Compare(name, "oauthclientsecret") == 0)
			{
				value = Fs;
				result = true;
			}
			else if (ldz.Compare(name, "oauthexpiresin") == 0)
			{
				value = Fo;
				result = true;
			}
			else if (ldz.Compare(name, "oauthgranttype") == 0)
			{
				value = FM;
				result = true;
			}
			else if (ldz.Compare(name, "oauthincludecallbackurl") == 0)
			{
				value = ldl;
				result = true;
			}
			else if (ldz.Compare(name, "oauthjwtcert") == 0)
			{
				value = Fd;
				result = true;
			}
			else if (ldz.Compare(name, "oauthjwtcertpassword") == 0)
			{
				value = Fh;
				result = true;
			}
			else if (ldz.Compare(name, "oauthjwtcertsubject") == 0)
			{
				value = FX;
				result = true;
			}
			else if (ldz.Compare(name, "oauthjwtcerttype") == 0)
			{
				value = Fi;
				result = true;
			}
			else if (ldz.Compare(name, "oauthjwtissuer") == 0)
			{
				value = FC;
				result = true;
			}
			else if (ldz.Compare(name, "oauthjwtsubject") == 0)
			{
				value = FE;
				result = true;
			}
			else if (ldz.Compare(name, "oauthparams") == 0)
			{
				value = FQ;
				result = true;
			}
			else if (ldz.Compare(name, "oauthpasswordgrantmode") == 0)
			{
				value = Fp;
				result = true;
			}
			else if (ldz.Compare(name, "oauthrefreshtoken") == 0)
			{
				value = FK;
				result = true;
			}
			else if (ldz.Compare(name, "oauthrefreshtokenurl") == 0)
			{
				value = Fy;
				result = true;
			}
			else if (ldz.Compare(name, "oauthrequesttokenurl") == 0)
			{
				value = FN;
				result = true;
			}
			else if (ldz.Compare(name, "oauthsettingslocation") == 0)
			{
				value = Fz;
				result = true;
			}
			else if (ldz.Compare(name, "oauthtokentimestamp") == 0)
			{
				value = LU;
				result = true;
			}
			else if (ldz.Compare(name, "oauthverifier") == 0)
			{
				value = LJ;
				result = true;
			}
			else if (ldz.Compare(name, "oauthversion") == 0)
			{
				value = LF;
				result = true;
			}
			else if (ldz.Compare(name, "offline") == 0)
			{
				value = O;
				result = true;
			}
			else if (ldz.Compare(name, "oraclenamespace") == 0)
			{
				value = LL;
				result = true;
			}
			else if (ldz.Compare(name, "orientation") == 0)
			{
				value = Lg;
				result = true;
			}
			else if (ldz.Compare(name, "other") == 0)
			{
				value = La;
				result = true;
			}
			else if (ldz.Compare(name, "password") == 0)
			{
				// Secrets like passwords, access keys, tokens and certificate passwords are
				// returned in plain form through this lookup, so anything that logs or shows the
				// result will expose them.
				value = Lw;
				result = true;
			}
			else if (ldz.Compare(name, "pathseparator") == 0)
			{
				value = LR;
				result = true;
			}
			else if (ldz.Compare(name, "poolidletimeout") == 0)
			{
				// The pool timeout, pool size and wait-time settings are read separately; nothing
				// here checks that the minimum pool size is no larger than the maximum.
				value = ldm;
				result = true;
			}
			else if (ldz.Compare(name, "poolmaxsize") == 0)
			{
				value = ldn;
				result = true;
			}
			else if (ldz.Compare(name, "poolminsize") == 0)
			{
				value = ldo;
				result = true;
			}
			else if (ldz.Compare(name, "poolwaittime") == 0)
			{
				value = ldp;
				result = true;
			}
			else if (ldz.Compare(name, "projectid") == 0)
			{
				value = LV;
				result = true;
			}
			else if (ldz.Compare(name, "proxyauthscheme") == 0)
			{
				value = Lb;
				result = true;
			}
			else if (ldz.Compare(name, "proxyautodetect") == 0)
			{
				value = ldq;
				result = true;
			}
			else if (ldz.Compare(name, "proxyexceptions") == 0)
			{
				value = Lt;
				result = true;
			}
			else if (ldz.Compare(name, "proxypassword") == 0)
			{
				value = Ls;
				result = true;
			}
			else if (ldz.Compare(name, "proxyport") == 0)
			{
				value = ldr;
				result = true;
			}
			else if (ldz.Compare(name, "proxyserver") == 0)
			{
				value = Lo;
				result = true;
			}
			else if (ldz.Compare(name, "proxyssltype") == 0)
			{
				value = LM;
				result = true;
			}
			else if (ldz.Compare(name, "proxyuser") == 0)
			{
				value = Ld;
				result = true;
			}
			else if (ldz.Compare(name, "pseudocolumns") == 0)
			{
				value = Lh;
				result = true;
			}
			else if (ldz.Compare(name, "readonly") == 0)
			{
				value = n;
				result = true;
			}
			else if (ldz.Compare(name, "recalculate") == 0)
			{
				value = lds;
				result = true;
			}
			else if (ldz.Compare(name, "region") == 0)
			{
				value = LX;
				result = true;
			}
			else if (ldz.Compare(name, "rowscandepth") == 0)
			{
				value = ldt;
				result = true;
			}
			else if (ldz.Compare(name, "rtk") == 0)
			{
				// Only the exact key spelled here matches; the name is used as it stands and not
				// expanded, so a longer or differently spelled key falls through to false.
				value = Li;
				result = true;
			}
			else if (ldz.Compare(name, "scope") == 0)
			{
				value = LC;
				result = true;
			}
			else if (ldz.Compare(name, "secretkey") == 0)
			{
				value = LE;
				result = true;
			}
			else if (ldz.Compare(name, "sharepointedition") == 0)
			{
				value = LQ;
				result = true;
			}
			else if (ldz.Compare(name, "showemptyrows") == 0)
			{
				value = ldu;
				result = true;
			}
			else if (ldz.Compare(name, "skiptop") == 0)
			{
				value = ldv;
				result = true;
			}
			else if (ldz.Compare(name, "sshauthmode") == 0)
			{
				value = Lp;
				result = true;
			}
			else if (ldz.Compare(name, "sshclientcert") == 0)
			{
				value = LK;
				result = true;
			}
			else if (ldz.Compare(name, "sshclientcertpassword") == 0)
			{
				value = Ly;
				result = true;
			}
			else if (ldz.Compare(name, "sshclientcertsubject") == 0)
			{
				value = LN;
				result = true;
			}
			else if (ldz.Compare(name, "sshclientcerttype") == 0)
			{
				value = Lz;
				result = true;
			}
			else if (ldz.Compare(name, "sshpassword") == 0)
			{
				value = this.gU;
				result = true;
			}
			else if (ldz.Compare(name, "sshuser") == 0)
			{
				value = this.gJ;
				result = true;
			}
			else if (ldz.Compare(name, "sslclientcert") == 0)
			{
				value = gF;
				result = true;
			}
			else if (ldz.Compare(name, "sslclientcertpassword") == 0)
			{
				value = gL;
				result = true;
			}
			else if (ldz.Compare(name, "sslclientcertsubject") == 0)
			{
				value = this.gg;
				result = true;
			}
			else if (ldz.Compare(name, "sslclientcerttype") == 0)
			{
				value = ga;
				result = true;
			}
			else if (ldz.Compare(name, "sslmode") == 0)
			{
				value = gw;
				result = true;
			}
			else if (ldz.Compare(name, "sslservercert") == 0)
			{
				value = this.gR;
				result = true;
			}
			else if (ldz.Compare(name, "ssoexchangeurl") == 0)
			{
				value = gV;
				result = true;
			}
			else if (ldz.Compare(name, "ssologinurl") == 0)
			{
				value = gb;
				result = true;
			}
			else if (ldz.Compare(name, "ssoproperties") == 0)
			{
				value = gt;
				result = true;
			}
			else if (ldz.Compare(name, "storagebaseurl") == 0)
			{
				value = gs;
				result = true;
			}
			else if (ldz.Compare(name, "stringdecode") == 0)
			{
				value = this.S;
				result = true;
			}
			else if (ldz.Compare(name, "tables") == 0)
			{
				value = go;
				result = true;
			}
			else if (ldz.Compare(name, "temporarytokenduration") == 0)
			{
				value = this.gM;
				result = true;
			}
			else if (ldz.Compare(name, "timeout") == 0)
			{
				value = ldw;
				result = true;
			}
			else if (ldz.Compare(name, "typedetectionscheme") == 0)
			{
				value = gd;
				result = true;
			}
			else if (ldz.Compare(name, "uri") == 0)
			{
				value = this.gh;
				result = true;
			}
			else if (ldz.Compare(name, "useconnectionpooling") == 0)
			{
				value = ldx;
				result = true;
			}
			else if (ldz.Compare(name, "usefastinsert") == 0)
			{
				value = ldy;
				result = true;
			}
			else if (ldz.Compare(name, "uselakeformation") == 0)
			{
				value = j;
				result = true;
			}
			else if (ldz.Compare(name, "user") == 0)
			{
				value = gX;
				result = true;
			}
			else if (ldz.Compare(name, "userdefinedviews") == 0)
			{
				value = this.gi;
				result = true;
			}
			else if (ldz.Compare(name, "usevirtualhosting") == 0)
			{
				value = H;
				result = true;
			}
			else if (ldz.Compare(name, "verbosity") == 0)
			{
				value = this.gC;
				result = true;
			}
			else if (ldz.Compare(name, "views") == 0)
			{
				value = gE;
				result = true;
			}
			else
			{
				// False tells the caller the name is not a known setting, which is different from
				// a known setting whose stored value happens to be null.
				result = false;
			}
			// Adding a new setting needs a new branch before the final else, keyed in lower case
			// to match the others, or the lookup will report it as unknown.
			return result;
		}
	}
}
