/*
 * Runs an SQL INSERT against the spreadsheet connection, either from the statement's own values or
 * from the rows a SELECT returns. In the SELECT case, fp maps the source rows, cuts them into
 * batches and runs each batch on a WorkerPool as an InsertBatchTask, which executes its own
 * AppendRowsOperation. The pool reports each finished task to pi, which stores that task's results
 * under its batch number in the shared results map. fp polls that map until every batch is in,
 * then ConvertResults renumbers the rows and passes them on. Without a SELECT, fp hands an
 * AppendRowsOperation to jConn.yy instead.
 */
using System;
using System.Threading;

using rlo220g;
using EvdeFen.Sql;

namespace rlo220g
{
	class InsertOperation : IOperation, IWorkerListener
    {
		/// <summary>
		/// Maps each batch number string to that batch's result list; it is written from pool
		/// callbacks and polled by fp.
		/// </summary>
		private readonly ObjectMap results = new ObjectMap();

        public string fz() { return null; }

        public void fp(jlb jConn)
        {
			GoogleSheetsConnection conn;
			conn = (GoogleSheetsConnection)jConn.yc("connection");
			EvdeFen.Sql.SqlParser query;
			query = (EvdeFen.Sql.SqlParser)jConn.yc("query");
			EvdeFen.Sql.SqlStatement select;
			select = query.GetInsert().GetSelect();
			if(select != null)
			{
				string tableName;
				tableName = select.GetTableName();
				OtherTableRows nConn;
				nConn = conn.pu();
				SourceTableRows schema;
				try
				{
					// An empty table name gives a null schema, and a lookup failure is rewrapped
					// as xm.
					schema = (xa.hw(tableName) ? null : nConn.U(new EvdeFen.Sql.SqlTable(tableName)));
				}
				catch(System.Exception e)
				{
					throw new xm(ErrorUnwrapper.k(e));
				}

				// Determine the Batch Size.
				int batchSize;
				batchSize = xa.wS(conn.GetConnectionProperty("BatchSize"), 200);
				// A BatchSize below 1 falls back to the default of 200.
				if(batchSize < 1)
				{
					batchSize = 200;
				}

				int i;
				i = 0;
				StatementColumns idSchema;
				idSchema = StatementHelper.Q(conn, query.GetInsert().GetTableName());
				bool hasHeader;
				hasHeader = conn.wf("Header", true);
				this.AddMissingColumns(query, idSchema, hasHeader);
				ObjectMap[] qv;
				qv = RowHelpers.g(schema, new SourceRowMapper(schema, query, conn, idSchema,true));
				int ranows;
				ranows = qv.Length;
				// A source with fewer rows than one batch shrinks the batch to the row count.
				if(ranows < batchSize)
				{
					batchSize = ranows;
				}
				
				int rangeNum;
				rangeNum = 0;
				ObjectMap[] values;
				values = new ObjectMap[batchSize];
				int rangeCount;
				// With 450 rows and a batch of 200, rangeCount is 3 and hasRemainder is true,
				// because 450 - 600 is not 0.
				rangeCount = (int)System.Math.Ceiling(ranows / (double)batchSize);
				bool hasRemainder;
				hasRemainder = (ranows - (batchSize * rangeCount) == 0 ? false : true);

				// Spin off a task for each range.
				WorkerPool worker;
				worker = new WorkerPool(this, xa.wS(conn.GetConnectionProperty("MaxThreads"), 5));
				try
				{
					int x;
					for(x = 0; x < qv.Length; x++)
					{
						ObjectMap value;
						value = qv[x];
						values[i] = value;
						i++;
						if(i == batchSize)
						{
							jlb newJConn;
							newJConn = (jlb)new ContextFactory().v();
							newJConn.qO("connection", conn);
							newJConn.qO("query", query);
							// Each task gets a fresh context carrying the same connection and
							// query. values is reallocated after every submit, so queued tasks
							// never share an array.
							worker.C(new InsertBatchTask(newJConn,values,"" + rangeNum));
							rangeNum++;
							i = 0;
							// Before the last batch, the array is resized to the leftover rows:
							// after two full batches of 200 out of 450, batchSize becomes 450 -
							// 2*200 = 50, so the final batch fills exactly and is submitted too.
							if(hasRemainder && rangeNum == (rangeCount - 1))
							{
								batchSize = (ranows - (rangeNum * batchSize));
							}
							values = new ObjectMap[batchSize];
						}
					}

					// Make sure all the request finish.
					do
					{
						try
						{
							// The loop polls every 100 ms and ends once pi has stored as many
							// batch entries as were submitted (rangeNum).
							System.Threading.Thread.Sleep(100);
						}
						catch(System.Exception)
						{
						}
					}while (results.A() < rangeNum);
				}
				finally
				{
					// The pool is released even when submitting or waiting throws.
					worker.j();
				}
				this.ConvertResults(conn);
            }
            else 
            {
				string primaryKeyColumn;
				// The primary key column name defaults to id and is lower-cased before the
				// statement's values are turned into rows.
				primaryKeyColumn = xa.wO(conn.GetConnectionProperty("primaryKeyIdentifier"), "id").ToLower();
				jcx output;
				output = ItemFactory.R();
				output.tX(jConn.yL());
				jConn.yy(new AppendRowsOperation(RowHelpers.l(query,primaryKeyColumn,"id")));
			}
        }

