/*
 * Serializes a stream of parse events into a canonical text form, in the manner of XML
 * canonicalization. JO receives each event, and vU writes the resulting text. Start tags get their
 * namespace declarations filtered, their namespaces and attributes sorted, and their values
 * escaped. Text has its line breaks normalized and its references expanded. In the exclusive modes
 * (2 and 3), MMK drives two passes. During the first, JO only records per-depth namespace scopes
 * in the scopes list. During the second, FilterNamespaces reads those scopes back to decide which
 * declarations to render.
 */
namespace rxo240o
{
	internal sealed class hPW : hQQ
	{
		/// <summary>
		/// Chooses the behaviour: values 2 and 3 select the exclusive two-pass path, and values 1,
		/// 3 and 5 let event type 3 through unchanged.
		/// </summary>
		private int mode;
		/// <summary>
		/// Set after a top-level event 5 or 3 is written, so that the next non-empty output starts
		/// on a new line.
		/// </summary>
		private bool pendingNewLine;
		private bool hasOutput;
		private bool includeWhitespace;
		private bool normalizeLineBreaks;
		private bool preserveEvdeFen;
		/// <summary>
		/// Prefixes named through G that are forced onto output in exclusive mode. FilterNamespaces
		/// removes each prefix once it has been rendered.
		/// </summary>
		private TextList inclusivePrefixes = new TextList();
		/// <summary>
		/// Namespace scopes, each tied to an element depth, built in the first exclusive pass and
		/// consulted in the second.
		/// </summary>
		private SfU scopes = new SfU();
		/// <summary>
		/// Zero while recording scopes, one while rendering; only MMK changes it.
		/// </summary>
		private int pass;
		/// <summary>
		/// Incremented on every start event in JO, and reset to zero by MMK at each pass change so
		/// both passes number elements alike.
		/// </summary>
		private int depth;
		
		public hPW(object writer, object settings) : base(writer, settings)
		{
			this.Reset();
		}
		
		/// <summary>
		/// Stores the mode, then passes H whether that mode is one of the exclusive ones.
		/// </summary>
		public void b(int value)
		{
			mode = value;
			H(IsExclusive());
		}
		
		public void s(string value)
		{
			t(value);
		}
		
		/// <summary>
		/// The previous list is always cleared. A null or zero-length value leaves it empty;
		/// otherwise value is handed to X with a single-space separator and the list.
		/// </summary>
		public void G(string value)
		{
			inclusivePrefixes.o();
			if (value == null || ((ComponentBase)this).X(value) == 0)
			{
				return;
			}
			X(value, " ", inclusivePrefixes);
		}
		
		public void p(bool value)
		{
			includeWhitespace = value;
		}
		
		public void a(bool value)
		{
			normalizeLineBreaks = value;
		}
		
		public void w(bool value)
		{
			this.preserveEvdeFen = value;
		}
		
		/// <summary>
		/// Line-break normalization is on by default; every other flag starts off, and the pass and
		/// depth counters start at zero.
		/// </summary>
		private void Reset()
		{
			mode = 0;
			pendingNewLine = false;
			hasOutput = false;
			pass = 0;
			depth = 0;
			scopes.Clear();
			includeWhitespace = false;
			normalizeLineBreaks = true;
			this.preserveEvdeFen = false;
		}
		
