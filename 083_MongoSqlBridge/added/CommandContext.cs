/*
 * Reads one data connection's settings into public fields and exposes some of them through
 * read-only properties. The static factory d only wraps the connection, so the fields keep their
 * type defaults (null, 0, false) until W runs. W fills each field through Text, Number or Flag.
 * Text asks the connection first and falls back to Default, which scans the settings table of
 * MongoSettingsCatalog. The server version f and flavor dqa are not touched by W.
 */
using System;
using System.Globalization;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// The connection settings of one connection, read (W) from its data connection's properties; an unset
	/// property takes the default of the part's settings table (MongoSettingsCatalog).
	/// </summary>
	internal sealed class CommandContext {
		private readonly IDataConnection connection;

		private CommandContext(IDataConnection connection) {
			// The connection is kept for the later property reads in Text, so W can be called
			// after construction.
			this.connection = connection;
		}

		/// <summary>The settings of the data connection (read by W).</summary>
		public static CommandContext d(IDataConnection connection) {
			return new CommandContext(connection);
		}

		// Server and database
		public string t;
		public int Y;
		public string S;
		public string p;
		public string n;
		public string l;
		public int J;
		public int a;

		// SSH
		public bool V;
		public string kt;
		public int X;
		public string kk;
		public string kW;
		public string kR;
		public string z;
		public string dpy;
		public string kd;
		public string kY;
		public string kv;

		// SSL
		public bool dpe;
		public string b;
		public string k;
		public string dpf;
		public string R;
		public string dpg;

		// Firewall
		public string dph;
		public int P;
		public string v;
		public string dpi;
		public string F;

		// Queries
		public bool Q;
		public bool dpj;
		public string u;
		public string dpk;
		public int dpp;
		public int dpo;
		public bool T;
		public bool B;
		public bool O;
		public bool e;
		public string dpm;
		public string dpn;
		public string h;
		public int dpt;
		public bool dqf;
		public string kb;
		public string kF;
		public string kn;
		public string kc;
		public bool DisableIndexColumns;

		/// <summary>The server's version, known once connected.</summary>
		public ServerFeature f = new ServerFeature("0");
		/// <summary>The kind of server.</summary>
		public ServerFlavor dqa = ServerFlavor.a;

		public string Database {
			get { return S; }
		}

		public ServerFeature ServerVersion {
			get { return f; }
		}

		public string PathSeparators {
			get { return dpm; }
		}

		public string TypeDetectionScheme {
			get { return h; }
		}

		public int FlattenArrays {
			get { return dpt; }
		}

		public bool FlattenObjects {
			get { return dqf; }
		}

		public string ArrayIndexColumn {
			get { return kb; }
		}

		public string ParentIndexColumn {
			get { return kn; }
		}

		public string RowIndexColumn {
			get { return kc; }
		}

		public int BatchSize {
			get { return dpp; }
		}

		public string ReadPreferenceMode {
			get { return u; }
		}

		public string ReadPreferenceTags {
			get { return dpk; }
		}

		/// <summary>Reads the settings from the data connection.</summary>
		public void W() {
			// Each call of W reads every setting again and overwrites its field, so a later call
			// picks up changed connection properties.
			t = Text("Server");
			Y = Number("Port");
			S = Text("Database");
			p = Text("AuthDatabase");
			n = Text("User");
			l = Text("AuthScheme");
			J = Number("Timeout");
			a = Number("Verbosity");

			V = Flag("UseSSH");
			kt = Text("SSHServer");
			X = Number("SSHPort");
			kk = Text("SSHUser");
			kW = Text("SSHPassword");
			kR = Text("SSHServerFingerprint");
			z = Text("SSHAuthMode");
			dpy = Text("SSHClientCertType");
			kd = Text("SSHClientCert");
			kY = Text("SSHClientCertPassword");
			kv = Text("SSHClientCertSubject");

			dpe = Flag("UseSSL");
			b = Text("SSLClientCertType");
			k = Text("SSLClientCert");
			dpf = Text("SSLClientCertPassword");
			R = Text("SSLClientCertSubject");
			dpg = Text("SSLServerCert");

			dph = Text("FirewallServer");
			P = Number("FirewallPort");
			v = Text("FirewallUser");
			dpi = Text("FirewallPassword");
			F = Text("FirewallType");

			Q = Flag("SlaveOK");
			dpj = Flag("NoCursorTimeout");
			u = Text("ReadPreference");
			dpk = Text("ReadPreferenceTags");
			dpp = Number("BatchSize");
			dpo = Number("RowScanDepth");
			T = Flag("UseFindAPI");
			B = Flag("GenerateId");
			O = Flag("Upsert");
			e = Flag("MultiUpdate");
			// The separator field is built from the PeriodsSeparator setting and the "." text
			// through StringHelper.lg, and dpn holds the same value.
			dpm = StringHelper.lg(Text("PeriodsSeparator"), ".");
			dpn = dpm;
			h = Text("TypeDetectionScheme");
			dpt = Number("FlattenArrays");
			dqf = Flag("FlattenObjects");
			// These four column names are fixed here and never come from the connection
			// properties.
			kb = "_index";
			kF = "_id";
			kn = "_parentIndex";
			kc = "_rowIndex";
		}

		private string Text(string name) {
			string value = connection.GetConnectionProperty(name);
			// The connection's own value wins, even an empty one; the table default applies only
			// when the property is null.
			if (value == null) {
				value = Default(name);
			}
			return value;
		}

		private int Number(string name) {
			int value;
			// A missing or non-integer setting becomes 0: "27017" gives 27017, while "abc" or null
			// gives 0.
			return int.TryParse(Text(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		private bool Flag(string name) {
			return StringHelper.lr(Text(name), false);
		}

		/// <summary>The default of the setting in the part's settings table (19 strings a setting, the default fourth).</summary>
		private static string Default(string name) {
			string[] table = MongoSettingsCatalog.Default.GetSettings();
			// Each record is 19 strings, with the name at its start and the default at offset 3.
			// With 38 strings, the loop checks the names at 0 and 19 and returns entry 3 or 22.
			// The i + 3 guard stops the loop before a short trailing record would be indexed out
			// of range.
			for (int i = 0; i + 3 < table.Length; i += 19) {
				if (StringHelper.lH(table[i], name)) {
					return table[i + 3];
				}
			}
			return null;
		}
	}
}
