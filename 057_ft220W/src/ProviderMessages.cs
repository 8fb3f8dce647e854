using System;
using System.Data.Common;
using System.Reflection;
using System.Collections.Generic;
using System.Data.CData.ActCRM;

namespace ft220W {
	internal class ProviderMessages : okJ {

		static ProviderMessages() {
			instance = new ProviderMessages();
		}

		public ProviderMessages() {
			// Each key is the English text that GetMessage returns or that callers pass in. A key
			// that differs even slightly from that text is never found, and the text is then
			// returned unchanged.
			this.messages = new dQB<string, string>();
			this.messages.R("More restrictions were provided than the requested schema ('{0}') supports.", "TBD");
			this.messages.R("The command could not be executed within the specified timeout.", "TBD");
			this.messages.R("The connection is already open.", "TBD");
			this.messages.R("Cannot execute a command on a closed connection.", "TBD");
			this.messages.R("You must specify a connection object before executing the command.", "TBD");
			this.messages.R("Cannot read a closed data reader.", "TBD");
			this.messages.R("Cannot access values on result set without calling Read() at least once.", "TBD");
			this.messages.R("Cannot read past the last record in the result set.", "TBD");
			this.messages.R("This method or property cannot be called on Null values.", "TBD");
			this.messages.R("The specified command cannot be executed when offline.", "TBD");
			this.messages.R("", "TBD");
			this.messages.R("A connection must be opened before it can be tested.", "TBD");
			this.messages.R("Invalid attempt to call NextResult when reader is closed.", "TBD");
			this.messages.R("The requested collection ({0}) is not defined.", "TBD");
			this.messages.R("The provider does not support bytes type now.", "TBD");
			this.messages.R("Invalid parameters.", "TBD");
		}

		/// <summary>
		/// The table is consulted only when language equals oCT.ddk. Otherwise, or when the key has
		/// no entry, the input text is returned unchanged.
		/// </summary>
		public string N(string language, string text) {
			string r = text;
			if (language.Equals(oCT.ddk)) {
				string tmp = this.messages.A(text);
				if (tmp != null) {
					r = tmp;
				}
			}
			return r;
		}

		public static string P (string key , params object[] args) {
			return oCT.m (instance , key, args);
		}

		public static System.Data.Common.DbException Q(int errorCode, string message, params object[] parms) {
			// Only the first extra argument is used, and only if it is an Exception; anything else
			// passes null as the inner exception. For code 201 the message starts with "Cannot
			// execute a command on a closed connection.--" and then the caller's text.
			return G(errorCode, GetMessage(errorCode) + "--" + message, parms != null && parms.Length != 0 ? parms[0] as Exception : null);
		}

		public static ActCRMException L(int errorCode) {
			return G(errorCode, GetMessage(errorCode), null);
		}

		public static ActCRMException D(int errorCode, string message) {
			return G(errorCode, message, null);
		}

		public static System.Data.CData.ActCRM.ActCRMException G(int errorCode, string message, Exception ex) {
			int num = 0;
			string text = "";
			Exception ex2 = ex;
			// Walks the InnerException chain and takes the code and text from the first Ia found,
			// so an Ia wrapped at any depth still supplies them. With none found, they stay 0 and
			// the empty string.
			while (ex2 != null) {
				if (ex2 is Ia) {
					num = ((Ia)ex2).A();
					text = ((Ia)ex2).G();
					break;
				}
				ex2 = ex2.InnerException;
			}
			return new ActCRMException(errorCode, num, text, message, ex);
		}

		/// <summary>
		/// Codes not listed here, 500 among them, map to the empty string, so Q then yields a
		/// message that begins with "--".
		/// </summary>
		private static string GetMessage(int code) {
			switch (code) {
				case 101:
					return "The command could not be executed within the specified timeout.";
				case 200:
					return "The connection is already open.";
				case 201:
					return "Cannot execute a command on a closed connection.";
				case 240:
					return "You must specify a connection object before executing the command.";
				case 300:
					return "Cannot read a closed data reader.";
				case 301:
					return "Cannot access values on result set without calling Read() at least once.";
				case 302:
					return "Cannot read past the last record in the result set.";
				case 401:
					return "This method or property cannot be called on Null values.";
				case 450:
					return "The specified command cannot be executed when offline.";
				case 500:
					return "";
				default:
					return "";
			}
		}

		public static System.Exception i(System.Exception ex) {
			int num = 0;
			string text = "";
			Exception ex2 = ex;
			while (ex2 != null) {
				if (ex2 is Ia) {
					num = ((Ia)ex2).A();
					text = ((Ia)ex2).G();
					break;
				}
				ex2 = ex2.InnerException;
			}
			// Always uses code 500 and the wrapped exception's own message. GetMessage maps 500 to
			// the empty string, so the text of ex carries the detail.
			return new ActCRMException(500, num, text, ex.Message, ex);
		}

		private dQB<string, string> messages;

		private static ProviderMessages instance;
	}

	internal class TzB : TEC {

		public TzB(ISchemaDefinition schemaDefObj) {
			this.schemaDefinition = schemaDefObj;
		}

		public dQC<string> op() {
			// With no schema definition this returns an empty list rather than null, while qh
			// returns null in the same case.
			return this.schemaDefinition == null ? new dQC<string>() : (dQC<string>)this.schemaDefinition.ListSchemas();
		}

		public string qh(string schemaName) {
			return this.schemaDefinition == null ? null : this.schemaDefinition.GetSchema(schemaName);
		}

		private ISchemaDefinition schemaDefinition;
	}

	internal sealed class Tzv {
		public static string k() {
			// Lazy setup under a lock, so concurrent first callers all see the same string. The
			// list ends with a trailing comma.
			lock (syncLock) {
				if (Tzv.keywords == null) {
					Tzv.keywords = "orderby,select,insert,update,delete,";
				}
				return Tzv.keywords;
			}
		}

