/*
 * Looks up a connection setting by name. TryGetSetting overrides a member of
 * ConnectionSettingsBase and walks one if/else-if chain that tests the requested name against 146
 * lowercase keys using OrdinalText.Compare. At the first test that returns 0, it copies the field
 * paired with that key into the out parameter. Nothing is computed, converted or validated on the
 * way; the method only reads fields, so its answer reflects whatever those fields hold at the
 * moment of the call. A name that matches no key produces false, and value stays null.
 */
using System.Runtime.CompilerServices;

namespace Connection.Validation
{
	internal sealed partial class KnownPropertyValidator : ConnectionSettingsBase
	{
		/// <summary>
		/// Returns true whenever the name is one of the recognised keys, even if the field behind
		/// that key holds null or a default. Callers must therefore use the return value to tell an
		/// unknown name from a known but unset one, and must not read a null value as "not found".
		/// Because value is typed object, a field of value type reaches the caller boxed.
		/// </summary>
		public override bool TryGetSetting(string name, out object value)
		{
			// Setting null first satisfies the rule that an out parameter must be assigned on
			// every path. It is also what the caller receives on the final else, because only a
			// matching branch overwrites it.
			value = null;
			// Each branch assigns result exactly once, and the single return at the end hands it
			// back. A new branch must set result as well, or the code will not compile.
			bool result;
			// Keys are tested one after another in alphabetical order, so a lookup costs up to 146
			// comparisons. Any result other than 0 passes control to the next else-if. Every key
			// is written in lowercase, and the name is passed to Compare exactly as received, with
			// no change of case here. Because the first match wins, a second branch with the same
			// key string would never be reached; a new key belongs at its sorted position with a
			// string not already present.
			if (OrdinalText.Compare(name, "accesskey") == 0)
			{
				// Trace for name "accesskey": this first comparison returns 0, so P is copied out
				// and result becomes true. No other key is compared, and control jumps straight to
				// the return.
				value = P;
				result = true;
			}
			else if (OrdinalText.Compare(name, "apikey") == 0)
			{
				value = V;
				result = true;
			}
			else if (OrdinalText.Compare(name, "authkey") == 0)
			{
				value = k;
				result = true;
			}
			else if (OrdinalText.Compare(name, "authscheme") == 0)
			{
				value = this.F;
				result = true;
			}
			else if (OrdinalText.Compare(name, "authtoken") == 0)
			{
				value = this.I;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsaccesskey") == 0)
			{
				// The aws-prefixed keys form one run, from "awsaccesskey" down to
				// "awswebidentitytoken". A name such as "aws" on its own matches none of them and
				// falls through the whole run.
				value = U;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awscertificate") == 0)
			{
				value = M;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awscertificatepassword") == 0)
			{
				// "awscertificate" is tested before "awscertificatepassword" and
				// "awscertificatetype". The longer names reach their own branches only because
				// Compare returns 0 for the whole string rather than a prefix. The same holds for
				// the other shorter keys that sit ahead of longer ones, such as "includefiles" and
				// "sslclientcert".
				value = g;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awscertificatetype") == 0)
			{
				value = C;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awscredentialsfile") == 0)
			{
				value = w;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awscredentialsfileprofile") == 0)
			{
				value = n;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsexternalid") == 0)
			{
				value = e;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsprincipalarn") == 0)
			{
				value = t;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsprivatekey") == 0)
			{
				value = D;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsprivatekeypassword") == 0)
			{
				value = o;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsprivatekeytype") == 0)
			{
				value = this.L;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsprofilearn") == 0)
			{
				value = luz;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsregion") == 0)
			{
				value = a;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awsrolearn") == 0)
			{
				value = b;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awssecretkey") == 0)
			{
				value = x;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awssessionduration") == 0)
			{
				value = lva;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awssessiontoken") == 0)
			{
				value = J;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awstrustanchorarn") == 0)
			{
				value = y;
				result = true;
			}
			else if (OrdinalText.Compare(name, "awswebidentitytoken") == 0)
			{
				value = s;
				result = true;
			}
			else if (OrdinalText.Compare(name, "azureaccesskey") == 0)
			{
				// The azure-prefixed keys form their own run, ending with "azuretenant". Each
				// branch still returns only the single field it names and combines nothing from
				// the group.
				value = q;
				result = true;
			}
			else if (OrdinalText.Compare(name, "azureenvironment") == 0)
			{
				value = h;
				result = true;
			}
			else if (OrdinalText.Compare(name, "azuresharedaccesssignature") == 0)
			{
				value = Z;
				result = true;
			}
			else if (OrdinalText.Compare(name, "azurestorageaccount") == 0)
			{
				value = this.VP;
				result = true;
			}
			else if (OrdinalText.Compare(name, "azuretenant") == 0)
			{
				value = this.VV;
				result = true;
			}
			else if (OrdinalText.Compare(name, "backwardscompatibilitymode") == 0)
			{
				// Some fields carry three-letter names such as lvb. Each is returned exactly as
				// stored, with no conversion, just like the one- and two-letter fields.
				value = lvb;
				result = true;
			}
			else if (OrdinalText.Compare(name, "browsableschemas") == 0)
			{
				value = Vk;
				result = true;
			}
			else if (OrdinalText.Compare(name, "charset") == 0)
			{
				value = Vg;
				result = true;
			}
			else if (OrdinalText.Compare(name, "connectiontype") == 0)
			{
				value = this.VC;
				result = true;
			}
			else if (OrdinalText.Compare(name, "culture") == 0)
			{
				value = this.Vn;
				result = true;
			}
			else if (OrdinalText.Compare(name, "customheaders") == 0)
			{
				value = Ve;
				result = true;
			}
			else if (OrdinalText.Compare(name, "customurlparams") == 0)
			{
				value = Vt;
				result = true;
			}
			else if (OrdinalText.Compare(name, "datamodel") == 0)
			{
				value = this.VD;
				result = true;
			}
			else if (OrdinalText.Compare(name, "escapexpathcharacters") == 0)
			{
				value = lve;
				result = true;
			}
			else if (OrdinalText.Compare(name, "excludefiles") == 0)
			{
				value = Vo;
				result = true;
			}
			else if (OrdinalText.Compare(name, "excludestorageclasses") == 0)
			{
				value = this.VL;
				result = true;
			}
			else if (OrdinalText.Compare(name, "firewallpassword") == 0)
			{
				// The five firewall keys are separate entries. Asking for "firewallport" returns R
				// alone; the server, type and user held in the neighbouring fields are not
				// consulted.
				value = this.Vr;
				result = true;
			}
			else if (OrdinalText.Compare(name, "firewallport") == 0)
			{
				value = R;
				result = true;
			}
			else if (OrdinalText.Compare(name, "firewallserver") == 0)
			{
				value = Va;
				result = true;
			}
			else if (OrdinalText.Compare(name, "firewalltype") == 0)
			{
				value = Vb;
				result = true;
			}
			else if (OrdinalText.Compare(name, "firewalluser") == 0)
			{
				value = this.Vx;
				result = true;
			}
			else if (OrdinalText.Compare(name, "flattenarrays") == 0)
			{
				value = VJ;
				result = true;
			}
			else if (OrdinalText.Compare(name, "flattenobjects") == 0)
			{
				value = l;
				result = true;
			}
			else if (OrdinalText.Compare(name, "flattenrowlimit") == 0)
			{
				value = i;
				result = true;
			}
			else if (OrdinalText.Compare(name, "folderid") == 0)
			{
				value = this.Vy;
				result = true;
			}
			else if (OrdinalText.Compare(name, "generateschemafiles") == 0)
			{
				value = Vs;
				result = true;
			}
			else if (OrdinalText.Compare(name, "impersonateusermode") == 0)
			{
				value = Vq;
				result = true;
			}
			else if (OrdinalText.Compare(name, "includedropboxteamresources") == 0)
			{
				value = X;
				result = true;
			}
			else if (OrdinalText.Compare(name, "includefiles") == 0)
			{
				value = this.Vh;
				result = true;
			}
			else if (OrdinalText.Compare(name, "includeitemsfromalldrives") == 0)
			{
				value = lvf;
				result = true;
			}
			else if (OrdinalText.Compare(name, "jsonformat") == 0)
			{
				value = kP;
				result = true;
			}
			else if (OrdinalText.Compare(name, "jsonpath") == 0)
			{
				value = kV;
				result = true;
			}
			else if (OrdinalText.Compare(name, "kerberoskdc") == 0)
			{
				// The kerberos keys run from "kerberoskdc" to "kerberosuser". Since
				// "keycloakrealmurl" sorts after them, it comes next in the chain.
				value = kk;
				result = true;
			}
			else if (OrdinalText.Compare(name, "kerberoskeytabfile") == 0)
			{
				value = kF;
				result = true;
			}
			else if (OrdinalText.Compare(name, "kerberosrealm") == 0)
			{
				value = kI;
				result = true;
			}
			else if (OrdinalText.Compare(name, "kerberosservicekdc") == 0)
			{
				value = kU;
				result = true;
			}
			else if (OrdinalText.Compare(name, "kerberosservicerealm") == 0)
			{
				value = kM;
				result = true;
			}
			else if (OrdinalText.Compare(name, "kerberosspn") == 0)
			{
				value = kg;
				result = true;
			}
			else if (OrdinalText.Compare(name, "kerberosticketcache") == 0)
			{
				value = kC;
				result = true;
			}
			else if (OrdinalText.Compare(name, "kerberosuser") == 0)
			{
				value = kw;
				result = true;
			}
			else if (OrdinalText.Compare(name, "keycloakrealmurl") == 0)
			{
				value = kn;
				result = true;
			}
			else if (OrdinalText.Compare(name, "location") == 0)
			{
				value = ke;
				result = true;
			}
			else if (OrdinalText.Compare(name, "logmodules") == 0)
			{
				value = kD;
				result = true;
			}
			else if (OrdinalText.Compare(name, "maxrows") == 0)
			{
				value = lvg;
				result = true;
			}
			else if (OrdinalText.Compare(name, "metadatadiscoveryuri") == 0)
			{
				value = kL;
				result = true;
			}
			else if (OrdinalText.Compare(name, "mfaserialnumber") == 0)
			{
				value = kr;
				result = true;
			}
			else if (OrdinalText.Compare(name, "mfatoken") == 0)
			{
				value = ka;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthaccesstokenurl") == 0)
			{
				// The oauth-prefixed keys are the longest run in the chain, from
				// "oauthaccesstokenurl" to "oauthversion". A lookup for a name late in the
				// alphabet passes every one of these tests before it can match.
				value = kJ;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthauthorizationurl") == 0)
			{
				value = ky;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthclientid") == 0)
			{
				value = ks;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthclientsecret") == 0)
			{
				value = kq;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthincludecallbackurl") == 0)
			{
				value = j;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtaudience") == 0)
			{
				value = kZ;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtcert") == 0)
			{
				value = this.FP;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtcertpassword") == 0)
			{
				value = this.FV;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtcertsubject") == 0)
			{
				value = Fk;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtcerttype") == 0)
			{
				value = this.FF;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtpublickeyid") == 0)
			{
				value = this.FI;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtsubject") == 0)
			{
				value = FU;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtsubjecttype") == 0)
			{
				value = this.FM;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthjwtvaliditytime") == 0)
			{
				value = lvh;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthparams") == 0)
			{
				value = Fg;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthpasswordgrantmode") == 0)
			{
				value = this.FC;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthrefreshtokenurl") == 0)
			{
				value = this.Fn;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthrequesttokenurl") == 0)
			{
				value = Fe;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oauthversion") == 0)
			{
				value = this.FL;
				result = true;
			}
			else if (OrdinalText.Compare(name, "oraclenamespace") == 0)
			{
				value = this.Fr;
				result = true;
			}
			else if (OrdinalText.Compare(name, "other") == 0)
			{
				// "other" is an ordinary key like the rest. Reaching this branch gives no
				// catch-all behaviour, and a name that matches nothing still ends at the final
				// else.
				value = Fa;
				result = true;
			}
			else if (OrdinalText.Compare(name, "pagesize") == 0)
			{
				value = lvj;
				result = true;
			}
			else if (OrdinalText.Compare(name, "password") == 0)
			{
				value = Fb;
				result = true;
			}
			else if (OrdinalText.Compare(name, "pathseparator") == 0)
			{
				value = this.Fx;
				result = true;
			}
			else if (OrdinalText.Compare(name, "proxyauthscheme") == 0)
			{
				// The proxy keys follow alphabetical order exactly. "proxyauthscheme" precedes
				// "proxyautodetect" because 'h' sorts before 'o' at the first character where the
				// two differ.
				value = FJ;
				result = true;
			}
			else if (OrdinalText.Compare(name, "proxyautodetect") == 0)
			{
				value = lvn;
				result = true;
			}
			else if (OrdinalText.Compare(name, "proxyexceptions") == 0)
			{
				value = this.Fy;
				result = true;
			}
			else if (OrdinalText.Compare(name, "proxypassword") == 0)
			{
				value = Fs;
				result = true;
			}
			else if (OrdinalText.Compare(name, "proxyport") == 0)
			{
				value = lvo;
				result = true;
			}
			else if (OrdinalText.Compare(name, "proxyserver") == 0)
			{
				value = Fq;
				result = true;
			}
			else if (OrdinalText.Compare(name, "proxyssltype") == 0)
			{
				value = this.Fh;
				result = true;
			}
			else if (OrdinalText.Compare(name, "proxyuser") == 0)
			{
				value = FZ;
				result = true;
			}
			else if (OrdinalText.Compare(name, "pseudocolumns") == 0)
			{
				value = this.IP;
				result = true;
			}
			else if (OrdinalText.Compare(name, "qualifycolumns") == 0)
			{
				value = this.IV;
				result = true;
			}
			else if (OrdinalText.Compare(name, "region") == 0)
			{
				value = Ik;
				result = true;
			}
			else if (OrdinalText.Compare(name, "rowscandepth") == 0)
			{
				value = this.IF;
				result = true;
			}
			else if (OrdinalText.Compare(name, "scope") == 0)
			{
				value = IU;
				result = true;
			}
			else if (OrdinalText.Compare(name, "secretkey") == 0)
			{
				value = this.IM;
				result = true;
			}
			else if (OrdinalText.Compare(name, "serversideencryption") == 0)
			{
				value = Ig;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sharepointedition") == 0)
			{
				value = this.IC;
				result = true;
			}
			else if (OrdinalText.Compare(name, "simpleuploadlimit") == 0)
			{
				value = this.Iw;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sortjsonobjects") == 0)
			{
				value = H;
				result = true;
			}
			else if (OrdinalText.Compare(name, "ssecontext") == 0)
			{
				value = In;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sseenables3bucketkeys") == 0)
			{
				value = B;
				result = true;
			}
			else if (OrdinalText.Compare(name, "ssekey") == 0)
			{
				value = Ie;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sshauthmode") == 0)
			{
				// "sse", "ssh", "ssl" and "sso" keys are grouped by their third letter. Asking for
				// "sshpassword" therefore first fails every sse test above.
				value = It;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sshclientcert") == 0)
			{
				value = this.ID;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sshclientcertpassword") == 0)
			{
				value = Io;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sshclientcertsubject") == 0)
			{
				value = this.IL;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sshclientcerttype") == 0)
			{
				value = this.Ir;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sshpassword") == 0)
			{
				value = Ia;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sshuser") == 0)
			{
				value = Ib;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sslclientcert") == 0)
			{
				// The ssl client-certificate keys mirror the ssh ones above: cert, password,
				// subject and type. Each pair nonetheless maps to its own field, so setting one
				// has no effect on the other.
				value = this.Ix;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sslclientcertpassword") == 0)
			{
				value = IJ;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sslclientcertsubject") == 0)
			{
				value = this.Iy;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sslclientcerttype") == 0)
			{
				value = Is;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sslmode") == 0)
			{
				value = Iq;
				result = true;
			}
			else if (OrdinalText.Compare(name, "sslservercert") == 0)
			{
				value = this.Ih;
				result = true;
			}
			else if (OrdinalText.Compare(name, "ssoexchangeurl") == 0)
			{
				value = IZ;
				result = true;
			}
			else if (OrdinalText.Compare(name, "ssologinurl") == 0)
			{
				value = UP;
				result = true;
			}
			else if (OrdinalText.Compare(name, "ssoproperties") == 0)
			{
				value = UV;
				result = true;
			}
			else if (OrdinalText.Compare(name, "storagebaseurl") == 0)
			{
				value = Uk;
				result = true;
			}
			else if (OrdinalText.Compare(name, "subjectid") == 0)
			{
				value = UF;
				result = true;
			}
			else if (OrdinalText.Compare(name, "subjecttype") == 0)
			{
				value = UI;
				result = true;
			}
			else if (OrdinalText.Compare(name, "tables") == 0)
			{
				value = UU;
				result = true;
			}
			else if (OrdinalText.Compare(name, "temporarytokenduration") == 0)
			{
				// Near the end of the chain, reaching "temporarytokenduration" already costs more
				// than a hundred failed comparisons. This is the cost of keeping a linear scan in
				// place of a table lookup.
				value = UM;
				result = true;
			}
			else if (OrdinalText.Compare(name, "timeout") == 0)
			{
				value = lvq;
				result = true;
			}
			else if (OrdinalText.Compare(name, "typedetectionscheme") == 0)
			{
				value = Ug;
				result = true;
			}
			else if (OrdinalText.Compare(name, "uri") == 0)
			{
				value = UC;
				result = true;
			}
			else if (OrdinalText.Compare(name, "uriseparator") == 0)
			{
				value = Uw;
				result = true;
			}
			else if (OrdinalText.Compare(name, "uselakeformation") == 0)
			{
				value = lvs;
				result = true;
			}
			else if (OrdinalText.Compare(name, "user") == 0)
			{
				// "uselakeformation" comes before "user", and "userdefinedviews" before
				// "usevirtualhosting", because 'l' < 'r' < 'v' at the fifth character. An exact
				// name like "user" therefore matches only here and not in the neighbouring
				// branches.
				value = Un;
				result = true;
			}
			else if (OrdinalText.Compare(name, "userdefinedviews") == 0)
			{
				value = Ue;
				result = true;
			}
			else if (OrdinalText.Compare(name, "usevirtualhosting") == 0)
			{
				value = lvt;
				result = true;
			}
			else if (OrdinalText.Compare(name, "views") == 0)
			{
				// "views" is the last key. Trace for name "views": all 145 earlier comparisons
				// return a non-zero value, this one returns 0, and UD is copied out with result
				// true.
				value = UD;
				result = true;
			}
			else
			{
				// Any name not in the list, including an empty string or a key written in a
				// different case, arrives here. value keeps the null assigned at the top, and
				// false is returned.
				result = false;
			}
			// The single return hands back whichever branch set result.
			return result;
		}
	}
}
