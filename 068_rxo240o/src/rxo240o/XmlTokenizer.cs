using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace rxo240o
{
	/// <summary>
	/// Incremental XML tokenizer driven by an integer state. Input is kept in dty, and every
	/// position field is an index into it. CompactBuffer shifts all of those indexes whenever
	/// consumed characters are dropped.
	/// </summary>
	class XmlTokenizer {

        static XmlTokenizer() {
			// Matches name=value pairs in a processing instruction. The value may be
			// single-quoted, double-quoted, or an unquoted run of word characters. Group 1 is the
			// name and group 3 is the value, which is what EndProcessingInstruction reads.
			attributePattern = new CompiledPattern("(\\w*)=(\"|')?((?:(?<=')[^']*)|(?:(?<=\")[^\"]*)|[\\w]*)\\2?");
			// Character class table indexed by UTF-16 code unit. Bit 1 marks whitespace, bit 2 a
			// name start character and bit 4 a name character. Every name start character is given
			// both bits 2 and 4 (value 6).
			dtw = new byte[65536];
			dtw[32] |= 1;
			dtw[9] |= 1;
			dtw[10] |= 1;
			dtw[13] |= 1;
			dtw[12] |= 1;
			dtw[58] |= 6;
			dtw[95] |= 6;
			for (int i_ = 65; i_ <= 90; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 97; i_ <= 122; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 192; i_ <= 214; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 216; i_ <= 246; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 248; i_ <= 767; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 880; i_ <= 893; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 895; i_ <= 8191; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 8204; i_ <= 8205; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 8304; i_ <= 8591; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 11264; i_ <= 12271; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 12289; i_ <= 55295; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 63744; i_ <= 64975; ++i_) {
				dtw[i_] |= 6;
			}
			for (int i_ = 65008; i_ <= 65533; ++i_) {
				dtw[i_] |= 6;
			}
			// These characters only get bit 4, so they may continue a name but not start one. For
			// example, "a1" is a name, but "<1" falls back to text in state 2.
			dtw[45] |= 4;
			dtw[46] |= 4;
			dtw[183] |= 4;
			for (int i_ = 48; i_ <= 57; ++i_) {
				dtw[i_] |= 4;
			}
			for (int i_ = 768; i_ <= 879; ++i_) {
				dtw[i_] |= 4;
			}
			for (int i_ = 8255; i_ <= 8256; ++i_) {
				dtw[i_] |= 4;
			}
		}

		private static CompiledPattern attributePattern;
		public static byte[] dtw;
		/// <summary>
		/// Copy of the shared static table. Any change made through the public dtw field affects
		/// every instance.
		/// </summary>
		private byte[] charClasses = dtw;
		private int consumed;
		private int tokenEnd;
		private int state = 0;
		private NamespaceScopes scopes;
		private TokenNameTable nameTable = null;
		private int textStart;
		private int textEnd;
		private int valueStart;
		private int valueEnd;
		private int entityStart;
		private int entityEnd;
		private int tagStart;
		private string elementName = null;
		private string attributeName = null;
		protected System.Text.StringBuilder dty = null;
		protected ItemStack<string> O = null;
		protected ObjectList dua = null;
		private bool enabled = true;
		protected NamespaceContext dub = null;
		private int nestingLimit = 3;
		private bool preserveWhitespace = false;
		private bool lenient = false;
		private int position = 0;
		private JZB entityValue = new JZB();
		private bool hasEntityValue = false;
		private IXmlTokenizerReceiver handler = null;
		private bool checkNames = true;
		private bool ignoreComments = false;
		private bool ignoreEntities = false;
		private bool skipEntityCallback = false;
		private bool decodeNameEscapes = false;
		private bool normalizeNewlines = false;
		private string encoding = "";
		private ItemStack<PendingXmlEntry> pendingEntries = new ItemStack<PendingXmlEntry>();

		public XmlTokenizer(object target, object options) {
			if (target is IXmlTokenizerReceiver) {
				handler = (IXmlTokenizerReceiver)target;
			}
			Initialize();
		}

		/// <summary>
		/// Drops the buffers and collections. Every method that reads dty or O will then throw
		/// until ResetState runs again.
		/// </summary>
		public void c() {
			O = null;
			scopes = null;
			dua = null;
			nameTable = null;
			dub = null;
			dty = null;
			GC.SuppressFinalize(this);
		}

		public void F(bool value) {
			decodeNameEscapes = value;
		}
		public bool d() {
			return normalizeNewlines;
		}
		public void k(bool value) {
			normalizeNewlines = value;
		}
		public string s() {
			// textStart and textEnd must lie within dty and satisfy textStart <= textEnd, or
			// ToString throws.
			string result = System.Convert.ToString(dty.ToString(textStart, textEnd - textStart));
			return result;
		}
		public string I() {
			string result = System.Convert.ToString(dty.ToString(valueStart, valueEnd - valueStart));
			return result;
		}
		/// <summary>
		/// When the attribute value contained entities, the decoded prefix is in entityValue and
		/// the raw tail since the last entity is appended here. Otherwise the raw slice is
		/// returned, and an empty string when the range is empty or inverted.
		/// </summary>
		public string E() {
			string result;
			if (hasEntityValue) {
				if (valueStart < valueEnd) {
					// This appends to entityValue, so calling it twice for the same value repeats
					// the tail.
					entityValue.We(dty.ToString(valueStart, valueEnd - valueStart));
				}
				result = System.Convert.ToString(entityValue.ToString());
			} else {
				result = ((valueEnd <= valueStart) ? "" : System.Convert.ToString(dty.ToString(valueStart, valueEnd - valueStart)));
			}
			return result;
		}
		public string y(int start, int end) {
			string str = System.Convert.ToString(dty.ToString(start, end - start));
			return str;
		}
		
		
		void Initialize() {
			O = new ItemStack<string>();
			scopes = new NamespaceScopes();
			dua = new ObjectList();
			ResetState();
		}

		/// <summary>
		/// Must run after Initialize has created O, scopes and dua, because it clears them. The
		/// buffer and name table are replaced rather than cleared.
		/// </summary>
		void ResetState() {
			state = 0;
			elementName = "";
			attributeName = "";
			position = 0;
			tagStart = 0;
			consumed = 0;
			tokenEnd = 0;
			textStart = 0;
			textEnd = 0;
			valueStart = 0;
			valueEnd = 0;
			entityStart = 0;
			entityEnd = 0;
			O.s();
			scopes.UA();
			dub = null;
			dua.Clear();
			nameTable = new TokenNameTable();
			dty = new System.Text.StringBuilder();
		}

		public string V() {
			string result = System.Convert.ToString(E());
			return result;
		}
		
		/// <summary>
		/// This function is used to get a character array into the XML Buffer.
		/// </summary>
		/// <param name="buffer">Buffer which has to filled.</param>
		/// <param name="offset">Not used; the characters are copied to the start of the buffer.</param>
		/// <param name="count">The max number of characters that may be copied in buffer.</param>
		/// <returns>Returns the number of characters copied into the buffer.</returns>
		public int d(char[] buffer, int offset, int count) {
			// Copies at most count characters of the current value. They always land at index 0,
			// whatever offset is passed.
			int available = valueEnd - valueStart;
			int result;
			if (available <= 0) {
				result = 0;
			} else {
				int copied = Math.Min(count, available);
				dty.CopyTo(valueStart, buffer, 0, copied);
				result = copied;
			}
			return result;
		}
		/// <summary>
		/// This function gets the character chars and returns a string containing them.
		/// </summary>
		/// <param name="table">The name table used to build the string.</param>
		/// <returns>Returns a String containing the characters.</returns>
		public string c(TokenNameTable table) {
			string result;
			if (valueEnd - valueStart <= 0) {
				result = "";
			} else {
				result = table.H(dty, valueStart, valueEnd);
			}
			return result;
		}

		/// <summary>
		/// This function resets the state of parser, so that parsing can be restarted.
		/// </summary>
		public virtual void n() {
			r();
		}
		/// <summary>
		/// This appends the given string to the input and parses it.
		/// </summary>
		/// <param name="text">The XML string</param>
		public virtual void m(string text) {
			AppendInput(text);
			int length = text.Length;
			// position is read after AppendInput, which may have shifted it down through
			// CompactBuffer, so the limit refers to the compacted buffer.
			Parse(position + length);
		}
		/// <summary>
		/// This appends the given part of the buffer to the input and parses it.
		/// </summary>
		/// <param name="buffer">The XML buffer</param>
		/// <param name="offset">The offset within the buffer.</param>
		/// <param name="count">The number of characters within the buffer to be used.</param>
		public virtual void a(char[] buffer, int offset, int count) {
			// A null buffer or a negative offset is ignored silently. A count that runs past the
			// buffer end is clipped to what is there.
			if (buffer == null || offset < 0) {
				return;
			}
			if (offset + count > buffer.Length) {
				count = buffer.Length - offset;
			}
			AppendInput(buffer, offset, count);
			Parse(position + count);
		}
		/// <summary>
		/// This function flushes pending text and resets the state of parser.
		/// </summary>
		public virtual void r() {
			// In text or entity states with nothing pending, everything up to position is treated
			// as trailing text, so a final unterminated run is still reported before the reset.
			if (textStart >= textEnd && (state == 8 || state == 0 || state == 14 || state == 32)) {
				textEnd = position;
			}
			FlushText(0);
			ResetState();
		}
		/// <summary>
		/// This function reports the given text and marks it as consumed.
		/// </summary>
		/// <param name="text">The text to be reported.</param>
		void EmitText(string text) {
			// An empty replacement leaves consumed and textStart unchanged.
			if (text.Length <= 0) {
				return;
			}
			Jc(text);
			consumed = tokenEnd;
			textStart = textEnd;
		}
		/// <summary>
		/// This function is used to finish the current string being built.
		/// </summary>
		/// <param name="mode">A control variable to indicate how unto the present point is to be used.</param>
		void FlushText(int mode) {
			if (textStart >= textEnd) {
				// With nothing pending, textStart is moved up to position. The exception is state
				// 8 when whitespace is not preserved.
				if (preserveWhitespace || state != 8) {
					textStart = position;
				}
			} else {
				int x = mode;
				switch (x) {
				case 2: {
					int limit = textEnd;
					if (!preserveWhitespace) {
						// Scans back over trailing whitespace. For "ab  " with textStart 0 and
						// textEnd 4, limit ends at 2: "ab" is reported as text and "  " as
						// whitespace.
						while (limit > textStart && (charClasses[dty[limit - 1]] & 1) != 0) {
							limit--;
						}
					}
					if (limit > textStart) {
						string text = dty.ToString(textStart, limit - textStart);
						Jc(text);
					}
					if (limit < textEnd) {
						JI(dty.ToString(limit, textEnd - limit));
					}
					break;
				}
				case 0: {
					string text = s();
					Jc(text);
					break;
				}
				case 1: {
					JI(s());
					break;
				}
				case 3: {
					int limit = textEnd;
					while (limit > textStart && (charClasses[dty[limit - 1]] & 1) != 0) {
						limit--;
					}
					if (limit > textStart) {
						string text = dty.ToString(textStart, limit - textStart);
						Jc(text);
						consumed = tokenEnd;
					}
					// Returns without advancing consumed past the kept whitespace, so it stays in
					// the buffer for a later flush.
					textStart = limit;
					return;
				}
				}
				consumed = tokenEnd;
				textStart = textEnd;
			}
		}
		/// <summary>
		/// This is a helper function, used to decode predefined and numeric entities.
		/// </summary>
		/// <param name="source">The string builder whose characters are referred.</param>
		/// <param name="start">Start of the character.</param>
		/// <param name="end">End of the character sequence.</param>
		/// <param name="target">The string builder receiving the decoded character</param>
		void AppendEntity(System.Text.StringBuilder source, int start, int end, JZB target) {
			int length = end - start;
			if (length == 2 && source[start] == 'l' && source[start + 1] == 't') {
				target.We('<');
			} else if (length == 2 && source[start] == 'g' && source[start + 1] == 't') {
				target.We('>');
			} else if (length == 3 && source[start] == 'a' && source[start + 1] == 'm' && source[start + 2] == 'p') {
				target.We('&');
			} else if (length == 4 && source[start] == 'a' && source[start + 1] == 'p' && source[start + 2] == 'o' && source[start + 3] == 's') {
				target.We('\'');
			} else if (length == 4 && source[start] == 'q' && source[start + 1] == 'u' && source[start + 2] == 'o' && source[start + 3] == 't') {
				target.We('"');
			} else if (length > 0 && source[start] == '#') {
				try {
					if (source[start + 1] == 'x') {
						string hex = source.ToString(start + 2, end - (start + 2));
						long code = int.Parse(hex, NumberStyles.HexNumber);
						target.We((char)code);
					} else {
						target.We((char)int.Parse(source.ToString(start + 1, end - (start + 1))));
					}
				} catch (Exception) {
				}
			}
		}
		/// <summary>
		/// This is a helper function, used to produce the sequence of chars consumed by an entity.
		/// </summary>
		/// <param name="terminator">The character that should be added to the sequence.</param>
		/// <returns>The replacement text for the entity.</returns>
		string ResolveEntity(char terminator) {
			JZB builder = new JZB(16);
			AppendEntity(dty, entityStart, entityEnd, builder);
			// An unrecognized or failed entity is re-emitted literally as '&' plus its name, with
			// ';' only if the reference ended with one.
			if (builder.F() == 0) {
				string raw = System.Convert.ToString(y(entityStart, entityEnd));
				builder.We('&');
				builder.We(raw);
				if (terminator == ';') {
					builder.We(terminator);
				}
			}
			// The handler may replace the text through j before it is returned.
			if (!skipEntityCallback) {
				string name = System.Convert.ToString(y(entityStart, entityEnd));
				j(name, builder);
			}
			string result = System.Convert.ToString(builder.ToString());
			return result;
		}
		/// <summary>
		/// This is a helper function, which decodes an escaped character of the form xHHHH.
		/// </summary>
		/// <param name="source">The string builder containing the characters.</param>
		/// <param name="start">The start of character sequence.</param>
		/// <param name="end">The end of character sequence.</param>
		/// <param name="target">The string builder receiving the decoded character.</param>
		void AppendNameEscape(System.Text.StringBuilder source, int start, int end, JZB target) {
			// Only the exact form x plus four hex digits is decoded. For example "x0041" gives
			// 'A'; "x41" is left untouched.
			if (source[start] == 'x' && (end - (start + 1) == 4)) {
				try {
					string hex = System.Convert.ToString(source.ToString(start + 1, end - (start + 1)));
					long code = int.Parse(hex, NumberStyles.HexNumber);
					target.We((char)code);
				} catch (Exception) {
				}
			}
		}
		/// <summary>
		/// This is a helper function to produce the sequence of chars consumed by an escaped name character.
		/// </summary>
		/// <param name="terminator">The character to be added to the sequence.</param>
		/// <returns>A string containing the replacement for the escaped sequence.</returns>
		string ResolveNameEscape(char terminator) {
			JZB builder = new JZB(16);
			// Decoding only happens when the feature is on and the sequence was closed by '_'.
			// Otherwise the raw '_' plus name is emitted.
			if (decodeNameEscapes && terminator == '_') {
				AppendNameEscape(dty, entityStart, entityEnd, builder);
			}
			if (builder.F() == 0) {
				string raw = System.Convert.ToString(y(entityStart, entityEnd));
				builder.We('_');
				builder.We(raw);
				if (terminator == '_') {
					builder.We(terminator);
				}
			}
			if (!skipEntityCallback) {
				string name = System.Convert.ToString(y(entityStart, entityEnd));
				j(name, builder);
			}
			string result = System.Convert.ToString(builder.ToString());
			return result;
		}
		/// <summary>
		/// This function absorbs all the characters used as element name.
		/// </summary>
		void TakeElementName() {
			// The name is interned through nameTable. valueStart is moved so the next name or
			// value starts after this one.
			elementName = System.Convert.ToString(nameTable.H(dty, valueStart, valueEnd));
			valueStart = position;
			attributeName = "";
		}
		/// <summary>
		/// This functions absorbs all characters used as an attribute name.
		/// </summary>
		void TakeAttributeName() {
			attributeName = System.Convert.ToString(nameTable.H(dty, valueStart, valueEnd));
			valueStart = position;
		}
		/// <summary>
		/// This function reports the finished attribute and clears the attribute state.
		/// </summary>
		void EndAttribute() {
			Jw(attributeName);
			attributeName = "";
			valueStart = position;
			hasEntityValue = false;
		}
		/// <summary>
		/// This function reports an empty element as started and ended.
		/// </summary>
		void EndEmptyElement() {
			StartElement(true);
			EndElement(true);
		}

		void StartElement(bool isEmpty) {
			O.F(elementName);
			r("", elementName, elementName, isEmpty);
		}

		void EndElement(bool isEmpty) {
			// Pending text is flushed before the end-element callback so content is reported in
			// document order.
			FlushText(0);
			// Pops the open element name. For a non-empty close tag, the name is re-read from the
			// buffer only when its length differs from the popped name. A mismatch of equal length
			// therefore reports the popped name.
			string name = System.Convert.ToString(O.n());
			if (isEmpty) {
				name = elementName;
			} else {
				if (name.Length != valueEnd - valueStart) {
					name = System.Convert.ToString(nameTable.H(dty, valueStart, valueEnd));
				}
			}
			L("", name, name, isEmpty);
			valueStart = position;
			consumed = tokenEnd;
		}
		/// <summary>
		/// This function is used to finish comment string being built.
		/// </summary>
		void EndComment() {
			FlushText(0);
			Ju(I());
			consumed = tokenEnd;
		}
		/// <summary>
		/// This function is used to finish the processing instruction.
		/// </summary>
		void EndProcessingInstruction() {
			FlushText(0);
			string str;
			if (valueStart < valueEnd) {
				str = y(valueStart, valueEnd);
			} else {
				str = "";
			}
			// Pseudo-attributes are looked for only after the first space. The last encoding=
			// value found is kept in encoding, and the whole instruction text is still reported.
			int x = str.IndexOf(" ");
			if (x > -1) {
				string attributes = str.Substring(x + 1);
				PatternMatcher match = attributePattern.d(attributes);
				if (match.y()) {
					string name, value;
					do {
						name = match.m(1);
						value = match.m(3);
						if (StringUtil.n(name, "encoding")) {
							encoding = value;
						}
					} while (match.V());
				}
			}
			Jd(str);
			consumed = tokenEnd;
			valueStart = position;
		}

		void EndDeclaration() {
			FlushText(0);
			JL(I());
			consumed = tokenEnd;
		}

		void EndCData() {
			string name = System.Convert.ToString(I());
			string content = "";
			// Content is present only for the "[...]]" form. The part before '[' is reported as
			// the name, trimmed.
			if (textEnd > textStart) {
				content = s();
			}
			s(name.Trim(), content);
			consumed = tokenEnd;
			textStart = position;
			valueStart = position;
		}

		void CompactBuffer() {
			// In text state, everything up to textStart can go, because only text from textStart
			// onwards is still needed. Otherwise the buffer is trimmed to consumed. For example,
			// with consumed 10, position 15 becomes 5.
			if (state == 0 && textStart < consumed) {
				dty.Remove(0, textStart);
				consumed = textStart;
			} else if (consumed > 0) {
				dty.Remove(0, System.Math.Min(consumed, dty.Length));
			}
			if (consumed > 0) {
				// Every saved index is shifted by the same amount and clamped at 0. Any index
				// added later must be shifted here too, or it will point at the wrong characters.
				valueStart = ((valueStart < consumed) ? 0 : (valueStart - consumed));
				valueEnd = ((valueEnd < consumed) ? 0 : (valueEnd - consumed));
				textStart = ((textStart < consumed) ? 0 : (textStart - consumed));
				textEnd = ((textEnd < consumed) ? 0 : (textEnd - consumed));
				tokenEnd = ((tokenEnd < consumed) ? 0 : (tokenEnd - consumed));
				position = ((position < consumed) ? 0 : (position - consumed));
				entityStart = ((entityStart < consumed) ? 0 : (entityStart - consumed));
				entityEnd = ((entityEnd < consumed) ? 0 : (entityEnd - consumed));
				consumed = 0;
			}
		}

		void AppendInput(string text) {
			CompactBuffer();
			dty.Append(text);
		}

		void AppendInput(char[] buffer, int offset, int count) {
			CompactBuffer();
			dty.Append(buffer, offset, count);
		}

		void Parse(int end) {
			ParseTo(end);
		}
		
		/// <summary>
		/// Resumes from the saved state. Each state loop returns when position reaches end and
		/// continues on the next chunk with the same state.
		/// </summary>
		void ParseTo(int end) {
			while (true) {
				if (position == end) {
					return;
				}
				char current = dty[position];
				position++;

				// After '<': if the next character cannot start a tag, the '<' is taken back as
				// text and the character is re-read in state 0.
				if (state == 2) {
					tagStart = position - 2;
					if ((charClasses[current] & 2) == 0 && current != '/' && current != '?' && current != '!') {
						textStart = position - 2;
						state = 0;
						position--;
						continue;
					}
					state = 1;
				} else if (state == 8) {
					// After a tag, the upcoming text start is reported as whitespace before
					// returning to text. In preserve mode this happens only when the next
					// character is '<'.
					if (current == '<' || !preserveWhitespace) {
						tokenEnd = position - 1;
						textEnd = position - 1;
						valueStart = position - 1;
						FlushText(1);
					}
					state = 0;
				}

				switch (state) {

				case 0: {
					while (state == 0) {
						switch (current) {
							case '<':
								tokenEnd = position - 1;
								textEnd = position - 1;
								valueStart = position;
								// Text before a tag is flushed in mode 2, so trailing whitespace
								// is reported separately.
								FlushText(2);
								state = 2;
								break;

							case '&':
								if (!ignoreEntities) {
									textEnd = position - 1;
									entityStart = position;
									state = 14;
								}
								break;

							// In text, '_' begins an escaped name character in the same way '&'
							// begins an entity. Both are turned off by ignoreEntities.
							case '_':
								if (!ignoreEntities) {
									textEnd = position - 1;
									entityStart = position;
									state = 32;
								}
								break;

							case '\r':
								// With normalization on, a CR followed by LF flushes the text
								// through the LF. The read past '\r' assumes that next character
								// is already in the buffer.
								if (normalizeNewlines && position < end && dty[position] == '\n') {
									position++;
									tokenEnd = position - 1;
									textEnd = position;
									FlushText(2);
								}
								break;
						}
						if (state == 0) {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 1: {
					while (state == 1) {
						if ((charClasses[current] & 4) != 0) {
							if (position == end) {
								return;
							}
							current = dty[position++];
						} else if ((charClasses[current] & 1) != 0) {
							valueEnd = position - 1;
							TakeElementName();
							textStart = position;
							// Whitespace ended the name. A '/' immediately before it marks the
							// element as empty.
							if (dty[position - 2] == '/') {
								EndEmptyElement();
							} else {
								StartElement(false);
							}
							state = 3;
						} else {
							tokenEnd = position;
							// "</" starts a close tag, "<!" a comment, declaration or CDATA, and
							// "<?" a processing instruction.
							if (current == '/' && dty[position - 2] == '<') {
								state = 13;
								valueStart = position;
							} else if (current == '!') {
								valueStart = position;
								FlushText(0);
								state = 22;
							} else if (current == '?') {
								valueStart = position;
								FlushText(0);
								state = 21;
							} else {
								valueEnd = position - 1;
								TakeElementName();
								textStart = position;
								if (current == '/') {
									StartElement(true);
									state = 3;
								} else {
									StartElement(false);
									state = 8;
								}
							}
						}
					}
					break;
				}

				case 3: {
					// Skips whitespace and stray '/' between attributes. textStart follows along
					// so that a following '>' starts text right after the tag.
					while ((charClasses[current] & 1) != 0 || current == '/') {
						textStart = position;
						if (position == end) {
							return;
						}
						current = dty[position++];
					}
					if (current == '>') {
						tokenEnd = position;
						textStart = position;
						// A '/' just before '>' ends an element that was already started, so only
						// the end is reported here.
						if (dty[position - 2] == '/') {
							EndElement(true);
						}
						state = 8;
						consumed = tokenEnd;
					} else {
						valueStart = position - 1;
						state = 4;
					}
					break;
				}

				case 4: {
					if (current == '=') {
						valueEnd = position - 1;
						TakeAttributeName();
						state = 6;
					} else if ((charClasses[current] & 1) != 0) {
						valueEnd = position - 1;
						TakeAttributeName();
						state = 5;
						valueStart = position;
					} else if (current == '>') {
						valueEnd = position - 1;
						TakeAttributeName();
						valueEnd = position - 1;
						EndAttribute();
						textStart = position;
						if (dty[position - 2] == '/') {
							EndEmptyElement();
						} else {
							StartElement(false);
						}
						state = 8;
					} else if (current == '/') {
						valueEnd = position - 1;
						TakeAttributeName();
						valueEnd = position - 1;
						EndAttribute();
						state = 5;
					}
					break;
				}

				case 5: {
					while ((charClasses[current] & 1) != 0) {
						if (position == end) {
							return;
						}
						current = dty[position++];
					}
					valueStart = position - 1;
					switch (current) {
						case '=':
							state = 6;
							break;

						case '>':
							tokenEnd = position;
							valueEnd = position - 1;
							EndAttribute();
							if (dty[position - 2] == '/') {
								EndEmptyElement();
							} else {
								StartElement(false);
							}
							state = 8;
							break;

						default:
							valueEnd = position - 1;
							EndAttribute();
							valueStart = position - 1;
							state = 4;
							break;
					}
					break;
				}

				case 6: {
					while ((charClasses[current] & 1) != 0) {
						if (position == end) {
							return;
						}
						current = dty[position++];
					}
					switch (current) {
						case '"':
							state = 12;
							valueStart = position;
							break;
                        case '\'':
							state = 11;
							valueStart = position;
							break;
                        case '>':
							tokenEnd = position;
							valueEnd = position - 1;
							EndAttribute();
							if (dty[position - 2] == '/') {
								EndEmptyElement();
							} else {
								StartElement(false);
							}
							state = 8;
							break;
                        case '&':
							state = 15;
							entityStart = position;
							hasEntityValue = true;
							entityValue.G(0);
							break;
                        default:
							valueStart = position - 1;
							state = 7;
							break;
					}
					break;
				}

				case 7: {
					while (state == 7) {
						bool closing = current == '>';
						if (current == '&') {
							if (!hasEntityValue) {
								hasEntityValue = true;
								entityValue.G(0);
							}
							valueEnd = position - 1;
							state = 15;
							entityStart = position;
						} else if ((charClasses[current] & 1) != 0 || closing) {
							valueEnd = position - 1;
							// An unquoted value ended by "/>" excludes the '/' from the value and
							// reports the element as empty.
							bool selfClosing = (dty[position - 2] == '/');
							if (closing && selfClosing) {
								valueEnd = position - 2;
							}
							tokenEnd = position;
							EndAttribute();
							if (closing) {
								textStart = position;
								if (selfClosing) {
									EndEmptyElement();
								} else {
									StartElement(false);
								}
								state = 8;
							} else {
								state = 3;
							}
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 11: {
					while (state == 11) {
						if (current == '&' && !ignoreEntities) {
							if (!hasEntityValue) {
								hasEntityValue = true;
								entityValue.G(0);
							}
							valueEnd = position - 1;
							entityStart = position;
							state = 16;
						} else if (current == '\'') {
							valueEnd = position - 1;
							EndAttribute();
							state = 3;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 12: {
					while (state == 12) {
						if (current == '"') {
							valueEnd = position - 1;
							EndAttribute();
							state = 3;
						} else if (current == '&' && !ignoreEntities) {
							if (!hasEntityValue) {
								hasEntityValue = true;
								entityValue.G(0);
							}
							valueEnd = position - 1;
							entityStart = position;
							state = 17;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 13: {
					// "</" followed by a non-name character is treated as text. textStart steps
					// back to cover the '<'.
					if (dty[position - 2] == '/' && (charClasses[current] & 2) == 0) {
						textStart--;
						state = 0;
						position--;
						break;
					}
					while ((charClasses[current] & 4) != 0) {
						if (position == end) {
							return;
						}
						current = dty[position++];
					}
					state = 29;
					valueEnd = position - 1;
					if ((charClasses[current] & 1) == 0) {
						tokenEnd = position;
						EndElement(false);
						// Anything other than '>' after the close name moves to state 18, which
						// skips up to '>'.
						state = (current != '>' ? 18 : 8);
					}
					break;
				}

				case 29: {
					if ((charClasses[current] & 1) == 0) {
						tokenEnd = position;
						EndElement(false);
						state = (current != '>' ? 18 : 8);
					}
					break;
				}

				case 18: {
					if (current == '>') {
						state = 0;
					}
					break;
				}

				case 25: {
					while (state == 25) {
						if (current == '[') {
							state = 24;
							textStart = position;
							valueEnd = position - 1;
						} else if (current == '>' && dty[position - 2] == ']') {
							tokenEnd = position;
							valueEnd = position - 2;
							EndCData();
							state = 0;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 24: {
					while (state == 24) {
						// CDATA content ends at "]]>". textEnd excludes all three characters.
						if (current == '>' && dty[position - 2] == ']' && dty[position - 3] == ']') {
							tokenEnd = position;
							textEnd = position - 3;
							EndCData();
							state = 0;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 22: {
					switch (current) {
						case '[':
							valueStart = position;
							state = 25;
							break;

						case '-':
							state = 19;
							break;

						case '>':
							textStart = position;
							state = 8;
							break;

						default:
							state = 23;
							break;
					}
					break;
				}

				case 23: {
					while (state == 23) {
						switch (current) {
							case '>':
								tokenEnd = position;
								valueEnd = position - 1;
								EndDeclaration();
								state = 8;
								break;

							case '[':
								state = 28;
								break;

							case '"':
								state = 27;
								break;

							case '\'':
								state = 26;
								break;

							default:
								if (position == end) {
									return;
								}
								current = dty[position++];
								break;
						}
					}
					break;
				}

				case 28: {
					while (state == 28) {
						if (current == ']') {
							state = 23;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 26: {
					while (state == 26) {
						if (current == '\'') {
							state = 23;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 27: {
					while (state == 27) {
						if (current == '"') {
							state = 23;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 14: {
					while (state == 14) {
						// An entity name ends at the first character that is neither a name
						// character nor '#'. A terminator other than ';' is re-read as normal
						// text.
						if ((charClasses[current] & 4) == 0 && current != '#') {
							tokenEnd = position;
							entityEnd = position - 1;
							FlushText(0);
							string text = ResolveEntity(current);
							textEnd = position;
							EmitText(text);
							state = 0;
							if (current != ';') {
								position--;
								textStart = position;
							}
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 15: {
					while (state == 15) {
						if ((charClasses[current] & 4) == 0 && current != '#') {
							tokenEnd = position;
							entityEnd = position - 1;
							string text = ResolveEntity(current);
							// Raw value text before the entity is added to the decoded value
							// before the replacement. valueStart restarts after ';'.
							if (valueEnd > valueStart) {
								entityValue.We(y(valueStart, valueEnd));
							}
							entityValue.We(text);
							state = 7;
							if (current != ';') {
								position--;
								valueStart = position;
							} else {
								valueStart = position;
							}
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 16: {
					while (state == 16) {
						if ((charClasses[current] & 4) == 0 && current != '#') {
							tokenEnd = position;
							entityEnd = position - 1;
							string text = ResolveEntity(current);
							entityValue.We(y(valueStart, valueEnd));
							entityValue.We(text);
							state = 11;
							if (current != ';') {
								position--;
								valueStart = position;
							} else {
								valueStart = position;
							}
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 17: {
					while (state == 17) {
						if ((charClasses[current] & 4) == 0 && current != '#') {
							tokenEnd = position;
							entityEnd = position - 1;
							string text = ResolveEntity(current);
							entityValue.We(y(valueStart, valueEnd));
							entityValue.We(text);
							state = 12;
							if (current != ';') {
								position--;
								valueStart = position;
							} else {
								valueStart = position;
							}
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 21: {
					while (state == 21) {
						if (current == '>' && dty[position - 2] == '?') {
							tokenEnd = position;
							valueEnd = position - 2;
							EndProcessingInstruction();
							state = 8;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 19: {
					if (current == '-') {
						valueStart = position;
						state = 20;
					} else {
						state = 23;
					}
					break;
				}

				case 20: {
					while (state == 20) {
						if (current == '-') {
							state = 30;
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}

				case 30: {
					if (current == '-') {
						// On "--", tokenEnd already covers the expected '>', and the comment body
						// excludes the dashes.
						tokenEnd = position + 1;
						valueEnd = position - 2;
						EndComment();
						state = 31;
					} else {
						state = 20;
					}
					break;
				}

				case 31: {
					if (current != '>') {
						// After "--" inside a comment, only '>' is accepted.
						throw new XmlTokenizerException(204, "Invalid XML: extra characters in comment declaration.");
					}
					textStart = position;
					state = 8;
					break;
				}

				case 32: {
					while (state == 32) {
						// The escape closes at '_' or at a non-name character. A non-'_'
						// terminator is stepped back so it is parsed again as text.
						if ((charClasses[current] & 4) == 0 || current == '_') {
							tokenEnd = position;
							entityEnd = position - 1;
							FlushText(0);
							string text = ResolveNameEscape(current);
							textEnd = position;
							EmitText(text);
							state = 0;
							if (current != '_') {
								textStart--;
								position--;
								consumed = tokenEnd = position;
							}
						} else {
							if (position == end) {
								return;
							}
							current = dty[position++];
						}
					}
					break;
				}
				}
			}
		}

		
		public virtual void Jc(string text) {
			if (handler != null) {
				handler.Mx(text);
			}
		}

		public virtual void L(string name, string value) {
			if (handler != null) {
				handler.MU(name, value);
			}
		}

		public virtual void Jm(string text) {
			if (handler != null) {
				handler.MT(text);
			}
		}

		public virtual void JI(string text) {
			if (handler != null) {
				handler.MB(text);
			}
		}

		/// <summary>
		/// The handler gets a one-element array and may replace element 0. The replacement is
		/// written back into value.
		/// </summary>
		public virtual void j(string name, JZB value) {
			if (handler != null) {
				string[] replacement = new string[1] {
					value.ToString()
				};
				handler.MK(name, replacement);
				value.G(0);
				value.We(replacement[0]);
			}
		}

		public virtual void r(string prefix, string localName, string qualifiedName, bool isEmpty) {
			if (handler != null) {
				handler.f(prefix, localName, qualifiedName, isEmpty);
			}
		}

		public virtual void L(string prefix, string localName, string qualifiedName, bool isEmpty) {
			if (handler != null) {
				handler.C(prefix, localName, qualifiedName, isEmpty);
			}
		}

		public virtual void Jw(string name) {
			if (handler != null) {
				handler.Rl(name);
			}
		}

		public virtual void Jd(string text) {
			if (handler != null) {
				handler.JQ(text);
			}
		}

		public virtual void Ju(string text) {
			if (handler != null) {
				handler.MO(text);
			}
		}

		public virtual void s(string name, string content) {
			if (handler != null) {
				handler.Mg(name, content);
			}
		}

		public virtual void JL(string text) {
			if (handler != null) {
				handler.MZ(text);
			}
		}

	}
}
