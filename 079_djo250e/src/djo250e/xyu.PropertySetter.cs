/*
 * Sets one named connection-string property on this object by comparing the given name against a
 * fixed list of lowercase property names in a single if/else-if chain. The first name that matches
 * decides which field gets the value. Each branch converts the incoming object with
 * Convert.ToString, Convert.ToInt32 or Convert.ToBoolean, depending on whether the setting is
 * treated as text, a number or a flag. The method returns true when a field was assigned and false
 * when no name matched, so a caller can tell unknown names from applied ones. No other state is
 * read or changed, and the branches do not depend on each other, so calls may come in any order.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Transactions;
using System.Data.SqlClient;

namespace djo250e {
	internal sealed partial class xyu : xyx {

		/// <summary>
		/// Assigns a value to a connection string property.
		/// </summary>
		/// <param name="name">The name of the property to set.</param>
		/// <param name="value">The value to assign to the property.</param>
		public override bool Ws(string name, object value) {
			// A match means lvu.Compare returns 0. The checks run from top to bottom and stop at
			// the first match, so only one field is written per call. The listed names are unique
			// and all lowercase. Whether a name written in mixed case also matches depends
			// entirely on how lvu.Compare treats case.
			if (lvu.Compare(name, "accesskey") == 0) {
				// Convert.ToString(object) returns an empty string for a null value, so passing
				// null stores "" here rather than null. Non-string values are stored as their text
				// form, so 5 becomes "5" and true becomes "True".
				P = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "apikey") == 0) {
				V = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "authkey") == 0) {
				k = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "authscheme") == 0) {
				F = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "authtoken") == 0) {
				I = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsaccesskey") == 0) {
				U = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awscertificate") == 0) {
				M = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awscertificatepassword") == 0) {
				g = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awscertificatetype") == 0) {
				C = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awscredentialsfile") == 0) {
				w = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awscredentialsfileprofile") == 0) {
				n = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsexternalid") == 0) {
				e = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsprincipalarn") == 0) {
				t = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsprivatekey") == 0) {
				D = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsprivatekeypassword") == 0) {
				o = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsprivatekeytype") == 0) {
				L = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsprofilearn") == 0) {
				luz = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsregion") == 0) {
				a = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awsrolearn") == 0) {
				b = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awssecretkey") == 0) {
				x = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awssessionduration") == 0) {
				// Convert.ToInt32 accepts numbers and numeric strings, so "3600" stores 3600. A
				// non-numeric string throws FormatException, and a value outside the Int32 range
				// throws OverflowException. In either case the exception leaves the method, the
				// field keeps its previous value and no boolean is returned. A null value stores
				// 0.
				lva = Convert.ToInt32(value);
			}
			else if (lvu.Compare(name, "awssessiontoken") == 0) {
				J = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awstrustanchorarn") == 0) {
				y = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "awswebidentitytoken") == 0) {
				s = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "azureaccesskey") == 0) {
				q = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "azureenvironment") == 0) {
				h = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "azuresharedaccesssignature") == 0) {
				Z = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "azurestorageaccount") == 0) {
				VP = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "azuretenant") == 0) {
				VV = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "backwardscompatibilitymode") == 0) {
				// Convert.ToBoolean accepts a bool, the strings "true" and "false" in any letter
				// case, and numbers, where any nonzero number gives true. Other strings, such as
				// "yes" or "1", throw FormatException and leave the field unchanged. A null value
				// stores false.
				lvb = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "browsableschemas") == 0) {
				Vk = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "charset") == 0) {
				Vg = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "connectiontype") == 0) {
				VC = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "culture") == 0) {
				Vn = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "customheaders") == 0) {
				Ve = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "customurlparams") == 0) {
				Vt = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "datamodel") == 0) {
				VD = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "escapexpathcharacters") == 0) {
				lve = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "excludefiles") == 0) {
				Vo = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "excludestorageclasses") == 0) {
				VL = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "firewallpassword") == 0) {
				Vr = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "firewallport") == 0) {
				// An integer setting, stored without any range check. A value such as -1 or 70000
				// is kept exactly as given, and null becomes 0.
				R = Convert.ToInt32(value);
			}
			else if (lvu.Compare(name, "firewallserver") == 0) {
				Va = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "firewalltype") == 0) {
				Vb = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "firewalluser") == 0) {
				Vx = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "flattenarrays") == 0) {
				VJ = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "flattenobjects") == 0) {
				// A flag, converted with the same Convert.ToBoolean rules as the other boolean
				// branches, so "True" and "true" give the same result.
				l = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "flattenrowlimit") == 0) {
				// Fractional numbers are rounded, not truncated, by Convert.ToInt32. Rounding goes
				// to the nearest even integer, so 2.5 stores 2 and 3.5 stores 4.
				i = Convert.ToInt32(value);
			}
			else if (lvu.Compare(name, "folderid") == 0) {
				Vy = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "generateschemafiles") == 0) {
				Vs = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "impersonateusermode") == 0) {
				Vq = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "includedropboxteamresources") == 0) {
				X = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "includefiles") == 0) {
				Vh = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "includeitemsfromalldrives") == 0) {
				lvf = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "jsonformat") == 0) {
				kP = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "jsonpath") == 0) {
				kV = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "kerberoskdc") == 0) {
				kk = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "kerberoskeytabfile") == 0) {
				kF = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "kerberosrealm") == 0) {
				kI = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "kerberosservicekdc") == 0) {
				kU = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "kerberosservicerealm") == 0) {
				kM = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "kerberosspn") == 0) {
				kg = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "kerberosticketcache") == 0) {
				kC = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "kerberosuser") == 0) {
				kw = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "keycloakrealmurl") == 0) {
				kn = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "location") == 0) {
				ke = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "logmodules") == 0) {
				kD = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "maxrows") == 0) {
				// No bounds are enforced here, so zero or a negative count is stored unchanged.
				// Any limit on this value must be applied where it is read.
				lvg = Convert.ToInt32(value);
			}
			else if (lvu.Compare(name, "metadatadiscoveryuri") == 0) {
				kL = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "mfaserialnumber") == 0) {
				kr = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "mfatoken") == 0) {
				ka = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthaccesstokenurl") == 0) {
				kJ = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthauthorizationurl") == 0) {
				ky = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthclientid") == 0) {
				ks = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthclientsecret") == 0) {
				kq = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthincludecallbackurl") == 0) {
				j = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "oauthjwtaudience") == 0) {
				kZ = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthjwtcert") == 0) {
				FP = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthjwtcertpassword") == 0) {
				FV = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthjwtcertsubject") == 0) {
				Fk = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthjwtcerttype") == 0) {
				FF = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthjwtpublickeyid") == 0) {
				FI = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthjwtsubject") == 0) {
				FU = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthjwtsubjecttype") == 0) {
				FM = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthjwtvaliditytime") == 0) {
				// An integer setting that follows the same conversion and failure rules as the
				// branch for "awssessionduration".
				lvh = Convert.ToInt32(value);
			}
			else if (lvu.Compare(name, "oauthparams") == 0) {
				Fg = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthpasswordgrantmode") == 0) {
				FC = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthrefreshtokenurl") == 0) {
				Fn = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthrequesttokenurl") == 0) {
				Fe = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oauthversion") == 0) {
				FL = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "oraclenamespace") == 0) {
				Fr = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "other") == 0) {
				Fa = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "pagesize") == 0) {
				// Stored as given with no range check. A value of 0 or below is accepted here and
				// is not replaced by a default.
				lvj = Convert.ToInt32(value);
			}
			else if (lvu.Compare(name, "password") == 0) {
				// The text is copied into the field as it is, with no trimming and no encoding. An
				// empty string and a null value both end up as "".
				Fb = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "pathseparator") == 0) {
				Fx = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "proxyauthscheme") == 0) {
				FJ = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "proxyautodetect") == 0) {
				// A flag that uses the same Convert.ToBoolean rules, so a missing value passed as
				// null turns the flag off.
				lvn = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "proxyexceptions") == 0) {
				Fy = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "proxypassword") == 0) {
				Fs = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "proxyport") == 0) {
				// Numeric strings are parsed through the string's IConvertible conversion with no
				// format provider, which uses the current culture. Plain digits such as "8080"
				// parse in any culture.
				lvo = Convert.ToInt32(value);
			}
			else if (lvu.Compare(name, "proxyserver") == 0) {
				Fq = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "proxyssltype") == 0) {
				Fh = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "proxyuser") == 0) {
				FZ = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "pseudocolumns") == 0) {
				IP = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "qualifycolumns") == 0) {
				IV = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "region") == 0) {
				Ik = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "rowscandepth") == 0) {
				IF = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "scope") == 0) {
				IU = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "secretkey") == 0) {
				IM = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "serversideencryption") == 0) {
				Ig = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sharepointedition") == 0) {
				IC = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "simpleuploadlimit") == 0) {
				// Although the name suggests a number, this branch uses Convert.ToString, so the
				// value is stored as text and no numeric check happens at this point.
				Iw = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sortjsonobjects") == 0) {
				H = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "ssecontext") == 0) {
				In = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sseenables3bucketkeys") == 0) {
				B = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "ssekey") == 0) {
				Ie = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sshauthmode") == 0) {
				It = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sshclientcert") == 0) {
				ID = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sshclientcertpassword") == 0) {
				Io = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sshclientcertsubject") == 0) {
				IL = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sshclientcerttype") == 0) {
				Ir = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sshpassword") == 0) {
				Ia = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sshuser") == 0) {
				Ib = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sslclientcert") == 0) {
				Ix = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sslclientcertpassword") == 0) {
				IJ = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sslclientcertsubject") == 0) {
				Iy = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sslclientcerttype") == 0) {
				Is = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sslmode") == 0) {
				Iq = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "sslservercert") == 0) {
				Ih = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "ssoexchangeurl") == 0) {
				IZ = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "ssologinurl") == 0) {
				UP = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "ssoproperties") == 0) {
				UV = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "storagebaseurl") == 0) {
				Uk = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "subjectid") == 0) {
				UF = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "subjecttype") == 0) {
				UI = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "tables") == 0) {
				UU = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "temporarytokenduration") == 0) {
				// Also stored as text, not as an integer, so a value such as "abc" is accepted
				// here without any exception.
				UM = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "timeout") == 0) {
				// An integer setting. A decimal string such as "30.5" does not parse and throws
				// FormatException, while the double 30.5 converts by rounding to 30.
				lvq = Convert.ToInt32(value);
			}
			else if (lvu.Compare(name, "typedetectionscheme") == 0) {
				Ug = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "uri") == 0) {
				UC = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "uriseparator") == 0) {
				Uw = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "uselakeformation") == 0) {
				// A flag following the same rules as the other boolean branches.
				lvs = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "user") == 0) {
				Un = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "userdefinedviews") == 0) {
				Ue = Convert.ToString(value);
			}
			else if (lvu.Compare(name, "usevirtualhosting") == 0) {
				lvt = Convert.ToBoolean(value);
			}
			else if (lvu.Compare(name, "views") == 0) {
				UD = Convert.ToString(value);
			}
			else {
				// An unmatched name leaves every field untouched and reports false, so misspelled
				// or unsupported names can be detected by the caller.
				return false;
			}

			// This is reached only after exactly one branch has assigned its field without a
			// conversion exception.
			return true;
		}
	}
}
