namespace reo220X {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// The POP client of the POP operations (ExecutePopOperation). Each call signs in (USER/PASS), does its work and signs out
	/// (QUIT). Messages are numbered as the server numbers them (id).
	/// </summary>
	internal class PopClient : MailSession {
		public PopClient(OperationRun info) : base(info) {
		}

		protected override int PlainPort { get { return 110; } }
		protected override int TlsPort { get { return 995; } }

		protected override void Start(bool explicitTls) {
			Reply();
			if (explicitTls) {
				Command("STLS");
				Secure(info.qv("Server"));
			}
			Command("USER " + info.qv("User"));
			Command("PASS " + info.qv("Password"));
		}

		protected override void End() {
			Command("QUIT");
		}

		/// <summary>popGetPart: the text of a message (id) as partdata.</summary>
		public void f() {
			Run(() => {
				string[] message = Split(Lines("RETR " + Id()));
				info.jY("partdata", message[1]);
				info.qX();
			});
		}

		/// <summary>connect: signs in and out.</summary>
		public void K() {
			Run(() => { });
		}

		/// <summary>popDisconnect: each call signs out when done.</summary>
		public string O() {
			return "Disconnected.";
		}

		/// <summary>popListMessages: from startid, at most maxitems.</summary>
		public void H() {
			List(DateTime.MinValue);
		}

		/// <summary>popListMessages with dateafter: the messages dated after it.</summary>
		public void R() {
			List(DateTime.Parse(info.qv("dateafter"), CultureInfo.InvariantCulture));
		}

		/// <summary>popDelete: deletes the message (id).</summary>
		public void Q() {
			Run(() => Command("DELE " + Id()));
		}

		private void List(DateTime after) {
			Run(() => {
				string[] stat = Command("STAT").Split(' ');
				int count = int.Parse(stat[1]);
				int first = int.Parse(pH.kM(info.qv("startid"), "1"));
				int max = int.Parse(pH.kM(info.qv("maxitems"), "-1"));
				bool whole = pH.kk(info.qv("IncludeMessage"), false);
				int written = 0;
				for (int id = first; id <= count && (max <= 0 || written < max); id++) {
					string size = Command("LIST " + id).Split(' ')[2];
					string[] message = Split(Lines(whole ? "RETR " + id : "TOP " + id + " 0"));
					DateTime date;
					if (after != DateTime.MinValue && DateTime.TryParse(Date(message[0]), CultureInfo.InvariantCulture, DateTimeStyles.None, out date) && date <= after) {
						continue;
					}
					info.jY("id", id.ToString(CultureInfo.InvariantCulture));
					info.jY("size", size);
					Message(message[0], message[1], whole);
					info.qX();
					written++;
				}
			});
		}

		private static string Date(string header) {
			foreach (string line in header.Split('\n')) {
				if (line.StartsWith("Date:", StringComparison.OrdinalIgnoreCase)) {
					string value = line.Substring(5).Trim();
					int zone = value.IndexOf(" (");
					return zone > 0 ? value.Substring(0, zone) : value;
				}
			}
			return null;
		}

		private string Id() {
			string id = info.qv("id");
			if (pH.Jn(id)) {
				throw new ProviderException("POP: a message id is needed.");
			}
			return id;
		}

		/// <summary>
		/// A message's header and text.
		/// </summary>
		private static string[] Split(string message) {
			int end = message.IndexOf("\r\n\r\n", StringComparison.Ordinal);
			return end < 0 ? new[] { message, "" } : new[] { message.Substring(0, end + 2), message.Substring(end + 4) };
		}

		private string Command(string command) {
			Write(command + "\r\n");
			return Reply();
		}

		private string Reply() {
			string line = ReadLine();
			if (!line.StartsWith("+OK")) {
				throw new ProviderException("POP: " + line);
			}
			return line;
		}

		/// <summary>
		/// A multi-line answer (up to the line "."), dot-stuffing removed.
		/// </summary>
		private string Lines(string command) {
			Command(command);
			StringBuilder text = new StringBuilder();
			string line;
			while ((line = ReadLine()) != ".") {
				text.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
			}
			return text.ToString();
		}
	}
}
