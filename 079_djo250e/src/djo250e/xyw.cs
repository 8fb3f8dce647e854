/*
 * Restores a long list of settings values to fixed defaults in a single override of lIs, which a
 * caller can use to return this object to a known starting state.
 */
using System.Data.Common;
using System.Data.SqlTypes;

namespace djo250e
{
	internal sealed partial class xyw : xyx
	{
		/// <summary>
		/// Reset the connection string properties to their default values.
		/// </summary>
		public override void lIs()
		{
			// Text values reset to the empty string, not null; only the non-empty strings below
			// carry a real default.
			P = "";
			V = "";
			k = "";
			F = "NONE";
			I = "";
			r = false;
			U = "";
			M = "";
			g = "";
			C = "PEM_FILE";
			w = "";
			n = "default";
			e = "";
			t = "";
			D = "";
			o = "";
			L = "PEM_FILE";
			luz = "";
			a = "NORTHERNVIRGINIA";
			b = "";
			x = "";
			lva = 3600;
			J = "";
			y = "";
			s = "";
			q = "";
			h = "GLOBAL";
			Z = "";
			VP = "";
			VV = "";
			lvb = false;
			lvc = 0;
			Vk = "";
			VF = "";
			// Paths keep the %APPDATA% token unexpanded, so any expansion must happen where the
			// value is read.
			VI = "%APPDATA%\\EvdeFen\\JSON Data Provider";
			Q = false;
			VU = "";
			E = 600;
			VM = "";
			Vg = "UTF-8";
			lvd = 0;
			VC = "Local";
			Vw = "%APPDATA%\\EvdeFen\\JSON Data Provider\\CredentialsFile.txt";
			Vn = "";
			Ve = "";
			Vt = "";
			VD = "Document";
			lve = false;
			Vo = "";
			VL = "";
			Vr = "";
			R = 0;
			Va = "";
			Vb = "NONE";
			Vx = "";
			VJ = "";
			l = true;
			i = 250000;
			Vy = "";
			Vs = "Never";
			Vq = "User";
			X = false;
			Vh = "JSON,TXT";
			lvf = false;
			VZ = "OFF";
			kP = "JSON";
			kV = "";
			kk = "";
			kF = "";
			kI = "";
			kU = "";
			kM = "";
			kg = "";
			kC = "";
			kw = "";
			kn = "";
			ke = "%APPDATA%\\EvdeFen\\JSON Data Provider\\Schema";
			kt = "";
			kD = "";
			// A and lvg reset to -1, unlike the other numeric values, which reset to zero or a
			// positive count.
			A = -1;
			ko = "100MB";
			lvg = -1;
			kL = "";
			kr = "";
			ka = "";
			kb = "";
			kx = "";
			kJ = "";
			ky = "";
			ks = "";
			kq = "";
			kh = "";
			j = true;
			kZ = "";
			FP = "";
			FV = "";
			Fk = "*";
			FF = "USER";
			FI = "";
			FU = "";
			FM = "enterprise";
			lvh = 3600;
			Fg = "";
			FC = "Post";
			Fw = "";
			Fn = "";
			Fe = "";
			Ft = "%APPDATA%\\EvdeFen\\JSON Data Provider\\OAuthSettings.txt";
			FD = "";
			Fo = "";
			FL = "2.0";
			lvi = false;
			Fr = "";
			Fa = "";
			lvj = 1000;
			Fb = "";
			Fx = "_";
			lvk = 60;
			lvl = 100;
			p = 1;
			lvm = 60;
			FJ = "BASIC";
			lvn = true;
			Fy = "";
			Fs = "";
			lvo = 80;
			Fq = "";
			Fh = "AUTO";
			FZ = "";
			IP = "";
			IV = "None";
			d = false;
			Ik = "";
			// IF holds its number as text, as do UM and Ut further down, so code reading it gets a
			// string rather than an integer.
			IF = "100";
			II = "";
			IU = "";
			IM = "";
			Ig = "OFF";
			IC = "SharePointOnline";
			Iw = "";
			H = false;
			In = "";
			B = false;
			Ie = "";
			It = "Password";
			ID = "";
			Io = "";
			IL = "*";
			Ir = "PEMKEY_FILE";
			Ia = "";
			Ib = "";
			Ix = "";
			IJ = "";
			Iy = "*";
			Is = "USER";
			Iq = "AUTOMATIC";
			Ih = "";
			IZ = "";
			UP = "";
			UV = "";
			Uk = "";
			UF = "";
			UI = "enterprise";
			UU = "";
			// UM stores "3600" as a string while lva and lvh hold the same number as integers;
			// changing one default here does not change the others.
			UM = "3600";
			lvq = 60;
			Ug = "RowScan";
			UC = "";
			Uw = ",";
			lvr = false;
			lvs = false;
			Un = "";
			Ue = "";
			lvt = true;
			Ut = "1";
			UD = "";
		}
	}
}
