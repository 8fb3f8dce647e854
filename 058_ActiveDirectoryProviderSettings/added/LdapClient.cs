/*
 * Speaks LDAP over a TCP socket for the directory commands. Setters fill plain fields. Each
 * operation encodes a request with the Ber helpers and sends it through Send with a fresh message
 * id. Receive then waits for the reply carrying that id, ReadResult stores its code and text, and
 * the IEntryWriterHost is told. Add and modify read the attribute list through Group, while a
 * search clears and refills that same list for each entry just before OnSearchResult, so the host
 * must read it inside that callback. Bind opens the connection when none is open; the other
 * operations write to the stream it leaves open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>
	/// What the LDAP component tells the command that uses it (LdapCommandBase holds these methods).
	/// </summary>
	internal interface IEntryWriterHost {
		void OnConnected(int statusCode, string description);
		void OnDisconnected(int statusCode, string description);
		void OnResult(int messageId, string dn, int resultCode, string description);
		void OnSearchResult(int messageId, string dn);
		/// <summary>
		/// The cancel argument is a one-element array; XB checks element 0 after the call, and true
		/// stops paging.
		/// </summary>
		void OnSearchPage(int messageId, string dn, int resultCode, string description, bool[] cancel);
		void OnSearchComplete(int messageId, string dn, int resultCode, string description);
		void OnSearchReferral(int messageId, string referral);
	}

	/// <summary>
	/// The base of the directory commands: the context of the running operation.
	/// </summary>
	internal class LdapSessionBase {
		internal ICommandContext czh;
	}

	/// <summary>
	/// The provider's LDAP component (LDAP v2/v3 over TCP, TLS on connect or through StartTLS): its settings, the
	/// attribute list that a search fills and a modify or add sends (a value whose type is empty belongs to the
	/// attribute before it), and the operations bind (oN), search (XB), modify (oP), add (z), delete (oF), rename
	/// (Xf), move (Xh) and unbind (oj). Each operation reports to its host and leaves its result code (q) and
	/// description (R).
	/// </summary>
	internal class ConnectionStringBuilder {
		/// <summary>
		/// One slot of the attribute list: an empty Type marks a further value of the attribute
		/// before it, Value holds raw bytes (UTF-8 for the text setters), and Op is read only by
		/// oP.
		/// </summary>
		private sealed class Attr {
			internal string Type;
			internal byte[] Value;
			internal int Op;
		}

		/// <summary>
		/// Never null: the constructor puts a SilentHost in its place, so every callback is made
		/// without a null check.
		/// </summary>
		private readonly IEntryWriterHost host;
		private readonly List<Attr> attributes = new List<Attr>();
		private readonly List<string> referrals = new List<string>();
		/// <summary>
		/// Filled and read only by Xi; keys compare without regard to case.
		/// </summary>
		private readonly Dictionary<string, string> config = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private string server = "";
		private int port = 389;
		/// <summary>
		/// Open adds TLS only for modes 1 and 2, so this default of 3 leaves the socket plain.
		/// </summary>
		private int sslMode = 3;
		private int authMechanism;
		/// <summary>
		/// In seconds; Open multiplies by 1000 for the socket's send and receive timeouts, so 60
		/// becomes 60000 ms.
		/// </summary>
		private int timeout = 60;
		/// <summary>
		/// Sent in the bind request; below 3, XB sends no paging or sort controls.
		/// </summary>
		private int version = 3;
		private string dn = "";
		private string password = "";
		private string boundDn = "";
		private int scope;
		private string sortAttributes = "";
		private int timeLimit;
		private int pageSize;
		/// <summary>
		/// Sent inverted as the search's typesOnly flag: true becomes 0x00 (values wanted), false
		/// becomes 0xFF.
		/// </summary>
		private bool returnValues = true;
		private string firewallHost = "";
		private int firewallType;
		private int resultCode;
		private string resultDescription = "";
		/// <summary>
		/// The last id used; Send increments it first, so the first message carries 1.
		/// </summary>
		private int messageId;
		/// <summary>
		/// Null means not connected; P tests it, and Close and a failed connect reset it.
		/// </summary>
		private TcpClient client;
		private Stream stream;

		public ConnectionStringBuilder(IEntryWriterHost host) {
			this.host = host ?? new SilentHost();
		}

		/// <summary>A component that reports to no one (only its settings are read).</summary>
		public ConnectionStringBuilder() : this(null) {
		}

		private sealed class SilentHost : IEntryWriterHost {
			public void OnConnected(int statusCode, string description) { }
			public void OnDisconnected(int statusCode, string description) { }
			public void OnResult(int messageId, string dn, int resultCode, string description) { }
			public void OnSearchResult(int messageId, string dn) { }
			public void OnSearchPage(int messageId, string dn, int resultCode, string description, bool[] cancel) { }
			public void OnSearchComplete(int messageId, string dn, int resultCode, string description) { }
			public void OnSearchReferral(int messageId, string referral) { }
		}

		// ---- settings

		/// <summary>SSL mode: 1 TLS on connect, 2 StartTLS, 3 none.</summary>
		public void XK(int mode) {
			sslMode = mode;
		}

		/// <summary>Authentication: 0 simple, 1 DIGEST-MD5, 2 Negotiate.</summary>
		public void U(int mechanism) {
			authMechanism = mechanism;
		}

		/// <summary>A "name=value" setting; the value is given back. With no "=", the setting's value is read.</summary>
		public string Xi(string setting) {
			// Example: Xi("Timeout = 30") stores the trimmed key "Timeout" with the untrimmed
			// value " 30" and returns " 30"; Xi("timeout") then also returns " 30", and an unknown
			// name returns "".
			int eq = setting.IndexOf('=');
			if (eq < 0) {
				string value;
				return config.TryGetValue(setting, out value) ? value : "";
			}
			config[setting.Substring(0, eq).Trim()] = setting.Substring(eq + 1);
			return setting.Substring(eq + 1);
		}

		public void Xr(string host) {
			server = host ?? "";
		}

		public string C() {
			return server;
		}

		public void Xe(int value) {
			port = value;
		}

		public int d() {
			return port;
		}

		public void XU(int seconds) {
			timeout = seconds;
		}

		/// <summary>The DN the next operation works on (for bind: the DN signed in with).</summary>
		public void T(string value) {
			dn = value ?? "";
		}

		public void C(string value) {
			password = value ?? "";
		}

		public void q(int value) {
			version = value;
		}

		public void XX(int value) {
			scope = value;
		}

		public void XM(string value) {
			sortAttributes = value ?? "";
		}

		public void Xj(int seconds) {
			timeLimit = seconds;
		}

		public void N(int size) {
			pageSize = size;
		}

		public void Xd(bool value) {
			returnValues = value;
		}

		/// <summary>Clears the firewall settings.</summary>
		public void m() {
			// Clearing both keeps Open from refusing the connection, since it refuses only when a
			// type and a host are both set.
			firewallHost = "";
			firewallType = 0;
		}

		public void A(string value) {
			firewallHost = value ?? "";
		}

		public void Y(int value) {
		}

		public void l(string user) {
		}

		public void V(string value) {
		}

		/// <summary>Firewall type: 0 none, 1 tunnel, 2 SOCKS4, 3 SOCKS5.</summary>
		public void O(int type) {
			firewallType = type;
		}

		// ---- attribute list

		/// <summary>Clears the attribute list.</summary>
		public void N() {
			attributes.Clear();
		}

		/// <summary>Adds an attribute (for a search: one to return).</summary>
		public void d(string type) {
			// In a search only slots with a type become requested names; in add or modify Group
			// drops the empty value, so the attribute is sent with an empty value set.
			attributes.Add(new Attr { Type = type ?? "", Value = new byte[0] });
		}

		public void O(string type, string value) {
			attributes.Add(new Attr { Type = type ?? "", Value = Encoding.UTF8.GetBytes(value ?? "") });
		}

		public void N(string type, string value, int op) {
			attributes.Add(new Attr { Type = type ?? "", Value = Encoding.UTF8.GetBytes(value ?? ""), Op = op });
		}

		/// <summary>
		/// These index setters throw ArgumentOutOfRangeException for an index outside the list.
		/// </summary>
		public void N(int index, byte[] value) {
			attributes[index].Value = value ?? new byte[0];
		}

		public void l(int index, string value) {
			attributes[index].Value = Encoding.UTF8.GetBytes(value ?? "");
		}

		public void l(int index, byte[] value) {
			attributes[index].Value = value ?? new byte[0];
		}

		/// <summary>The modification of an attribute: 0 add, 1 delete, 2 replace.</summary>
		public void k(int index, int op) {
			attributes[index].Op = op;
		}

		public int F() {
			return attributes.Count;
		}

		public string X(int index) {
			return attributes[index].Type;
		}

		public string e(int index) {
			return Encoding.UTF8.GetString(attributes[index].Value);
		}

		public byte[] j(int index) {
			return attributes[index].Value;
		}

		/// <summary>The DN that the last bind signed in with.</summary>
		public string j() {
			return boundDn;
		}

		public int W() {
			return referrals.Count;
		}

		public string W(int index) {
			return referrals[index];
		}

		public int q() {
			return resultCode;
		}

		public string R() {
			return resultDescription;
		}

		public bool P() {
			return client != null;
		}

		// ---- operations

		/// <summary>Connects when not connected and binds with the DN and password set.</summary>
		public void oN() {
			// Opens only when no client exists, so a second bind reuses the open connection.
			if (client == null) {
				Open();
			}
			// This check comes after Open, so a non-zero mechanism still connects, stores code 7
			// and returns without OnResult.
			if (authMechanism != 0) {
				SetResult(7, "Only simple authentication is available.");
				return;
			}
			// BindRequest [APPLICATION 0]: version, DN, and the password as simple credentials
			// [0].
			int id = Send(Ber.Seq(0x60, Ber.Int(0x02, version), Ber.Str(0x04, dn), Ber.Str(0x80, password)), null);
			Ber.Node response = Receive(id);
			ReadResult(response);
			// Only a successful bind updates boundDn, so a failed one keeps the earlier DN.
			if (resultCode == 0) {
				boundDn = dn;
			}
			host.OnResult(id, dn, resultCode, resultDescription);
		}

		/// <summary>Sends an unbind and closes the connection.</summary>
		public void oj() {
			if (client == null) {
				return;
			}
			// An unbind has no reply; an IOException while sending is swallowed, so the socket is
			// still closed and OnDisconnected still fires.
			try {
				Send(new byte[] { 0x42, 0x00 }, null);
			} catch (IOException) {
			}
			Close();
			host.OnDisconnected(0, "");
		}

		/// <summary>Searches under the DN with the filter; every entry found fills the attribute list in turn.</summary>
		public void XB(string filter) {
			referrals.Clear();
			List<string> wanted = new List<string>();
			// Slots with an empty type are further values, not names, so they are left out of the
			// requested attributes.
			foreach (Attr attr in attributes) {
				if (attr.Type.Length > 0) {
					wanted.Add(attr.Type);
				}
			}
			byte[] cookie = new byte[0];
			while (true) {
				// Controls are an LDAP v3 feature: a v2 session searches without paging or sorting.
				List<byte[]> controls = new List<byte[]>();
				if (pageSize > 0 && version >= 3) {
					// Paged-results control whose value is {page size, cookie}; the first page
					// sends an empty cookie.
					controls.Add(Control("1.2.840.113556.1.4.319", Ber.Seq(0x30, Ber.Int(0x02, pageSize), Ber.Bytes(0x04, cookie))));
				}
				if (sortAttributes.Trim().Length > 0 && version >= 3) {
					List<byte[]> keys = new List<byte[]>();
					foreach (string key in sortAttributes.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
						// Example: "cn, -sn" splits into "cn" and "-sn"; the second becomes "sn"
						// with the reverse-order flag [1] TRUE.
						keys.Add(key.StartsWith("-") ? Ber.Seq(0x30, Ber.Str(0x04, key.Substring(1)), new byte[] { 0x81, 0x01, 0xFF }) : Ber.Seq(0x30, Ber.Str(0x04, key)));
					}
					controls.Add(Control("1.2.840.113556.1.4.473", Ber.Seq(0x30, keys.ToArray())));
				}
				List<byte[]> names = new List<byte[]>();
				foreach (string name in wanted) {
					names.Add(Ber.Str(0x04, name));
				}
				// SearchRequest [APPLICATION 3]: base DN, scope, alias dereferencing 0, size limit
				// 0, time limit, typesOnly, filter, attribute names.
				byte[] request = Ber.Seq(0x63, Ber.Str(0x04, dn), Ber.Int(0x0A, scope), Ber.Int(0x0A, 0), Ber.Int(0x02, 0), Ber.Int(0x02, timeLimit),
					new byte[] { 0x01, 0x01, (byte)(returnValues ? 0x00 : 0xFF) }, LdapFilter.Encode(filter), Ber.Seq(0x30, names.ToArray()));
				int id = Send(request, controls.Count > 0 ? Ber.Seq(0xA0, controls.ToArray()) : null);
				Ber.Node done;
				// Reads every reply with this id until SearchResultDone (0x65); tags other than
				// 0x64, 0x73 and 0x65 are skipped.
				while (true) {
					Ber.Node message = Receive(id);
					Ber.Node op = message.Children[1];
					if (op.Tag == 0x64) {
						// Example: member with values a and b becomes ("member", a), ("", b); an
						// attribute sent without values becomes one slot with an empty value.
						attributes.Clear();
						foreach (Ber.Node attr in op.Children[1].Children) {
							string type = attr.Children[0].Text();
							bool first = true;
							foreach (Ber.Node value in attr.Children[1].Children) {
								attributes.Add(new Attr { Type = first ? type : "", Value = value.Value });
								first = false;
							}
							if (first) {
								attributes.Add(new Attr { Type = type, Value = new byte[0] });
							}
						}
						host.OnSearchResult(id, op.Children[0].Text());
					} else if (op.Tag == 0x73) {
						foreach (Ber.Node uri in op.Children) {
							referrals.Add(uri.Text());
							host.OnSearchReferral(id, uri.Text());
						}
					} else if (op.Tag == 0x65) {
						done = message;
						break;
					}
				}
				ReadResult(done);
				// Reset so that a done message without a paged-results control ends the loop.
				cookie = new byte[0];
				if (done.Children.Count > 2 && done.Children[2].Tag == 0xA0) {
					foreach (Ber.Node control in done.Children[2].Children) {
						if (control.Children[0].Text() == "1.2.840.113556.1.4.319") {
							// The control value is taken as the last child because criticality may
							// be absent; it decodes as {size estimate, cookie}.
							Ber.Node value = Ber.Read(new MemoryStream(control.Children[control.Children.Count - 1].Value));
							cookie = value.Children[1].Value;
						}
					}
				}
				// Ends on an error or an empty cookie; otherwise, unless the host cancels, the
				// outer loop sends the next page with the new cookie and a new message id.
				if (resultCode != 0 || cookie.Length == 0) {
					host.OnSearchComplete(id, dn, resultCode, resultDescription);
					return;
				}
				bool[] cancel = new bool[1];
				host.OnSearchPage(id, dn, resultCode, resultDescription, cancel);
				if (cancel[0]) {
					host.OnSearchComplete(id, dn, resultCode, resultDescription);
					return;
				}
			}
		}

		/// <summary>Modifies the entry at the DN with the attribute list and each attribute's modification.</summary>
		public void oP() {
			List<byte[]> changes = new List<byte[]>();
			foreach (KeyValuePair<Attr, List<byte[]>> group in Group()) {
				// The operation comes from the group's first slot, and the values from every slot
				// in the group.
				changes.Add(Ber.Seq(0x30, Ber.Int(0x0A, group.Key.Op), Ber.Seq(0x30, Ber.Str(0x04, group.Key.Type), Values(group.Value))));
			}
			Run(Ber.Seq(0x66, Ber.Str(0x04, dn), Ber.Seq(0x30, changes.ToArray())));
		}

		/// <summary>Adds an entry at the DN with the attribute list.</summary>
		public void z() {
			List<byte[]> attrs = new List<byte[]>();
			foreach (KeyValuePair<Attr, List<byte[]>> group in Group()) {
				attrs.Add(Ber.Seq(0x30, Ber.Str(0x04, group.Key.Type), Values(group.Value)));
			}
			Run(Ber.Seq(0x68, Ber.Str(0x04, dn), Ber.Seq(0x30, attrs.ToArray())));
		}

		/// <summary>Deletes the entry at the DN.</summary>
		public void oF() {
			// DelRequest [APPLICATION 10] is primitive, so the DN bytes are its content directly
			// rather than a nested octet string.
			Run(Ber.Bytes(0x4A, Encoding.UTF8.GetBytes(dn)));
		}

		/// <summary>Renames the entry at the DN to a new RDN (the old RDN's value is removed).</summary>
		public void Xf(string newRdn) {
			// ModifyDNRequest [APPLICATION 12] with deleteoldrdn TRUE and no new superior.
			Run(Ber.Seq(0x6C, Ber.Str(0x04, dn), Ber.Str(0x04, newRdn), new byte[] { 0x01, 0x01, 0xFF }));
		}

		/// <summary>Moves the entry at the DN, keeping its RDN, under a new parent.</summary>
		public void Xh(string newParentDn) {
			// The RDN is the text before the first comma, e.g. "CN=Ann,OU=Staff,DC=x" gives
			// "CN=Ann", sent again as the new RDN together with newSuperior [0].
			string rdn = dn.Split(',')[0];
			Run(Ber.Seq(0x6C, Ber.Str(0x04, dn), Ber.Str(0x04, rdn), new byte[] { 0x01, 0x01, 0xFF }, Ber.Str(0x80, newParentDn)));
		}

		// ---- protocol

		private void Open() {
			if (firewallType != 0 && firewallHost.Length > 0) {
				throw new ConnectorException("LDAP Core Exception", "Connecting through a firewall or proxy is not available.");
			}
			client = new TcpClient();
			client.ReceiveTimeout = timeout * 1000;
			client.SendTimeout = timeout * 1000;
			try {
				client.Connect(server, port);
			} catch (SocketException ex) {
				// Reset so P reports not connected; the host hears the socket error code before
				// the exception propagates.
				client = null;
				host.OnConnected(ex.ErrorCode, ex.Message);
				throw new ConnectorException("LDAP Core Exception", "Could not connect to " + server + ":" + port + ": " + ex.Message);
			}
			stream = client.GetStream();
			if (sslMode == 2) {
				// StartTLS extended request [APPLICATION 23] with the OID as requestName [0]; its
				// reply is read on the plain stream before any handshake.
				int id = Send(Ber.Seq(0x77, Ber.Str(0x80, "1.3.6.1.4.1.1466.20037")), null);
				ReadResult(Receive(id));
				// A refusal is reported and Open returns before the SslStream is added.
				if (resultCode != 0) {
					host.OnConnected(resultCode, resultDescription);
					return;
				}
			}
			if (sslMode == 1 || sslMode == 2) {
				SslStream ssl = new SslStream(stream, false);
				// The server name is passed as the target host for the certificate's name check.
				ssl.AuthenticateAsClient(server);
				stream = ssl;
			}
			host.OnConnected(0, "");
		}

		private void Close() {
			if (stream != null) {
				stream.Dispose();
			}
			// The stream is disposed before the client closes, and both fields are nulled so P and
			// oN see no connection.
			client.Close();
			client = null;
			stream = null;
		}

		/// <summary>
		/// Shared by add, modify, delete, rename and move: one request, one reply, one OnResult.
		/// </summary>
		private void Run(byte[] request) {
			referrals.Clear();
			int id = Send(request, null);
			ReadResult(Receive(id));
			host.OnResult(id, dn, resultCode, resultDescription);
		}

		/// <summary>The attribute list by attribute: a value with an empty type joins the attribute before it.</summary>
		private List<KeyValuePair<Attr, List<byte[]>>> Group() {
			List<KeyValuePair<Attr, List<byte[]>>> groups = new List<KeyValuePair<Attr, List<byte[]>>>();
			foreach (Attr attr in attributes) {
				// A group starts at every typed slot, and at the first slot even without a type;
				// example: ("mail", a), ("", b), ("cn", c) gives mail [a, b] and cn [c].
				if (attr.Type.Length > 0 || groups.Count == 0) {
					groups.Add(new KeyValuePair<Attr, List<byte[]>>(attr, new List<byte[]>()));
				}
				// Empty values are left out, so a slot added by d(type) yields an empty value set;
				// in a modify delete that removes the whole attribute.
				if (attr.Value.Length > 0) {
					groups[groups.Count - 1].Value.Add(attr.Value);
				}
			}
			return groups;
		}

		private static byte[] Values(List<byte[]> values) {
			List<byte[]> parts = new List<byte[]>();
			foreach (byte[] value in values) {
				parts.Add(Ber.Bytes(0x04, value));
			}
			return Ber.Seq(0x31, parts.ToArray());
		}

		private static byte[] Control(string oid, byte[] value) {
			return Ber.Seq(0x30, Ber.Str(0x04, oid), Ber.Bytes(0x04, value));
		}

		private int Send(byte[] op, byte[] controls) {
			int id = ++messageId;
			// LDAPMessage is SEQUENCE {messageID, protocolOp, controls [0]}, with controls
			// appended only when given.
			byte[] message = controls == null ? Ber.Seq(0x30, Ber.Int(0x02, id), op) : Ber.Seq(0x30, Ber.Int(0x02, id), op, controls);
			stream.Write(message, 0, message.Length);
			stream.Flush();
			return id;
		}

		private Ber.Node Receive(int id) {
			while (true) {
				// Replies with other ids are read and dropped.
				Ber.Node message = Ber.Read(stream);
				// Null means the stream ended: the connection is closed, the host gets code 81,
				// then the exception is thrown.
				if (message == null) {
					Close();
					host.OnDisconnected(81, "The server closed the connection.");
					throw new ConnectorException("LDAP Core Exception", "The server closed the connection.");
				}
				if (message.Children[0].Int() == id) {
					return message;
				}
			}
		}

		private void ReadResult(Ber.Node message) {
			// The result's children are resultCode, matchedDN, diagnosticMessage and an optional
			// referral [3].
			Ber.Node op = message.Children[1];
			int code = op.Children[0].Int();
			string text = op.Children.Count > 2 ? op.Children[2].Text() : "";
			if (op.Children.Count > 3 && op.Children[3].Tag == 0xA3) {
				foreach (Ber.Node uri in op.Children[3].Children) {
					referrals.Add(uri.Text());
				}
			}
			SetResult(code, text);
		}

		private void SetResult(int code, string description) {
			resultCode = code;
			resultDescription = description;
		}
	}

	/// <summary>BER encoding and decoding as LDAP uses it (definite lengths).</summary>
	internal static class Ber {
		internal sealed class Node {
			internal int Tag;
			internal byte[] Value;
			internal List<Node> Children = new List<Node>();

			internal string Text() {
				return Encoding.UTF8.GetString(Value);
			}

			internal int Int() {
				// Sign-extends from the first byte: [0x00, 0xC8] gives 200, [0xFF] gives -1, and
				// empty content gives 0.
				int result = Value.Length > 0 && (Value[0] & 0x80) != 0 ? -1 : 0;
				foreach (byte b in Value) {
					result = (result << 8) | b;
				}
				return result;
			}
		}

		internal static byte[] Bytes(int tag, byte[] content) {
			MemoryStream buffer = new MemoryStream();
			buffer.WriteByte((byte)tag);
			int length = content.Length;
			// Short form below 128 (100 is the single byte 0x64); longer content writes 0x80 plus
			// a byte count, e.g. 300 becomes 0x82 0x01 0x2C.
			if (length < 0x80) {
				buffer.WriteByte((byte)length);
			} else {
				byte[] digits = BitConverter.GetBytes(length);
				Array.Reverse(digits);
				int skip = 0;
				while (digits[skip] == 0) {
					skip++;
				}
				buffer.WriteByte((byte)(0x80 | (4 - skip)));
				buffer.Write(digits, skip, 4 - skip);
			}
			buffer.Write(content, 0, content.Length);
			return buffer.ToArray();
		}

		internal static byte[] Str(int tag, string value) {
			return Bytes(tag, Encoding.UTF8.GetBytes(value ?? ""));
		}

		internal static byte[] Int(int tag, int value) {
			// On a little-endian host, 200 reverses to 00 00 00 C8. Leading 00 bytes are stripped
			// while the next byte's high bit is clear, leaving 00 C8; -1 shrinks to FF.
			List<byte> digits = new List<byte>(BitConverter.GetBytes(value));
			digits.Reverse();
			while (digits.Count > 1 && ((digits[0] == 0 && (digits[1] & 0x80) == 0) || (digits[0] == 0xFF && (digits[1] & 0x80) != 0))) {
				digits.RemoveAt(0);
			}
			return Bytes(tag, digits.ToArray());
		}

		/// <summary>
		/// The parts are already encoded; they are concatenated and wrapped under one tag.
		/// </summary>
		internal static byte[] Seq(int tag, params byte[][] parts) {
			MemoryStream content = new MemoryStream();
			foreach (byte[] part in parts) {
				content.Write(part, 0, part.Length);
			}
			return Bytes(tag, content.ToArray());
		}

		/// <summary>Reads one element; null at the end of the stream.</summary>
		internal static Node Read(Stream input) {
			// A negative tag is a clean end between elements, while an end inside an element
			// throws IOException.
			int tag = input.ReadByte();
			if (tag < 0) {
				return null;
			}
			int length = ReadByte(input);
			// Long form: the low seven bits count the length bytes that follow.
			if ((length & 0x80) != 0) {
				int count = length & 0x7F;
				length = 0;
				for (int i = 0; i < count; i++) {
					length = (length << 8) | ReadByte(input);
				}
			}
			byte[] content = new byte[length];
			int read = 0;
			// Loops because Stream.Read may return fewer bytes than asked.
			while (read < length) {
				int n = input.Read(content, read, length - read);
				if (n <= 0) {
					throw new IOException("The LDAP message ended early.");
				}
				read += n;
			}
			Node node = new Node { Tag = tag, Value = content };
			// The constructed bit 0x20 makes the content parse recursively into Children, and
			// Value still keeps the raw content.
			if ((tag & 0x20) != 0) {
				MemoryStream inner = new MemoryStream(content);
				while (inner.Position < inner.Length) {
					node.Children.Add(Read(inner));
				}
			}
			return node;
		}

		private static int ReadByte(Stream input) {
			int b = input.ReadByte();
			if (b < 0) {
				throw new IOException("The LDAP message ended early.");
			}
			return b;
		}
	}

	/// <summary>An LDAP search filter in its text form (RFC 4515) written as BER; a filter without parentheses is taken as one item.</summary>
	internal static class LdapFilter {
		internal static byte[] Encode(string filter) {
			// "cn=Ann" becomes "(cn=Ann)", and any text left after the first complete filter
			// throws.
			string text = (filter ?? "").Trim();
			if (!text.StartsWith("(")) {
				text = "(" + text + ")";
			}
			int position = 0;
			byte[] result = Parse(text, ref position);
			if (position != text.Length) {
				throw new ConnectorException("LDAP Search Exception", "Invalid filter: " + filter);
			}
			return result;
		}

		private static byte[] Parse(string text, ref int position) {
			if (position >= text.Length || text[position] != '(') {
				throw new ConnectorException("LDAP Search Exception", "Invalid filter: " + text);
			}
			position++;
			byte[] result;
			// At the end of the text ')' is used, so the item path finds no '=' and throws.
			char c = position < text.Length ? text[position] : ')';
			// Example: "(&(cn=a*)(!(sn=b)))" becomes and [0] holding a substring item and not [2],
			// which wraps the items found inside it.
			if (c == '&' || c == '|' || c == '!') {
				position++;
				List<byte[]> parts = new List<byte[]>();
				while (position < text.Length && text[position] == '(') {
					parts.Add(Parse(text, ref position));
				}
				result = c == '!' ? Ber.Seq(0xA2, parts.ToArray()) : Ber.Seq(c == '&' ? 0xA0 : 0xA1, parts.ToArray());
			} else {
				// A simple item ends at the next ')', so a ')' inside a value has to be written
				// escaped.
				int end = text.IndexOf(')', position);
				if (end < 0) {
					throw new ConnectorException("LDAP Search Exception", "Invalid filter: " + text);
				}
				result = Item(text.Substring(position, end - position));
				position = end;
			}
			if (position >= text.Length || text[position] != ')') {
				throw new ConnectorException("LDAP Search Exception", "Invalid filter: " + text);
			}
			position++;
			return result;
		}

		private static byte[] Item(string item) {
			int eq = item.IndexOf('=');
			if (eq <= 0) {
				throw new ConnectorException("LDAP Search Exception", "Invalid filter item: " + item);
			}
			string value = item.Substring(eq + 1);
			char op = item[eq - 1];
			// The character before '=' picks the type: ">=" 0xA5, "<=" 0xA6, "~=" 0xA8, and
			// anything else is equality; the attribute name is the text before the operator,
			// trimmed.
			string type = (op == '>' || op == '<' || op == '~' ? item.Substring(0, eq - 1) : item.Substring(0, eq)).Trim();
			if (op == '>' || op == '<' || op == '~') {
				return Ber.Seq(op == '>' ? 0xA5 : op == '<' ? 0xA6 : 0xA8, Ber.Str(0x04, type), Ber.Bytes(0x04, Unescape(value)));
			}
			// "=*" alone is a presence test, primitive [7] with the attribute name as content.
			if (value == "*") {
				return Ber.Str(0x87, type);
			}
			if (value.IndexOf('*') < 0) {
				return Ber.Seq(0xA3, Ber.Str(0x04, type), Ber.Bytes(0x04, Unescape(value)));
			}
			// Example: "a*b*c" gives initial a (0x80), any b (0x81) and final c (0x82); "*x" skips
			// the empty first piece and sends x as final.
			string[] pieces = value.Split('*');
			List<byte[]> subs = new List<byte[]>();
			for (int i = 0; i < pieces.Length; i++) {
				if (pieces[i].Length == 0) {
					continue;
				}
				int tag = i == 0 ? 0x80 : i == pieces.Length - 1 ? 0x82 : 0x81;
				subs.Add(Ber.Bytes(tag, Unescape(pieces[i])));
			}
			return Ber.Seq(0xA4, Ber.Str(0x04, type), Ber.Seq(0x30, subs.ToArray()));
		}

		private static byte[] Unescape(string value) {
			MemoryStream bytes = new MemoryStream();
			for (int i = 0; i < value.Length; i++) {
				// A backslash with two following characters becomes one byte read from those two
				// hex digits, e.g. "\2a" gives 0x2A; other characters are written as UTF-8.
				if (value[i] == '\\' && i + 2 < value.Length) {
					bytes.WriteByte(Convert.ToByte(value.Substring(i + 1, 2), 16));
					i += 2;
				} else {
					byte[] encoded = Encoding.UTF8.GetBytes(value[i].ToString());
					bytes.Write(encoded, 0, encoded.Length);
				}
			}
			return bytes.ToArray();
		}
	}
}
