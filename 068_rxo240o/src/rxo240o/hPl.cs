/*
 * Tracks an element's position among its siblings for path matching. w counts every element passed
 * to it and, when a name was set through a(string), separately counts those matching that name. y
 * accepts an element only if it is the one last passed to w and it satisfies the hPD step's name,
 * position and attribute tests.
 */
namespace rxo240o
{
	internal sealed class hPl
	{
		private TextBuffer name = new TextBuffer();
		private int position = 0;
		private int namePosition = 0;
		private int id = -1;
		private hPY parent = null;
		private hPY current = null;
		public hPl()
		{
			n();
		}
		public void n()
		{
			name.G();
			position = 0;
			namePosition = 0;
			id = -1;
			parent = null;
			current = null;
		}
		public int t()
		{
			int value = id;
			return value;
		}
		public hPY I()
		{
			hPY value = parent;
			return value;
		}
		public hPY s()
		{
			hPY value = current;
			return value;
		}
		public void F(int value)
		{
			id = value;
		}
		public void L(hPY value)
		{
			parent = value;
		}
		public void a(string value)
		{
			name.p(value);
		}
		public void w(hPY element)
		{
			current = element;
			position++;
			if (name.d() > 0)
			{
				if (MatchesName(element, name.m()))
				{
					namePosition++;
				}
			}
		}
		public bool y(hPY element, hPD step)
		{
			if (current != element)
			{
				return false;
			}
			if (step.q())
			{
				if (!MatchesName(element, step.y()))
				{
					return false;
				}
			}
			// A named step compares its index with namePosition, which counts elements matching
			// the name given to a(string), not step.y(); an unnamed step compares with the count
			// of all elements, so index 2 accepts the second element seen.
			if (step.t())
			{
				if (step.q())
				{
					if (namePosition != step.k())
					{
						return false;
					}
				}
				else
				{
					if (position != step.k())
					{
						return false;
					}
				}
			}
			if (step.c())
			{
				if (!step.F(element))
				{
					return false;
				}
			}
			return true;
		}
		private bool MatchesName(hPY element, string elementName)
		{
			TextBuffer search = new TextBuffer();
			search.p(elementName);
			if (search.Rq(element.L()))
			{
				return true;
			}
			else
			{
				TextBuffer fullName = new TextBuffer();
				fullName.y(element.L());
				TextBuffer suffix = new TextBuffer();
				suffix.y(":");
				suffix.y(search.m());
				if ((suffix.d() < fullName.d() && fullName.Rd(suffix.m())))
				{
					return true;
				}
			}
			return false;
		}
	}
}
