/*
 * Looks up one setting of this connection-settings object by a lowercase option name and hands
 * back its current value through the TryGetOption override. The name is tested against 110 fixed
 * keys in turn. Each test calls OrdinalText.Compare and counts a result of zero as a match. The
 * first match copies the paired member into the out parameter and returns true. A name that
 * matches no key leaves the out parameter null and returns false. The method only reads members
 * and writes no state, so it needs no particular order of calls.
 */
using System.Data.Common;

namespace Connection.Validation {
	internal sealed partial class ConnectionSettings : ConnectionSettingsBase {
		/// <summary>
		/// Callers get both a found flag and the value, so an unknown name can be told apart from a
		/// known setting whose member holds null. The first returns false with null; the second
		/// still returns true, with null as the value.
		/// </summary>
		public override bool TryGetOption(string name, out object value) {
			// The keys are written in lowercase and run in alphabetical order, and no key appears
			// twice. The order only decides how many comparisons a lookup costs: "accesskey" is
			// settled by this first test, while "verbosity" runs through all 110 before it
			// matches.
			if (OrdinalText.Compare(name, "accesskey") == 0) { value = P; return true; }
			if (OrdinalText.Compare(name, "apikey") == 0) { value = V; return true; }
			if (OrdinalText.Compare(name, "authkey") == 0) { value = k; return true; }
			// The this prefix used on some members, as on F here, does not change which member is
			// read. The method declares no local named F, and neither parameter has that name, so
			// this.F and a bare F reach the same member.
			if (OrdinalText.Compare(name, "authscheme") == 0) { value = this.F; return true; }
			if (OrdinalText.Compare(name, "authtoken") == 0) { value = this.I; return true; }
			// A new key is added as one more test of the same shape, with a lowercase literal, the
			// member to return and return true. Keeping the run sorted puts any duplicate key
			// right next to its twin, where it is easy to spot.
			if (OrdinalText.Compare(name, "awsaccesskey") == 0) { value = U; return true; }
			if (OrdinalText.Compare(name, "awscertificate") == 0) { value = M; return true; }
			if (OrdinalText.Compare(name, "awscertificatepassword") == 0) { value = g; return true; }
			if (OrdinalText.Compare(name, "awscertificatetype") == 0) { value = C; return true; }
			if (OrdinalText.Compare(name, "awsexternalid") == 0) { value = e; return true; }
			if (OrdinalText.Compare(name, "awsprincipalarn") == 0) { value = t; return true; }
			if (OrdinalText.Compare(name, "awsprivatekey") == 0) { value = D; return true; }
			if (OrdinalText.Compare(name, "awsprivatekeypassword") == 0) { value = o; return true; }
			if (OrdinalText.Compare(name, "awsprivatekeytype") == 0) { value = this.L; return true; }
			if (OrdinalText.Compare(name, "awsprofilearn") == 0) { value = luz; return true; }
			if (OrdinalText.Compare(name, "awsregion") == 0) { value = a; return true; }
			if (OrdinalText.Compare(name, "awsrolearn") == 0) { value = b; return true; }
			if (OrdinalText.Compare(name, "awssecretkey") == 0) { value = x; return true; }
			if (OrdinalText.Compare(name, "awssessionduration") == 0) { value = lva; return true; }
			if (OrdinalText.Compare(name, "awssessiontoken") == 0) { value = J; return true; }
			if (OrdinalText.Compare(name, "awstrustanchorarn") == 0) { value = y; return true; }
			if (OrdinalText.Compare(name, "awswebidentitytoken") == 0) { value = s; return true; }
			if (OrdinalText.Compare(name, "azureaccesskey") == 0) { value = q; return true; }
			if (OrdinalText.Compare(name, "azureenvironment") == 0) { value = h; return true; }
			if (OrdinalText.Compare(name, "azuresharedaccesssignature") == 0) { value = Z; return true; }
			if (OrdinalText.Compare(name, "azurestorageaccount") == 0) { value = this.VP; return true; }
			if (OrdinalText.Compare(name, "azuretenant") == 0) { value = this.VV; return true; }
			if (OrdinalText.Compare(name, "backwardscompatibilitymode") == 0) { value = lvb; return true; }
			if (OrdinalText.Compare(name, "browsableschemas") == 0) { value = Vk; return true; }
			if (OrdinalText.Compare(name, "charset") == 0) { value = Vg; return true; }
			if (OrdinalText.Compare(name, "connectiontype") == 0) { value = this.VC; return true; }
			if (OrdinalText.Compare(name, "culture") == 0) { value = this.Vn; return true; }
			if (OrdinalText.Compare(name, "customheaders") == 0) { value = Ve; return true; }
			if (OrdinalText.Compare(name, "customurlparams") == 0) { value = Vt; return true; }
			if (OrdinalText.Compare(name, "datamodel") == 0) { value = this.VD; return true; }
			if (OrdinalText.Compare(name, "escapexpathcharacters") == 0) { value = lve; return true; }
			if (OrdinalText.Compare(name, "excludefiles") == 0) { value = Vo; return true; }
			if (OrdinalText.Compare(name, "excludestorageclasses") == 0) { value = this.VL; return true; }
			if (OrdinalText.Compare(name, "flattenarrays") == 0) { value = VJ; return true; }
			if (OrdinalText.Compare(name, "flattenobjects") == 0) { value = l; return true; }
			if (OrdinalText.Compare(name, "flattenrowlimit") == 0) { value = i; return true; }
			if (OrdinalText.Compare(name, "folderid") == 0) { value = this.Vy; return true; }
			if (OrdinalText.Compare(name, "impersonateusermode") == 0) { value = Vq; return true; }
			if (OrdinalText.Compare(name, "includedropboxteamresources") == 0) { value = X; return true; }
			if (OrdinalText.Compare(name, "includefiles") == 0) { value = this.Vh; return true; }
			if (OrdinalText.Compare(name, "includeitemsfromalldrives") == 0) { value = lvf; return true; }
			if (OrdinalText.Compare(name, "initiateoauth") == 0) { value = VZ; return true; }
			if (OrdinalText.Compare(name, "jsonformat") == 0) { value = kP; return true; }
			if (OrdinalText.Compare(name, "jsonpath") == 0) { value = kV; return true; }
			if (OrdinalText.Compare(name, "keycloakrealmurl") == 0) { value = kn; return true; }
			// The value is handed out as object, so a value-type member arrives boxed. A caller
			// must cast it back to the member's own type, and a direct cast to any other type
			// throws InvalidCastException at run time.
			if (OrdinalText.Compare(name, "maxrows") == 0) { value = lvg; return true; }
			if (OrdinalText.Compare(name, "metadatadiscoveryuri") == 0) { value = kL; return true; }
			if (OrdinalText.Compare(name, "mfaserialnumber") == 0) { value = kr; return true; }
			if (OrdinalText.Compare(name, "mfatoken") == 0) { value = ka; return true; }
			if (OrdinalText.Compare(name, "oauthaccesstokenurl") == 0) { value = kJ; return true; }
			if (OrdinalText.Compare(name, "oauthauthorizationurl") == 0) { value = ky; return true; }
			if (OrdinalText.Compare(name, "oauthclientid") == 0) { value = ks; return true; }
			if (OrdinalText.Compare(name, "oauthclientsecret") == 0) { value = kq; return true; }
			if (OrdinalText.Compare(name, "oauthjwtaudience") == 0) { value = kZ; return true; }
			if (OrdinalText.Compare(name, "oauthjwtcert") == 0) { value = this.FP; return true; }
			if (OrdinalText.Compare(name, "oauthjwtcertpassword") == 0) { value = this.FV; return true; }
			if (OrdinalText.Compare(name, "oauthjwtcertsubject") == 0) { value = Fk; return true; }
			if (OrdinalText.Compare(name, "oauthjwtcerttype") == 0) { value = this.FF; return true; }
			if (OrdinalText.Compare(name, "oauthjwtpublickeyid") == 0) { value = this.FI; return true; }
			if (OrdinalText.Compare(name, "oauthjwtsubject") == 0) { value = FU; return true; }
			if (OrdinalText.Compare(name, "oauthjwtsubjecttype") == 0) { value = this.FM; return true; }
			if (OrdinalText.Compare(name, "oauthjwtvaliditytime") == 0) { value = lvh; return true; }
			if (OrdinalText.Compare(name, "oauthpasswordgrantmode") == 0) { value = this.FC; return true; }
			if (OrdinalText.Compare(name, "oraclenamespace") == 0) { value = this.Fr; return true; }
			// The tests are independent of one another. Removing or renaming one key affects only
			// lookups of that name, and a name whose test is gone falls through to the null, false
			// result at the end.
			if (OrdinalText.Compare(name, "pagesize") == 0) { value = lvj; return true; }
			if (OrdinalText.Compare(name, "password") == 0) { value = Fb; return true; }
			if (OrdinalText.Compare(name, "pathseparator") == 0) { value = this.Fx; return true; }
			if (OrdinalText.Compare(name, "pseudocolumns") == 0) { value = this.IP; return true; }
			if (OrdinalText.Compare(name, "qualifycolumns") == 0) { value = this.IV; return true; }
			if (OrdinalText.Compare(name, "region") == 0) { value = Ik; return true; }
			if (OrdinalText.Compare(name, "rowscandepth") == 0) { value = this.IF; return true; }
			if (OrdinalText.Compare(name, "scope") == 0) { value = IU; return true; }
			if (OrdinalText.Compare(name, "secretkey") == 0) { value = this.IM; return true; }
			if (OrdinalText.Compare(name, "serversideencryption") == 0) { value = Ig; return true; }
			if (OrdinalText.Compare(name, "sharepointedition") == 0) { value = this.IC; return true; }
			if (OrdinalText.Compare(name, "simpleuploadlimit") == 0) { value = this.Iw; return true; }
			if (OrdinalText.Compare(name, "sortjsonobjects") == 0) { value = H; return true; }
			if (OrdinalText.Compare(name, "ssecontext") == 0) { value = In; return true; }
			if (OrdinalText.Compare(name, "sseenables3bucketkeys") == 0) { value = B; return true; }
			if (OrdinalText.Compare(name, "ssekey") == 0) { value = Ie; return true; }
			if (OrdinalText.Compare(name, "sshauthmode") == 0) { value = It; return true; }
			if (OrdinalText.Compare(name, "sshclientcert") == 0) { value = this.ID; return true; }
			if (OrdinalText.Compare(name, "sshclientcertpassword") == 0) { value = Io; return true; }
			if (OrdinalText.Compare(name, "sshclientcertsubject") == 0) { value = this.IL; return true; }
			if (OrdinalText.Compare(name, "sshclientcerttype") == 0) { value = this.Ir; return true; }
			if (OrdinalText.Compare(name, "sshpassword") == 0) { value = Ia; return true; }
			// Worked case: for the name "sshuser", every earlier test has given a nonzero result
			// by the time control gets here. This test gives zero, value becomes Ib, and the
			// method returns true without running any of the tests below.
			if (OrdinalText.Compare(name, "sshuser") == 0) { value = Ib; return true; }
			if (OrdinalText.Compare(name, "sslmode") == 0) { value = Iq; return true; }
			if (OrdinalText.Compare(name, "sslservercert") == 0) { value = this.Ih; return true; }
			if (OrdinalText.Compare(name, "ssoexchangeurl") == 0) { value = IZ; return true; }
			if (OrdinalText.Compare(name, "ssologinurl") == 0) { value = UP; return true; }
			if (OrdinalText.Compare(name, "ssoproperties") == 0) { value = UV; return true; }
			if (OrdinalText.Compare(name, "storagebaseurl") == 0) { value = Uk; return true; }
			if (OrdinalText.Compare(name, "subjectid") == 0) { value = UF; return true; }
			if (OrdinalText.Compare(name, "subjecttype") == 0) { value = UI; return true; }
			if (OrdinalText.Compare(name, "temporarytokenduration") == 0) { value = UM; return true; }
			if (OrdinalText.Compare(name, "throwskeynotfound") == 0) { value = lvp; return true; }
			if (OrdinalText.Compare(name, "timeout") == 0) { value = lvq; return true; }
			if (OrdinalText.Compare(name, "typedetectionscheme") == 0) { value = Ug; return true; }
			if (OrdinalText.Compare(name, "uri") == 0) { value = UC; return true; }
			if (OrdinalText.Compare(name, "uriseparator") == 0) { value = Uw; return true; }
			if (OrdinalText.Compare(name, "uselakeformation") == 0) { value = lvs; return true; }
			if (OrdinalText.Compare(name, "user") == 0) { value = Un; return true; }
			if (OrdinalText.Compare(name, "usevirtualhosting") == 0) { value = lvt; return true; }
			if (OrdinalText.Compare(name, "verbosity") == 0) { value = Ut; return true; }
			// This line is reached only when none of the 110 tests matched, for example for "port"
			// or a misspelled key. C# requires an out parameter to be assigned before the method
			// returns, so it is set to null here.
			value = null;
			// A false result is the only signal of an unknown name. This method throws no
			// exception of its own for one, so the caller must check the flag before using the
			// value.
			return false;
		}
	}
}
