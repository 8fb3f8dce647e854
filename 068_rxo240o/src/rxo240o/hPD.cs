/*
 * Parses one path step into an element name, an optional positive index and an optional attribute
 * name/value test, then checks hPY elements against it. t(string) first clears all state through
 * s(), so each parse replaces the last one. The query methods report which parts were found, and F
 * and n compare an element's attribute and name against the step.
 */
namespace rxo240o
{
	internal sealed class hPD
	{
		private int index;
		private TextBuffer attributeName = new TextBuffer();
		private TextBuffer attributeValue = new TextBuffer();
		private TextBuffer elementName = new TextBuffer();
		public hPD()
		{
			s();
		}
		public void s()
		{
			index = -1;
			attributeName.G();
			attributeValue.G();
			elementName.G();
		}
		private void Substring(TextBuffer text, int start, int end)
		{
			text.a(start, end);
		}
		private void SubstringFrom(TextBuffer text, int start)
		{
			text.Ry(start);
		}
		/// <summary>
		/// Returns 0 when the step is accepted and 1 otherwise. Steps that pass the '@' test go
		/// whole to ParseAttribute; otherwise the bracket positions open and close choose the form.
		/// </summary>
		public int t(string step)
		{
			s();
			TextBuffer rest = new TextBuffer();
			rest.p(step);
			if (rest.RH("@"))
			{
				return ParseAttribute(rest.m());
			}
			else
			{
				int open = rest.Rw("[");
				int close = rest.Rw("]");
				if ((open >= 0) && (close > open))
				{
					elementName.p(step);
					Substring(elementName, 0, open);
					elementName.E();
					TextBuffer predicate = new TextBuffer();
					predicate.p(step);
					Substring(predicate, open + 1, close);
					predicate.E();
					SubstringFrom(rest, close + 1);
					rest.E();
					// Anything left after the closing bracket rejects the step and drops the
					// element name already stored.
					if (rest.d() > 0)
					{
						elementName.G();
						return 1;
					}
					if (predicate.RH("@"))
					{
						return ParseAttribute(predicate.m());
					}
					else
					{
						return ParseIndex(predicate.m());
					}
				}
				else
				{
					// No brackets at all means a bare element name; a lone bracket, or ']' before
					// '[', falls through to return 1.
					if ((open < 0) && (close < 0))
					{
						elementName.p(step);
						elementName.E();
						return 0;
					}
				}
			}
			return 1;
		}
		public bool t()
		{
			bool value = index > 0;
			return value;
		}
		public bool c()
		{
			bool value = attributeName.d() > 0 && attributeValue.d() > 0;
			return value;
		}
		public bool q()
		{
			bool value = elementName.d() > 0;
			return value;
		}
		public string y()
		{
			string value = elementName.m();
			return value;
		}
		public int k()
		{
			int value = index;
			return value;
		}
		public bool F(hPY element)
		{
			TextBuffer value = new TextBuffer();
			bool matches = element.L(attributeName.m(), value) && value.Rq(attributeValue.m());
			return matches;
		}
		/// <summary>
		/// Besides an exact match, a step 'item' matches 'ns:item': the suffix ':item' (5 chars)
		/// must be shorter than the full name (7), so an element named ':item' is rejected.
		/// </summary>
		public bool n(hPY element)
		{
			if (elementName.Rq(element.L()))
			{
				return true;
			}
			else
			{
				TextBuffer fullName = new TextBuffer();
				fullName.y(element.L());
				TextBuffer suffix = new TextBuffer();
				suffix.y(":");
				suffix.y(elementName.m());
				if ((suffix.d() < fullName.d()) && (fullName.Rd(suffix.m())))
				{
					return true;
				}
			}
			return false;
		}
		private int ParseAttribute(string predicate)
		{
			TextBuffer text = new TextBuffer();
			text.p(predicate);
			if (text.RH("@"))
			{
				int equals = text.Rp('=');
				if (equals > 0)
				{
					attributeName.p(text.m());
					attributeValue.p(text.m());
					Substring(attributeName, 1, equals);
					SubstringFrom(attributeValue, equals + 1);
					attributeName.E();
					attributeValue.E();
					// Only a value with the same quote character at both ends is passed to qR;
					// unquoted or mixed-quote values stay as they are.
					if (attributeValue.RH("\"") && attributeValue.Rd("\""))
					{
						attributeValue.qR('"');
					}
					else
					{
						if (attributeValue.RH("'") && attributeValue.Rd("'"))
						{
							attributeValue.qR('\'');
						}
					}
					return 0;
				}
			}
			attributeName.G();
			attributeValue.G();
			return 1;
		}
		private int ParseIndex(string predicate)
		{
			TextBuffer text = new TextBuffer();
			text.p(predicate);
			// If text.y() yields 3, index becomes 3 and 0 is returned; zero or less resets index
			// to -1 and returns 1.
			index = text.y();
			if (index > 0)
			{
				return 0;
			}
			else
			{
				index = -1;
			}
			return 1;
		}
	}
}