		public static string[] y() {
			// There is no lock here, unlike k(); concurrent first callers may each build an array.
			// The list is a single comma-joined element, not one entry per operator.
			if (Tzv.operators == null) {
				Tzv.operators = new List<string> {
					"=,!=,<,>,<=,>=,AND,OR"
				}.ToArray();
			}
			return Tzv.operators;
		}

		public static oNU m(string name) {
			return TzJ.i(name);
		}

		public static string[] B() {
			return Tzv.keyProperties;
		}

		public static string[] j() {
			return Tzv.passwordProperties;
		}

		public static string[] v() {
			return Tzv.additionalProperties;
		}

		public static string[] R() {
			return Tzv.extraProperties;
		}

		public static void P(){
				new EsF().O("UseFIPSCompliantAPI=true");
		}

		public static string H(string key) {
			// Keys are tested in order and the first match wins; an unrecognised key returns null.
			if (oCm.VU ("Product" , key)) {
				return Tzv.A;
			}
			if (oCm.VU ("Edition" , key)) {
				return Tzv.S;
			}
			if (oCm.VU ("Version" , key)) {
				return "22.0.8257.0";
			}
			if (oCm.VU ("Datasource" , key)) {
				return Tzv.l;
			}
			if (oCm.VU ("NodeId" , key)) {
				return Tas.G ();
			}
			if (oCm.VU ("HelpURL" , key)) {
				return "https://docs.example/help/FTH/ado/default.htm";
			}
			if (oCm.VU ("SKU", key)) {
				return "FTH";
			}
			if (oCm.VU ("Lang", key)) {
				return "en";
			}
			if (oCm.VU ("License" , key)) {
				return Tzg.W ();
			}
			if (oCm.VU ("Location" , key)) {
				return Assembly.GetExecutingAssembly().Location;
			}
			if (oCm.VU ("Environment" , key)) {
				return Environment.Version.ToString();
			}
			if (oCm.VU ("DataSyncVersion", key)) {
				return "Standard";
			}
			if (oCm.VU ("DataSyncCategory" , key)) {
				return "Source";
			}
			if (oCm.VU ("AppCfg" , key)) {
				return "";
			}
			if (oCm.VU ("DefaultLocation" , key)) {
				return GetDefaultLocation();
			}
			if (oCm.VU ("RealDB" , key)) {
				return "false";
			}
			if (oCm.VU ("MarketingCategory" , key)) {
				return "crmerp";
			}
			if (oCm.VU ("WhiteLabel" , key)) {
				return "false";
			}
			if (oCm.VU ("SNO" , key)) {
				// A failure while fetching the value is turned into null, so callers cannot tell
				// it apart from an unknown key.
				try {
					return Tzg.C (null, null, null);
				} catch (Exception) {
					return null;
				}
			}
			return null;
		}

		public static Thh O() {
			return Tzg.A ();
		}

		private static string GetDefaultLocation() {
			return "%APPDATA%\\CData\\ActCRM Data Provider\\Schema";
		}

		public Tzv() {
		}

		private static string[] passwordProperties = new string[] {
			"FirewallPassword",
			"OdaPassword",
			"Password",
			"ProxyPassword",
			"PWD"
		};

		private static string[] keyProperties = new string[] {
			"OAuthEncryptKey",
			"OEMKey",
			"PLI",
		};

		private static string[] additionalProperties = new string[0];

		private static string[] extraProperties = new string[0];

		private static object syncLock = new object();

		private static string keywords;

		private static string[] operators;

		public static string g = "8257";

		public static string l = "Act! CRM";

		public static string eje = "FTRHA";

		public static string U = "System.Data.CData.ActCRM";

		public static string S = "ADO.NET Provider .NET Standard 2.0";

		public static string ejf = "22.0.8257.0";

		public static string A = "CData ADO.NET Provider for Act! CRM 2022 (.NET Standard)";

		public static bool eji = true;
	}

	internal class TzJ {
		public TzJ() {
		}

		public static oNU i(string name) {
			int num = -1;
			// Matching ignores case under the current culture, so the result can change with the
			// thread's locale; a name not in S yields null rather than throwing.
			for (int index = 0; index < TzJ.S.Length; index++) {
				if (TzJ.S[index].Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
					num = index;
					break;
				}
			}
			if (num == -1) {
				return null;
			}
			// S and internalNames are parallel arrays: the public name at index n maps to the
			// internal handler name at the same index. Adding, removing or reordering an entry in
			// one without the other sends names to the wrong handler.
			oNI handler = TzJ.CreateHandler(TzJ.internalNames[num]);
			// CreateHandler returns null for any internal name it does not recognise, so a name
			// listed in S but not matched in CreateHandler also yields null here.
			return (handler == null) ? null : new oNU(handler);
		}

		private static oNI CreateHandler(string name) {
			if ("ado".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new Tzk();
			}
			if ("datahubh".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new TzC();
			}
			if ("odatah".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new Tzp();
			}
			if ("synch".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new Tzl();
			}
			if ("connector".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new TzY();
			}
			if ("xls".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new TzX();
			}
			if ("rssis".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new ConnectionSettingsCatalog();
			}
			if ("bt".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new TzN();
			}
			return null;
		}

		public static readonly string[] S = new string[] {
			"ado",
			"cloudhub",
			"apiserver",
			"sync",
			"arcesb",
			"xls",
			"rssis",
			"bt"
		};

		private static readonly string[] internalNames = new string[] {
			"ado",
			"datahubh",
			"odatah",
			"synch",
			"connector",
			"xls",
			"rssis",
			"bt"
		};
	}
}
