using System;
namespace rxo240o
{
	sealed class SheetPane
	{
		string xSplitText;
		string ySplitText;
		string topLeftCellText;
		string activeCellText;
		string stateText;
		string paneNodeText;
		PaneArea frozenArea = PaneArea.W;
		bool paneChanged = false;
		public SheetPane()
		{
		}
		public SheetPane(string xSplit, string ySplit, string topLeftCell, string selectionActiveCell, string state, string paneNode)
		{
			xSplitText = xSplit;
			ySplitText = ySplit;
			topLeftCellText = topLeftCell;
			activeCellText = selectionActiveCell;
			stateText = state;
			paneNodeText = paneNode;
			// Split counts are parsed only for frozen states, and an empty split counts as 0. Any
			// other non-numeric text makes int.Parse throw.
			bool isFrozen = state.Equals("frozen") || state.Equals("frozenSplit");
			if (isFrozen)
			{
				int ySplitCount = (!ySplit.Equals("")) ? int.Parse(ySplit) : 0;
				int xSplitCount = (!xSplit.Equals("")) ? int.Parse(xSplit) : 0;
				// Order is ySplit then xSplit, which is the reverse of I(cols, rows).
				q(ySplitCount, xSplitCount);
			}
		}
		public void AS(JZB jsb)
		{
			// An unchanged pane writes its original markup back verbatim. A changed pane is
			// rebuilt, leaving out zero splits.
			if (paneChanged)
			{
				string xSplitAttr = "";
				string text = "";
				if (frozenArea.C > 0)
				{
					xSplitAttr = WriterTextHelpers.L(" xSplit=\"{0}\"", new string[]
					{
						WriterTextHelpers.V(frozenArea.C)
					});
				}
				if (frozenArea.N > 0)
				{
					text = WriterTextHelpers.L(" ySplit=\"{0}\"", new string[]
					{
						WriterTextHelpers.V(frozenArea.N)
					});
				}
				if (!frozenArea.n())
				{
					jsb.We(WriterTextHelpers.L("<pane " + xSplitAttr + text + " topLeftCell=\"{0}\" state=\"frozen\"/>", new string[]
					{
						frozenArea.s()
					}));
				}
			}
			else
			{
				if (!PY.FM(paneNodeText))
				{
					jsb.We(paneNodeText);
				}
			}
		}
		public bool m()
		{
			bool result = paneChanged;
			return result;
		}
		public void I(int cols, int rows)
		{
			// 0,0 clears the freeze back to the empty area.
			bool isEmpty = cols == 0 && rows == 0;
			if (isEmpty)
			{
				frozenArea = PaneArea.W;
			}
			else
			{
				frozenArea = new PaneArea(cols, rows, cols, rows);
			}
			paneChanged = true;
		}
		public int u()
		{
			int result;
			if (frozenArea.Equals(PaneArea.W))
			{
				result = 0;
			}
			else
			{
				result = frozenArea.N;
			}
			return result;
		}
		public int G()
		{
			int result;
			if (frozenArea.Equals(PaneArea.W))
			{
				result = 0;
			}
			else
			{
				result = frozenArea.C;
			}
			return result;
		}
		public string d()
		{
			string result;
			if (frozenArea.Equals(PaneArea.W))
			{
				result = null;
			}
			else
			{
				result = frozenArea.s();
			}
			return result;
		}
		public void I(int row, int count, int limit)
		{
			// Only a freeze whose split lies beyond the inserted row moves. With a split at 3, an
			// insert at row 1 of 2 rows gives 5, capped at limit-1.
			bool affected = !PaneArea.W.Equals(frozenArea) && frozenArea.N > row;
			if (affected)
			{
				if (frozenArea.N + count >= limit)
				{
					// Both split fields are kept equal.
					frozenArea.N = (frozenArea.m = limit - 1);
				}
				else
				{
					frozenArea.N = (frozenArea.m = frozenArea.N + count);
				}
				paneChanged = true;
			}
		}
		public void F(int row, int count)
		{
			bool affected = !PaneArea.W.Equals(frozenArea) && frozenArea.N > row;
			if (affected)
			{
				// With a split at 3, removing 5 rows leaves a split of 1 rather than 0 or less, so
				// the freeze stays.
				if (frozenArea.N - count > 0)
				{
					frozenArea.N = (frozenArea.m = frozenArea.N - count);
				}
				else
				{
					frozenArea.N = (frozenArea.m = ((frozenArea.N != 0) ? 1 : 0));
				}
				paneChanged = true;
			}
		}
		public void F(int col, int count, int limit)
		{
			// Same rule as rows, applied to the column split.
			bool affected = !PaneArea.W.Equals(frozenArea) && frozenArea.C > col;
			if (affected)
			{
				if (frozenArea.C + count >= limit)
				{
					frozenArea.C = (frozenArea.P = limit - 1);
				}
				else
				{
					frozenArea.C = (frozenArea.P = frozenArea.C + count);
				}
				paneChanged = true;
			}
		}
		public void s(int col, int count)
		{
			bool affected = !PaneArea.W.Equals(frozenArea) && frozenArea.C > col;
			if (affected)
			{
				if (frozenArea.C - count > 0)
				{
					frozenArea.C = (frozenArea.P = frozenArea.C - count);
				}
				else
				{
					// Falls back to 1 column, never 0, once the split was nonzero.
					frozenArea.C = (frozenArea.P = ((frozenArea.C != 0) ? 1 : 0));
				}
				paneChanged = true;
			}
		}
		void q(int ySplitCount, int xSplitCount)
		{
			frozenArea = new PaneArea(ySplitCount, xSplitCount, ySplitCount, xSplitCount);
		}
	}
}