		/// <summary>
		/// Canonicalizes character data in four steps. With normalization on, CRLF collapses to LF
		/// and a lone CR becomes LF, so "a\r\nb\rc" becomes "a\nb\nc". References are then
		/// expanded. When MJQ() is zero, leading characters accepted by Cj are stripped. Any CR
		/// still present is finally dropped.
		/// </summary>
		private string CanonicalizeText(string text)
		{
			TextBuffer buffer = new TextBuffer();

			if (normalizeLineBreaks)
			{
				int lineLength = ((ComponentBase)this).X(text);
				for (int i = 0; i < lineLength; i++)
				{
					char c = text[i];
					if (c == '\r')
					{
						// Skipping the CR of a CRLF pair lets the following LF be copied on its
						// own, giving one line break instead of two.
						if (i + 1 < lineLength && text[i + 1] == '\n')
						{
							continue;
						}
						c = '\n';
					}
					buffer.V(c);
				}
				text = buffer.m();
			}
			TextBuffer expanded = new TextBuffer();
			ExpandReferences(text, expanded);
			text = expanded.m();
			if (this.MJQ() == 0)
			{
				int start = 0;
				int trimLength = ((ComponentBase)this).X(text);
				while (start < trimLength)
				{
					if (!Cj(text[start]))
					{
						break;
					}
					start++;
				}
				// Input made only of characters Cj accepts yields an empty string, which vU treats
				// as no output for newline purposes.
				if (start >= trimLength)
				{
					return "";
				}
				text = hBA.dL(text, start);
			}
			TextBuffer output = new TextBuffer();
			int outLength = ((ComponentBase)this).X(text);
			for (int j = 0; j < outLength; j++)
			{
				char c2 = text[j];
				if (c2 == '\r')
				{
					output.y("");
				}
				else
				{
					output.V(c2);
				}
			}
			// The result goes through the shared hsq buffer before being returned;
			// FormatProcessingInstruction and FormatEvdeFen do the same.
			hsq.p(output.m());
			return hsq.m();
		}
		
		/// <summary>
		/// Rewrites processing-instruction text with a state machine. States 0 and 1 wait for the
		/// opening '&lt;' and '?' and drop anything before them. State 2 drops the Cj characters
		/// ahead of the target. State 3 copies the target and collapses each run of Cj characters
		/// into one space. State 4 copies everything after the first line break verbatim. State 6
		/// follows a '?' and ends at '&gt;'. Once state 7 is reached, the rest of the input is
		/// discarded.
		/// </summary>
		private string FormatProcessingInstruction(string text)
		{
			TextBuffer buffer = new TextBuffer();
			int state = 0;
			int length = ((ComponentBase)this).X(text);
			for (int i = 0; i < length; i++)
			{
				char c = text[i];
				switch (state)
				{
				case 0:
					if (c == '<')
					{
						buffer.V(c);
						state = 1;
					}
					break;
				case 1:
					if (c == '?')
					{
						buffer.V(c);
						state = 2;
					}
					break;
				case 2:
					if (!Cj(c))
					{
						buffer.V(c);
						if (c == '?')
						{
							state = 6;
						}
						else
						{
							state = 3;
						}
					}
					break;
				case 3:
					if (c == '\r')
					{
						if (i + 1 < length && text[i + 1] == '\n')
						{
							if (normalizeLineBreaks)
							{
								buffer.V('\n');
							}
							else
							{
								buffer.y("\r\n");
							}
							i++;
						}
						else if (normalizeLineBreaks)
						{
							buffer.V('\n');
						}
						else
						{
							buffer.V(c);
						}
						state = 4;
					}
					else if (c == '\n')
					{
						buffer.V(c);
						state = 4;
					}
					else if (Cj(c))
					{
						state = 5;
					}
					else
					{
						buffer.V(c);
					}
					break;
				case 4:
					buffer.V(c);
					if (c == '?')
					{
						state = 6;
					}
					break;
				// A run of Cj characters directly before '?' is dropped entirely instead of
				// becoming a space.
				case 5:
					if (!Cj(c))
					{
						if (c == '?')
						{
							buffer.V(c);
							state = 6;
						}
						else
						{
							buffer.V(' ');
							buffer.V(c);
							state = 3;
						}
					}
					break;
				case 6:
					buffer.V(c);
					if (c == '>')
					{
						state = 7;
					}
					else
					{
						// A '?' not followed by '>' returns to state 3, so the scan continues in
						// target-copying mode.
						state = 3;
					}
					break;
				}
			}
			hsq.p(buffer.m());
			return hsq.m();
		}
		
