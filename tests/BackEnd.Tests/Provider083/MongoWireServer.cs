/*
 * Listens on a loopback port and answers MongoDB wire messages from in-memory collections. The
 * constructor starts the listener and a background accept loop, and each client gets its own
 * thread that reads one message at a time. OP_GET_MORE messages and OP_QUERY messages on a
 * collection go to LegacyReply. For any other message, the command document is taken out and
 * passed to Reply; the Doc it returns is turned into BSON by Encode and framed as OP_REPLY or
 * OP_MSG. Received commands and legacy queries are appended to Commands and Requests under one
 * lock. The documents left over from a paged answer sit in one shared field that the next getMore
 * returns, so one cursor is served at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackEnd.Tests.Provider083 {
	/// <summary>A BSON document for the test server: its fields in order.</summary>
	public sealed class Doc : List<KeyValuePair<string, object>> {
		/// <summary>
		/// Returns the document so calls can chain; a repeated name adds a second field, and
		/// lookups find the first.
		/// </summary>
		public Doc Add(string name, object value) {
			Add(new KeyValuePair<string, object>(name, value));
			return this;
		}
	}

	/// <summary>
	/// A MongoDB wire-protocol server on a free localhost port, answering from the test's data: buildinfo,
	/// listCollections (the collections given), find (the collection's documents in the command's sort order, up to
	/// its limit, after its skip: the filter is not applied; PageSize documents a batch, the rest on getMore) over OP_QUERY
	/// or OP_MSG, a legacy query on a collection (below 3.6), and the test's Answers; it keeps the command documents it received.
	/// </summary>
	public sealed class MongoWireServer : IDisposable {
		/// <summary>
		/// Port 0 lets the system pick a free port, which Port reads back after Start.
		/// </summary>
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly Dictionary<string, Doc[]> collections;
		private readonly Thread thread;

		/// <summary>
		/// Names of received commands (or namespaces of legacy queries) and their raw BSON,
		/// appended together under a lock on Commands.
		/// </summary>
		public readonly List<string> Commands = new List<string>();
		public readonly List<byte[]> Requests = new List<byte[]>();
		/// <summary>Documents a find answers in its first batch (0: all), the rest on getMore.</summary>
		public int PageSize;
		/// <summary>
		/// Leftover documents of the last paged answer, shared by every client. A find with more
		/// than PageSize documents, or a legacy query, replaces it, and getMore returns it whole.
		/// </summary>
		private Doc[] rest = new Doc[0];
		/// <summary>Replies the test gives to other commands (count, aggregate), by command name.</summary>
		public readonly Dictionary<string, Doc> Answers = new Dictionary<string, Doc>();

		public MongoWireServer(Dictionary<string, Doc[]> collections) {
			this.collections = collections;
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		public int Port {
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		/// <summary>
		/// Runs until Dispose stops the listener, which makes AcceptTcpClient throw.
		/// </summary>
		private void Serve() {
			try {
				while (true) {
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Answer(client)) { IsBackground = true }.Start();
				}
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}

		private void Answer(TcpClient client) {
			using (client) {
				NetworkStream stream = client.GetStream();
				try {
					while (true) {
						// The 16-byte header holds the message length, request id, response-to id
						// and opcode; the body is the rest.
						byte[] header = ReadExactly(stream, 16);
						int length = BitConverter.ToInt32(header, 0);
						int requestId = BitConverter.ToInt32(header, 4);
						int opCode = BitConverter.ToInt32(header, 12);
						byte[] body = ReadExactly(stream, length - 16);
						int at = 4;
						// For OP_QUERY and OP_GET_MORE, the namespace is the zero-terminated
						// string after the first four bytes. For an OP_MSG, whose section kind
						// byte there is 0, it comes out empty.
						string ns = Encoding.UTF8.GetString(body, 4, Math.Max(0, Array.IndexOf(body, (byte)0, 4) - 4));
						// && binds first: every OP_GET_MORE, and any OP_QUERY on a collection
						// rather than a .$cmd namespace, takes the legacy path.
						if (opCode == 2005 || opCode == 2004 && !ns.EndsWith(".$cmd")) {
							LegacyReply(stream, requestId, opCode, ns, body);
							continue;
						}
						if (opCode == 2004) {
							// The command document follows the name's terminator, the skip count
							// and the number to return.
							at = Array.IndexOf(body, (byte)0, 4) + 1 + 8;
						} else {
							// The command starts past the four flag bytes and the kind byte of the
							// first section.
							at = 5;
						}
						byte[] command = new byte[BitConverter.ToInt32(body, at)];
						Array.Copy(body, at, command, 0, command.Length);
						// The command's name is its first key, which starts after the 4-byte
						// length and the type byte, at offset 5.
						string name = Encoding.UTF8.GetString(command, 5, Array.IndexOf(command, (byte)0, 5) - 5);
						lock (Commands) {
							Commands.Add(name);
							Requests.Add(command);
						}
						byte[] reply = Encode(Reply(name, command));
						MemoryStream message = new MemoryStream();
						// The length is written as 0 and filled in once the whole message is
						// known; the reply's own id is 1, and it answers requestId.
						Write(message, 0);
						Write(message, 1);
						Write(message, requestId);
						if (opCode == 2004) {
							// OP_REPLY (opcode 1): no flags, cursor id 0, starting at 0, one
							// document.
							Write(message, 1);
							Write(message, 0);
							message.Write(BitConverter.GetBytes(0L), 0, 8);
							Write(message, 0);
							Write(message, 1);
						} else {
							// OP_MSG (2013) with no flags and one kind-0 section.
							Write(message, 2013);
							Write(message, 0);
							message.WriteByte(0);
						}
						message.Write(reply, 0, reply.Length);
						byte[] bytes = message.ToArray();
						Array.Copy(BitConverter.GetBytes(bytes.Length), bytes, 4);
						stream.Write(bytes, 0, bytes.Length);
					}
				} catch (IOException) {
				}
			}
		}

		/// <summary>
		/// A legacy OP_QUERY on a collection (its "$query" filter is not applied, its "$orderby" is; skip; a
		/// numberToReturn n > 0 is a batch, the rest on OP_GET_MORE; n < 0 is -n documents and no cursor) or an
		/// OP_GET_MORE, answered with an OP_REPLY.
		/// </summary>
		private void LegacyReply(Stream stream, int requestId, int opCode, string ns, byte[] body) {
			// at points just past the namespace; in a query, the skip is at at, the number to
			// return at at + 4, and the query document at at + 8.
			int at = Array.IndexOf(body, (byte)0, 4) + 1;
			// An OP_GET_MORE continues from the documents left by the last answer.
			Doc[] found = rest;
			if (opCode == 2004) {
				Doc query = Decode(body, at + 8);
				lock (Commands) {
					Commands.Add(ns);
					Requests.Add(body.Skip(at + 8).ToArray());
				}
				// The collection name is whatever follows the first dot, so "test.rooms" reads
				// "rooms"; the query's $orderby becomes the sort and the message's skip count the
				// skip.
				found = SortAndLimit(collections[ns.Substring(ns.IndexOf('.') + 1)], new Doc().Add("sort", Field(query, "$orderby")).Add("skip", BitConverter.ToInt32(body, at)));
			}
			int count = BitConverter.ToInt32(body, at + 4);
			// 0 returns everything; n > 0 returns n and keeps the rest; n < 0 returns -n and drops
			// the rest. With four documents, 2 gives a batch of two plus a cursor, and -2 gives a
			// batch of two and no cursor.
			Doc[] batch = count == 0 ? found : found.Take(Math.Abs(count)).ToArray();
			rest = count > 0 ? found.Skip(count).ToArray() : new Doc[0];
			MemoryStream message = new MemoryStream();
			foreach (int value in new[] { 0, 1, requestId, 1, 0 }) {
				Write(message, value);
			}
			// The cursor id is nonzero only while documents remain, which tells the client to ask
			// for more.
			message.Write(BitConverter.GetBytes(rest.Length > 0 ? 9L : 0L), 0, 8);
			Write(message, 0);
			Write(message, batch.Length);
			foreach (Doc document in batch) {
				byte[] bytes = Encode(document);
				message.Write(bytes, 0, bytes.Length);
			}
			byte[] reply = message.ToArray();
			Array.Copy(BitConverter.GetBytes(reply.Length), reply, 4);
			stream.Write(reply, 0, reply.Length);
		}

		/// <summary>The version buildinfo answers (below 3.6: the legacy query path).</summary>
		public string Version = "6.0.0";

		private Doc Reply(string name, byte[] command) {
			switch (name.ToLowerInvariant()) {
			case "buildinfo":
				return new Doc().Add("version", Version).Add("ok", 1.0);
			case "listcollections": {
				List<object> names = new List<object>();
				// Every collection key is listed with type "collection", all in one first batch.
				foreach (string collection in collections.Keys) {
					names.Add(new Doc().Add("name", collection).Add("type", "collection"));
				}
				return Cursor("test.$cmd.listCollections", names.ToArray());
			}
			case "find": {
				// The collection is the first field's string value. Its length sits at offset 10,
				// after the document length, type byte and "find" with its zero; that length
				// counts the terminator, hence the - 1.
				string collection = Encoding.UTF8.GetString(command, 14, BitConverter.ToInt32(command, 10) - 1);
				Doc[] documents;
				if (!collections.TryGetValue(collection, out documents)) {
					// A missing collection gets code 26 with this message.
					return new Doc().Add("ok", 0.0).Add("code", 26).Add("errmsg", "ns does not exist");
				}
				Doc[] found = SortAndLimit(documents, Decode(command, 0));
				// With PageSize 2 and three documents, two go in firstBatch with cursor id 7 and
				// one waits in rest.
				if (PageSize > 0 && found.Length > PageSize) {
					rest = found.Skip(PageSize).ToArray();
					return new Doc().Add("cursor", new Doc().Add("firstBatch", found.Take(PageSize).ToArray()).Add("id", 7L).Add("ns", "test." + collection)).Add("ok", 1.0);
				}
				return Cursor("test." + collection, found);
			}
			case "getmore":
				// Returns all leftover documents at once with cursor id 0, which ends the cursor.
				return new Doc().Add("cursor", new Doc().Add("nextBatch", rest).Add("id", 0L).Add("ns", "test.rest")).Add("ok", 1.0);
			default:
				// Looked up by the command name as received, case included.
				if (Answers.ContainsKey(name)) {
					return Answers[name];
				}
				// This is the error text the tests match when no answer is set.
				return new Doc().Add("ok", 0.0).Add("code", 59).Add("errmsg", "no such command: '" + name + "'");
			}
		}

		/// <summary>The documents in the find command's "sort" order (numbers by value, else as text), after its "skip", up to its "limit".</summary>
		private static Doc[] SortAndLimit(Doc[] documents, Doc find) {
			List<Doc> sorted = new List<Doc>(documents);
			Doc sort = (Doc)Field(find, "sort");
			if (sort != null) {
				Comparison<Doc> order = (a, b) => {
					foreach (KeyValuePair<string, object> key in sort) {
						object x = Field(a, key.Key), y = Field(b, key.Key);
						// A missing or null value sorts before any other when ascending. If either
						// side is text, both compare as ordinal text; otherwise both compare as
						// doubles, so 10 and 10.5 compare by value.
						int c = x == null || y == null ? (x == null ? 0 : 1) - (y == null ? 0 : 1)
							: x is string || y is string ? string.CompareOrdinal(x.ToString(), y.ToString()) : Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
						if (c != 0) {
							// A negative direction, such as -1, reverses the comparison for that
							// key.
							return Convert.ToInt32(key.Value) < 0 ? -c : c;
						}
					}
					return 0;
				};
				// OrderBy is stable, so documents that compare equal keep their stored order.
				sorted = sorted.OrderBy(d => d, Comparer<Doc>.Create(order)).ToList();
			}
			// A missing skip is null, which Convert.ToInt32 turns into 0.
			sorted = sorted.Skip(Convert.ToInt32(Field(find, "skip"))).ToList();
			object limit = Field(find, "limit");
			// A missing or zero limit keeps every document.
			return (limit != null && Convert.ToInt32(limit) > 0 ? sorted.Take(Convert.ToInt32(limit)) : sorted).ToArray();
		}

		/// <summary>
		/// Returns the first field with exactly that name, or null both when it is missing and when
		/// its value is null.
		/// </summary>
		private static object Field(Doc document, string name) {
			foreach (KeyValuePair<string, object> field in document) {
				if (field.Key == name) {
					return field.Value;
				}
			}
			return null;
		}

		/// <summary>The document of the BSON at the offset (the types the tests send; others end the reading).</summary>
		private static Doc Decode(byte[] bson, int at) {
			Doc document = new Doc();
			// end is the offset of the document's closing zero byte.
			int end = at + BitConverter.ToInt32(bson, at) - 1;
			at += 4;
			while (at < end) {
				byte type = bson[at++];
				int zero = Array.IndexOf(bson, (byte)0, at);
				string name = Encoding.UTF8.GetString(bson, at, zero - at);
				at = zero + 1;
				switch (type) {
				case 1: document.Add(name, BitConverter.ToDouble(bson, at)); at += 8; break;
				// The stored length counts the terminating zero, which is left out of the value
				// and then skipped.
				case 2: document.Add(name, Encoding.UTF8.GetString(bson, at + 4, BitConverter.ToInt32(bson, at) - 1)); at += 4 + BitConverter.ToInt32(bson, at); break;
				// Arrays are read as documents keyed "0", "1" and so on.
				case 3: case 4: document.Add(name, Decode(bson, at)); at += BitConverter.ToInt32(bson, at); break;
				case 8: document.Add(name, bson[at] != 0); at += 1; break;
				case 10: document.Add(name, null); break;
				case 16: document.Add(name, BitConverter.ToInt32(bson, at)); at += 4; break;
				case 18: document.Add(name, BitConverter.ToInt64(bson, at)); at += 8; break;
				// Any other type, such as a date, stops the reading and returns the fields read so
				// far.
				default: return document;
				}
			}
			return document;
		}

		private static Doc Cursor(string ns, object[] batch) {
			// Cursor id 0 tells the client there are no further batches.
			return new Doc().Add("cursor", new Doc().Add("firstBatch", batch).Add("id", 0L).Add("ns", ns)).Add("ok", 1.0);
		}

		private static byte[] ReadExactly(Stream stream, int count) {
			byte[] buffer = new byte[count];
			int done = 0;
			while (done < count) {
				// Read may return fewer bytes than asked, so this loops. A return of 0 means the
				// peer closed, and the EndOfStreamException, an IOException, ends Answer's loop.
				int read = stream.Read(buffer, done, count - done);
				if (read <= 0) {
					throw new EndOfStreamException();
				}
				done += read;
			}
			return buffer;
		}

		private static void Write(Stream stream, int value) {
			stream.Write(BitConverter.GetBytes(value), 0, 4);
		}

		/// <summary>The BSON of a document.</summary>
		public static byte[] Encode(Doc document) {
			MemoryStream body = new MemoryStream();
			foreach (KeyValuePair<string, object> field in document) {
				WriteElement(body, field.Key, field.Value);
			}
			return Wrap(body.ToArray());
		}

		private static byte[] Wrap(byte[] body) {
			// The result is four length bytes, the elements, and a closing zero that the new array
			// already holds, so an empty document is 5 bytes long.
			byte[] result = new byte[body.Length + 5];
			Array.Copy(BitConverter.GetBytes(result.Length), result, 4);
			Array.Copy(body, 0, result, 4, body.Length);
			return result;
		}

		private static void WriteElement(MemoryStream stream, string name, object value) {
			byte[] bytes;
			byte type;
			if (value == null) {
				type = 10;
				bytes = new byte[0];
			} else if (value is string) {
				type = 2;
				byte[] text = Encoding.UTF8.GetBytes((string)value);
				bytes = new byte[text.Length + 5];
				// The length counts the terminator, which is the zero already left at the array's
				// end.
				Array.Copy(BitConverter.GetBytes(text.Length + 1), bytes, 4);
				Array.Copy(text, 0, bytes, 4, text.Length);
			} else if (value is int) {
				type = 16;
				bytes = BitConverter.GetBytes((int)value);
			} else if (value is long) {
				type = 18;
				bytes = BitConverter.GetBytes((long)value);
			} else if (value is double) {
				type = 1;
				bytes = BitConverter.GetBytes((double)value);
			} else if (value is bool) {
				type = 8;
				bytes = new[] { (bool)value ? (byte)1 : (byte)0 };
			} else if (value is DateTime) {
				type = 9;
				// Milliseconds since the Unix epoch; DateTime subtraction ignores Kind, so a local
				// value is taken as if it were UTC.
				bytes = BitConverter.GetBytes((long)((DateTime)value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
			} else if (value is Doc) {
				type = 3;
				bytes = Encode((Doc)value);
			} else {
				// Any other value must be an object[]; its items become a document keyed "0", "1"
				// and so on, written with type 4.
				type = 4;
				Doc items = new Doc();
				object[] array = (object[])value;
				for (int i = 0; i < array.Length; i++) {
					items.Add(i.ToString(), array[i]);
				}
				bytes = Encode(items);
			}
			stream.WriteByte(type);
			byte[] key = Encoding.UTF8.GetBytes(name);
			stream.Write(key, 0, key.Length);
			stream.WriteByte(0);
			stream.Write(bytes, 0, bytes.Length);
		}

		public void Dispose() {
			// Stopping the listener ends the accept loop; client threads are background threads
			// and end with their connections or the process.
			listener.Stop();
		}
	}
}
