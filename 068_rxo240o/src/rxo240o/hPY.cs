/*
 * Holds one element's name, a flag, an id, and two pairs of parallel lists: namespace prefixes
 * with their URIs, and attribute names with their values. c and t call p on both lists of a pair
 * together, so entry i of one list stays matched with entry i of the other. Every lookup here
 * relies on that alignment. Lookups scan from the start and return the first match, so a duplicate
 * key added later is never found. The copy methods feed prefixes, URIs and attribute names into
 * caller lists, as hPe.m does.
 */
namespace rxo240o
{
	internal sealed class hPY
	{
		private hZJ namespacePrefixes = new hZJ();
		private hZJ namespaceUris = new hZJ();
		private hZJ attributeNames = new hZJ();
		private hZJ attributeValues = new hZJ();
		private SAS name = new SAS();
		private bool flag = false;
		/// <summary>
		/// -1 means no id has been assigned; F() restores this value.
		/// </summary>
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
		public bool j(string prefix, SAS uri)
		{
			bool found = H(namespacePrefixes, namespaceUris, prefix, uri);
			return found;
		}
		/// <summary>
		/// Static so that hPe can run the same lookup over its own prefix and URI lists. result is
		/// written only on a match and is left unchanged otherwise.
		/// </summary>
		public static bool H(hZJ keys, hZJ values, string key, SAS result)
		{
			SAS search = new SAS();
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
		public bool m(string attributeName, SAS result)
		{
			SAS search = new SAS();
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
		public bool L(string attributeName, SAS result)
		{
			SAS search = new SAS();
			SAS candidate = new SAS();
			search.p(attributeName);
			// The requested name and each stored name are both cut from just past the position
			// Rw(":") reports, when that position is 0 or more, before they are compared with Rq.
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
		public void I(hZJ target)
		{
			b(target, false);
		}
		public void k(hZJ target)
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
		public void b(hZJ target, bool skipExisting)
		{
			int index = 0;
			while (index < namespacePrefixes.w())
			{
				// With skipExisting false, which is what I(hZJ) passes, every prefix is added even
				// when target already has it. Only URIs get the duplicate check in k.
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
		public void w(hZJ target)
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
			SAS text = new SAS();
			text.p(name.ToString());
			text.y(": ");
			text.y(namespacePrefixes.ToString());
			string result = text.ToString();
			return result;
		}
	}
}
