/*
 * The xyP partial class overrides lIs from its base xyx to assign a fixed default to each field
 * named in that method. Most of those fields become string.Empty, and the rest get set text
 * literals, integers or booleans. No field is read and nothing depends on earlier state, so each
 * call overwrites whatever those fields held and always ends in the same values.
 */
namespace djo250e {

    internal sealed partial class xyP : xyx {

        /// <summary>
        /// Every assignment is unconditional and independent of the others, so their order does not
        /// change the result and calling lIs again changes nothing.
        /// </summary>
        public override void lIs()
        {
            this.P = string.Empty;
            this.V = string.Empty;
            this.k = string.Empty;
            this.F = "NONE";
            this.I = string.Empty;
            this.U = string.Empty;
            this.M = string.Empty;
            this.g = string.Empty;
            this.C = "PEM_BLOB";
            this.e = string.Empty;
            this.t = string.Empty;
            this.D = string.Empty;
            this.o = string.Empty;
            this.L = "PEM_BLOB";
            this.luz = string.Empty;
            this.a = "NORTHERNVIRGINIA";
            this.b = string.Empty;
            this.x = string.Empty;
            // lva holds 3600 as an integer, while UM further down holds the same figure as the
            // string "3600".
            this.lva = 3600;
            this.J = string.Empty;
            this.y = string.Empty;
            this.s = string.Empty;
            this.q = string.Empty;
            this.h = "GLOBAL";
            this.Z = string.Empty;
            this.VP = string.Empty;
            this.VV = string.Empty;
            this.lvb = false;
            this.Vk = string.Empty;
            this.Vg = "UTF-8";
            this.VC = "Local";
            this.Vn = string.Empty;
            this.Ve = string.Empty;
            this.Vt = string.Empty;
            this.VD = "Document";
            this.lve = false;
            this.Vo = string.Empty;
            this.VL = string.Empty;
            this.VJ = string.Empty;
            // l starts true and i starts at 250000, one of the few non-empty, non-zero numeric
            // defaults here.
            this.l = true;
            this.i = 250000;
            this.Vy = string.Empty;
            this.Vq = "User";
            this.X = false;
            this.Vh = "JSON,TXT";
            this.lvf = false;
            this.VZ = "OFF";
            this.kP = "JSON";
            this.kV = string.Empty;
            this.kn = string.Empty;
            // lvg defaults to -1 rather than zero, so a zero in this field does not come from this
            // reset.
            this.lvg = -1;
            this.kL = string.Empty;
            this.kr = string.Empty;
            this.ka = string.Empty;
            this.kJ = string.Empty;
            this.ky = string.Empty;
            this.ks = string.Empty;
            this.kq = string.Empty;
            this.kZ = string.Empty;
            this.FP = string.Empty;
            this.FV = string.Empty;
            // Fk and, later, IL both start as the single-character text "*".
            this.Fk = "*";
            this.FF = "PEMKEY_BLOB";
            this.FI = string.Empty;
            this.FU = string.Empty;
            this.FM = "enterprise";
            this.lvh = 3600;
            this.FC = "Post";
            this.Fr = string.Empty;
            this.lvj = 1000;
            this.Fb = string.Empty;
            this.Fx = "_";
            this.IP = string.Empty;
            this.IV = "None";
            this.Ik = string.Empty;
            this.IF = "100";
            this.IU = string.Empty;
            this.IM = string.Empty;
            this.Ig = "OFF";
            this.IC = "SharePointOnline";
            this.Iw = string.Empty;
            this.H = false;
            this.In = string.Empty;
            this.B = false;
            this.Ie = string.Empty;
            this.It = "Password";
            this.ID = string.Empty;
            this.Io = string.Empty;
            this.IL = "*";
            this.Ir = "PEMKEY_BLOB";
            this.Ia = string.Empty;
            this.Ib = string.Empty;
            this.Iq = "AUTOMATIC";
            this.Ih = string.Empty;
            this.IZ = string.Empty;
            this.UP = string.Empty;
            this.UV = string.Empty;
            this.Uk = string.Empty;
            this.UF = string.Empty;
            this.UI = "enterprise";
            this.UM = "3600";
            this.lvp = false;
            this.lvq = 60;
            this.Ug = "RowScan";
            // UC is given the literal "", which is equal to string.Empty, so it ends up with the
            // same value as the other empty fields.
            this.UC = "";
            this.Uw = ",";
            this.lvs = false;
            this.Un = string.Empty;
            this.lvt = true;
            // Ut is text, "1", not a number, like IF set to "100" above.
            this.Ut = "1";
        }

    }
}
