using rxo240o;
using System.ComponentModel.Design;

#pragma warning disable 1591

namespace rxo240o
{
	internal sealed partial class AdoConnectionSettings : ConnectionSettings
	{
		/// <summary>
		/// Resets every setting of this partial class to its default; it holds no logic, so each
		/// value here is the one used when a connection string leaves that setting out.
		/// </summary>
		public override void ResetDefaults()
		{
			// Empty string means the setting is unset rather than holding a value.
			U = "";

			f = false;

			B = true;

			J = "";

			F = "";

			L = "";

			M = false;

			g = "";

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

			lda = 0;

			i = "";

			ldb = true;

			C = "";

			// Defaults that start with %APPDATA% hold an unexpanded environment variable, so the
			// path only resolves per user when it is expanded at use.
			E = "%APPDATA%\\CData\\Excel Data Provider";

			ldc = false;

			Q = "";

			ldd = 600;

			p = "";

			K = "UTF-8";

			y = "";

			lde = 0;

			N = "Local";

			z = "%APPDATA%\\CData\\Excel Data Provider\\CredentialsFile.txt";

			JU = "";

			JJ = "";

			JF = "";

			JL = "";

			// Kept as the string "-1" rather than a number, unlike the integer settings such as
			// ldj and ldk.
			Jg = "-1";

			Ja = "ReadAsEmpty";

			T = false;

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

			D = false;

			ldi = false;

			Jd = "OFF";

			Jh = "";

			JX = "";

			Ji = "";

			JC = "";

			JE = "";

			JQ = "";

			Jp = "";

			JK = "";

			Jy = "%APPDATA%\\CData\\Excel Data Provider\\Schema";

			JN = "";

			Jz = "";

			ldj = -1;

			// A size with a unit suffix, stored as text.
			FU = "100MB";

			ldk = -1;

			FJ = "";

			FF = "";

			FL = "";

			Fg = "ReadAsNull";

			Fa = "";

			Fw = "";

			FR = "";

			FV = "";

			Fb = "";

			Ft = "";

			Fs = "";

			Fo = "";

			FM = "CODE";

			ldl = true;

			Fd = "";

			Fh = "";

			FX = "*";

			Fi = "USER";

			FC = "";

			FE = "";

			FQ = "";

			Fp = "Post";

			FK = "";

			Fy = "";

			FN = "";

			Fz = "%APPDATA%\\CData\\Excel Data Provider\\OAuthSettings.txt";

			LU = "";

			LJ = "";

			LF = "2.0";

			O = false;

			LL = "";

			Lg = "Vertical";

			La = "";

			Lw = "";

			LR = "_";

			ldm = 60;

			ldn = 100;

			ldo = 1;

			ldp = 60;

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

			n = false;

			lds = true;

			LX = "";

			ldt = 15;

			Li = "";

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

			gU = "";

			gJ = "";

			gF = "";

			gL = "";

			gg = "*";

			ga = "USER";

			gw = "AUTOMATIC";

			gR = "";

			gV = "";

			gb = "";

			gt = "";

			gs = "";

			S = false;

			go = "";

			// Numeric text held as a string, like Jg and gC.
			gM = "3600";

			ldw = 60;

			gd = "ColumnFormat";

			gh = "";

			ldx = false;

			ldy = false;

			j = false;

			gX = "";

			gi = "";

			H = true;

			gC = "1";

			gE = "";
		}
	}
}

#pragma warning restore 1591
