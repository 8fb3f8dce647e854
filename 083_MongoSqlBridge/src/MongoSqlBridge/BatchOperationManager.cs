/*
 * Builds one update command from several parsed UPDATE statements and sends it as a single
 * request. The first AddBatch call creates the BsonWriter and writes the "update" key with the
 * first statement's table name and the "updates" key. Every call then appends one entry: the
 * filter from this.k, a "u"/"$set" document of column values, and "multi" and "upsert" flags taken
 * from the context. ExecuteBatch depends on the writer the first AddBatch created. It wraps that
 * writer in a QueryMessage, reads the reply through a DocumentReader, and returns an array with
 * one slot per added statement.
 */
using System;
using EvdeFen.Sql;


namespace MongoSqlBridge {
	/// <summary>
	/// This class handles the logic for bulk operations.
	/// </summary>
	internal sealed class BatchOperationManager : BatchOperationBase, IBatchOperationMgr {
		public BatchOperationManager(IDataConnection connection, Connection session) : base(connection, session) { }

		public void AddBatch(IDataStatement statement, SqlParser parser) {
			this.AddBatch(statement, parser, null);
		}

		/// <summary>
		/// Add an update statement to the batch.
		/// </summary>
		/// <param name="statement">The query statement</param>
		/// <param name="parser">The parsed query statement</param>
		/// <param name="parameters">The query parameters</param>
		public void AddBatch(IDataStatement statement, SqlParser parser, QueryParameterCollection parameters) {
			// Only the first statement creates the writer and header, so its table names the
			// target for the whole batch.
			if (null == this.r) {
				this.v = ColumnBinder.r(parser.GetUpdate().GetTable(), this.m);
				this.r = new BsonWriter(null);
				this.r.c();
				this.r.d("update", (byte)TYPE.aGo);
				this.r.a(parser.GetUpdate().GetTable().GetName());
				this.r.r();
				this.r.d("updates", (byte)TYPE.aGv);
				parser.GetUpdate().Accept(new SetFieldVisitor(this.G, this.m.S, parser.GetUpdate().GetTableName()));
			}

			// Each entry is keyed by the current value of T, which rises by one per call, so every
			// statement gets a distinct key.
			this.r.d("" + this.T, (byte)TYPE.aGq);

			this.k(parser.GetUpdate(), parameters);

			this.r.d("u", (byte)TYPE.aGq);
			this.r.d("$set", (byte)TYPE.aGq);
			foreach (SqlColumn column in parser.GetUpdate().GetColumns()) {
				int dataType = UpdateHelper.l(this.G, this.v, parser.GetUpdate().GetTable().GetName(), column.GetColumnName(), column.GetMetadata().GetInfo().GetDataType());
				
				SqlValue value = null;
				// A literal expression is evaluated directly; otherwise the named parameter's
				// original value is used, turned into a STRING SqlValue (for example 42 becomes
				// "42").
				if (column.GetValueExpr().IsEvaluatable()) {
					value = column.GetValueExpr().Evaluate();
				} else if (parameters != null)
				{
					QueryParameter param = ParameterLookup.n(parameters, ((SqlValueExpression)column.GetValueExpr()).GetParameterName());
					if (param != null && param.GetOriginalValue() != null)
					{
						value = new SqlValue(SqlValueType.STRING, param.GetOriginalValue().ToString());
					}

				}
					
				// A column with no value is left out of "$set" rather than written as null.
				if (null == value) {
					continue;
				}
				UpdateHelper.v(column.GetColumnName(), value, dataType, false, this.r);
			}
			this.r.r();
			this.r.r();

			this.r.d("multi", (byte)TYPE.aGr);
			this.r.a("" + this.m.e);
			this.r.r();

			this.r.d("upsert", (byte)TYPE.aGr);
			this.r.a("" + this.m.O);
			this.r.r();

			this.r.r();
			this.T++;
		}

		/// <summary>
		/// Execute the bulk operation.
		/// </summary>
		/// <returns>The result from the operations</returns>
		public int[] ExecuteBatch() {
			try {
				// A NotFoundException here is turned into an error that names the database.
				this.u.a(this.v);
			} catch (NotFoundException) {
				throw ExceptionFactory.y("executeQuery", "The database '{0}' doesn't exist.", new object[] { this.v });
			}
			this.r.r();
			this.r.e();
			QueryMessage request = new QueryMessage(this.v, MessageFactory.u, this.m.Q);
			request.Limit = -0x01;
			request.Writer = this.r;
			request.Body = new byte[0];
			CursorFactory factory = new SingleScanFactory(this.m, DefaultSelector);
			DocumentReader reader = new DocumentReader(this.u, request, factory);
			reader.uR();
			reader.uX();
			// Both arrays are sized by T, giving one result and one exception slot per AddBatch
			// call.
			this.dnz = new int[this.T];
			this.J = new System.Exception[this.T];
			ResultReporter.d(this.dnz, this.J, null);
			return this.dnz;
		}

		private static readonly ColumnSelector DefaultSelector = ColumnSelector.r(ColumnInfoProviderBase.c, ColumnInfoProviderBase.c);
	}
}
