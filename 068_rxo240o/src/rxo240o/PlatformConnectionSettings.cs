namespace rxo240o
{
    internal sealed partial class PlatformConnectionSettings : ConnectionSettings
    {
        /// <summary>
        /// Overrides the base reset, so each call puts every field listed here back to a fixed
        /// literal. The assignments are independent of one another, so their order carries no
        /// meaning. A field left out of this list keeps whatever value it held before the reset.
        /// </summary>
        public override void ResetDefaults()
        {
            // Text fields are reset to "" rather than null, so later code reading them after a
            // reset sees an empty string, not a null reference.
            this.U = "";
            this.f = false;
            B = true;
            J = "";
            F = "";
            L = "";
            this.g = "";
            a = "";
            w = "";
            R = "NORTHERNVIRGINIA";
            V = "";
            b = "";
            t = "";
            s = "";
            o = "";
            lcz = "GLOBAL";
            d = "";
            h = "";
            X = "";
            this.i = "";
            ldb = true;
            K = "UTF-8";
            y = "";
            this.N = "Local";
            this.JU = "";
            JJ = "";
            JF = "";
            JL = "";
            // Some numeric defaults are kept as text, such as "-1" and "3600", while others are
            // ints, such as ldk, ldr and ldt. Code that parses these strings must accept the
            // negative value "-1".
            this.Jg = "-1";
            Ja = "ReadAsEmpty";
            this.T = false;
            Jw = "";
            JR = "";
            ldf = 0;
            JV = "";
            Jb = "NONE";
            Jt = "";
            Js = "";
            Jo = "Never";
            ldg = false;
            JM = "true";
            ldh = false;
            P = true;
            u = false;
            this.D = false;
            ldi = false;
            Jh = "";
            JX = "";
            this.Ji = "";
            this.JC = "";
            JE = "";
            this.JQ = "";
            Jp = "";
            JK = "";
            Jy = "";
            Jz = "";
            // This is an int holding -1, unlike the string "-1" assigned to Jg above. Comparisons
            // must match each field's type.
            ldk = -1;
            FJ = "";
            FF = "";
            FL = "";
            Fg = "ReadAsNull";
            Fa = "";
            FV = "";
            Fb = "";
            Ft = "";
            Fs = "";
            FM = "CODE";
            ldl = true;
            Fd = "";
            Fh = "";
            FX = "*";
            Fi = "PEMKEY_BLOB";
            FC = "";
            FE = "";
            FQ = "";
            Fp = "Post";
            Fy = "";
            FN = "";
            LF = "2.0";
            LL = "";
            Lg = "Vertical";
            La = "";
            Lw = "";
            LR = "_";
            LV = "";
            Lb = "BASIC";
            ldq = true;
            Lt = "";
            Ls = "";
            ldr = 80;
            Lo = "";
            LM = "AUTO";
            Ld = "";
            Lh = "";
            lds = true;
            LX = "";
            ldt = 15;
            LC = "";
            LE = "";
            LQ = "SharePointOnline";
            ldu = false;
            ldv = 0;
            Lp = "Password";
            LK = "";
            Ly = "";
            LN = "*";
            Lz = "PEMKEY_FILE";
            this.gU = "";
            this.gJ = "";
            gF = "";
            gL = "";
            this.gg = "*";
            ga = "USER";
            gw = "AUTOMATIC";
            this.gR = "";
            gV = "";
            gb = "";
            gt = "";
            gs = "";
            this.S = false;
            go = "";
            this.gM = "3600";
            ldw = 60;
            gd = "ColumnFormat";
            this.gh = "";
            ldy = false;
            j = false;
            gX = "";
            this.gi = "";
            H = true;
            gE = "";
        }
    }
}
