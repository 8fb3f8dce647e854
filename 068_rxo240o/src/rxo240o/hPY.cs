/*
 * Holds one parsed element: its name, a flag, an id, and two pairs of parallel lists, namespace
 * prefixes with URIs and attribute names with values. c and t append one pair at a time, and the
 * lookups scan from index 0 and return the value at the first matching position. F() resets every
 * field, so one instance can be reused per element. The copy methods append prefixes, URIs or
 * attribute names into a caller's TextList.
 */
namespace rxo240o
{
	internal sealed class hPY
	{
		/// <summary>
		/// Prefix i pairs with URI i; c is the only method that adds to these two, and F clears
		/// both together, so they stay the same length.
		/// </summary>
		private TextList namespacePrefixes = new TextList();
		private TextList namespaceUris = new TextList();
		private TextList attributeNames = new TextList();
		private TextList attributeValues = new TextList();
		private TextBuffer name = new TextBuffer();
		private bool flag = false;
		private int elementId = -1;
		public hPY()
		{
			F();
		}
		public void F()
		{
			namespacePrefixes.o();
			namespaceUris.o();
			attributeNames.o();
			attributeValues.o();
			name.G();
			flag = false;
			elementId = -1;
		}
		public string L()
		{
			string value = name.m();
			return value;
		}
		public void m(string value)
		{
			name.p(value);
		}
		public bool a()
		{
			bool value = flag;
			return value;
		}
		public void r(bool value)
		{
			flag = value;
		}
		public void c(string prefix, string uri)
		{
			namespacePrefixes.p(prefix);
			namespaceUris.p(uri);
		}
		public void t(string attributeName, string attributeValue)
		{
			attributeNames.p(attributeName);
			attributeValues.p(attributeValue);
		}
		public bool j(string prefix, TextBuffer uri)
		{
			bool found = H(namespacePrefixes, namespaceUris, prefix, uri);
			return found;
		}
		/// <summary>
		/// Shared with hPe.r. The first equal key wins, so a duplicated prefix resolves to its
		/// earliest URI; result is left untouched when nothing matches.
		/// </summary>
		public static bool H(TextList keys, TextList values, string key, TextBuffer result)
		{
			TextBuffer search = new TextBuffer();
			search.p(key);
			int index = 0;
			while (index < keys.w())
			{
				if (search.Rq(keys.w(index)))
				{
					result.p(values.w(index));
					return true;
				}
				index++;
			}
			return false;
		}
		public bool m(string attributeName, TextBuffer result)
		{
			TextBuffer search = new TextBuffer();
			search.p(attributeName);
			int index = 0;
			while (index < attributeNames.w())
			{
				if (search.Rq(attributeNames.w(index)))
				{
					result.p(attributeValues.w(index));
					return true;
				}
				index++;
			}
			return false;
		}
		/// <summary>
		/// Unlike m(string, TextBuffer), both the searched name and each stored name are cut past
		/// their colon position before comparing, so 'x:id' and 'id' find each other.
		/// </summary>
		public bool L(string attributeName, TextBuffer result)
		{
			TextBuffer search = new TextBuffer();
			TextBuffer candidate = new TextBuffer();
			search.p(attributeName);
			int colon = search.Rw(":");
			if (colon >= 0)
			{
				search.Ry(colon + 1);
			}
			int index = 0;
			while (index < attributeNames.w())
			{
				candidate.p(attributeNames.w(index));
				colon = candidate.Rw(":");
				if (colon >= 0)
				{
					candidate.Ry(colon + 1);
				}
				if (search.Rq(candidate.m()))
				{
					result.p(attributeValues.w(index));
					return true;
				}
				index++;
			}
			return false;
		}
		public int w()
		{
			int value = elementId;
			return value;
		}
		public void a(int value)
		{
			elementId = value;
		}
		public void I(TextList target)
		{
			b(target, false);
		}
		/// <summary>
		/// Appends only URIs for which target.I gives -1, so repeated calls across elements never
		/// add the same URI twice.
		/// </summary>
		public void k(TextList target)
		{
			int index = 0;
			while (index < namespaceUris.w())
			{
				if (target.I(namespaceUris.w(index)) != -1)
				{
					index++;
					continue;
				}
				target.p(namespaceUris.w(index));
				index++;
			}
		}
		/// <summary>
		/// I() passes false, so every prefix of this element is appended, repeats included.
		/// </summary>
		public void b(TextList target, bool skipExisting)
		{
			int index = 0;
			while (index < namespacePrefixes.w())
			{
				if (skipExisting)
				{
					if (target.I(namespacePrefixes.w(index)) != -1)
					{
						index++;
						continue;
					}
				}
				target.p(namespacePrefixes.w(index));
				index++;
			}
		}
		public void w(TextList target)
		{
			int index = 0;
			while (index < attributeNames.w())
			{
				target.p(attributeNames.w(index));
				index++;
			}
		}
		public override string ToString()
		{
			TextBuffer text = new TextBuffer();
			text.p(name.ToString());
			text.y(": ");
			text.y(namespacePrefixes.ToString());
			string result = text.ToString();
			return result;
		}
	}
}
