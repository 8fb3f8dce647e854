/*
 * Runs INSERT, UPDATE and DELETE statements against a collection in parallel groups, throttled to
 * a request-charge budget per one-second window. kZ reads the settings and the collection and
 * database identifiers from the _rid column, registers output column paths and turns the statement
 * into a list of parsed statements; a batch statement expands into several statements built from a
 * temporary table. ExecuteStatements queues tasks through AddTask, runs each group through
 * RunTasks and sizes the next group from the average charge per statement and the budget left in
 * the window. Executors report back through ks and sr, which fill the shared results map that
 * CollectResults drains after each group.
 */
using System;
using System.Linq;
using EvdeFen.Sql;

namespace ehp220I
{
	internal partial class MultithreadCudOperation : OperationBase, IOperation, IStatementTaskListener
	{


		/// <summary>
		/// Serves only as the wait object passed to FS.V in Sleep and RunTasks.
		/// </summary>
		private readonly object sleepLock = new object();

		/// <summary>
		/// Set by sr from any failing task, the last one winning; ExecuteStatements raises it only
		/// after every statement has been tried.
		/// </summary>
		private System.Exception lastException;

		private StatementType statementType;

		private string collectionUrl;

		private string partitionKeyPath;

		private bool isBatch;

		private BatchResults batchResults;

		private yRe<ColumnInfo> batchColumns;

		private yRe<string> columnNames = new yRe<string>();

		private string collectionLink;

		/// <summary>
		/// Keyed by statement index as text; filled by the listener callbacks and by AddTask's
		/// error rows, counted by RunTasks and cleared by CollectResults after each group.
		/// </summary>
		private AQc results = new AQc();

		/// <summary>
		/// Charge gathered for the current group: the lookups in AddTask and BuildUpdateBody plus
		/// successful batch results in CollectResults. It is reset after each group.
		/// </summary>
		private float requestCharge = 0f;

		/// <summary>
		/// The part of the group's charge from statements that finished more than 1000 ms after the
		/// window start; any value above zero makes ExecuteStatements start a new window.
		/// </summary>
		private float overBudgetCharge = 0f;


		public MultithreadCudOperation()
		{
			lastException = null;
		}

		public void kZ(OperationContext context)
		{
			L(context);
			// Math.Max keeps at least one thread even when MaxThreads yields zero or a negative
			// number.
			int num = Math.Max(FS.SS(crc.wD("MaxThreads"), 100), 1);
			float val = FS.z(crc.wD("WriteThroughputBudget"), 400f);
			int num2 = FS.SS(crc.wD("BaseRUCostPerStatement"), 0);
			statementType = cre.GetStatementType();
			// The _rid column's extra info supplies the partition path and the collection and
			// database identifiers that every request URL is built from.
			ColumnInfo columnInfo = cqu.J("_rid");
			partitionKeyPath = OperationBase.N(columnInfo.GetExtraInfo("OTHER:PARTITIONPATH"));
			crj = columnInfo.GetExtraInfo("OTHER:COLLRID");
			cri = columnInfo.GetExtraInfo("OTHER:COLLID");
			base.C = columnInfo.GetExtraInfo("OTHER:DBRID");
			crh = columnInfo.GetExtraInfo("OTHER:DBID");
			crc.Uw("repeatelementxpath", "/json");
			crc.Uw("separatorcharacter", $"{OperationBase.h}");
			collectionLink = OperationBase.c(base.C, crj, (string)null);
			collectionUrl = $"{crk}/{collectionLink}";
			// When FS.iS holds for the DateFormat property, a fixed pattern with milliseconds and
			// an offset is used instead.
			string sa = FS.iS(crd.GetConnectionProperty("DateFormat")) ? "yyyy-MM-ddTHH:mm:ss.fff zzz" : crd.GetConnectionProperty("DateFormat");
			if (!FS.iS(partitionKeyPath))
			{
				cqt.N(partitionKeyPath);
			}
			cqt.V(sa);
			cqt.K(crd.nO("StripJsonQuotes", true));
			isBatch = CatalogLookups.qd(cre.GetStatement());
			batchResults = crd.kl().G();
			batchColumns = crd.kl().R();
			// Only columns for which cqu.aD(i) holds get a lower-cased entry in columnNames and an
			// element name and path under /json; in batch mode they also become batch result
			// columns.
			for (int i = 0; i < cqu.i(); i++)
			{
				if (!cqu.aD(i))
				{
					continue;
				}
				string text = cqu.b(i);
				this.columnNames.Add(text.ToLower());
				crc.Uw("elementname#", text);
				crc.Uw("elementpath#", "/json/" + text);
				if (isBatch)
				{
					batchColumns.Add(cqu.Y(i));
				}
			}
			if (isBatch)
			{
				// The batch result set's columns are set once, after every column has been
				// collected.
				batchResults.i(batchColumns.u(typeof(ColumnInfo)));
			}
			yRe<SqlParser> statementList = SplitStatements(cre);
			this.ExecuteStatements(statementList, num, val, num2);
		}

