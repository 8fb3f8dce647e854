/*
 * Restores one named setting of xyP to a fixed default, chosen by the text name passed in. EWo
 * walks a single if/else chain and compares the name against each known label with lvu.Compare. On
 * the first label that yields zero, it writes that label's default into one field; those fields
 * are declared in other parts of this partial class. It returns true when a label matched and a
 * field was written, and false when none matched. Each call touches at most one field and reads no
 * other state, so calls need no particular order.
 */
using System;
using System.Data.CData.JSON;

namespace djo250e {
    internal sealed partial class xyP : xyx {
        /// <summary>
        /// Overrides EWo from xyx. A true result means exactly one field was assigned; false means
        /// the name matched no label and nothing in the object changed. Repeating a call with the
        /// same name writes the same default again, so it does no harm.
        /// </summary>
        public override bool EWo(string propertyName) {
            // A label counts as matched only when lvu.Compare returns exactly 0. Labels are tried
            // top to bottom and the chain stops at the first hit, so "Access Key" here cannot
            // shadow "AWS Access Key" below unless lvu.Compare treats those two strings as equal.
            if (lvu.Compare(propertyName, "Access Key") == 0) {
                P = "";
            } else if (lvu.Compare(propertyName, "Api Key") == 0) {
                V = "";
            } else if (lvu.Compare(propertyName, "Auth Key") == 0) {
                k = "";
            } else if (lvu.Compare(propertyName, "Auth Scheme") == 0) {
                // Not every default is blank: this branch writes the literal "NONE". Many later
                // branches likewise write a fixed word such as "PEM_BLOB", "GLOBAL" or "Local"
                // rather than the empty string.
                this.F = "NONE";
            } else if (lvu.Compare(propertyName, "Auth Token") == 0) {
                this.I = "";
            } else if (lvu.Compare(propertyName, "AWS Access Key") == 0) {
                U = "";
            } else if (lvu.Compare(propertyName, "AWS Certificate") == 0) {
                M = "";
            } else if (lvu.Compare(propertyName, "AWS Certificate Password") == 0) {
                g = "";
            } else if (lvu.Compare(propertyName, "AWS Certificate Type") == 0) {
                C = "PEM_BLOB";
            } else if (lvu.Compare(propertyName, "AWS External Id") == 0) {
                e = "";
            } else if (lvu.Compare(propertyName, "AWS Principal ARN") == 0) {
                t = "";
            } else if (lvu.Compare(propertyName, "AWS Private Key") == 0) {
                D = "";
            } else if (lvu.Compare(propertyName, "AWS Private Key Password") == 0) {
                o = "";
            } else if (lvu.Compare(propertyName, "AWS Private Key Type") == 0) {
                this.L = "PEM_BLOB";
            } else if (lvu.Compare(propertyName, "AWS Profile ARN") == 0) {
                luz = "";
            } else if (lvu.Compare(propertyName, "AWS Region") == 0) {
                // The default here is the constant text "NORTHERNVIRGINIA", so after a reset this
                // field is filled in, not empty.
                a = "NORTHERNVIRGINIA";
            } else if (lvu.Compare(propertyName, "AWS Role ARN") == 0) {
                b = "";
            } else if (lvu.Compare(propertyName, "AWS Secret Key") == 0) {
                x = "";
            } else if (lvu.Compare(propertyName, "AWS Session Duration") == 0) {
                // The defaults have mixed types. This branch assigns the integer 3600, while
                // "Temporary Token Duration" further down assigns the string "3600". When editing
                // a default, keep the literal's type matching the field it targets, or the
                // assignment will not compile.
                lva = 3600;
            } else if (lvu.Compare(propertyName, "AWS Session Token") == 0) {
                J = "";
            } else if (lvu.Compare(propertyName, "AWS Trust Anchor ARN") == 0) {
                y = "";
            } else if (lvu.Compare(propertyName, "AWS Web Identity Token") == 0) {
                s = "";
            } else if (lvu.Compare(propertyName, "Azure Access Key") == 0) {
                q = "";
            } else if (lvu.Compare(propertyName, "Azure Environment") == 0) {
                h = "GLOBAL";
            } else if (lvu.Compare(propertyName, "Azure Shared Access Signature") == 0) {
                Z = "";
            } else if (lvu.Compare(propertyName, "Azure Storage Account") == 0) {
                this.VP = "";
            } else if (lvu.Compare(propertyName, "Azure Tenant") == 0) {
                this.VV = "";
            } else if (lvu.Compare(propertyName, "Backwards Compatibility Mode") == 0) {
                // Most boolean settings reset to false, but not all of them: "Flatten Objects" and
                // "Use Virtual Hosting" reset to true.
                lvb = false;
            } else if (lvu.Compare(propertyName, "Browsable Schemas") == 0) {
                Vk = "";
            } else if (lvu.Compare(propertyName, "Charset") == 0) {
                Vg = "UTF-8";
            } else if (lvu.Compare(propertyName, "Connection Type") == 0) {
                this.VC = "Local";
            } else if (lvu.Compare(propertyName, "Culture") == 0) {
                this.Vn = "";
            } else if (lvu.Compare(propertyName, "Custom Headers") == 0) {
                Ve = "";
            } else if (lvu.Compare(propertyName, "Custom URL Params") == 0) {
                Vt = "";
            } else if (lvu.Compare(propertyName, "Data Model") == 0) {
                this.VD = "Document";
            } else if (lvu.Compare(propertyName, "Escape XPath Characters") == 0) {
                lve = false;
            } else if (lvu.Compare(propertyName, "Exclude Files") == 0) {
                Vo = "";
            } else if (lvu.Compare(propertyName, "Exclude Storage Classes") == 0) {
                this.VL = "";
            } else if (lvu.Compare(propertyName, "Flatten Arrays") == 0) {
                VJ = "";
            } else if (lvu.Compare(propertyName, "Flatten Objects") == 0) {
                // This is one of the two boolean branches whose default is true rather than false.
                l = true;
            } else if (lvu.Compare(propertyName, "Flatten Row Limit") == 0) {
                // This branch assigns the integer 250000. That is the largest numeric default in
                // the chain, so the target field must hold at least that value.
                i = 250000;
            } else if (lvu.Compare(propertyName, "Folder Id") == 0) {
                this.Vy = "";
            } else if (lvu.Compare(propertyName, "Impersonate User Mode") == 0) {
                Vq = "User";
            } else if (lvu.Compare(propertyName, "Include Dropbox Team Resources") == 0) {
                X = false;
            } else if (lvu.Compare(propertyName, "Include Files") == 0) {
                // The default is one comma-joined string, "JSON,TXT", stored exactly as written;
                // nothing here splits it into separate entries.
                this.Vh = "JSON,TXT";
            } else if (lvu.Compare(propertyName, "Include Items From All Drives") == 0) {
                lvf = false;
            } else if (lvu.Compare(propertyName, "Initiate OAuth") == 0) {
                VZ = "OFF";
            } else if (lvu.Compare(propertyName, "JSON Format") == 0) {
                kP = "JSON";
            } else if (lvu.Compare(propertyName, "JSON Path") == 0) {
                kV = "";
            } else if (lvu.Compare(propertyName, "Keycloak Realm URL") == 0) {
                kn = "";
            } else if (lvu.Compare(propertyName, "Max Rows") == 0) {
                // "Max Rows" resets to -1, the only negative default in the chain, so the field's
                // range has to admit negative values.
                lvg = -1;
            } else if (lvu.Compare(propertyName, "Metadata Discovery URI") == 0) {
                kL = "";
            } else if (lvu.Compare(propertyName, "MFA Serial Number") == 0) {
                kr = "";
            } else if (lvu.Compare(propertyName, "MFA Token") == 0) {
                ka = "";
            } else if (lvu.Compare(propertyName, "OAuth Access Token URL") == 0) {
                kJ = "";
            } else if (lvu.Compare(propertyName, "OAuth Authorization URL") == 0) {
                ky = "";
            } else if (lvu.Compare(propertyName, "OAuth Client Id") == 0) {
                ks = "";
            } else if (lvu.Compare(propertyName, "OAuth Client Secret") == 0) {
                kq = "";
            } else if (lvu.Compare(propertyName, "OAuth JWT Audience") == 0) {
                kZ = "";
            } else if (lvu.Compare(propertyName, "OAuth JWT Cert") == 0) {
                this.FP = "";
            } else if (lvu.Compare(propertyName, "OAuth JWT Cert Password") == 0) {
                this.FV = "";
            } else if (lvu.Compare(propertyName, "OAuth JWT Cert Subject") == 0) {
                // The subject default is the single character "*". "SSH Client Cert Subject"
                // further down uses the same literal, and both cert-type branches default to
                // "PEMKEY_BLOB".
                Fk = "*";
            } else if (lvu.Compare(propertyName, "OAuth JWT Cert Type") == 0) {
                this.FF = "PEMKEY_BLOB";
            } else if (lvu.Compare(propertyName, "OAuth JWT Public Key Id") == 0) {
                this.FI = "";
            } else if (lvu.Compare(propertyName, "OAuth JWT Subject") == 0) {
                FU = "";
            } else if (lvu.Compare(propertyName, "OAuth JWT Subject Type") == 0) {
                this.FM = "enterprise";
            } else if (lvu.Compare(propertyName, "OAuth JWT Validity Time") == 0) {
                lvh = 3600;
            } else if (lvu.Compare(propertyName, "OAuth Password Grant Mode") == 0) {
                this.FC = "Post";
            } else if (lvu.Compare(propertyName, "Oracle Namespace") == 0) {
                this.Fr = "";
            } else if (lvu.Compare(propertyName, "Pagesize") == 0) {
                // "Pagesize" is reset with the integer 1000, whereas "Row Scan Depth" a few
                // branches below gets its number as the string "100". The two fields therefore
                // differ in type even though both receive numbers.
                lvj = 1000;
            } else if (lvu.Compare(propertyName, "Password") == 0) {
                Fb = "";
            } else if (lvu.Compare(propertyName, "Path Separator") == 0) {
                this.Fx = "_";
            } else if (lvu.Compare(propertyName, "Pseudo Columns") == 0) {
                this.IP = "";
            } else if (lvu.Compare(propertyName, "Qualify Columns") == 0) {
                this.IV = "None";
            } else if (lvu.Compare(propertyName, "Region") == 0) {
                Ik = "";
            } else if (lvu.Compare(propertyName, "Row Scan Depth") == 0) {
                // The string "100" is assigned here, not an integer, in line with "Temporary Token
                // Duration" and "Verbosity".
                this.IF = "100";
            } else if (lvu.Compare(propertyName, "Scope") == 0) {
                IU = "";
            } else if (lvu.Compare(propertyName, "Secret Key") == 0) {
                this.IM = "";
            } else if (lvu.Compare(propertyName, "Server Side Encryption") == 0) {
                Ig = "OFF";
            } else if (lvu.Compare(propertyName, "Share Point Edition") == 0) {
                this.IC = "SharePointOnline";
            } else if (lvu.Compare(propertyName, "Simple Upload Limit") == 0) {
                this.Iw = "";
            } else if (lvu.Compare(propertyName, "Sort JSON Objects") == 0) {
                H = false;
            } else if (lvu.Compare(propertyName, "SSE Context") == 0) {
                In = "";
            } else if (lvu.Compare(propertyName, "SSE Enable S3 Bucket Keys") == 0) {
                B = false;
            } else if (lvu.Compare(propertyName, "SSE Key") == 0) {
                Ie = "";
            } else if (lvu.Compare(propertyName, "SSH Auth Mode") == 0) {
                It = "Password";
            } else if (lvu.Compare(propertyName, "SSH Client Cert") == 0) {
                this.ID = "";
            } else if (lvu.Compare(propertyName, "SSH Client Cert Password") == 0) {
                Io = "";
            } else if (lvu.Compare(propertyName, "SSH Client Cert Subject") == 0) {
                this.IL = "*";
            } else if (lvu.Compare(propertyName, "SSH Client Cert Type") == 0) {
                this.Ir = "PEMKEY_BLOB";
            } else if (lvu.Compare(propertyName, "SSH Password") == 0) {
                Ia = "";
            } else if (lvu.Compare(propertyName, "SSH User") == 0) {
                Ib = "";
            } else if (lvu.Compare(propertyName, "SSL Mode") == 0) {
                Iq = "AUTOMATIC";
            } else if (lvu.Compare(propertyName, "SSL Server Cert") == 0) {
                this.Ih = "";
            } else if (lvu.Compare(propertyName, "SSO Exchange URL") == 0) {
                IZ = "";
            } else if (lvu.Compare(propertyName, "SSO Login URL") == 0) {
                UP = "";
            } else if (lvu.Compare(propertyName, "SSO Properties") == 0) {
                UV = "";
            } else if (lvu.Compare(propertyName, "Storage Base URL") == 0) {
                Uk = "";
            } else if (lvu.Compare(propertyName, "Subject Id") == 0) {
                UF = "";
            } else if (lvu.Compare(propertyName, "Subject Type") == 0) {
                UI = "enterprise";
            } else if (lvu.Compare(propertyName, "Temporary Token Duration") == 0) {
                UM = "3600";
            } else if (lvu.Compare(propertyName, "Throws Key Not Found") == 0) {
                lvp = false;
            } else if (lvu.Compare(propertyName, "Timeout") == 0) {
                // "Timeout" resets to the integer 60. It is one of the few numeric defaults here
                // stored as a number rather than as text.
                lvq = 60;
            } else if (lvu.Compare(propertyName, "Type Detection Scheme") == 0) {
                Ug = "RowScan";
            } else if (lvu.Compare(propertyName, "URI") == 0) {
                UC = "";
            } else if (lvu.Compare(propertyName, "URI Separator") == 0) {
                // The separator default is a single comma. The other one-character separator,
                // "Path Separator", resets to "_".
                Uw = ",";
            } else if (lvu.Compare(propertyName, "Use Lake Formation") == 0) {
                lvs = false;
            } else if (lvu.Compare(propertyName, "User") == 0) {
                Un = "";
            } else if (lvu.Compare(propertyName, "Use Virtual Hosting") == 0) {
                // The second boolean that resets to true. Changing it to false would make a reset
                // leave this setting off instead of on.
                lvt = true;
            } else if (lvu.Compare(propertyName, "Verbosity") == 0) {
                // "Verbosity" is the last recognised label. Its default is the string "1", not an
                // integer.
                Ut = "1";
            } else {
                // Reached when no label matched. It returns before the trailing return true, so no
                // field is written and the caller sees false. A new setting must get its own
                // else-if placed above this else, or its name will always land here.
                return false;
            }
            // Reached only after one matched branch has made its single assignment, so a true
            // result always means one field was changed.
            return true;
        }
    }
}
