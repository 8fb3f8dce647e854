namespace reo220X {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net.Security;
	using System.Net.Sockets;
	using System.Security.Cryptography.X509Certificates;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// A text-line session with a mail server (IMAP or POP) from an operation's input: Server, Port (else the
	/// protocol's port), SSLMode (NONE, AUTOMATIC: TLS on the protocol's TLS port, IMPLICIT, EXPLICIT: STARTTLS/STLS),
	/// SSLServerCert ("*" accepts any certificate), User, Password, Timeout (seconds).
	/// </summary>
	internal abstract class MailSession {
		protected readonly OperationRun info;
		private TcpClient client;
		private Stream stream;

		protected MailSession(OperationRun info) {
			this.info = info;
		}

		protected abstract int PlainPort { get; }
		protected abstract int TlsPort { get; }
		protected abstract void Start(bool explicitTls);
		protected abstract void End();

		/// <summary>
		/// Signs in, runs work and signs out.
		/// </summary>
		protected void Run(Action work) {
			string server = info.qv("Server");
			if (pH.Jn(server)) {
				throw new ProviderException("The Server connection property must be set.");
			}
			string mode = pH.kM(info.qv("SSLMode"), "NONE").ToUpperInvariant();
			int port;
			if (!int.TryParse(info.qv("Port"), out port)) {
				port = mode == "IMPLICIT" || mode == "AUTOMATIC" ? TlsPort : PlainPort;
			}
			client = new TcpClient();
			try {
				int timeout = 1000 * int.Parse(pH.kM(info.qv("Timeout"), "60"));
				client.ReceiveTimeout = client.SendTimeout = timeout;
				client.Connect(server, port);
				stream = client.GetStream();
				if (mode == "IMPLICIT" || (mode == "AUTOMATIC" && port == TlsPort)) {
					Secure(server);
				}
				Start(mode == "EXPLICIT");
				work();
				End();
			} finally {
				client.Close();
				client = null;
			}
		}

		protected void Secure(string server) {
			bool anyCertificate = info.qv("SSLServerCert") == "*";
			SslStream secure = new SslStream(stream, false, (sender, certificate, chain, errors) => anyCertificate || errors == SslPolicyErrors.None);
			secure.AuthenticateAsClient(server);
			stream = secure;
		}

		protected void Write(string text) {
			byte[] data = Encoding.UTF8.GetBytes(text);
			stream.Write(data, 0, data.Length);
			stream.Flush();
		}

		protected string ReadLine() {
			MemoryStream line = new MemoryStream();
			int value;
			while ((value = stream.ReadByte()) != -1) {
				if (value == '\n') {
					break;
				}
				line.WriteByte((byte)value);
			}
			if (value == -1 && line.Length == 0) {
				throw new ProviderException("The mail server closed the connection.");
			}
			return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
		}

		protected string ReadBytes(int count) {
			byte[] data = new byte[count];
			int read = 0;
			while (read < count) {
				int n = stream.Read(data, read, count - read);
				if (n <= 0) {
					throw new ProviderException("The mail server closed the connection.");
				}
				read += n;
			}
			return Encoding.UTF8.GetString(data);
		}

		/// <summary>
		/// Writes a message's header fields and text onto the row: subject, from, fullfrom, to, fullto, cc, bcc,
		/// date, messageid; headers and body when the whole message is asked for.
		/// </summary>
		protected void Message(string header, string body, bool whole) {
			Dictionary<string, string> fields = Headers(header);
			info.jY("subject", Field(fields, "Subject"));
			info.jY("fullfrom", Field(fields, "From"));
			info.jY("from", Addresses(Field(fields, "From")));
			info.jY("fullto", Field(fields, "To"));
			info.jY("to", Addresses(Field(fields, "To")));
			info.jY("cc", Addresses(Field(fields, "Cc")));
			info.jY("bcc", Addresses(Field(fields, "Bcc")));
			info.jY("date", Field(fields, "Date"));
			info.jY("messageid", Field(fields, "Message-ID"));
			if (whole) {
				info.jY("headers", header.TrimEnd());
				info.jY("body", body);
			}
		}

		private static string Field(Dictionary<string, string> fields, string name) {
			string value;
			return fields.TryGetValue(name, out value) ? value : null;
		}

		private static Dictionary<string, string> Headers(string header) {
			Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string unfolded = Regex.Replace(header ?? "", "\r?\n[ \t]+", " ");
			foreach (string line in unfolded.Split('\n')) {
				int colon = line.IndexOf(':');
				if (colon > 0 && !fields.ContainsKey(line.Substring(0, colon).Trim())) {
					fields[line.Substring(0, colon).Trim()] = Decode(line.Substring(colon + 1).Trim());
				}
			}
			return fields;
		}

		/// <summary>
		/// Decodes RFC 2047 encoded words (=?charset?B|Q?text?=).
		/// </summary>
		private static string Decode(string value) {
			return Regex.Replace(value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m => {
				Encoding encoding = Encoding.GetEncoding(m.Groups[1].Value);
				if (m.Groups[2].Value.ToUpperInvariant() == "B") {
					return encoding.GetString(Convert.FromBase64String(m.Groups[3].Value));
				}
				List<byte> bytes = new List<byte>();
				string text = m.Groups[3].Value.Replace('_', ' ');
				for (int i = 0; i < text.Length; i++) {
					if (text[i] == '=' && i + 2 < text.Length) {
						bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
						i += 2;
					} else {
						bytes.Add((byte)text[i]);
					}
				}
				return encoding.GetString(bytes.ToArray());
			});
		}

		/// <summary>
		/// The addresses of a header field (name &lt;address&gt;, ...), comma separated.
		/// </summary>
		private static string Addresses(string value) {
			if (value == null) {
				return null;
			}
			List<string> found = new List<string>();
			foreach (Match m in Regex.Matches(value, @"[^\s<>,""]+@[^\s<>,""]+")) {
				found.Add(m.Value);
			}
			return string.Join(", ", found.ToArray());
		}

		/// <summary>
		/// An RFC 822 message from the input: to, cc, subject, and its text or html.
		/// </summary>
		protected string Compose() {
			StringBuilder message = new StringBuilder();
			message.Append("From: ").Append(info.qv("User")).Append("\r\n");
			message.Append("To: ").Append(info.qv("To")).Append("\r\n");
			if (!pH.Jn(info.qv("cc"))) {
				message.Append("Cc: ").Append(info.qv("cc")).Append("\r\n");
			}
			message.Append("Subject: ").Append(info.qv("subject")).Append("\r\n");
			message.Append("Date: ").Append(DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss +0000", System.Globalization.CultureInfo.InvariantCulture)).Append("\r\n");
			bool html = !pH.Jn(info.qv("html"));
			message.Append("Content-Type: text/").Append(html ? "html" : "plain").Append("; charset=utf-8\r\n\r\n");
			message.Append((html ? info.qv("html") : info.qv("text")).Replace("\r\n", "\n").Replace("\n", "\r\n")).Append("\r\n");
			return message.ToString();
		}
	}
}