		private void ExecuteStatements(yRe<SqlParser> selectStatements, int maxThreads, float maxThroughputInit, float averageRUCost)
		{
			// The first group holds one statement; later group sizes come from measured charges.
			int num = 1;
			// num2 is the total charge so far, num3 the number of charged statements and num4 the
			// budget left in the current window.
			float num2 = 0f;
			int num3 = 0;
			float num4 = maxThroughputInit;
			yRe<StatementTask> list = new yRe<StatementTask>();
			StatementTaskExecutor parallelOptions = new StatementTaskExecutor(this, num);
			// num5 marks the start of the current one-second window and is passed to RunTasks as
			// its start time.
			long num5 = NS.L().gA();
			try
			{
				for (int i = 0; i < selectStatements.Um(); i++)
				{
					AddTask(list, selectStatements.aw(i), i);
					// Tasks pile up until the group reaches num or the last statement has been
					// added; a batch statement that fails in AddTask adds an error row instead of
					// a task.
					if (list.Um() < num && i < selectStatements.Um() - 1)
					{
						continue;
					}
					int num6 = RunTasks(parallelOptions, list, num5);
					num3 += num6;
					num2 += requestCharge;
					if (num3 > 0)
					{
						// The average can only rise: 50 charged over 5 statements with a previous
						// value of 0 gives 10, and a later lower ratio leaves 10 in place.
						averageRUCost = Math.Max(num2 / (float)num3, averageRUCost);
					}
					long num7 = NS.L().gA() - num5;
					// num8 is the time left in the window, e.g. 300 ms elapsed leaves 700.
					long num8 = 1000 - num7;
					// Inside the window and with nothing over budget, the group's charge comes off
					// the remaining budget; otherwise a new window starts now with the full budget
					// less this group's charge.
					if (overBudgetCharge <= 0f && num8 >= 0)
					{
						num4 -= requestCharge;
					}
					else
					{
						num4 = maxThroughputInit - requestCharge;
						num5 = NS.L().gA();
						num8 = 1000L;
					}
					// num9 is how many average-cost statements the remaining budget still covers,
					// e.g. 400 left at 10 each gives 40; with no measured cost it is 1.
					float num9 = averageRUCost > 0f ? (num4 / averageRUCost) : 1f;
					// Waits out the window when it has run out, when under 200 ms remain with less
					// than a fifth of the budget left, or when not even one statement fits;
					// afterwards the window restarts with a full budget.
					if (num8 <= 0 || (num8 < 200 && num4 < 0.2 * maxThroughputInit) || num9 < 1f)
					{
						Sleep(num8);
						num5 = NS.L().gA();
						num4 = maxThroughputInit;
						num9 = ((averageRUCost > 0f) ? (num4 / averageRUCost) : 1f);
					}
					// The next group size is the floor of num9 capped at maxThreads and raised to
					// at least 1, e.g. 40 with a cap of 100 stays 40; a new executor of that size
					// is made for each group.
					num = Math.Min((int)Math.Floor(num9), maxThreads);
					if (num < 1)
					{
						num = 1;
					}
					parallelOptions = new StatementTaskExecutor(this, num);
					requestCharge = 0f;
					overBudgetCharge = 0f;
				}
				// Task failures don't stop the loop; the last one is raised at the end, wrapped in
				// a new Nc unless it already is one.
				if (lastException != null)
				{
					if (lastException is Nc)
					{
						throw (Nc)lastException;
					}
					throw new Nc("", FS.rP(lastException));
				}
			}
			finally
			{
				// parallelOptions.T() runs on every exit path, including when a group throws.
				parallelOptions.T();
			}
		}

		private void Sleep(long sleepNeeded)
		{
			// A wait of zero or less returns at once.
			if ((int)sleepNeeded > 0)
			{
				FS.V(sleepLock, (int)sleepNeeded);
			}
		}