		/// <summary>
		/// When preserveEvdeFen is off and nodeType matches "EVDEFEN", the content is escaped.
		/// Otherwise the buffer is replaced by the raw text.
		/// </summary>
		private string FormatEvdeFen(string nodeType, string content, string raw)
		{
			TextBuffer buffer = new TextBuffer();
			buffer.p(content);
			if (!this.preserveEvdeFen && m(nodeType, "EVDEFEN"))
			{
				// '&' must be escaped first; doing it after '<' or '>' would turn the new "&lt;"
				// and "&gt;" into "&amp;lt;" and "&amp;gt;".
				buffer.k("&", "&amp;");
				buffer.k("<", "&lt;");
				buffer.k(">", "&gt;");
			}
			else
			{
				buffer.p(raw);
			}
			hsq.p(buffer.m());
			return hsq.m();
		}
		
		/// <summary>
		/// Fills the four lists for the current element. The name lists are read, filtered and
		/// sorted first, and the value lists are then built index for index. Because of this
		/// ordering, AppendStartTag can pair namespaces[i] with namespaceValues[i].
		/// </summary>
		private void PrepareAttributes(TextList namespaces, TextList attributes, TextList namespaceValues, TextList attributeValues)
		{
			TextBuffer escaped = new TextBuffer();
			hPY element = this.MJM();
			element.I(namespaces);
			element.w(attributes);
			FilterNamespaces(namespaces);
			SortNamespaces(namespaces);
			SortAttributes(attributes);
			for (int i = 0; i < namespaces.w(); i++)
			{
				if (m(namespaces.w(i), ""))
				{
					// Entries blanked by FilterNamespaces still get an empty value, which keeps
					// both lists the same length and aligned.
					namespaceValues.p("");
				}
				else
				{
					EscapeAttributeValue(t(namespaces.w(i), true), escaped);
					namespaceValues.p(escaped.m());
				}
			}
			for (int i = 0; i < attributes.w(); i++)
			{
				EscapeAttributeValue(k(attributes.w(i)), escaped);
				attributeValues.p(escaped.m());
			}
		}
		
		private void AppendEndTag(string name, TextBuffer output)
		{
			output.y("</");
			output.y(name);
			output.y(">");
		}
		
		/// <summary>
		/// Bubble sort that swaps neighbours whenever TextBuffer.EE reports the left one as
		/// greater. It runs in place in quadratic time, and equal names keep their order.
		/// </summary>
		private void SortNamespaces(TextList names)
		{
			TextBuffer left = new TextBuffer();
			TextBuffer right = new TextBuffer();
			for (int i = 0; i < names.w() - 1; i++)
			{
				for (int j = 0; j < names.w() - i - 1; j++)
				{
					left.p(names.w(j));
					right.p(names.w(j + 1));
					if (TextBuffer.EE(left.m(), right.m()) > 0)
					{
						names.RR(j, right.m());
						names.RR(j + 1, left.m());
					}
				}
			}
		}
		
