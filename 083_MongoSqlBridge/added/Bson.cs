/*
 * Builds BSON documents and wire-message bytes, and reads BSON replies back into element trees.
 * BsonWriter keeps a stack of frames: each open element collects its value in its own buffer and,
 * when closed, appends its type code, name and bytes to the enclosing frame, so elements must be
 * opened and closed in nested order between StartDocument and EndDocument. EndDocument prefixes
 * the root's bytes with their length; ToArray, d and x read only the last finished document, or an
 * empty array before any. On the reading side, DocumentListReader holds back partial bytes until a
 * whole length-prefixed document is present, has BsonReader decode it into a ResponseElement tree,
 * and signals the callbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>BSON element type codes.</summary>
	internal static class TYPE {
		/// <summary>
		/// 1 is the double code in the writer's and the reader's switches; 2, 3, 4 and 8 below are
		/// string, embedded document, array and boolean there.
		/// </summary>
		public const int aGn = 1;
		public const int aGo = 2;
		public const int aGq = 3;
		public const int aGv = 4;
		public const int aGr = 8;
	}

	/// <summary>
	/// Writes one BSON document: StartDocument (c), then elements, each opened with its name and type code
	/// (StartElement, d), given its value (WriteValue, a) and closed (EndElement, r); a document (3) or an
	/// array (4) element holds the elements written until it is closed. EndDocument (e) closes the document.
	/// </summary>
	internal sealed class BsonWriter {
		/// <summary>
		/// One open element, or the root document with Type 3; Body holds only the bytes of its
		/// value or of its children, without its own header.
		/// </summary>
		private sealed class Frame {
			internal MemoryStream Body = new MemoryStream();
			internal string Name;
			internal int Type;
			internal bool HasValue;
		}

		private readonly Stack<Frame> frames = new Stack<Frame>();
		/// <summary>
		/// Stays empty until the first EndDocument; StartDocument does not reset it, so between
		/// documents it still holds the previous one.
		/// </summary>
		private byte[] bytes = new byte[0];

		/// <summary>The errors of the values that could not be written are collected in the writer given (may be null).</summary>
		public BsonWriter(ScriptWriter errors) {
			Errors = errors;
		}

		internal ScriptWriter Errors { get; }

		public void StartDocument() {
			// Clearing drops any elements left open by an unfinished document, so every document
			// starts from a single root frame.
			frames.Clear();
			frames.Push(new Frame { Type = 3 });
		}

		public void c() {
			StartDocument();
		}

		public void StartElement(string name, int type) {
			frames.Push(new Frame { Name = name, Type = type });
		}

		public void d(string name, int type) {
			StartElement(name, type);
		}

		public void WriteValue(object value) {
			// The value goes to the innermost open element; calling this with only the root open
			// writes loose value bytes into the document body.
			Frame frame = frames.Peek();
			WriteScalar(frame.Body, frame.Type, value);
			// Set only after WriteScalar returns, so a value whose conversion threw leaves the
			// element with no value.
			frame.HasValue = true;
		}

		public void a(object value) {
			WriteValue(value);
		}

		public void a(string value) {
			WriteValue(value);
		}

		public void a(int value) {
			WriteValue(value);
		}

		public void a(long value) {
			WriteValue(value);
		}

		public void a(bool value) {
			WriteValue(value);
		}

		/// <summary>Closes the element: its bytes go into the enclosing document.</summary>
		public void EndElement() {
			Frame frame = frames.Pop();
			// The root frame is never popped here, so EndElement needs a matching StartElement;
			// with only the root left, Pop empties the stack and Peek throws.
			Frame parent = frames.Peek();
			int type = frame.Type;
			byte[] value;
			// Documents and arrays take their children's bytes wrapped with a length prefix and a
			// trailing zero; array children are expected to be named "0", "1", and so on by the
			// caller.
			if (type == 3 || type == 4) {
				value = Wrap(frame.Body.ToArray());
			} else if (!frame.HasValue) {
				// An element closed without a value, including one whose value failed, is written
				// as BSON null: type 10 with no value bytes.
				type = 10;
				value = new byte[0];
			} else {
				value = frame.Body.ToArray();
			}
			// Element layout: type byte, name as a zero-terminated UTF-8 string, then the value
			// bytes.
			parent.Body.WriteByte((byte)type);
			WriteCString(parent.Body, frame.Name);
			parent.Body.Write(value, 0, value.Length);
		}

		public void r() {
			EndElement();
		}

		public void EndDocument() {
			Frame frame = frames.Pop();
			bytes = Wrap(frame.Body.ToArray());
		}

		public void e() {
			EndDocument();
		}

		public byte[] ToArray() {
			return bytes;
		}

		/// <summary>The document's bytes.</summary>
		public byte[] d() {
			return bytes;
		}

		/// <summary>The document's length.</summary>
		public int m() {
			return bytes.Length;
		}

		/// <summary>Writes the document into a wire message.</summary>
		public void x(WireWriter writer) {
			// Copies the bytes as they stand, so EndDocument must run first or the previous
			// document, or nothing, is written.
			writer.pZ(bytes, 0, bytes.Length);
		}

		private static byte[] Wrap(byte[] body) {
			// The 5 extra bytes are the 4-byte length and the zero that ends the document; the
			// length counts both, e.g. an empty body gives 05 00 00 00 00.
			byte[] result = new byte[body.Length + 5];
			ByteWriter.F(result, 0, result.Length);
			Array.Copy(body, 0, result, 4, body.Length);
			return result;
		}

		internal static void WriteCString(Stream stream, string text) {
			byte[] b = Encoding.UTF8.GetBytes(text ?? "");
			stream.Write(b, 0, b.Length);
			stream.WriteByte(0);
		}

		private void WriteScalar(Stream stream, int type, object value) {
			try {
				byte[] b;
				switch (type) {
				case 1:
					b = BitConverter.GetBytes(Convert.ToDouble(value, CultureInfo.InvariantCulture));
					break;
				case 2:
				case 13:
				case 14: {
					byte[] text = Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
					b = new byte[text.Length + 5];
					// String length counts the UTF-8 bytes plus the terminator: "ab" gives 03 00
					// 00 00 61 62 00.
					ByteWriter.F(b, 0, text.Length + 1);
					Array.Copy(text, 0, b, 4, text.Length);
					break;
				}
				case 3:
				case 4:
					// an embedded document given as its bytes
					b = (byte[])value;
					break;
				case 5: {
					byte[] data = value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
					b = new byte[data.Length + 5];
					// Binary layout is length, one subtype byte left at 0, then the data, which is
					// why it is copied at offset 5 while the length counts only the data.
					ByteWriter.F(b, 0, data.Length);
					Array.Copy(data, 0, b, 5, data.Length);
					break;
				}
				case 7:
					b = ParseObjectId(Convert.ToString(value, CultureInfo.InvariantCulture));
					break;
				case 8:
					b = new[] { ToBoolean(value) ? (byte)1 : (byte)0 };
					break;
				case 9: {
					// Text without a zone is read as UTC, and the stored value is whole
					// milliseconds since the Unix epoch as an int64.
					DateTime time = value is DateTime ? (DateTime)value : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
					long ms = (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
					b = BitConverter.GetBytes(ms);
					break;
				}
				case 10:
					b = new byte[0];
					break;
				case 16:
					b = BitConverter.GetBytes(Convert.ToInt32(value, CultureInfo.InvariantCulture));
					break;
				case 17:
				case 18:
					b = BitConverter.GetBytes(Convert.ToInt64(value, CultureInfo.InvariantCulture));
					break;
				default:
					// This is kept out of the catch filter below, so an unknown type code is not
					// copied to Errors.
					throw new NotSupportedException("BSON type " + type + " can't be written.");
				}
				stream.Write(b, 0, b.Length);
			} catch (Exception ex) when (Errors != null && !(ex is NotSupportedException)) {
				Errors.gZ(ex.Message);
				throw;
			}
		}

		private static bool ToBoolean(object value) {
			if (value is bool) {
				return (bool)value;
			}
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			return StringHelper.lr(text, false);
		}

		private static byte[] ParseObjectId(string hex) {
			// An ObjectId must be exactly 24 hexadecimal characters, two per byte; a non-hex pair
			// makes byte.Parse throw FormatException.
			if (hex == null || hex.Length != 24) {
				throw new FormatException("'" + hex + "' is not an ObjectId.");
			}
			byte[] id = new byte[12];
			for (int i = 0; i < 12; i++) {
				id[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return id;
		}

		internal static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}

	/// <summary>The bytes of a wire message (little-endian).</summary>
	internal sealed class WireWriter {
		private readonly MemoryStream stream = new MemoryStream();

		/// <summary>An int32.</summary>
		public void LE(int value) {
			// BitConverter uses the machine's byte order, unlike ByteWriter.F, which fixes it.
			stream.Write(BitConverter.GetBytes(value), 0, 4);
		}

		/// <summary>An int64.</summary>
		public void LA(long value) {
			stream.Write(BitConverter.GetBytes(value), 0, 8);
		}

		/// <summary>A byte.</summary>
		public void Lw(int value) {
			stream.WriteByte((byte)value);
		}

		/// <summary>A C string.</summary>
		public void G(string value) {
			BsonWriter.WriteCString(stream, value);
		}

		/// <summary>Bytes as they are.</summary>
		public void LV(byte[] value) {
			stream.Write(value, 0, value.Length);
		}

		public void pZ(byte[] value, int offset, int length) {
			stream.Write(value, offset, length);
		}

		/// <summary>The bytes written.</summary>
		public byte[] LH() {
			return stream.ToArray();
		}

		/// <summary>The count of bytes written.</summary>
		public int Ls() {
			return (int)stream.Length;
		}
	}

	/// <summary>Puts an int32 into a buffer.</summary>
	internal static class ByteWriter {
		/// <summary>
		/// Writes low byte first whatever the machine's order: 261 gives 05 01 00 00.
		/// </summary>
		public static void F(byte[] buffer, int offset, int value) {
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}
	}

	/// <summary>A message written for the wire.</summary>
	internal interface IWireMessage {
		byte[] GetBuffer();
	}

	/// <summary>
	/// An element of a reply document: its name (X), type code (dmg), value (v), parent (O) and, for a
	/// document or an array, its elements.
	/// </summary>
	internal sealed class ResponseElement {
		private readonly ItemList<ResponseElement> children = new ItemList<ResponseElement>();

		public string Name;
		public int Type;
		public object Value;
		public ResponseElement Parent;

		public string X {
			get { return Name; }
			set { Name = value; }
		}

		public int dmg {
			get { return Type; }
			set { Type = value; }
		}

		public object v {
			get { return Value; }
			set { Value = value; }
		}

		public ResponseElement O {
			get { return Parent; }
			set { Parent = value; }
		}

		public int ChildCount() {
			return children.Size();
		}

		public int r() {
			return ChildCount();
		}

		public ResponseElement GetChild(int index) {
			return children.Get(index);
		}

		public ResponseElement I(int index) {
			return GetChild(index);
		}

		public void AddChild(ResponseElement child) {
			// Adding sets the child's Parent, so a tree built through this method can be walked
			// upward from any element.
			child.Parent = this;
			children.Add(child);
		}

		public void W(ResponseElement child) {
			AddChild(child);
		}

		/// <summary>The elements.</summary>
		public ItemList<ResponseElement> F() {
			return children;
		}

		/// <summary>Lets go of the elements.</summary>
		public void b() {
			// Only the list is emptied; the removed children still name this element as their
			// Parent.
			children.Clear();
		}

		/// <summary>The element with the name, or null.</summary>
		public ResponseElement t(string name) {
			return Find(name);
		}

		/// <summary>The element with the name, or null.</summary>
		internal ResponseElement Find(string name) {
			foreach (ResponseElement child in children) {
				// Ordinal, case-sensitive match; the first child with the name wins when names
				// repeat, and a null name finds a child with a null name.
				if (name == child.Name) {
					return child;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The part's BSON reader callbacks; RowCursor2 answers each with nothing, and each reader answers the
	/// ones it reads under its own names.
	/// </summary>
	internal interface DocumentListOptions {
		void OnStringStart(string value);
		void CaptureCursor(string name);
		void OnIntAndString(int number, string value);
		void OnStringAndInt(string value, int number);
		void OnInt64(long value);
		void OnInt32(int value);
		void OnDecimal(decimal? value);
		void OnDouble(double? value);
		void OnBoolean(bool value);
		void Li(string name);
		void LN(string name);
		void AC(int a, string b);
		void AM(string a, int b);
		void LC(long a);
		void LM(int a);
		void LZ(decimal? d);
		void uR(double? d);
		void uo(bool b);
		void OnString(string value);
		void FlushFields(string name);
		void OnIntegerString(int value, string name);
		void OnStringInteger(string name, int value);
		void OnNullableDecimal(decimal? value);
		void OnNullableDouble(double? value);
	}

	/// <summary>
	/// Reads BSON documents from bytes given in pieces; each whole document becomes an element tree in the
	/// list (t, GetDocuments), and its end is told to the callbacks with a null name.
	/// </summary>
	internal sealed class DocumentListReader {
		private readonly DocumentListOptions callbacks;
		private readonly ItemList<ResponseElement> documents = new ItemList<ResponseElement>();
		private byte[] pending = new byte[0];

		public DocumentListReader(DocumentListOptions callbacks) {
			this.callbacks = callbacks;
		}

		public ItemList<ResponseElement> GetDocuments() {
			return documents;
		}

		public ItemList<ResponseElement> t() {
			return documents;
		}

		public void I(byte[] data, int offset, int count) {
			Write(data, offset, count);
		}

		public void Write(byte[] data, int offset, int count) {
			// Bytes left from earlier calls come first, so a document split over several calls is
			// read once its last piece arrives.
			byte[] all = new byte[pending.Length + count];
			Array.Copy(pending, 0, all, 0, pending.Length);
			Array.Copy(data, offset, all, pending.Length, count);
			int at = 0;
			// The 4-byte length prefix must be present before the document's size is known; fewer
			// bytes wait for the next call.
			while (all.Length - at >= 4) {
				int length = BitConverter.ToInt32(all, at);
				// No BSON document is shorter than 5 bytes; on this error the bytes of this call
				// are not added to the held-back ones.
				if (length < 5) {
					throw new InvalidDataException("The reply holds a document of length " + length + ".");
				}
				// For example a 22-byte document given in 10-byte pieces: the first two calls keep
				// 10 and 20 bytes, and the third parses it and keeps the remaining 8.
				if (all.Length - at < length) {
					break;
				}
				ResponseElement document = new ResponseElement { Type = 3 };
				BsonReader.ReadDocument(all, at, document);
				at += length;
				documents.Add(document);
				// A null name marks the end of a document for each of the three callbacks.
				if (callbacks != null) {
					callbacks.CaptureCursor(null);
					callbacks.LN(null);
					callbacks.FlushFields(null);
				}
			}
			// Whatever follows the last whole document is kept for the next call.
			pending = new byte[all.Length - at];
			Array.Copy(all, at, pending, 0, pending.Length);
		}
	}

	/// <summary>Decodes BSON into element trees.</summary>
	internal static class BsonReader {
		/// <summary>Reads the document at the offset into the element's children.</summary>
		public static void ReadDocument(byte[] data, int offset, ResponseElement target) {
			int length = BitConverter.ToInt32(data, offset);
			// end is the position of the document's closing zero, so the loop stops before it.
			int end = offset + length - 1;
			int at = offset + 4;
			while (at < end) {
				// Read as signed so the MaxKey and MinKey bytes come out as 127 and -1, matching
				// the cases in ReadValue.
				int type = (sbyte)data[at++];
				int nameEnd = Array.IndexOf(data, (byte)0, at);
				string name = Encoding.UTF8.GetString(data, at, nameEnd - at);
				at = nameEnd + 1;
				ResponseElement element = new ResponseElement { Name = name, Type = type };
				target.AddChild(element);
				at = ReadValue(data, at, element);
			}
		}

		private static int ReadValue(byte[] data, int at, ResponseElement element) {
			switch (element.Type) {
			case 1:
				element.Value = BitConverter.ToDouble(data, at);
				return at + 8;
			case 2:
			case 13:
			case 14: {
				int length = BitConverter.ToInt32(data, at);
				// The stored length includes the terminator, which is left out of the value.
				element.Value = Encoding.UTF8.GetString(data, at + 4, length - 1);
				return at + 4 + length;
			}
			case 3:
			case 4: {
				int length = BitConverter.ToInt32(data, at);
				// A nested document or array is read into this element's children; the element's
				// Value stays null.
				ReadDocument(data, at, element);
				return at + length;
			}
			case 5: {
				int length = BitConverter.ToInt32(data, at);
				byte[] value = new byte[length];
				// The subtype byte at at+4 is skipped and not kept.
				Array.Copy(data, at + 5, value, 0, length);
				element.Value = value;
				return at + 5 + length;
			}
			// Undefined, null, MaxKey and MinKey carry no value bytes.
			case 6:
			case 10:
			case 127:
			case -1:
				element.Value = null;
				return at;
			case 7: {
				StringBuilder hex = new StringBuilder();
				for (int i = 0; i < 12; i++) {
					// Gives the 24 lowercase hex characters that ParseObjectId accepts back.
					hex.Append(data[at + i].ToString("x2", CultureInfo.InvariantCulture));
				}
				element.Value = hex.ToString();
				return at + 12;
			}
			case 8:
				element.Value = data[at] != 0;
				return at + 1;
			case 9:
				// AddMilliseconds on the UTC epoch yields a UTC DateTime.
				element.Value = BsonWriter.Epoch.AddMilliseconds(BitConverter.ToInt64(data, at));
				return at + 8;
			case 11: {
				int patternEnd = Array.IndexOf(data, (byte)0, at);
				int optionsEnd = Array.IndexOf(data, (byte)0, patternEnd + 1);
				// A regular expression is two zero-terminated strings, turned into
				// "/pattern/options".
				element.Value = "/" + Encoding.UTF8.GetString(data, at, patternEnd - at) + "/" + Encoding.UTF8.GetString(data, patternEnd + 1, optionsEnd - patternEnd - 1);
				return optionsEnd + 1;
			}
			case 16:
				element.Value = BitConverter.ToInt32(data, at);
				return at + 4;
			case 17:
			case 18:
				element.Value = BitConverter.ToInt64(data, at);
				return at + 8;
			case 19:
				element.Value = ReadDecimal128(data, at);
				return at + 16;
			default:
				throw new InvalidDataException("The reply holds an element of BSON type " + element.Type + ", which this reader does not know.");
			}
		}

		private static decimal ReadDecimal128(byte[] data, int at) {
			ulong low = BitConverter.ToUInt64(data, at);
			ulong high = BitConverter.ToUInt64(data, at + 8);
			// The top bit is the sign; it is applied at the end, after the magnitude is built.
			bool negative = (high & 0x8000000000000000UL) != 0;
			// Fourteen exponent bits with a bias of 6176: a stored 6174 gives -2, so a coefficient
			// of 12345 becomes 123.45.
			int exponent = (int)((high >> 49) & 0x3FFF) - 6176;
			// The coefficient is the low 49 bits of the high word above the whole low word.
			ulong highCoefficient = high & 0x1FFFFFFFFFFFFUL;
			System.Numerics.BigInteger coefficient = (new System.Numerics.BigInteger(highCoefficient) << 64) + new System.Numerics.BigInteger(low);
			// The cast throws OverflowException for a coefficient beyond decimal's range, as the
			// multiplying loop does for too large a result.
			decimal value = (decimal)coefficient;
			// Each negative exponent step divides by ten; past decimal's 28-digit scale, the low
			// digits are rounded away.
			for (; exponent < 0; exponent++) {
				value /= 10;
			}
			for (; exponent > 0; exponent--) {
				value *= 10;
			}
			return negative ? -value : value;
		}
	}
}
