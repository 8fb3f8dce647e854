/*
 * Collects SheetView objects in insertion order and renders them as one sheetViews element. L
 * returns an empty string when no views are held; otherwise it writes each view's q() text between
 * the opening and closing tags.
 */
namespace rxo240o
{
	class NhZ
	{
		ObjectList views = null;
		string uri = null;
		public NhZ()
		{
			views = new ObjectList();
		}
		public void a(string uri)
		{
			this.uri = uri;
		}
		public void X(SheetView vw)
		{
			views.Add(vw);
		}
		public int F()
		{
			int num = views.s();
			return num;
		}
		public SheetView E(int n)
		{
			SheetView result = (SheetView)views.V(n);
			return result;
		}
		public string L()
		{
			string result;
			// Returning "" here means no empty sheetViews element is ever emitted.
			bool isEmpty = views.s() == 0;
			if (isEmpty)
			{
				result = "";
			}
			else
			{
				JZB builder = new JZB();
				builder.We("  <sheetViews>");
				int num = 0;
				while (num < views.s())
				{
					SheetView view = (SheetView)views.V(num);
					builder.We(view.q());
					num++;
				}
				builder.We("  </sheetViews>");
				result = builder.ToString();
			}
			return result;
		}
	}
}