		/// <summary>
		/// Bubble sort of attribute names after y splits each name into two parts. An entry whose
		/// first part is empty sorts before one whose first part is non-empty. Two such empty-first
		/// entries are ordered by their second parts. Two non-empty ones are ordered by what t
		/// returns for "xmlns:" plus the first part, then by the second part.
		/// </summary>
		private void SortAttributes(TextList names)
		{
			TextBuffer leftPrefix = new TextBuffer();
			TextBuffer leftLocal = new TextBuffer();
			TextBuffer rightPrefix = new TextBuffer();
			TextBuffer rightLocal = new TextBuffer();
			TextBuffer left = new TextBuffer();
			TextBuffer right = new TextBuffer();
			for (int i = 0; i < names.w() - 1; i++)
			{
				for (int j = 0; j < names.w() - i - 1; j++)
				{
					left.p(names.w(j));
					right.p(names.w(j + 1));
					y(left.m(), leftPrefix, leftLocal);
					y(right.m(), rightPrefix, rightLocal);
					if ((!leftPrefix.Rq("") && rightPrefix.Rq("")) || (leftPrefix.Rq("") && rightPrefix.Rq("") && TextBuffer.EE(leftLocal.m(), rightLocal.m()) > 0))
					{
						names.RR(j, right.m());
						names.RR(j + 1, left.m());
					}
					// The two swap conditions cannot both hold for one pair, since the first needs
					// at least one empty first part and this one needs neither to be empty.
					if (!leftPrefix.Rq("") && !rightPrefix.Rq(""))
					{
						leftPrefix.p(t(r("xmlns:", leftPrefix.m()), true));
						rightPrefix.p(t(r("xmlns:", rightPrefix.m()), true));
						if (TextBuffer.EE(leftPrefix.m(), rightPrefix.m()) > 0 || (TextBuffer.EE(leftPrefix.m(), rightPrefix.m()) == 0 && TextBuffer.EE(leftLocal.m(), rightLocal.m()) > 0))
						{
							names.RR(j, right.m());
							names.RR(j + 1, left.m());
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Output is cleared first, so the buffer holds only this value. After references are
		/// expanded, double quotes become "&amp;quot;" and control characters become hexadecimal
		/// character references; every other character is copied.
		/// </summary>
		private void EscapeAttributeValue(string value, TextBuffer output)
		{
			TextBuffer source = new TextBuffer();
			TextBuffer expanded = new TextBuffer();
			output.G();
			source.p(value);
			ExpandReferences(source.m(), expanded);
			value = expanded.m();
			int length = ((ComponentBase)this).X(value);
			for (int i = 0; i < length; i++)
			{
				char c = value[i];
				if (c == '"')
				{
					output.y("&quot;");
				}
				else if (IsControlCharacter(c))
				{
					AppendCharReference(output, c);
				}
				else
				{
					output.V(c);
				}
			}
		}
		
		/// <summary>
		/// In exclusive mode, the scope recorded for the current depth during the first pass
		/// supplies the declaration list, or the list is emptied when there is none. Inclusive
		/// prefixes are then added when a URI is found for them. Outside exclusive mode,
		/// declarations are kept unless the element lacks them or an ancestor already declared the
		/// same URI.
		/// </summary>
		private void FilterNamespaces(TextList namespaces)
		{
			hPY element = this.MJM();
			if (IsExclusive())
			{
				hPe scope = FindScope(depth);
				if (scope == null)
				{
					namespaces.o();
				}
				else
				{
					scope.X(namespaces);
				}
				if (inclusivePrefixes.w() > 0)
				{
					TextBuffer uri = new TextBuffer();
					TextBuffer prefix = new TextBuffer();
					TextList inScope = new TextList();
					s(inScope);
					TextList rendered = new TextList();
					for (int i = 0; i < inclusivePrefixes.w(); i++)
					{
						prefix.p("");
						prefix.y(inclusivePrefixes.w(i));
						uri.G();
						// The prefix list token "xmlns:#default" stands for the default namespace,
						// which is looked up under the empty prefix.
						if (prefix.Rq("xmlns:#default"))
						{
							prefix.p("");
						}
						element.j(prefix.m(), uri);
						if (uri.d() <= 0)
						{
							int index = inScope.I(prefix.m());
							if (index != -1)
							{
								uri.p(t(prefix.m(), false));
							}
						}
						if (uri.d() > 0)
						{
							if (namespaces.I(prefix.m()) < 0)
							{
								namespaces.p(prefix.m());
							}
							rendered.o(i);
							if (IsExclusive())
							{
								if (scope != null)
								{
									scope.r(prefix.m());
								}
								UpdateScopes(prefix.m(), uri.m());
							}
						}
					}
					// Removing rendered prefixes from inclusivePrefixes means each one is declared
					// only on the first element where a URI is found for it.
					if (rendered.w() > 0)
					{
						TextList remaining = new TextList();
						for (int i = 0; i < inclusivePrefixes.w(); i++)
						{
							bool flag = false;
							for (int j = 0; j < rendered.w(); j++)
							{
								int index = rendered.H(j);
								if (index == i)
								{
									flag = true;
									break;
								}
							}
							if (!flag)
							{
								remaining.p(inclusivePrefixes.w(i));
							}
						}
						inclusivePrefixes.o();
						for (int i = 0; i < remaining.w(); i++)
						{
							inclusivePrefixes.p(remaining.w(i));
						}
					}
				}
				return;
			}
			// When element.a() holds, every in-scope prefix the element does not declare itself is
			// copied onto it with the value t gives, and added to the list.
			if (element.a())
			{
				TextList inScope = new TextList();
				s(inScope);
				for (int i = 0; i < inScope.w(); i++)
				{
					string text = inScope.w(i);
					TextBuffer declared = new TextBuffer();
					if (!element.j(text, declared))
					{
						element.c(text, t(text, false));
						namespaces.p(text);
					}
				}
			}
			TextBuffer value = new TextBuffer();
			for (int i = 0; i < namespaces.w(); i++)
			{
				string text2 = namespaces.w(i);
				if (!element.j(text2, value) || IsAlreadyDeclared(text2, value.m()))
				{
					// Entries are blanked rather than removed so the loop index stays valid, and
					// AppendStartTag skips blank names.
					namespaces.RR(i, "");
				}
			}
		}
		
		/// <summary>
		/// Decodes one reference starting at the '&amp;' found at index into result. It returns the
		/// index just past the reference, or -1 if none is recognized there. "&amp;#x41;" at index
		/// 0 yields 'A' and returns 6, and "&amp;#65;" yields 'A' and returns 5. Only "&amp;apos;",
		/// "&amp;quot;" and numeric forms are handled, so other named references are left in the
		/// text.
		/// </summary>
		private int DecodeReference(string text, int index, TextBuffer result)
		{
			if (index + 5 < ((ComponentBase)this).X(text) && SZB.F(k(text, index, index + 6), "&apos;"))
			{
				result.p("'");
				return index + 6;
			}
			if (index + 5 < ((ComponentBase)this).X(text) && SZB.F(k(text, index, index + 6), "&quot;"))
			{
				result.p("\"");
				return index + 6;
			}
			if (index + 3 >= ((ComponentBase)this).X(text))
			{
				return -1;
			}
			if (SZB.F(k(text, index, index + 3), "&#x"))
			{
				int end = s(text, ";", index + 3);
				if (end < 0)
				{
					return -1;
				}
				int code = 0;
				for (int i = index + 3; i < end; i++)
				{
					char c = text[i];
					if (c >= '0' && c <= '9')
					{
						code = code * 16 + (c - '0');
					}
					else if (c >= 'a' && c <= 'f')
					{
						code = code * 16 + (c - 'a' + 10);
					}
					else
					{
						if (c < 'A' || c > 'F')
						{
							return -1;
						}
						code = code * 16 + (c - 'A' + 10);
					}
				}
				// Hexadecimal references above 255 are rejected, while decimal ones are accepted
				// up to 65535.
				if (code > 255)
				{
					return -1;
				}
				result.G();
				result.V((char)code);
				return end + 1;
			}
			else
			{
				if (!SZB.F(k(text, index, index + 2), "&#"))
				{
					return -1;
				}
				int end = s(text, ";", index + 2);
				if (end < 0)
				{
					return -1;
				}
				int code = 0;
				for (int j = index + 2; j < end; j++)
				{
					char c = text[j];
					if (c >= '0' && c <= '9')
					{
						code = code * 10 + (c - '0');
					}
					else
					{
						return -1;
					}
				}
				if (code > 65535)
				{
					return -1;
				}
				result.G();
				result.V((char)code);
				return end + 1;
			}
		}
		
		/// <summary>
		/// Repeatedly takes the text up to the next '&amp;', decodes the reference there and
		/// continues after it. Decoded characters are never rescanned, so "&amp;#38;amp;" becomes
		/// "&amp;amp;" and not "&amp;". An unrecognized '&amp;' is copied literally, and scanning
		/// resumes one character later.
		/// </summary>
		private void ExpandReferences(string text, TextBuffer output)
		{
			TextBuffer decoded = new TextBuffer();
			while (true)
			{
				int ampersand = s(text, "&", 0);
				if (ampersand < 0)
				{
					output.y(text);
					break;
				}
				output.y(k(text, 0, ampersand));
				int next = DecodeReference(text, ampersand, decoded);
				if (next < 0)
				{
					output.y("&");
					text = H(text, ampersand + 1);
				}
				else
				{
					output.y(decoded.m());
					text = H(text, next);
				}
			}
		}
		
		/// <summary>
		/// Writes the low 8 bits of value as an uppercase hexadecimal reference. Digits are
		/// collected least significant first and then emitted in reverse, so 0x1F collects "F","1"
		/// and writes "&amp;#x1F;".
		/// </summary>
		private void AppendCharReference(TextBuffer output, char value)
		{
			output.y("&#x");
			TextList digits = new TextList();
			string[] array = new string[]
			{
				"0",
				"1",
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8",
				"9",
				"A",
				"B",
				"C",
				"D",
				"E",
				"F"
			};
			int i = value & 255;
			while (i > 0)
			{
				int digit = i % 16;
				i /= 16;
				digits.p(array[digit]);
			}
			for (i = digits.w() - 1; i >= 0; i--)
			{
				string text = digits.w(i);
				output.y(text);
			}
			output.y(";");
		}
		
		private void AppendStartTag(string name, TextList namespaces, TextList attributes, TextList namespaceValues, TextList attributeValues, TextBuffer output)
		{
			output.y("<");
			output.y(name);
			// Blank names left by FilterNamespaces are skipped, and their value slots are never
			// written.
			for (int i = 0; i < namespaces.w(); i++)
			{
				if (!SZB.F(namespaces.w(i), ""))
				{
					output.y(" ");
					output.y(namespaces.w(i));
					output.y("=\"");
					output.y(namespaceValues.w(i));
					output.y("\"");
				}
			}
			for (int i = 0; i < attributes.w(); i++)
			{
				output.y(" ");
				output.y(attributes.w(i));
				output.y("=\"");
				output.y(attributeValues.w(i));
				output.y("\"");
			}
			output.y(">");
		}
		
		/// <summary>
		/// Only the low 8 bits are tested: codes 0 to 31 and 127 count as control characters.
		/// </summary>
		private bool IsControlCharacter(char value)
		{
			int code = value & 255;
			return code == 127 || (code >= 0 && code <= 31);
		}
		
		/// <summary>
		/// Reports whether an ancestor already declares prefix with the same URI, which lets the
		/// element omit the declaration. Ancestors are checked from nearest outward, and the walk
		/// stops after the first one for which a() holds. If no ancestor declares the prefix, it
		/// counts as declared only when the URI is empty.
		/// </summary>
		private bool IsAlreadyDeclared(string prefix, string uri)
		{
			hPY element = this.MJM();
			if (element.a())
			{
				return false;
			}
			TextBuffer declared = new TextBuffer();
			int start = this.MJQ() - 2;
			bool flag = false;
			for (int i = start; i >= 0; i--)
			{
				if (flag)
				{
					break;
				}
				hPY ancestor = L(i);
				if (ancestor.a())
				{
					flag = true;
				}
				if (ancestor.j(prefix, declared))
				{
					return declared.Rq(uri);
				}
			}
			return ((ComponentBase)this).X(uri) == 0;
		}
		
		private bool IsExclusive()
		{
			return mode == 3 || mode == 2;
		}
		
		/// <summary>
		/// Searches newest first, so the most recently added scope for a depth wins.
		/// </summary>
		private hPe FindScope(int level)
		{
			for (int i = scopes.Count - 1; i >= 0; i--)
			{
				hPe scope = (hPe)scopes[i];
				if (scope.E() == level)
				{
					return scope;
				}
			}
			return null;
		}
		
		/// <summary>
		/// After the first scope for which c(prefix) holds, G(prefix) is applied to each later
		/// scope where r reports no URI or the same URI for that prefix. Every scope whose G() then
		/// returns zero is removed. The removal loop runs backwards so RemoveAt never shifts an
		/// entry not yet visited.
		/// </summary>
		private void UpdateScopes(string prefix, string uri)
		{
			bool flag = false;
			for (int i = 0; i < scopes.Count; i++)
			{
				hPe scope = (hPe)scopes[i];
				if (!flag)
				{
					if (scope.c(prefix))
					{
						flag = true;
					}
				}
				else
				{
					TextBuffer declared = new TextBuffer();
					scope.r(prefix, declared);
					if (declared.d() <= 0 || declared.Rq(uri))
					{
						scope.G(prefix);
					}
				}
			}
			for (int i = scopes.Count - 1; i >= 0; i--)
			{
				hPe scope = (hPe)scopes[i];
				if (scope.G() == 0)
				{
					scopes.RemoveAt(i);
				}
			}
		}
		
		private void RemoveScope(hPe target)
		{
			for (int i = scopes.Count - 1; i >= 0; i--)
			{
				hPe scope = (hPe)scopes[i];
				if (scope == target)
				{
					scopes.RemoveAt(i);
					break;
				}
			}
		}
		
		/// <summary>
		/// Called only in the first exclusive pass. A start event (1) pushes a new scope bound to
		/// the current depth. It records the prefixes the element uses that no ancestor has
		/// rendered, plus any declared namespace matching an inclusive prefix. An end event (2)
		/// drops the element's scope if its G() count is zero.
		/// </summary>
		private void HandleExclusiveEvent(int eventType)
		{
			if (eventType == 1)
			{
				TextList usedPrefixes = new TextList();
				hPe created = new hPe();
				scopes.Add(created);
				hPe scope = (hPe)hZU.s(scopes);
				hPY element = this.MJM();
				element.a(depth);
				scope.w(depth);
				CollectUsedPrefixes(element, usedPrefixes);
				for (int i = 0; i < usedPrefixes.w(); i++)
				{
					if (!IsPrefixRendered(usedPrefixes.w(i)))
					{
						scope.r(usedPrefixes.w(i));
					}
				}
				if (inclusivePrefixes.w() > 0)
				{
					TextList namespaces = new TextList();
					element.I(namespaces);
					for (int i = 0; i < namespaces.w(); i++)
					{
						TextBuffer name = new TextBuffer();
						name.p(namespaces.w(i));
						if (name.RH(""))
						{
							name.p(H(name.m(), 5));
							if (name.RH(":"))
							{
								name.p(H(name.m(), 1));
							}
						}
						if (inclusivePrefixes.I(name.m()) != -1)
						{
							scope.r(namespaces.w(i));
						}
					}
				}
				scope.m(element);
				return;
			}
			if (eventType == 2)
			{
				hPY current = this.MJM();
				hPe currentScope = FindScope(current.w());
				if (currentScope.G() == 0)
				{
					RemoveScope(currentScope);
				}
			}
		}
		
		/// <summary>
		/// Always clears prefixes first. Each attribute with a colon after its first character adds
		/// ":" followed by what name holds after a(0, colon), and duplicates are skipped. The
		/// element's own name is always added, which gives the empty entry when it has no colon.
		/// </summary>
		private void CollectUsedPrefixes(hPY element, TextList prefixes)
		{
            TextBuffer name = new TextBuffer();
            TextBuffer prefix = new TextBuffer();
            TextList attributes = new TextList();
            prefixes.o();
            int colon = -1;
            element.w(attributes);
            for (int i = 0; i < attributes.w(); i++)
            {
                prefix.p("");
                name.p(attributes.w(i));
                colon = name.Rw(":");
                if (colon > 0)
                {
                    name.a(0, colon);
                    prefix.y(":");
                    prefix.y(name.m());
                    if (prefixes.I(prefix.m()) < 0)
                    {
                        prefixes.p(prefix.m());
                    }
                }
            }
            prefix.p("");
            name.p(element.L());
            colon = name.Rw(":");
            if (colon > 0)
            {
                name.a(0, colon);
                prefix.y(":");
                prefix.y(name.m());
            }
            if (prefixes.I(prefix.m()) < 0)
            {
                prefixes.p(prefix.m());
            }
		}
		
		/// <summary>
		/// Finds the nearest ancestor whose scope holds prefix, and compares what E gives for that
		/// ancestor with the current value from t. Without such an ancestor, the prefix counts as
		/// rendered only when t gives an empty string.
		/// </summary>
		private bool IsPrefixRendered(string prefix)
		{
			int start = this.MJQ() - 2;
			for (int i = start; i >= 0; i--)
			{
				hPY ancestor = L(i);
				hPe scope = FindScope(ancestor.w());
				if (scope != null && scope.c(prefix))
				{
					TextBuffer rendered = new TextBuffer();
					rendered.p(E(prefix, i));
					return rendered.Rq(t(prefix, true));
				}
			}
			return m("", t(prefix, true));
		}
		
		protected internal override void JO(int eventType, string text, string nodeType, string content, string endTagName)
		{
			if (eventType == 1)
			{
				depth++;
			}
			// During the first exclusive pass, events only update scopes and nothing is written.
			if (IsExclusive() && pass == 0)
			{
				HandleExclusiveEvent(eventType);
			}
			else if (eventType == 1)
			{
				TextList namespaces = new TextList();
				TextList attributes = new TextList();
				TextList namespaceValues = new TextList();
				TextList attributeValues = new TextList();
				TextBuffer output = new TextBuffer();
				PrepareAttributes(namespaces, attributes, namespaceValues, attributeValues);
				AppendStartTag(content, namespaces, attributes, namespaceValues, attributeValues, output);
				this.vU(eventType, output.m());
			}
			else if (eventType == 2)
			{
				TextBuffer output = new TextBuffer();
				AppendEndTag(endTagName, output);
				this.vU(eventType, output.m());
			}
			else if (eventType == 5)
			{
				TextBuffer instruction = new TextBuffer();
				instruction.p(FormatProcessingInstruction(text));
				// Output of FormatProcessingInstruction for which qy("xml version") holds is
				// dropped, as is an empty result.
				if (instruction.qy("xml version"))
				{
					return;
				}
				if (instruction.d() == 0)
				{
					return;
				}
				this.vU(eventType, instruction.m());
			}
			else if (eventType == 3)
			{
				if (mode == 1 || mode == 3 || mode == 5)
				{
					this.vU(eventType, text);
				}
			}
			else if (eventType == 0)
			{
				this.vU(eventType, CanonicalizeText(text));
			}
			else if (eventType == 6)
			{
				this.vU(eventType, FormatEvdeFen(nodeType, content, text));
			}
			else if (eventType == 4)
			{
				if (includeWhitespace)
				{
					this.vU(eventType, CanonicalizeText(text));
				}
			}
		}

		/// <summary>
		/// In exclusive mode, the first call switches to the rendering pass and calls MJN and MJJ
		/// instead of finishing. The second call resets the pass, depth and scopes before deferring
		/// to the base. Other modes defer to the base straight away.
		/// </summary>
		protected internal override void MMK()
		{
			if (IsExclusive())
			{
				if (pass == 0)
				{
					pass = 1;
					depth = 0;
					this.MJN();
					((SZZ)this).MJJ();
					return;
				}
				pass = 0;
				depth = 0;
				scopes.Clear();
				base.MMK();
				return;
			}
			else
			{
				base.MMK();
			}
		}
		
		/// <summary>
		/// When MJQ() is zero, event types 5 and 3 are set on their own line. A newline is written
		/// before them once anything has been output, and pendingNewLine puts the next non-empty
		/// text on a new line. For example, "&lt;/a&gt;" followed by such an event writes "\n" and
		/// the event text, and the next text gets its own "\n".
		/// </summary>
		protected internal override void vU(int eventType, string text)
		{
			if ((eventType == 5 || eventType == 3) && this.MJQ() == 0)
			{
				if (hasOutput)
				{
					I("\n");
				}
				I(text);
				pendingNewLine = true;
			}
			else
			{
				if (pendingNewLine && ((ComponentBase)this).X(text) > 0)
				{
					I("\n");
					pendingNewLine = false;
				}
				I(text);
			}
			if (!hasOutput && ((ComponentBase)this).X(text) > 0)
			{
				hasOutput = true;
			}
		}
	}
}
