namespace rxo240o
{
	internal sealed partial class PlatformConnectionSettings : ConnectionSettings
	{
		/// <summary>
		/// Returns true and sets value to the field behind a known setting name, or returns false
		/// with value null for any other name. The result is boxed as object, so value-type
		/// settings come back boxed and callers must cast to the field's own type.
		/// </summary>
		public override bool TryGetSetting(string name, out object value)
		{
			// Cleared first so an unknown name leaves the out parameter null, as an out argument
			// must be assigned on every path.
			value = null;
			// Names are matched one by one through ldz.Compare, and the first match wins, so a
			// name listed twice would only ever reach its earlier branch. Whatever case or culture
			// rules ldz.Compare applies decide which spellings are accepted; the literals here are
			// all lower case.
			if (ldz.Compare(name, "accesskey") == 0)
			{
				// Fields are read as they stand, with no copy or conversion, so a reference-type
				// setting hands back the same object the connection holds.
				value = this.U;
				return true;
			}
			// The checks run in alphabetical order of setting name. Keeping that order when adding
			// a name makes gaps and duplicates easy to spot, though the lookup itself does not
			// depend on it.
			if (ldz.Compare(name, "aggregatefiles") == 0)
			{
				value = this.f;
				return true;
			}
			if (ldz.Compare(name, "allowformula") == 0)
			{
				value = this.B;
				return true;
			}
			if (ldz.Compare(name, "authkey") == 0)
			{
				value = this.J;
				return true;
			}
			if (ldz.Compare(name, "authscheme") == 0)
			{
				value = this.F;
				return true;
			}
			if (ldz.Compare(name, "authtoken") == 0)
			{
				value = this.L;
				return true;
			}
			// The cloud key and account settings are reported as they are stored; this method
			// applies no masking to them.
			if (ldz.Compare(name, "awsaccesskey") == 0)
			{
				value = this.g;
				return true;
			}
			if (ldz.Compare(name, "awsexternalid") == 0)
			{
				value = this.a;
				return true;
			}
			if (ldz.Compare(name, "awsprincipalarn") == 0)
			{
				value = this.w;
				return true;
			}
			if (ldz.Compare(name, "awsregion") == 0)
			{
				value = this.R;
				return true;
			}
			if (ldz.Compare(name, "awsrolearn") == 0)
			{
				value = this.V;
				return true;
			}
			if (ldz.Compare(name, "awssecretkey") == 0)
			{
				value = this.b;
				return true;
			}
			if (ldz.Compare(name, "awssessiontoken") == 0)
			{
				value = this.t;
				return true;
			}
			if (ldz.Compare(name, "awswebidentitytoken") == 0)
			{
				value = this.s;
				return true;
			}
			if (ldz.Compare(name, "azureaccesskey") == 0)
			{
				value = this.o;
				return true;
			}
			// Field names here do not follow a single pattern (lcz, ldb, ldf and others sit beside
			// one- and two-letter names), so each branch must be checked against its own field
			// rather than inferred from its neighbours.
			if (ldz.Compare(name, "azureenvironment") == 0)
			{
				value = this.lcz;
				return true;
			}
			if (ldz.Compare(name, "azuresharedaccesssignature") == 0)
			{
				value = this.d;
				return true;
			}
			if (ldz.Compare(name, "azurestorageaccount") == 0)
			{
				value = this.h;
				return true;
			}
			if (ldz.Compare(name, "azuretenant") == 0)
			{
				value = this.X;
				return true;
			}
			if (ldz.Compare(name, "browsableschemas") == 0)
			{
				value = this.i;
				return true;
			}
			if (ldz.Compare(name, "bufferchanges") == 0)
			{
				value = this.ldb;
				return true;
			}
			if (ldz.Compare(name, "charset") == 0)
			{
				value = this.K;
				return true;
			}
			if (ldz.Compare(name, "clientculture") == 0)
			{
				value = this.y;
				return true;
			}
			if (ldz.Compare(name, "connectiontype") == 0)
			{
				value = this.N;
				return true;
			}
			if (ldz.Compare(name, "culture") == 0)
			{
				value = this.JU;
				return true;
			}
			if (ldz.Compare(name, "customheaders") == 0)
			{
				value = this.JJ;
				return true;
			}
			if (ldz.Compare(name, "customurlparams") == 0)
			{
				value = this.JF;
				return true;
			}
			if (ldz.Compare(name, "definetables") == 0)
			{
				value = this.JL;
				return true;
			}
			if (ldz.Compare(name, "directoryretrievaldepth") == 0)
			{
				value = this.Jg;
				return true;
			}
			if (ldz.Compare(name, "emptyvaluemode") == 0)
			{
				value = this.Ja;
				return true;
			}
			if (ldz.Compare(name, "enableoledbcompatibility") == 0)
			{
				value = this.T;
				return true;
			}
			if (ldz.Compare(name, "excelfile") == 0)
			{
				value = this.Jw;
				return true;
			}
			// Firewall settings come as a group of password, port, server, type and user; each
			// name maps to its own field.
			if (ldz.Compare(name, "firewallpassword") == 0)
			{
				value = this.JR;
				return true;
			}
			if (ldz.Compare(name, "firewallport") == 0)
			{
				value = this.ldf;
				return true;
			}
			if (ldz.Compare(name, "firewallserver") == 0)
			{
				value = this.JV;
				return true;
			}
			if (ldz.Compare(name, "firewalltype") == 0)
			{
				value = this.Jb;
				return true;
			}
			if (ldz.Compare(name, "firewalluser") == 0)
			{
				value = this.Jt;
				return true;
			}
			if (ldz.Compare(name, "folderid") == 0)
			{
				value = this.Js;
				return true;
			}
			if (ldz.Compare(name, "generateschemafiles") == 0)
			{
				value = this.Jo;
				return true;
			}
			if (ldz.Compare(name, "hascrosssheetreferences") == 0)
			{
				value = this.ldg;
				return true;
			}
			if (ldz.Compare(name, "header") == 0)
			{
				value = this.JM;
				return true;
			}
			if (ldz.Compare(name, "ignorecalcerror") == 0)
			{
				value = this.ldh;
				return true;
			}
			if (ldz.Compare(name, "includecustomnames") == 0)
			{
				value = this.P;
				return true;
			}
			if (ldz.Compare(name, "includedropboxteamresources") == 0)
			{
				value = this.u;
				return true;
			}
			if (ldz.Compare(name, "includeitemsfromalldrives") == 0)
			{
				value = this.D;
				return true;
			}
			if (ldz.Compare(name, "includesubdirectories") == 0)
			{
				value = this.ldi;
				return true;
			}
			if (ldz.Compare(name, "kerberoskdc") == 0)
			{
				value = this.Jh;
				return true;
			}
			if (ldz.Compare(name, "kerberoskeytabfile") == 0)
			{
				value = this.JX;
				return true;
			}
			if (ldz.Compare(name, "kerberosrealm") == 0)
			{
				value = this.Ji;
				return true;
			}
			if (ldz.Compare(name, "kerberosservicekdc") == 0)
			{
				value = this.JC;
				return true;
			}
			if (ldz.Compare(name, "kerberosservicerealm") == 0)
			{
				value = this.JE;
				return true;
			}
			if (ldz.Compare(name, "kerberosspn") == 0)
			{
				value = this.JQ;
				return true;
			}
			if (ldz.Compare(name, "kerberosticketcache") == 0)
			{
				value = this.Jp;
				return true;
			}
			if (ldz.Compare(name, "kerberosuser") == 0)
			{
				value = this.JK;
				return true;
			}
			if (ldz.Compare(name, "location") == 0)
			{
				value = this.Jy;
				return true;
			}
			if (ldz.Compare(name, "logmodules") == 0)
			{
				value = this.Jz;
				return true;
			}
			// This value is returned unchanged, so no default or range is applied here.
			if (ldz.Compare(name, "maxrows") == 0)
			{
				value = this.ldk;
				return true;
			}
			if (ldz.Compare(name, "metadatadiscoveryuri") == 0)
			{
				value = this.FJ;
				return true;
			}
			if (ldz.Compare(name, "mfaserialnumber") == 0)
			{
				value = this.FF;
				return true;
			}
			if (ldz.Compare(name, "mfatoken") == 0)
			{
				value = this.FL;
				return true;
			}
			if (ldz.Compare(name, "nullvaluemode") == 0)
			{
				value = this.Fg;
				return true;
			}
			if (ldz.Compare(name, "nullvalues") == 0)
			{
				value = this.Fa;
				return true;
			}
			if (ldz.Compare(name, "oauthaccesstokenurl") == 0)
			{
				value = this.FV;
				return true;
			}
			if (ldz.Compare(name, "oauthauthorizationurl") == 0)
			{
				value = this.Fb;
				return true;
			}
			if (ldz.Compare(name, "oauthclientid") == 0)
			{
				value = this.Ft;
				return true;
			}
			if (ldz.Compare(name, "oauthclientsecret") == 0)
			{
				value = this.Fs;
				return true;
			}
			if (ldz.Compare(name, "oauthgranttype") == 0)
			{
				value = this.FM;
				return true;
			}
			if (ldz.Compare(name, "oauthincludecallbackurl") == 0)
			{
				value = this.ldl;
				return true;
			}
			if (ldz.Compare(name, "oauthjwtcert") == 0)
			{
				value = this.Fd;
				return true;
			}
			if (ldz.Compare(name, "oauthjwtcertpassword") == 0)
			{
				value = this.Fh;
				return true;
			}
			if (ldz.Compare(name, "oauthjwtcertsubject") == 0)
			{
				value = this.FX;
				return true;
			}
			if (ldz.Compare(name, "oauthjwtcerttype") == 0)
			{
				value = this.Fi;
				return true;
			}
			if (ldz.Compare(name, "oauthjwtissuer") == 0)
			{
				value = this.FC;
				return true;
			}
			if (ldz.Compare(name, "oauthjwtsubject") == 0)
			{
				value = this.FE;
				return true;
			}
			if (ldz.Compare(name, "oauthparams") == 0)
			{
				value = this.FQ;
				return true;
			}
			if (ldz.Compare(name, "oauthpasswordgrantmode") == 0)
			{
				value = this.Fp;
				return true;
			}
			if (ldz.Compare(name, "oauthrefreshtokenurl") == 0)
			{
				value = this.Fy;
				return true;
			}
			if (ldz.Compare(name, "oauthrequesttokenurl") == 0)
			{
				value = this.FN;
				return true;
			}
			if (ldz.Compare(name, "oauthversion") == 0)
			{
				value = this.LF;
				return true;
			}
			if (ldz.Compare(name, "oraclenamespace") == 0)
			{
				value = this.LL;
				return true;
			}
			if (ldz.Compare(name, "orientation") == 0)
			{
				value = this.Lg;
				return true;
			}
			// "other" is matched like any other name and returns its stored value as is.
			if (ldz.Compare(name, "other") == 0)
			{
				value = this.La;
				return true;
			}
			// Password and secret settings in this list are returned in the same form as every
			// other setting.
			if (ldz.Compare(name, "password") == 0)
			{
				value = this.Lw;
				return true;
			}
			if (ldz.Compare(name, "pathseparator") == 0)
			{
				value = this.LR;
				return true;
			}
			if (ldz.Compare(name, "projectid") == 0)
			{
				value = this.LV;
				return true;
			}
			if (ldz.Compare(name, "proxyauthscheme") == 0)
			{
				value = this.Lb;
				return true;
			}
			if (ldz.Compare(name, "proxyautodetect") == 0)
			{
				value = this.ldq;
				return true;
			}
			if (ldz.Compare(name, "proxyexceptions") == 0)
			{
				value = this.Lt;
				return true;
			}
			if (ldz.Compare(name, "proxypassword") == 0)
			{
				value = this.Ls;
				return true;
			}
			// This value is returned without conversion, so a caller expecting a particular
			// numeric type must cast it.
			if (ldz.Compare(name, "proxyport") == 0)
			{
				value = this.ldr;
				return true;
			}
			if (ldz.Compare(name, "proxyserver") == 0)
			{
				value = this.Lo;
				return true;
			}
			if (ldz.Compare(name, "proxyssltype") == 0)
			{
				value = this.LM;
				return true;
			}
			if (ldz.Compare(name, "proxyuser") == 0)
			{
				value = this.Ld;
				return true;
			}
			if (ldz.Compare(name, "pseudocolumns") == 0)
			{
				value = this.Lh;
				return true;
			}
			if (ldz.Compare(name, "recalculate") == 0)
			{
				value = this.lds;
				return true;
			}
			if (ldz.Compare(name, "region") == 0)
			{
				value = this.LX;
				return true;
			}
			if (ldz.Compare(name, "rowscandepth") == 0)
			{
				value = this.ldt;
				return true;
			}
			if (ldz.Compare(name, "scope") == 0)
			{
				value = this.LC;
				return true;
			}
			if (ldz.Compare(name, "secretkey") == 0)
			{
				value = this.LE;
				return true;
			}
			if (ldz.Compare(name, "sharepointedition") == 0)
			{
				value = this.LQ;
				return true;
			}
			if (ldz.Compare(name, "showemptyrows") == 0)
			{
				value = this.ldu;
				return true;
			}
			if (ldz.Compare(name, "skiptop") == 0)
			{
				value = this.ldv;
				return true;
			}
			// The SSH and SSL client certificate settings each come as a set of four names, for
			// the certificate, password, subject and type, each mapped to its own field.
			if (ldz.Compare(name, "sshauthmode") == 0)
			{
				value = this.Lp;
				return true;
			}
			if (ldz.Compare(name, "sshclientcert") == 0)
			{
				value = this.LK;
				return true;
			}
			if (ldz.Compare(name, "sshclientcertpassword") == 0)
			{
				value = this.Ly;
				return true;
			}
			if (ldz.Compare(name, "sshclientcertsubject") == 0)
			{
				value = this.LN;
				return true;
			}
			if (ldz.Compare(name, "sshclientcerttype") == 0)
			{
				value = this.Lz;
				return true;
			}
			if (ldz.Compare(name, "sshpassword") == 0)
			{
				value = this.gU;
				return true;
			}
			if (ldz.Compare(name, "sshuser") == 0)
			{
				value = this.gJ;
				return true;
			}
			if (ldz.Compare(name, "sslclientcert") == 0)
			{
				value = this.gF;
				return true;
			}
			if (ldz.Compare(name, "sslclientcertpassword") == 0)
			{
				value = this.gL;
				return true;
			}
			if (ldz.Compare(name, "sslclientcertsubject") == 0)
			{
				value = this.gg;
				return true;
			}
			if (ldz.Compare(name, "sslclientcerttype") == 0)
			{
				value = this.ga;
				return true;
			}
			if (ldz.Compare(name, "sslmode") == 0)
			{
				value = this.gw;
				return true;
			}
			if (ldz.Compare(name, "sslservercert") == 0)
			{
				value = this.gR;
				return true;
			}
			if (ldz.Compare(name, "ssoexchangeurl") == 0)
			{
				value = this.gV;
				return true;
			}
			if (ldz.Compare(name, "ssologinurl") == 0)
			{
				value = this.gb;
				return true;
			}
			if (ldz.Compare(name, "ssoproperties") == 0)
			{
				value = this.gt;
				return true;
			}
			if (ldz.Compare(name, "storagebaseurl") == 0)
			{
				value = this.gs;
				return true;
			}
			if (ldz.Compare(name, "stringdecode") == 0)
			{
				value = this.S;
				return true;
			}
			if (ldz.Compare(name, "tables") == 0)
			{
				value = this.go;
				return true;
			}
			if (ldz.Compare(name, "temporarytokenduration") == 0)
			{
				value = this.gM;
				return true;
			}
			// This value is also returned boxed and unconverted.
			if (ldz.Compare(name, "timeout") == 0)
			{
				value = this.ldw;
				return true;
			}
			if (ldz.Compare(name, "typedetectionscheme") == 0)
			{
				value = this.gd;
				return true;
			}
			// "uri" and "user" are separate names; each must match its whole literal, so neither
			// one is taken for the other.
			if (ldz.Compare(name, "uri") == 0)
			{
				value = this.gh;
				return true;
			}
			if (ldz.Compare(name, "usefastinsert") == 0)
			{
				value = this.ldy;
				return true;
			}
			if (ldz.Compare(name, "uselakeformation") == 0)
			{
				value = this.j;
				return true;
			}
			if (ldz.Compare(name, "user") == 0)
			{
				value = this.gX;
				return true;
			}
			if (ldz.Compare(name, "userdefinedviews") == 0)
			{
				value = this.gi;
				return true;
			}
			if (ldz.Compare(name, "usevirtualhosting") == 0)
			{
				value = this.H;
				return true;
			}
			if (ldz.Compare(name, "views") == 0)
			{
				value = this.gE;
				return true;
			}
			// Reached only when no literal matched. value is still null here, so a caller can tell
			// an unknown name from a known one only by the false result, not by value being null.
			return false;
		}
	}
}
