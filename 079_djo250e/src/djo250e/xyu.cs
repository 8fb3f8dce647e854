/*
 * Restores a fixed set of defaults on an xyu object through its single override, lIs, which writes
 * a literal to each field in turn. Most text fields become empty strings, while a few get named
 * values, numbers or flags. Nothing is read, checked or returned.
 */
using System.ComponentModel.Design;
using System.Data.Common;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Transactions;
using System.Windows.Forms;


namespace djo250e {
  internal sealed partial class xyu : xyx {
    /// <summary>
    /// Overrides the base method from xyx. It only assigns values, so calling it again gives the
    /// same state, and every value set before the call is lost.
    /// </summary>
    public override void lIs() {
      this.P = "";
      this.V = "";
      this.k = "";
      // Fields that start as words such as "NONE", "PEM_FILE" or "default" are left with those
      // exact strings, so code comparing them must match this case and spelling.
      this.F = "NONE";
      this.I = "";
      this.U = "";
      this.M = "";
      this.g = "";
      this.C = "PEM_FILE";
      this.w = "";
      this.n = "default";
      this.e = "";
      this.t = "";
      this.D = "";
      this.o = "";
      this.L = "PEM_FILE";
      this.luz = "";
      this.a = "NORTHERNVIRGINIA";
      this.b = "";
      this.x = "";
      this.lva = 3600;
      this.J = "";
      this.y = "";
      this.s = "";
      this.q = "";
      this.h = "GLOBAL";
      this.Z = "";
      this.VP = "";
      this.VV = "";
      this.lvb = false;
      this.Vk = "";
      this.Vg = "UTF-8";
      this.VC = "Local";
      this.Vn = "";
      this.Ve = "";
      this.Vt = "";
      this.VD = "Document";
      this.lve = false;
      this.Vo = "";
      this.VL = "";
      this.Vr = "";
      // R is the only numeric field that starts at zero.
      this.R = 0;
      this.Va = "";
      this.Vb = "NONE";
      this.Vx = "";
      this.VJ = "";
      this.l = true;
      this.i = 250000;
      this.Vy = "";
      this.Vs = "Never";
      this.Vq = "User";
      this.X = false;
      this.Vh = "JSON,TXT";
      this.lvf = false;
      this.kP = "JSON";
      this.kV = "";
      this.kk = "";
      this.kF = "";
      this.kI = "";
      this.kU = "";
      this.kM = "";
      this.kg = "";
      this.kC = "";
      this.kw = "";
      this.kn = "";
      this.ke = "";
      this.kD = "";
      // lvg is the only numeric field given a negative default.
      this.lvg = -1;
      this.kL = "";
      this.kr = "";
      this.ka = "";
      this.kJ = "";
      this.ky = "";
      this.ks = "";
      this.kq = "";
      this.j = true;
      this.kZ = "";
      this.FP = "";
      this.FV = "";
      // Fk, IL and Iy are the three fields set to "*" rather than to an empty string.
      this.Fk = "*";
      this.FF = "PEMKEY_BLOB";
      this.FI = "";
      this.FU = "";
      this.FM = "enterprise";
      this.lvh = 3600;
      this.Fg = "";
      this.FC = "Post";
      this.Fn = "";
      this.Fe = "";
      this.FL = "2.0";
      this.Fr = "";
      this.Fa = "";
      this.lvj = 1000;
      this.Fb = "";
      this.Fx = "_";
      this.FJ = "BASIC";
      this.lvn = true;
      this.Fy = "";
      this.Fs = "";
      this.lvo = 80;
      this.Fq = "";
      this.Fh = "AUTO";
      this.FZ = "";
      this.IP = "";
      this.IV = "None";
      this.Ik = "";
      // IF and UM hold numbers as text, while lva and lvh hold 3600 as a number, so a new default
      // must keep the type each field already uses.
      this.IF = "100";
      this.IU = "";
      this.IM = "";
      this.Ig = "OFF";
      this.IC = "SharePointOnline";
      this.Iw = "";
      this.H = false;
      this.In = "";
      this.B = false;
      this.Ie = "";
      this.It = "Password";
      this.ID = "";
      this.Io = "";
      this.IL = "*";
      this.Ir = "PEMKEY_FILE";
      this.Ia = "";
      this.Ib = "";
      this.Ix = "";
      this.IJ = "";
      this.Iy = "*";
      this.Is = "USER";
      this.Iq = "AUTOMATIC";
      this.Ih = "";
      this.IZ = "";
      this.UP = "";
      this.UV = "";
      this.Uk = "";
      this.UF = "";
      this.UI = "enterprise";
      this.UU = "";
      this.UM = "3600";
      this.lvq = 60;
      this.Ug = "RowScan";
      this.UC = "";
      this.Uw = ",";
      this.lvs = false;
      this.Un = "";
      this.Ue = "";
      this.lvt = true;
      // No assignment reads another field, so the order of these lines has no effect on the
      // result.
      this.UD = "";
    }
  }
}
