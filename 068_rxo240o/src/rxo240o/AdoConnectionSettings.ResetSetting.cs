using System;

namespace rxo240o {
  internal sealed partial class AdoConnectionSettings : ConnectionSettings {
    /// <summary>
    /// Restores the setting named by c to its default and returns true, or returns false when no
    /// branch matches c. Only the one field tied to that name changes, and an unknown name changes
    /// nothing. Each name is tested in turn through ldz.Compare, and the first branch whose result
    /// is 0 wins, so a name listed twice would only ever reach its first branch.
    /// </summary>
    public override bool ResetSetting(string c) {
      // Branches run in alphabetical order of display name, though a few sit out of that order,
      // such as "Logfile" before "Log Modules". Order does not change the result, because each
      // branch matches one distinct name and returns at once.
      if (ldz.Compare(c, "Access Key") == 0) {
        this.U = "";
        return true;
      }
      if (ldz.Compare(c, "Aggregate Files") == 0) {
        this.f = false;
        return true;
      }
      if (ldz.Compare(c, "Allow Formula") == 0) {
        B = true;
        return true;
      }
      if (ldz.Compare(c, "Auth Key") == 0) {
        J = "";
        return true;
      }
      if (ldz.Compare(c, "Auth Scheme") == 0) {
        F = "";
        return true;
      }
      if (ldz.Compare(c, "Auth Token") == 0) {
        L = "";
        return true;
      }
      if (ldz.Compare(c, "Auto Cache") == 0) {
        M = false;
        return true;
      }
      if (ldz.Compare(c, "AWS Access Key") == 0) {
        this.g = "";
        return true;
      }
      if (ldz.Compare(c, "AWS External Id") == 0) {
        a = "";
        return true;
      }
      if (ldz.Compare(c, "AWS Principal ARN") == 0) {
        w = "";
        return true;
      }
      // The defaults here are not all empty. This region, the Azure environment, the paths, the
      // charset and several modes restore named values, so a caller cannot treat a reset as
      // clearing the setting.
      if (ldz.Compare(c, "AWS Region") == 0) {
        R = "NORTHERNVIRGINIA";
        return true;
      }
      if (ldz.Compare(c, "AWS Role ARN") == 0) {
        V = "";
        return true;
      }
      if (ldz.Compare(c, "AWS Secret Key") == 0) {
        b = "";
        return true;
      }
      if (ldz.Compare(c, "AWS Session Token") == 0) {
        t = "";
        return true;
      }
      if (ldz.Compare(c, "AWS Web Identity Token") == 0) {
        s = "";
        return true;
      }
      if (ldz.Compare(c, "Azure Access Key") == 0) {
        o = "";
        return true;
      }
      if (ldz.Compare(c, "Azure Environment") == 0) {
        lcz = "GLOBAL";
        return true;
      }
      if (ldz.Compare(c, "Azure Shared Access Signature") == 0) {
        d = "";
        return true;
      }
      if (ldz.Compare(c, "Azure Storage Account") == 0) {
        h = "";
        return true;
      }
      if (ldz.Compare(c, "Azure Tenant") == 0) {
        X = "";
        return true;
      }
      // Several numeric settings reset to 0, and "Max Log File Count" and "Max Rows" reset to -1.
      // A new caller that reads these fields has to handle 0 and -1 as the default state.
      if (ldz.Compare(c, "Batch Size") == 0) {
        lda = 0;
        return true;
      }
      if (ldz.Compare(c, "Browsable Schemas") == 0) {
        this.i = "";
        return true;
      }
      if (ldz.Compare(c, "Buffer Changes") == 0) {
        ldb = true;
        return true;
      }
      if (ldz.Compare(c, "Cache Connection") == 0) {
        this.C = "";
        return true;
      }
      // The path defaults keep "%APPDATA%" unexpanded in the stored string. Any expansion has to
      // happen wherever the value is read, not here.
      if (ldz.Compare(c, "Cache Location") == 0) {
        E = "%APPDATA%\\EvdeFen\\Excel Data Provider";
        return true;
      }
      if (ldz.Compare(c, "Cache Metadata") == 0) {
        ldc = false;
        return true;
      }
      if (ldz.Compare(c, "Cache Provider") == 0) {
        Q = "";
        return true;
      }
      if (ldz.Compare(c, "Cache Tolerance") == 0) {
        ldd = 600;
        return true;
      }
      if (ldz.Compare(c, "Callback URL") == 0) {
        p = "";
        return true;
      }
      if (ldz.Compare(c, "Charset") == 0) {
        K = "UTF-8";
        return true;
      }
      if (ldz.Compare(c, "Client Culture") == 0) {
        y = "";
        return true;
      }
      if (ldz.Compare(c, "Connection Life Time") == 0) {
        lde = 0;
        return true;
      }
      if (ldz.Compare(c, "Connection Type") == 0) {
        this.N = "Local";
        return true;
      }
      if (ldz.Compare(c, "Credentials Location") == 0) {
        z = "%APPDATA%\\EvdeFen\\Excel Data Provider\\CredentialsFile.txt";
        return true;
      }
      if (ldz.Compare(c, "Culture") == 0) {
        this.JU = "";
        return true;
      }
      if (ldz.Compare(c, "Custom Headers") == 0) {
        JJ = "";
        return true;
      }
      if (ldz.Compare(c, "Custom Url Params") == 0) {
        JF = "";
        return true;
      }
      if (ldz.Compare(c, "Define Tables") == 0) {
        JL = "";
        return true;
      }
      // This default is kept as the string "-1" rather than a number, so it has to stay text that
      // parses as an integer.
      if (ldz.Compare(c, "Directory Retrieval Depth") == 0) {
        this.Jg = "-1";
        return true;
      }
      if (ldz.Compare(c, "Empty Value Mode") == 0) {
        Ja = "ReadAsEmpty";
        return true;
      }
      if (ldz.Compare(c, "Enable Ole Db Compatibility") == 0) {
        this.T = false;
        return true;
      }
      if (ldz.Compare(c, "Excel File") == 0) {
        Jw = "";
        return true;
      }
      if (ldz.Compare(c, "Firewall Password") == 0) {
        JR = "";
        return true;
      }
      if (ldz.Compare(c, "Firewall Port") == 0) {
        ldf = 0;
        return true;
      }
      if (ldz.Compare(c, "Firewall Server") == 0) {
        JV = "";
        return true;
      }
      if (ldz.Compare(c, "Firewall Type") == 0) {
        Jb = "NONE";
        return true;
      }
      if (ldz.Compare(c, "Firewall User") == 0) {
        Jt = "";
        return true;
      }
      if (ldz.Compare(c, "Folder Id") == 0) {
        Js = "";
        return true;
      }
      if (ldz.Compare(c, "Generate Schema Files") == 0) {
        Jo = "Never";
        return true;
      }
      if (ldz.Compare(c, "Has Cross Sheet References") == 0) {
        ldg = false;
        return true;
      }
      // "Header" is kept as the text "true", not as a bool. The string form has to stay as it is
      // for whatever reads this field.
      if (ldz.Compare(c, "Header") == 0) {
        JM = "true";
        return true;
      }
      if (ldz.Compare(c, "Ignore Calc Error") == 0) {
        ldh = false;
        return true;
      }
      if (ldz.Compare(c, "Include Custom Names") == 0) {
        P = true;
        return true;
      }
      if (ldz.Compare(c, "Include Dropbox Team Resources") == 0) {
        u = false;
        return true;
      }
      if (ldz.Compare(c, "Include Items From All Drives") == 0) {
        this.D = false;
        return true;
      }
      if (ldz.Compare(c, "Include Subdirectories") == 0) {
        ldi = false;
        return true;
      }
      if (ldz.Compare(c, "Initiate OAuth") == 0) {
        Jd = "OFF";
        return true;
      }
      if (ldz.Compare(c, "Kerberos KDC") == 0) {
        Jh = "";
        return true;
      }
      if (ldz.Compare(c, "Kerberos Keytab File") == 0) {
        JX = "";
        return true;
      }
      if (ldz.Compare(c, "Kerberos Realm") == 0) {
        this.Ji = "";
        return true;
      }
      if (ldz.Compare(c, "Kerberos Service KDC") == 0) {
        this.JC = "";
        return true;
      }
      if (ldz.Compare(c, "Kerberos Service Realm") == 0) {
        JE = "";
        return true;
      }
      if (ldz.Compare(c, "Kerberos SPN") == 0) {
        this.JQ = "";
        return true;
      }
      if (ldz.Compare(c, "Kerberos Ticket Cache") == 0) {
        Jp = "";
        return true;
      }
      if (ldz.Compare(c, "Kerberos User") == 0) {
        JK = "";
        return true;
      }
      if (ldz.Compare(c, "Location") == 0) {
        Jy = "%APPDATA%\\EvdeFen\\Excel Data Provider\\Schema";
        return true;
      }
      if (ldz.Compare(c, "Logfile") == 0) {
        this.JN = "";
        return true;
      }
      if (ldz.Compare(c, "Log Modules") == 0) {
        Jz = "";
        return true;
      }
      if (ldz.Compare(c, "Max Log File Count") == 0) {
        ldj = -1;
        return true;
      }
      // The size default is text with a unit suffix, "100MB", and not a byte count.
      if (ldz.Compare(c, "Max Log File Size") == 0) {
        FU = "100MB";
        return true;
      }
      if (ldz.Compare(c, "Max Rows") == 0) {
        ldk = -1;
        return true;
      }
      if (ldz.Compare(c, "Metadata Discovery URI") == 0) {
        FJ = "";
        return true;
      }
      if (ldz.Compare(c, "MFA Serial Number") == 0) {
        FF = "";
        return true;
      }
      if (ldz.Compare(c, "MFA Token") == 0) {
        FL = "";
        return true;
      }
      if (ldz.Compare(c, "Null Value Mode") == 0) {
        Fg = "ReadAsNull";
        return true;
      }
      if (ldz.Compare(c, "Null Values") == 0) {
        Fa = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Access Token") == 0) {
        Fw = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Access Token Secret") == 0) {
        FR = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Access Token URL") == 0) {
        FV = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Authorization URL") == 0) {
        Fb = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Client Id") == 0) {
        Ft = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Client Secret") == 0) {
        Fs = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Expires In") == 0) {
        Fo = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Grant Type") == 0) {
        FM = "CODE";
        return true;
      }
      if (ldz.Compare(c, "OAuth Include Callback URL") == 0) {
        ldl = true;
        return true;
      }
      if (ldz.Compare(c, "OAuth JWT Cert") == 0) {
        Fd = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth JWT Cert Password") == 0) {
        Fh = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth JWT Cert Subject") == 0) {
        FX = "*";
        return true;
      }
      if (ldz.Compare(c, "OAuth JWT Cert Type") == 0) {
        Fi = "USER";
        return true;
      }
      if (ldz.Compare(c, "OAuth JWT Issuer") == 0) {
        FC = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth JWT Subject") == 0) {
        FE = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Params") == 0) {
        FQ = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Password Grant Mode") == 0) {
        Fp = "Post";
        return true;
      }
      if (ldz.Compare(c, "OAuth Refresh Token") == 0) {
        FK = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Refresh Token URL") == 0) {
        Fy = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Request Token URL") == 0) {
        FN = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Settings Location") == 0) {
        Fz = "%APPDATA%\\EvdeFen\\Excel Data Provider\\OAuthSettings.txt";
        return true;
      }
      if (ldz.Compare(c, "OAuth Token Timestamp") == 0) {
        LU = "";
        return true;
      }
      if (ldz.Compare(c, "OAuth Verifier") == 0) {
        LJ = "";
        return true;
      }
      // The version default is the string "2.0", so a comparison against it must be a string
      // comparison.
      if (ldz.Compare(c, "OAuth Version") == 0) {
        LF = "2.0";
        return true;
      }
      if (ldz.Compare(c, "Offline") == 0) {
        O = false;
        return true;
      }
      if (ldz.Compare(c, "Oracle Namespace") == 0) {
        LL = "";
        return true;
      }
      if (ldz.Compare(c, "Orientation") == 0) {
        Lg = "Vertical";
        return true;
      }
      if (ldz.Compare(c, "Other") == 0) {
        La = "";
        return true;
      }
      if (ldz.Compare(c, "Password") == 0) {
        Lw = "";
        return true;
      }
      if (ldz.Compare(c, "Path Separator") == 0) {
        LR = "_";
        return true;
      }
      // The pool defaults are 60, 100, 1 and 60, so min size 1 stays at or below max size 100.
      // Changing one bound alone could break that ordering.
      if (ldz.Compare(c, "Pool Idle Timeout") == 0) {
        ldm = 60;
        return true;
      }
      if (ldz.Compare(c, "Pool Max Size") == 0) {
        ldn = 100;
        return true;
      }
      if (ldz.Compare(c, "Pool Min Size") == 0) {
        ldo = 1;
        return true;
      }
      if (ldz.Compare(c, "Pool Wait Time") == 0) {
        ldp = 60;
        return true;
      }
      if (ldz.Compare(c, "Project Id") == 0) {
        LV = "";
        return true;
      }
      if (ldz.Compare(c, "Proxy Auth Scheme") == 0) {
        Lb = "BASIC";
        return true;
      }
      if (ldz.Compare(c, "Proxy Auto Detect") == 0) {
        ldq = true;
        return true;
      }
      if (ldz.Compare(c, "Proxy Exceptions") == 0) {
        Lt = "";
        return true;
      }
      if (ldz.Compare(c, "Proxy Password") == 0) {
        Ls = "";
        return true;
      }
      // The proxy port resets to 80 while "Firewall Port" resets to 0, so each port has its own
      // default.
      if (ldz.Compare(c, "Proxy Port") == 0) {
        ldr = 80;
        return true;
      }
      if (ldz.Compare(c, "Proxy Server") == 0) {
        Lo = "";
        return true;
      }
      if (ldz.Compare(c, "Proxy SSL Type") == 0) {
        LM = "AUTO";
        return true;
      }
      if (ldz.Compare(c, "Proxy User") == 0) {
        Ld = "";
        return true;
      }
      if (ldz.Compare(c, "Pseudo Columns") == 0) {
        Lh = "";
        return true;
      }
      if (ldz.Compare(c, "Readonly") == 0) {
        n = false;
        return true;
      }
      if (ldz.Compare(c, "Recalculate") == 0) {
        lds = true;
        return true;
      }
      if (ldz.Compare(c, "Region") == 0) {
        LX = "";
        return true;
      }
      // The scan depth resets to 15 rather than to 0 or -1.
      if (ldz.Compare(c, "Row Scan Depth") == 0) {
        ldt = 15;
        return true;
      }
      if (ldz.Compare(c, "RTK") == 0) {
        Li = "";
        return true;
      }
      if (ldz.Compare(c, "Scope") == 0) {
        LC = "";
        return true;
      }
      if (ldz.Compare(c, "Secret Key") == 0) {
        LE = "";
        return true;
      }
      if (ldz.Compare(c, "Share Point Edition") == 0) {
        LQ = "SharePointOnline";
        return true;
      }
      if (ldz.Compare(c, "Show Empty Rows") == 0) {
        ldu = false;
        return true;
      }
      if (ldz.Compare(c, "Skip Top") == 0) {
        ldv = 0;
        return true;
      }
      if (ldz.Compare(c, "SSH Auth Mode") == 0) {
        Lp = "Password";
        return true;
      }
      if (ldz.Compare(c, "SSH Client Cert") == 0) {
        LK = "";
        return true;
      }
      if (ldz.Compare(c, "SSH Client Cert Password") == 0) {
        Ly = "";
        return true;
      }
      if (ldz.Compare(c, "SSH Client Cert Subject") == 0) {
        LN = "*";
        return true;
      }
      if (ldz.Compare(c, "SSH Client Cert Type") == 0) {
        Lz = "PEMKEY_FILE";
        return true;
      }
      if (ldz.Compare(c, "SSH Password") == 0) {
        this.gU = "";
        return true;
      }
      if (ldz.Compare(c, "SSH User") == 0) {
        this.gJ = "";
        return true;
      }
      if (ldz.Compare(c, "SSL Client Cert") == 0) {
        gF = "";
        return true;
      }
      if (ldz.Compare(c, "SSL Client Cert Password") == 0) {
        gL = "";
        return true;
      }
      if (ldz.Compare(c, "SSL Client Cert Subject") == 0) {
        this.gg = "*";
        return true;
      }
      if (ldz.Compare(c, "SSL Client Cert Type") == 0) {
        ga = "USER";
        return true;
      }
      if (ldz.Compare(c, "SSL Mode") == 0) {
        gw = "AUTOMATIC";
        return true;
      }
      if (ldz.Compare(c, "SSL Server Cert") == 0) {
        this.gR = "";
        return true;
      }
      if (ldz.Compare(c, "SSO Exchange Url") == 0) {
        gV = "";
        return true;
      }
      if (ldz.Compare(c, "SSO Login URL") == 0) {
        gb = "";
        return true;
      }
      if (ldz.Compare(c, "SSO Properties") == 0) {
        gt = "";
        return true;
      }
      if (ldz.Compare(c, "Storage Base URL") == 0) {
        gs = "";
        return true;
      }
      if (ldz.Compare(c, "String Decode") == 0) {
        this.S = false;
        return true;
      }
      if (ldz.Compare(c, "Tables") == 0) {
        go = "";
        return true;
      }
      // The token duration is stored as the string "3600".
      if (ldz.Compare(c, "Temporary Token Duration") == 0) {
        this.gM = "3600";
        return true;
      }
      if (ldz.Compare(c, "Timeout") == 0) {
        ldw = 60;
        return true;
      }
      if (ldz.Compare(c, "Type Detection Scheme") == 0) {
        gd = "ColumnFormat";
        return true;
      }
      if (ldz.Compare(c, "URI") == 0) {
        this.gh = "";
        return true;
      }
      if (ldz.Compare(c, "Use Connection Pooling") == 0) {
        ldx = false;
        return true;
      }
      if (ldz.Compare(c, "Use Fast Insert") == 0) {
        ldy = false;
        return true;
      }
      if (ldz.Compare(c, "Use Lake Formation") == 0) {
        j = false;
        return true;
      }
      if (ldz.Compare(c, "User") == 0) {
        gX = "";
        return true;
      }
      if (ldz.Compare(c, "User Defined Views") == 0) {
        this.gi = "";
        return true;
      }
      if (ldz.Compare(c, "Use Virtual Hosting") == 0) {
        H = true;
        return true;
      }
      // Verbosity is kept as the string "1" and not as an integer.
      if (ldz.Compare(c, "Verbosity") == 0) {
        this.gC = "1";
        return true;
      }
      if (ldz.Compare(c, "Views") == 0) {
        gE = "";
        return true;
      }
      // A name that matches no branch, including a misspelled one, returns false, and no field
      // changes.
      return false;
    }
  }
}
