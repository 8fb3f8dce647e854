/*
 * Tracks namespace state for one element id: prefix/URI pairs collected from hPY elements, and a
 * separate list of namespaces marked as used. m copies an element's prefixes and looks up each new
 * prefix's URI, so both lists stay aligned for r(string, TextBuffer).
 */
namespace rxo240o
{
	internal sealed class hPe
	{
		private TextList elementPrefixes = new TextList();
		private TextList elementUris = new TextList();
		private int elementId;
		private TextList usedNamespaces = new TextList();
		public hPe()
		{
			y();
		}
		public void y()
		{
			usedNamespaces.o();
			elementId = -1;
			elementPrefixes.o();
			elementUris.o();
		}
		public int E()
		{
			int value = elementId;
			return value;
		}
		public void w(int value)
		{
			elementId = value;
		}
		public void m(hPY element)
		{
			int start = elementPrefixes.w();
			element.I(elementPrefixes);
			// Only entries appended by this call are resolved, starting at the old count; a prefix
			// that j cannot resolve still gets an entry, keeping positions aligned.
			for (int index = start; index < elementPrefixes.w(); index++)
			{
				TextBuffer uri = new TextBuffer();
				element.j(elementPrefixes.w(index), uri);
				elementUris.p(uri.m());
			}
		}
		public bool r(string prefix, TextBuffer uri)
		{
			bool found = hPY.H(elementPrefixes, elementUris, prefix, uri);
			return found;
		}
		public bool c(string ns)
		{
			TextBuffer search = new TextBuffer();
			search.p(ns);
			int index = 0;
			while (index < usedNamespaces.w())
			{
				if (search.Rq(usedNamespaces.w(index)))
				{
					return true;
				}
				index++;
			}
			return false;
		}
		public int G()
		{
			int count = usedNamespaces.w();
			return count;
		}
		/// <summary>
		/// Adds ns only when c finds no equal entry, so this path never creates duplicates.
		/// </summary>
		public void r(string ns)
		{
			bool exists = c(ns);
			if (!exists)
			{
				usedNamespaces.p(ns);
			}
		}
		public void G(string ns)
		{
			TextBuffer search = new TextBuffer();
			search.p(ns);
			// Searches from the end and removes just one matching entry.
			int index = usedNamespaces.w() - 1;
			while (index >= 0)
			{
				if (search.Rq(usedNamespaces.w(index)))
				{
					usedNamespaces.n(index);
					break;
				}
				else
				{
					index--;
				}
			}
		}
		public void X(TextList target)
		{
			target.o();
			int index = 0;
			while (index < usedNamespaces.w())
			{
				target.p(usedNamespaces.w(index));
				index++;
			}
		}
		public override string ToString()
		{
			TextBuffer text = new TextBuffer();
			text.p("XmlElementId:");
			text.y(elementId + "");
			text.y(" UsedNS:");
			text.y(usedNamespaces.ToString());
			text.y(" EleNS:");
			text.y(elementPrefixes.ToString());
			string result = text.ToString();
			return result;
		}
	}
}
