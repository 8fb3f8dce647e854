namespace rxo240o
{
	class SheetView
	{
		string workbookViewId = null;
		SheetPane pane = null;
		ObjectList selectionNodes = null;
		ObjectList extraNodes = null;
		bool showGridLines = true;
		public SheetView()
			: this("0", true)
		{
		}
		/// <summary>
		/// When showGridLines is false the markup gets showGridLines="0"; true writes no attribute.
		/// </summary>
		public SheetView(string id, bool showGridLines)
		{
			workbookViewId = id;
			this.showGridLines = showGridLines;
			pane = new SheetPane();
			selectionNodes = new ObjectList();
			extraNodes = new ObjectList();
		}
		public void E(string xSplit, string ySplit, string topLeftCell, string selectionActiveCell, string state, string paneNode)
		{
			pane = new SheetPane(xSplit, ySplit, topLeftCell, selectionActiveCell, state, paneNode);
		}
		public void F(string nodeStr)
		{
			selectionNodes.Add(new SheetSelectionNode(nodeStr));
		}
		public void L(string nodeStr)
		{
			extraNodes.Add(new SheetViewExtraNode(nodeStr));
		}
		public void a(JZB jsb)
		{
			pane.AS(jsb);
		}
		/// <summary>
		/// Once the pane has been changed, stored selection nodes are dropped and one selection on
		/// the frozen top-left cell is written in their place. Nothing is written if that cell is
		/// empty.
		/// </summary>
		public void w(JZB jsb)
		{
			if (pane.m())
			{
				string text = pane.d();
				bool hasCell = !PY.FM(text);
				if (hasCell)
				{
					jsb.We(WriterTextHelpers.L("<selection activeCell=\"{0}\" sqref=\"{0}:{0}\"/>", new string[]
					{
						text,
						text,
						text
					}));
				}
			}
			else
			{
				for (int i = 0; i < selectionNodes.s(); i++)
				{
					jsb.We(((SheetSelectionNode)selectionNodes.V(i)).w());
				}
			}
		}
		public void V(JZB jsb)
		{
			for (int i = 0; i < extraNodes.s(); i++)
			{
				jsb.We(((SheetViewExtraNode)extraNodes.V(i)).y());
			}
		}
		public void y(int cols, int rows)
		{
			pane.I(cols, rows);
		}
		public int E()
		{
			int num = pane.u();
			return num;
		}
		public int s()
		{
			int num = pane.G();
			return num;
		}
		/// <summary>
		/// Order inside sheetView is pane, then selections, then extra nodes.
		/// </summary>
		public string q()
		{
			JZB builder = new JZB();
			builder.We("<sheetView");
			if (!showGridLines)
			{
				builder.We(" showGridLines=\"0\"");
			}
			builder.We(WriterTextHelpers.L(" workbookViewId=\"{0}\">", new string[]
			{
				workbookViewId
			}));
			a(builder);
			w(builder);
			V(builder);
			builder.We("</sheetView>");
			string result = builder.ToString();
			return result;
		}
		/// <summary>
		/// Row insert at row, count rows, clamped below limit.
		/// </summary>
		public void y(int row, int count, int limit)
		{
			pane.I(row, count, limit);
		}
		/// <summary>
		/// Row removal.
		/// </summary>
		public void E(int row, int count)
		{
			pane.F(row, count);
		}
		/// <summary>
		/// Column insert, clamped below limit.
		/// </summary>
		public void E(int col, int count, int limit)
		{
			pane.F(col, count, limit);
		}
		/// <summary>
		/// Column removal.
		/// </summary>
		public void G(int col, int count)
		{
			pane.s(col, count);
		}
	}
}