		/// <summary>
		/// Submits each task of the group, then checks every FS.V(sleepLock, 20) pass until results
		/// holds at least as many entries as the group, calls T on the executor and collects. The
		/// group list is cleared even on failure so ExecuteStatements can refill it.
		/// </summary>
		private int RunTasks(StatementTaskExecutor parallelOptions, yRe<StatementTask> parallelTaskList, long startTime)
		{
			int result;
			try
			{
				for (int i = 0; i < parallelTaskList.Um(); i++)
				{
					parallelOptions.d(parallelTaskList.aw(i));
				}
				do
				{
					FS.V(sleepLock, 20);
				}
				while (!(results.G() >= parallelTaskList.Um()));
				parallelOptions.T();
				result = CollectResults(crb, startTime);
			}
			finally
			{
				parallelTaskList.Clear();
			}
			return result;
		}

		/// <summary>
		/// Turns one parsed statement into a request and queues it as a StatementTask. The shared
		/// cqt analyzer is loaded with this statement, so calls must not overlap, and bG is called
		/// on it in the finally whatever happens.
		/// </summary>
		private void AddTask(yRe<StatementTask> parallelTaskList, SqlParser parser, int idx)
		{
			try
			{
				string text = "";
				string text2 = "";
				string sq = collectionUrl;
				// A statement that failed to parse becomes an Nc with code 500, which batch mode
				// records as an error row instead of stopping the run.
				if (parser.failedParseException != null)
				{
					throw new Nc("500", FS.rP(parser.failedParseException));
				}
				cqt.i(parser.GetStatement());
				cqt.bh();
				string text3 = cqt.bb();
				text2 = FS.Sa(cqt.R(), "");
				// cqz picks the database and collection resource ids taken from the _rid info over
				// the plain database and collection ids, both for the URL and for the collection
				// reference.
				if (cqz)
				{
					sq = OperationBase.L(crk, base.C, crj, text2, false);
					text2 = FS.Sa(text2.ToLower(), crj.ToLower());
				}
				else
				{
					sq = OperationBase.L(crk, crh, cri, text2, true);
					text2 = OperationBase.c(crh, cri, text2);
				}
				// INSERT posts the body produced by cqt, UPDATE builds a body from the stored
				// document, and other statement types send no body.
				if (statementType == StatementType.INSERT)
				{
					text = cqt.bP();
				}
				else if (statementType == StatementType.UPDATE)
				{
					string sa = sq;
					if (cqt.N() == null || cqt.Others())
					{
						sa = OperationBase.L(crk, base.C, crj, cqt.R(), false);
					}
					text = BuildUpdateBody(partitionKeyPath, sa, text2);
				}
				else if ((!FS.iS(partitionKeyPath) && cqt.N() == null) || cqt.Others())
				{
					string sa2 = OperationBase.L(crk, base.C, crj, cqt.R(), false);
					NamedValues[] array = N(sa2, "docs", partitionKeyPath, "/json/Documents");
					if (array != null)
					{
						if (!FS.iS(partitionKeyPath))
						{
							// The value is read under the path passed through OperationBase.u with
							// "_"; the column info comes from the table when it has the partition
							// column, otherwise a new ColumnInfo named after the path is used.
							cqt.i(array[0].wD(OperationBase.u(partitionKeyPath, "_")), cqu.d(partitionKeyPath) ? cqu.J(partitionKeyPath) : new ColumnInfo(partitionKeyPath, partitionKeyPath));
						}
						if (!FS.iS(array[0].wD("RequestCharge")))
						{
							requestCharge += FS.z(array[0].wD("RequestCharge"), 0f);
						}
					}
				}
				NamedValues request = BuildRequest(sq, text3, text, statementType);
				// The task keeps idx, the same index AddTask uses as the results key for error
				// rows.
				parallelTaskList.Add(new StatementTask(idx, crb, request, statementType, text2, cqt.bv(), text3, isBatch));
			}
			catch (Nc ex)
			{
				// In batch mode the error is stored as a row under the statement index and the run
				// carries on; otherwise it propagates.
				if (isBatch)
				{
					results.N($"{idx}", ErrorRow(ex));
					return;
				}
				throw ex;
			}
			finally
			{
				cqt.bG();
			}
		}

		/// <summary>
		/// The body is set only when there is one, and the content type is plain text for INSERT
		/// and query JSON for all other types. When cqt.bj() holds, a code 500 error about the
		/// missing partition key value is thrown before the URL is set.
		/// </summary>
		private NamedValues BuildRequest(string url, string table, string body, StatementType statementType)
		{
			NamedValues aXs = crb.wm();
			aXs.wj(crc);
			if (!FS.iS(body))
			{
				aXs.Uw("postdata", body);
			}
			aXs.Uw("requesttype", table);
			aXs.Uw("contenttype", (statementType != StatementType.INSERT) ? "application/query+json" : "text/plain; charset=UTF-8");
			if (cqt.bj())
			{
				throw BBB.i("500", "Partition key value parameter is required in order to execute the operation.", new object[0]);
			}
			J(cqt.N(), aXs);
			aXs.Uw("url", url);
			return aXs;
		}

