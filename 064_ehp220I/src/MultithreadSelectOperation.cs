/*
 * Runs a SELECT either as a single read or across several ranges in parallel, paging with
 * continuation tokens. kZ chooses the mode from the statement analysis and the _rid partition
 * path, loads the range list from the statestore or through a range-listing call when
 * multithreaded, and hands itself to RangeReadRunner as the IRangeReadingOperation. Rows that mt
 * holds back are replayed through the formula columns once the read returns. syncRoot guards the
 * range map and the pending rows, because the range callbacks and kZ all take it.
 */
using System;
using System.Linq;
using System.Threading;
using EvdeFen.Sql;

namespace ehp220I
{
	internal class MultithreadSelectOperation : OperationBase, IOperation, IRangeReadingOperation
	{
		/// <summary>
		/// Wrapper that lets the range map be kept in the statestore under "ranges" and picked up
		/// again by LoadRanges.
		/// </summary>
		internal sealed class GG : Ph
		{


			private yzR<string, AQU<string>> R;


			public GG()
			{
				R = new yzR<string, AQU<string>>();
			}

			public yzR<string, AQU<string>> J()
			{
				yzR<string, AQU<string>> result = R;
				return result;
			}

			public void e(yzR<string, AQU<string>> ranges)
			{
				R = ranges;
			}

			public void rr()
			{
				R.Clear();
			}
		}


		private readonly object syncRoot = new object();

		private yzR<SqlFormulaColumn, string> formulaColumns = new yzR<SqlFormulaColumn, string>();

		private StatementAnalyzer queryWrapper;

		private int threadCount = 1;

		private bool multiThread;

		/// <summary>
		/// Rows held back by mt when crl holds and the analyzer's bf() is false; kZ replays them
		/// after the read.
		/// </summary>
		private AQU<NamedValues> pendingRows = new AQU<NamedValues>();

		private yzR<string, AQU<string>> ranges = new yzR<string, AQU<string>>();


		public MultithreadSelectOperation()
		{
			multiThread = false;
		}