		private void ConvertResults(GoogleSheetsConnection conn)
		{
			// Convert the response to the required format.
			string[] list;
			list = xa.wk(this.results);
			int rowId;
			// Ids are rebuilt as one running sequence that starts at the first Id of the first
			// listed batch: a first Id of 10 gives 10, 11, 12 across all batches, in the order
			// xa.wk lists the keys. With no batches the sequence starts at 0, and a failed first
			// batch starts it at 1.
			rowId = (list.Length == 0 ? 0 : int.Parse(((RowList<jcx>)this.results.E(list[0])).S(0).yG("Id")));
			RowList<jcx> data;
			data = new RowList<jcx>();
			foreach(string id in list)
			{
				try
				{
					RowList<jcx> vl;
					vl = (RowList<jcx>)this.results.E(id);
					foreach(jcx item in vl)
					{
						jcx dev;
						dev = ItemFactory.R();
						dev.tO(true);
						// Each result is copied into a fresh item before its Id is overwritten,
						// and any failure while copying becomes a Tn with status 500.
						xa.qs(item, dev, false);
						dev.qK("Id", xa.wi(rowId++));
						data.Add(dev);
					}
				}
				catch(System.Exception e)
				{
					throw new Tn("500", xa.rq(e));
				}
			}
			StatementHelper.l(null, conn.pu(), data);
		}

		private void AddMissingColumns(EvdeFen.Sql.SqlParser query, StatementColumns tableSchema,bool hasHeader)
		{
			using(EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columns = query.GetStatement().GetColumns().GetEnumerator())
			{
				while(columns.MoveNext())
				{
					EvdeFen.Sql.SqlColumn column;
					column = columns.Current;
					string name;
					name = column.GetColumnName();
					// Statement columns that the table schema lacks are added, except wildcards.
					// Without a header row such a column is an error (400). An added column gets
					// type 16, size 255 and an ordinal of A1Range.P(name)+1.
					if(!tableSchema.I(name,name) && !(column is EvdeFen.Sql.SqlWildcardColumn))
					{
						if(!hasHeader)
						{
							throw StatementErrors.Y("400", "The column [{0}] does not exist", name);
						}
						ObjectMap option;
						option = new ObjectMap();
						option.U("ordinal", "" + (A1Range.P(name) + 1));
						tableSchema.T(new EvdeFen.Sql.ColumnInfo(new EvdeFen.Sql.ColumnInfo(name,16,255),option));
					}
				}
			}
		}

		public void ha(IWorker _update)
		{
		}

		public void hi(IWorker _update)
		{
		}

		public void hD(IWorker _update)
		{
		}

		public void pa(IWorker _update, IWorkerTask dependent)
		{
		}

		public void pi(IWorker _update, IWorkerTask dependent)
		{
			// Only task completion is recorded; the other listener callbacks do nothing.
			this.results.U(dependent.hJ(), ((InsertBatchTask)dependent).d());
		}

		public void wq(IWorker _update, IWorkerTask dependent, System.Exception ex)
		{
		}
	}

	/// <summary>
	/// Holds one batch of rows run on the pool; its results stay in the task until pi collects
	/// them.
	/// </summary>
	internal sealed class InsertBatchTask : IWorkerTask
	{
		internal InsertBatchTask(jlb jConn, ObjectMap[] values, string id)
		{
			this.rows = values;
			this.connection = jConn;
			this.id = id;
		}

		public RowList<jcx> d()
		{
			return this.results;
		}

		public int g()
		{
			return this.rows.Length;
		}

		public string hJ()
		{
			return this.id;
		}

		public void he(IWorker _update)
		{
			try
			{
				jcx rl;
				rl = ItemFactory.R();
				// Execute the insert.
				jcx[] rs;
				// Runs the append through this task's own context and keeps each returned item as
				// a result.
				rs = this.connection.qX(new AppendRowsOperation(this.rows), rl);
				foreach(jcx item in rs)
				{
					this.results.Add(item);
				}
			}
			catch(System.Exception e)
			{
				// A failed batch yields one failure result per row, each with Id 1; a Tn exception
				// supplies its status code, any other gives 500.
				for(int j = 0; j < this.g(); j++ )
				{
					jcx dev;
					dev = ItemFactory.R();
					dev.tO(true);
					dev.qK("Success", "false");
					dev.qK("ErrorStatusCode", (e is Tn ? ((Tn)e).k() : "500"));
					dev.qK("ErrorMessage", e.Message);
					dev.qK("ErrorDescription", e.Message);
					dev.qK("AffectedRows", "1");
					dev.qK("Id", "1");
					this.results.Add(dev);
				}
			}
		}

		private ObjectMap[] rows;

		private string id;

		private jlb connection;

		private RowList<jcx> results = new RowList<jcx>();
	}
}