		/// <summary>
		/// Produces the UPDATE body. When cqt.bR() is false, the stored document is read first,
		/// through v when a partition key value is known and Others is false, otherwise through N
		/// by partition path; its result JSON is parsed under /json, combined with cqt.L's output
		/// through JsonValueLists and written back as text. When bR is true, the body is written by
		/// cqt.L into a JsonPathBuilder and the partition key value is derived from that text.
		/// </summary>
		private string BuildUpdateBody(string partitionKeyName, string documentUrl, string collectionId)
		{
			string result;
			ColumnInfo columnInfo = cqu.d(partitionKeyName) ? cqu.J(partitionKeyName) : new ColumnInfo(partitionKeyName, partitionKeyName);
			if (!cqt.bR())
			{
				bool flag = cqt.N() != null && !cqt.Others();
				if (cqz)
				{
					collectionId = collectionId.ToLower();
				}
				// Only the first returned entry is used.
				NamedValues aXs = flag ? v(documentUrl, collectionId, "docs", "/json", false)[0] : N(documentUrl, "docs", partitionKeyName, "/json/Documents")[0];
				string value = aXs.wD("result");
				JsonValueReader parser = new JsonValueReader();
				AQU<JsonPathValue> list = new AQU<JsonPathValue>();
				AQU<JsonPathValue> list2 = parser.N("/json", "json", value, false);
				if (!FS.iS(aXs.wD("RequestCharge")))
				{
					requestCharge += FS.z(aXs.wD("RequestCharge"), 0f);
				}
				// The partition key value is taken from the lookup only when it wasn't already
				// known.
				if (!FS.iS(partitionKeyName) && !flag)
				{
					cqt.i(aXs.wD(partitionKeyName), columnInfo);
				}
				cqt.L(list, list2, (JsonPathBuilder)null);
				JsonValueLists.M(list2, list, 1);
				result = JsonValueLists.e(list2, false);
			}
			else
			{
				JsonPathBuilder bN = new JsonPathBuilder();
				cqt.L((AQU<JsonPathValue>)null, (AQU<JsonPathValue>)null, bN);
				string text = bN.ToString();
				string value2 = OperationBase.A(partitionKeyName, cqu.sp("_rid", "OTHER:PARTITIONPATH"), text);
				if (!FS.iS(partitionKeyName))
				{
					cqt.i(value2, columnInfo);
				}
				result = text;
			}
			return result;
		}

		/// <summary>
		/// A statement that isn't a batch runs as a single-item list.
		/// </summary>
		private yRe<SqlParser> SplitStatements(SqlParser selectStatement)
		{
			if (isBatch)
			{
				return ExpandBatch(selectStatement);
			}
			yRe<SqlParser> statements = new yRe<SqlParser>();
			statements.Add(selectStatement);
			return statements;
		}

		private yRe<SqlParser> ExpandBatch(SqlParser selectStatement)
		{
			yRe<SqlParser> statements = new yRe<SqlParser>();
			string text = CatalogLookups.qA(selectStatement.GetStatement());
			TemporaryTableRows tableInfo;
			try
			{
				// When FS.iS holds for the table name no lookup happens and the batch yields an
				// empty list; lookup errors are rethrown as Fl.
				tableInfo = (FS.iS(text) ? null : crd.kl().T(new SqlTable(text)));
			}
			catch (Exception exception)
			{
				throw new Fl(FS.rP(exception));
			}
			if (tableInfo != null)
			{
				TemporaryColumnMap pm = new TemporaryColumnMap(tableInfo, selectStatement, crd, cqu, true);
				for (int i = 0; i < pm.n.Length; i++)
				{
					// Null entries in pm.n get a ColumnInfo named from the matching pm.v entry, so
					// building never meets a null column.
					if (pm.n[i] == null)
					{
						ColumnInfo columnInfo = new ColumnInfo(pm.v[i], (string)null);
						pm.n[i] = columnInfo;
					}
				}
				// One statement is built on each pass while rt() holds; passes that yield null are
				// skipped.
				while (tableInfo.rt())
				{
					SqlParser sqlParser = BuildStatement(selectStatement, pm, tableInfo);
					if (sqlParser != null)
					{
						statements.Add(sqlParser);
					}
				}
			}
			return statements;
		}