		public void kZ(OperationContext context)
		{
			L(context);
			yRm statestore = (yRm)context.wp("statestore");
			threadCount = FS.SS(crc.wD("MultiThreadCount"), 5);
			multiThread = DetectMultiThread();
			if (multiThread)
			{
				LoadRanges(statestore);
				if (context.wp("sharedkeyindex") == null)
				{
					context.aD("sharedkeyindex", new AQc());
					context.aD("sharedkeyxpaths", new yzR<string, int>());
				}
			}
			// The range read starts only when no rows are already pending.
			if (pendingRows.x() == 0)
			{
				new RangeReadRunner().H(context, this);
			}
			bool lockTaken = false;
			try
			{
				Monitor.Enter(syncRoot, ref lockTaken);
				// Pending rows go through cqt.bh, then c and b with formulaColumns, and the list
				// is then replaced so the same rows are never replayed twice.
				if (pendingRows.x() > 0)
				{
					cqt.bh();
					foreach (NamedValues item in pendingRows)
					{
						c(formulaColumns, item);
					}
					b(context, formulaColumns);
				}
				pendingRows = new AQU<NamedValues>();
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		private void LoadRanges(yRm statestore)
		{
			string key = yRi.L();
			bool lockTaken = false;
			try
			{
				Monitor.Enter(syncRoot, ref lockTaken);
				key = CatalogLookups.Qt(crb, key);
				// A map already in the statestore wins. Otherwise the BAm range-listing call is
				// skipped when ranges already holds this key, and only a single-row answer is
				// split on commas and stored back for later runs.
				if (statestore.tm("ranges") is GG storedRanges)
				{
					ranges = storedRanges.J();
				}
				else if (!ranges.ContainsKey(key))
				{
					crc.Uw("onMultiThread", "true");
					crc.Uw("listRangesCall", "true");
					BAm rangeCall = new BAm();
					NamedValues[] array = crb.aF(rangeCall, crc);
					H(rangeCall.csp.f());
					if (array.Length == 1)
					{
						ranges.V(key, FS.ri(FS.VV(array[0].wD("ranges"), ",")));
						GG rangesHolder = new GG();
						rangesHolder.e(ranges);
						statestore.kQ("ranges", rangesHolder);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		private bool DetectMultiThread()
		{
			if (cre != null)
			{
				SqlStatement statement = cre.GetStatement();
				TableColumns statementWrapper = CatalogLookups.N(crd, statement.GetTable().GetCatalog(), statement.GetTable().GetSchema(), G(statement.GetTableName()));
				queryWrapper = new StatementAnalyzer(cre.GetStatement(), StatementType.SELECT, statementWrapper);
				queryWrapper.bh();
				// Multithreading needs the analyzer's b() or bf() to hold and FS.iS to be false
				// for the partition path on the _rid column.
				return (queryWrapper.b() || queryWrapper.bf()) && !FS.iS(statementWrapper.sp("_rid", "OTHER:PARTITIONPATH"));
			}
			return false;
		}

		/// <summary>
		/// Only a dotted name that CatalogLookups.i doesn't resolve, errors included, is passed to
		/// AQz.W with the position of its first dot; all other names come back unchanged.
		/// </summary>
		public string G(string TableCatalogAndName)
		{
			if (TableCatalogAndName.Contains("."))
			{
				TableInfo tableInfo = null;
				try
				{
					tableInfo = CatalogLookups.i(crd, TableCatalogAndName, false);
				}
				catch (Nc)
				{
				}
				if (tableInfo == null)
				{
					return AQz.W(TableCatalogAndName, 0, TableCatalogAndName.IndexOf("."));
				}
			}
			return TableCatalogAndName;
		}

		public IOperation mU()
		{
			IOperation result = new BAm();
			return result;
		}

		public int mE()
		{
			int result = threadCount;
			return result;
		}

		public int mI()
		{
			int result = 1000;
			return result;
		}

		public void kX(NamedValues request, NamedValues previousResult, int page)
		{
			if (request != null)
			{
				request.Uw("rows@next", Eh(previousResult, page));
				request.Uw("onMultiThread", "true");
			}
		}

		public void UZ(NamedValues request, int page)
		{
			request.Uw("onMultiThread", "true");
		}

		/// <summary>
		/// Returns the first entry stored under the key built from yRi.L() through
		/// CatalogLookups.Qt. A continuation token in previousResult is appended first, or split on
		/// commas to start the list when the key is new; null comes back when nothing is stored.
		/// </summary>
		public string Eh(NamedValues previousResult, int page)
		{
			string key = yRi.L();
			bool lockTaken = false;
			try
			{
				Monitor.Enter(syncRoot, ref lockTaken);
				key = CatalogLookups.Qt(crb, key);
				if (previousResult != null)
				{
					string token = previousResult.wD("continuationtoken");
					if (!FS.iS(token))
					{
						if (ranges.Contains(key))
						{
							AQU<string> tokens = ranges.R(key);
							tokens.Add(token);
							ranges.V(key, tokens);
						}
						else
						{
							ranges.V(key, FS.ri(FS.VV(token, ",")));
						}
					}
				}
				if (ranges.ContainsKey(key) && ranges.R(key).x() > 0)
				{
					return ranges.R(key).G(0);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return null;
		}

		public bool mQ()
		{
			bool result = multiThread;
			return result;
		}

		public bool mg()
		{
			bool result = false;
			return result;
		}

		/// <summary>
		/// Copies each row into a new set from crb.wm(); rows are held in pendingRows when crl
		/// holds and bf() is false, otherwise handed to crb at once. It returns false in every
		/// case.
		/// </summary>
		public bool mt(NamedValues row)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(syncRoot, ref lockTaken);
				NamedValues item = crb.wm();
				item.wZ(true);
				FS.yt(row, item, true);
				if (crl && !queryWrapper.bf())
				{
					pendingRows.Add(item);
					return false;
				}
				crb.wp().ph(item.wv());
				crb.wp().pn(item.wj());
				crb.wy();
				return false;
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		public string rX()
		{
			string result = "";
			return result;
		}
	}
}
