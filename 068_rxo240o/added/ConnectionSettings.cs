using System;
using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The connection settings of part 068 behind ExcelConnectionStringBuilder (its PropertyManagerInternal): one field per
	/// setting, read and written by the builder's properties; the platform's subclass (AdoConnectionSettings for ADO.NET, PlatformConnectionSettings for the other
	/// platforms) gives the defaults (ResetDefaults), the setting names (GetSettingNames), the look-ups by name (TryGetSetting, TrySetSetting, IsSetting, ResetSetting) and the
	/// display names (GetDisplayName).
	/// </summary>
	internal abstract partial class ConnectionSettings {
		public string U, J, F, L, g, a, w, R, V, b, t, s;
		public string o, lcz, d, h, X, i, C, E, Q, p, K, y;
		public string N, z, JU, JJ, JF, JL, Jg, Ja, Jw, JR, JV, Jb;
		public string Jt, Js, Jo, JM, Jd, Jh, JX, Ji, JC, JE, JQ, Jp;
		public string JK, Jy, JN, Jz, FU, FJ, FF, FL, Fg, Fa, Fw, FR;
		public string FV, Fb, Ft, Fs, Fo, FM, Fd, Fh, FX, Fi, FC, FE;
		public string FQ, Fp, FK, Fy, FN, Fz, LU, LJ, LF, LL, Lg, La;
		public string Lw, LR, LV, Lb, Lt, Ls, Lo, LM, Ld, Lh, LX, Li;
		public string LC, LE, LQ, Lp, LK, Ly, LN, Lz, gU, gJ, gF, gL;
		public string gg, ga, gw, gR, gV, gb, gt, gs, go, gM, gd, gh;
		public string gX, gi, gC, gE;
		public bool f, B, M, ldb, ldc, T, ldg, ldh, P, u, D, ldi;
		public bool ldl, O, ldq, n, lds, ldu, S, ldx, ldy, j, H;
		public int lda, ldd, lde, ldf, ldj, ldk, ldm, ldn, ldo, ldp, ldr, ldt;
		public int ldv, ldw;

		/// <summary>
		/// Setting names match without regard to case.
		/// </summary>
		protected static readonly StringComparer ldz = StringComparer.OrdinalIgnoreCase;

		/// <summary>
		/// The settings for a platform (the CDataApp value of the connection string; null means ADO.NET), reset to their
		/// defaults.
		/// </summary>
		public static ConnectionSettings ForPlatform(object platform) {
			string name = platform as string;
			ConnectionSettings settings;
			if(name == null || string.Equals(name, "ado", StringComparison.OrdinalIgnoreCase)) {
				settings = new AdoConnectionSettings();
			} else {
				settings = new PlatformConnectionSettings();
			}
			settings.ResetDefaults();
			return settings;
		}

		/// <summary>Puts every setting back to its default.</summary>
		public abstract void ResetDefaults();

		/// <summary>The setting names that a connection string may give.</summary>
		public abstract List<string> GetSettingNames();

		/// <summary>Reads the setting named name (without spaces, any case); false when there is no such setting.</summary>
		public abstract bool TryGetSetting(string name, out object value);

		/// <summary>Sets the setting named name; false when there is no such setting.</summary>
		public abstract bool TrySetSetting(string name, object value);

		/// <summary>True when name is a setting of this platform.</summary>
		public abstract bool IsSetting(string name);

		/// <summary>Resets the setting named name to its default; false when there is no such setting.</summary>
		public abstract bool ResetSetting(string name);

		/// <summary>Fills in the settings that properties leaves out.</summary>
		public abstract void FillDefaults(SettingsMap properties);

		/// <summary>
		/// The display name of a setting given with or without spaces (the GetSettingNames name whose spaces left out match it);
		/// empty for an unknown setting.
		/// </summary>
		public virtual string GetDisplayName(string propertyName) {
			string compact = propertyName == null ? null : propertyName.Replace(" ", "");
			foreach(string name in GetSettingNames()) {
				if(ldz.Compare(compact, name.Replace(" ", "")) == 0) {
					return name;
				}
			}
			return "";
		}
	}
}