		private SqlParser BuildStatement(SqlParser selectStatement, TemporaryColumnMap gmr, TemporaryTableRows tableInfo)
		{
			SqlParser sqlParser = null;
			SqlTable table = selectStatement.GetStatement().GetTable();
			// Brackets the table name and adds the schema and then the catalog in front, the
			// catalog only when a schema exists: catalog C, schema S and table T give [C].[S].[T],
			// while catalog C with no schema gives just [T].
			string text = "[" + table.GetName() + "]";
			string schema = table.GetSchema();
			string catalog = table.GetCatalog();
			if (!FS.iS(schema))
			{
				text = "[" + schema + "]." + text;
				if (!FS.iS(catalog))
				{
					text = "[" + catalog + "]." + text;
				}
			}
			if (selectStatement.GetStatementType() == StatementType.INSERT)
			{
				sqlParser = u(gmr, tableInfo, text);
			}
			else if (selectStatement.GetStatementType() == StatementType.UPDATE)
			{
				sqlParser = this.c(gmr, tableInfo, text);
			}
			else if (selectStatement.GetStatementType() == StatementType.DELETE)
			{
				sqlParser = Y(gmr, tableInfo, text);
			}
			return sqlParser;
		}

		/// <summary>
		/// In batch mode each result becomes a row of batchColumns values, and each successful
		/// result with a charge adds to requestCharge and to the returned count. Outside batch mode
		/// each result is handed to the context as an output row. Any failure is rethrown as Nc,
		/// and results is cleared in every case.
		/// </summary>
		private int CollectResults(OperationContext context, long startTime)
		{
			int num = 0;
			string[] array = FS.H(results, true);
			try
			{
				foreach (string key in array)
				{
					NamedValues request = (NamedValues)results.N(key);
					if (isBatch)
					{
						AQD row = new AQD();
						AQS<ColumnInfo> enumerator = batchColumns.J();
						try
						{
							while (enumerator.MoveNext())
							{
								ColumnInfo current = enumerator.get_Current();
								row.Add(request.wD(current.GetColumnName()));
							}
						}
						finally
						{
							if (enumerator != null)
							{
								((System.IDisposable)enumerator).Dispose();
							}
						}
						batchResults.P(row);
						if (FS.So(request.wD("Success"), false) && !FS.iS(request.wD("RequestCharge")))
						{
							float value = FS.z(request.wD("RequestCharge"), 0f);
							requestCharge += value;
							num++;
							// E.g. a statement executed 1200 ms after startTime leaves -200, so
							// its charge also counts as over budget.
							long num2 = FS.SV(request.wD("ExecutedTimestamp"), 0L) - startTime;
							long num3 = 1000 - num2;
							if (num3 < 0)
							{
								overBudgetCharge += value;
							}
						}
					}
					else
					{
						Azz.u(context, 1);
						context.wp().wZ(true);
						context.wp().wj(request);
						context.wy();
					}
				}
				return num;
			}
			catch (Exception exception)
			{
				throw new Nc("", AGO.V(exception), exception);
			}
			finally
			{
				results.Clear();
			}
		}

		/// <summary>
		/// Builds the error row through OperationBase.M with the batchColumns list, so a failed
		/// batch statement still yields a row.
		/// </summary>
		private NamedValues ErrorRow(Nc ex)
		{
			NamedValues aXs = crb.wm();
			aXs.wZ(true);
			OperationBase.M(aXs, ex, batchColumns);
			return aXs;
		}

		/// <summary>
		/// Listener callback: only a task that produced a result from aC() is stored, under its
		/// tD() key.
		/// </summary>
		public void ks(StatementTaskResult statementResultSet, IStatementTask statement)
		{
			if (statementResultSet.aC() != null)
			{
				results.N(statement.tD(), statementResultSet.aC());
			}
		}

		/// <summary>
		/// Records the error for ExecuteStatements to raise later and still stores any result the
		/// task produced.
		/// </summary>
		public void sr(StatementTaskResult statementResultSet, IStatementTask statement, System.Exception e)
		{
			if (e != null)
			{
				lastException = e;
			}
			ks(statementResultSet, statement);
		}

		/// <summary>
		/// The remaining listener callbacks do nothing.
		/// </summary>
		public void tU(StatementTaskResult statementResultSet)
		{
		}

		public void tE(StatementTaskResult statementResultSet)
		{
		}

		public void tI(StatementTaskResult statementResultSet)
		{
		}

		public void kn(StatementTaskResult statementResultSet, IStatementTask statement)
		{
		}

		public string rX()
		{
			string result = null;
			return result;
		}
	}
}
