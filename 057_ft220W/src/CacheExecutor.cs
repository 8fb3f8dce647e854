using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using EvdeFen.Sql;
using EvdeFen.Sql.Expressions;

namespace ft220W
{
	/// <summary>
	/// Executes a CACHE statement: transaction control, table rename, GetDeleted or copying query
	/// results into the cache through a bulk transfer.
	/// </summary>
	internal class CacheExecutor : StatementExecutor
	{
		/// <summary>
		/// Process-wide registry of open named cache transactions; every access locks on this
		/// instance.
		/// </summary>
		public static dQB<string, IDataAccess> c = new dQB<string, IDataAccess>();

		public TCB I;

		private IDataAccess transactionAccess;

		private IDataAccess targetAccess;

		private TpN bulkTransfer;

		private RowTransform transformer;

		private SqlCollection<SqlColumnDefinition> columnDefinitions;

		private bool isChangeDataCapture;

		private bool isPrepared;

		private dQB<string, osa> columnMetadata = new dQB<string, osa>();

		public CacheExecutor() : this(true)
		{
		}

		public CacheExecutor(bool checkPermission)
		{
			dia = checkPermission;
		}

		public void i(IDataAccess dataAccess)
		{
			this.transactionAccess = dataAccess;
		}

		public void D(RowTransform rowTransformer)
		{
			this.transformer = rowTransformer;
		}

		public void Q(SqlCollection<SqlColumnDefinition> columns)
		{
			this.columnDefinitions = columns;
		}

		public override void SN(SqlParser parser)
		{
			base.SN(parser);
			// Options are rebuilt for each new statement on the next qp call.
			this.I = null;
		}

		public override void qp()
		{
			base.qp();
			this.InitializeOptions();
		}

		public override void qh()
		{
			// The bulk transfer connection created in qS is owned here and disconnected on close.
			if (this.bulkTransfer is IDataAccess)
			{
				((IDataAccess)this.bulkTransfer).Disconnect();
			}
			this.bulkTransfer = null;
			// A prepared statement keeps its location across executions and releases it only here.
			if (this.isPrepared)
			{
				this.ReleaseLocation(this.I.M);
			}
			base.qh();
		}

		public override IDataStatement qo()
		{
			// Marks the statement as prepared, so qq no longer releases the location after each
			// run.
			this.isPrepared = true;
			return base.qo();
		}

		protected internal override void qM()
		{
			base.qM();
			if (this.dia && !this.d.pW(oNJ.E))
			{
				throw oNz.C("CacheStatement", "The provider does not allow the \"{0}\" operation.", new object[]
				{
					"CACHE"
				});
			}
			if (base.c == null)
			{
				throw oNz.C("ExecutionException", "Invalid query [{0}].", new object[]
				{
					"<NULL>"
				});
			}
			if (base.c.GetCache() == null)
			{
				throw oNz.C("ExecutionException", "Invalid query [{0}].", new object[]
				{
					base.c.GetOriginal()
				});
			}
			SqlCacheStatement cache = base.c.GetCache();
			SqlStatement cacheStatement = cache.GetCacheStatement();
			if (cacheStatement == null)
			{
				if (!cache.IsRenameStatement() && !cache.IsTransactionStatement())
				{
					throw oNz.C("ExecutionException", "Invalid query [{0}].", new object[]
					{
						base.c.GetOriginal()
					});
				}
				return;
			}
			else
			{
				// Batch and transaction sizes matter only for GetDeleted and for plain selects
				// over a single table.
				if (cacheStatement is SqlGetDeletedStatement || (cacheStatement is SqlSelectStatement && ((SqlSelectStatement)cacheStatement).GetTables().Size() == 1 && !(cacheStatement is SqlSelectIntoStatement)))
				{
					if (this.I.f < 1)
					{
						throw new Exception(oNz.R("Invalid batch size: [{0}]", new object[]
						{
							this.I.f
						}));
					}
					// The transaction size is checked only when no transaction id is given; -1 is
					// allowed.
					if (this.I.V && this.I.K < -1)
					{
						throw new Exception(oNz.R("Invalid transaction size: [{0}]", new object[]
						{
							this.I.K
						}));
					}
					return;
				}
				else
				{
					if (!(cache.GetCacheStatement() is SqlPassThroughStatement))
					{
						throw oNz.C("ExecutionException", "Unsupported cache query: {0}", new object[]
						{
							StatementExecutor.PP().Build(cacheStatement)
						});
					}
					return;
				}
			}
		}

		protected internal override void qS()
		{
			SqlCacheStatement cache = base.c.GetCache();
			string transactionId = cache.GetTransactionId();
			if (!cache.IsTransactionStatement())
			{
				// With no transaction id, one private bulk connection is opened and kept until qh.
				if (oCm.Ah(transactionId))
				{
					if (this.transactionAccess == null && this.bulkTransfer == null)
					{
						IDataAccess dataAccess = this.d.Tw(true);
						this.bulkTransfer = (TpN)dataAccess;
						dataAccess.Connect();
						return;
					}
				}
				else
				{
					// A named transaction must already have been opened by an OPEN statement.
					this.transactionAccess = this.FindTransaction(transactionId);
					if (this.transactionAccess == null)
					{
						throw oNz.C("ExecutionException", "The transaction [{0}] does not exist.", new object[]
						{
							transactionId
						});
					}
				}
			}
		}

		protected internal override IResultSet qq()
		{
			// The modifier changes the cache statement in place; the same instance is returned.
			SqlCacheStatement cache = this.NormalizeCacheStatement(base.c.GetCache());
			SqlStatement cacheStatement = cache.GetCacheStatement();
			string transactionId = cache.GetTransactionId();
			// Returns null when a location is already set, so the finally block then releases
			// nothing.
			string location = this.AcquireLocation();
			pF.D("Execute Cache", new object[]
			{
				base.c.GetOriginal()
			});
			IResultSet result;
			try
			{
				if (cache.IsOpenTransaction())
				{
					result = this.OpenTransaction(transactionId);
				}
				else if (cache.IsCommitTransaction())
				{
					result = this.CommitTransaction(transactionId);
				}
				else if (cache.IsRollbackTransaction())
				{
					result = this.RollbackTransaction(transactionId);
				}
				else if (cache.IsRenameStatement())
				{
					result = this.RenameTable(cache.GetTable(), cache.GetNewTableName());
				}
				else if (cacheStatement is SqlSelectStatement || base.c.GetCache().GetCacheStatement() is SqlPassThroughStatement)
				{
					result = this.ExecuteCache();
				}
				else
				{
					if (!(cacheStatement is SqlGetDeletedStatement))
					{
						throw oNz.C("CacheStatement", "Unsupported cache query: {0}", new object[]
						{
							StatementExecutor.PP().Build(cache.GetCacheStatement())
						});
					}
					result = this.F();
				}
			}
			finally
			{
				if (!this.isPrepared)
				{
					this.ReleaseLocation(location);
				}
			}
			return result;
		}

		protected internal override IResultSet SU(IResultSet resultSet)
		{
			long rowsAffected = resultSet.GetRowsAffected();
			if (base.c.GetCache() != null)
			{
				this.d.q(oNa.A("Cache: {0} rows inserted or updated.", new object[]
				{
					rowsAffected
				}), 1, "META", "Cache ");
			}
			else if (this.d.Vr())
			{
				oYo.O((TQw)this.d, base.c, this.dhy, rowsAffected, base.h);
			}
			resultSet = base.SU(resultSet);
			this.d.wp().k(this.Pi(), base.c, resultSet);
			return resultSet;
		}

		private void InitializeOptions()
		{
			if (this.I == null && this.d != null)
			{
				TCv tCv = null;
				try
				{
					// Option names are lowercased before they are parsed; any parse error is
					// rethrown with its message only.
					tCv = TCv.C(this.d.Xr(), CacheExecutor.ToOptionMap(base.c.GetCache().GetOptions()), null);
				}
				catch (Exception ex)
				{
					throw new Exception(oCm.qR(ex));
				}
				if (oCm.Ah(tCv.U))
				{
					tCv.U = "evdefen_c_temp";
				}
				SqlCacheStatement cacheStatement = base.c.GetCache();
				// A missing cache statement is replaced by an empty one, so the option defaults
				// still apply.
				cacheStatement = ((cacheStatement != null) ? cacheStatement : new SqlCacheStatement((Dialect)null));
				SqlStatement cacheStatement2 = cacheStatement.GetCacheStatement();
				this.I = new TCB();
				if (!cacheStatement.IsSchemaOnly())
				{
					if (cacheStatement2 is SqlQueryStatement || cacheStatement2 is SqlPassThroughStatement)
					{
						this.I.Y = 3;
					}
					else if (cacheStatement2 is SqlGetDeletedStatement)
					{
						this.I.Y = 4;
					}
					else
					{
						this.I.Y = 0;
					}
				}
				else
				{
					this.I.Y = 1;
				}
				// dur is a bit set; drop-existing adds bit 1 on top of whichever base value was
				// chosen.
				if (!cacheStatement.IsKeepSchema() && tCv.dvg)
				{
					this.I.dur = 58;
				}
				else
				{
					this.I.dur = 0;
				}
				if (cacheStatement.IsDropExisting() || tCv.u)
				{
					this.I.dur |= 1;
				}
				this.I.O = 0;
				if (cacheStatement.IsTruncate() || tCv.dvr)
				{
					this.I.O |= 1;
				}
				if (tCv.r)
				{
					this.I.O |= 2;
				}
				if (tCv.B)
				{
					this.I.O |= 4;
				}
				if (tCv.a)
				{
					this.I.dus = 1;
				}
				else if (tCv.T)
				{
					this.I.dus = 2;
				}
				else
				{
					this.I.dus = 0;
				}
				this.I.U = false;
				this.I.f = tCv.dvh;
				this.I.K = tCv.dvp;
				this.I.s = tCv.dvj;
				this.I.M = null;
				this.I.dut = !tCv.d;
				this.I.H = tCv.dvk;
				// V is true only when no transaction id is given, which turns on the transaction
				// size check in qM.
				this.I.V = oCm.Ah(cacheStatement.GetTransactionId());
				this.I.E = (tCv.q ? 0 : 1);
				this.I.I = tCv.dvs;
				this.I.N = tCv.dvi;
				this.I.duu = true;
				this.I.duv = tCv.U;
				this.I.duw = tCv.dvl;
				this.I.g = tCv.f;
				this.I.p = tCv.dvv;
				this.I.D = tCv.x;
				this.I.y = tCv.dvw;
				this.I.dux = tCv.dvq;
				try
				{
					// Each of these options is 0 when empty, 1 when it parses as true and 2
					// otherwise. A parse error leaves both at their defaults.
					this.I.dva = (oCm.Ah(tCv.X) ? 0 : (oCm.bH(tCv.X, false) ? 1 : 2));
					this.I.dvb = (oCm.Ah(tCv.s) ? 0 : (oCm.bH(tCv.s, false) ? 1 : 2));
				}
				catch (Exception)
				{
				}
			}
		}

		private SqlCacheStatement NormalizeCacheStatement(SqlCacheStatement cache)
		{
			TCQ modifier = new TCQ();
			modifier.j(this.d.Id());
			modifier.i(this.d.IU());
			modifier.A(7);
			SqlParser parser = new SqlParser((string)null, cache, EvdeFen.Sql.StatementType.CACHE);
			modifier.Modify(parser);
			return cache;
		}

		private IResultSet OpenTransaction(string transactionId)
		{
			if (oCm.Ah(transactionId))
			{
				throw oNz.C("ExecutionException", "Transaction Id was missing.", Array.Empty<object>());
			}
			// Duplicate check and registration happen under one lock, so two opens of the same id
			// cannot both succeed.
			object obj = CacheExecutor.c;
			lock (obj)
			{
				// Ids are normalized by AY before lookup, so every transaction method must use the
				// same normalization.
				string text = oCm.AY(transactionId);
				if (CacheExecutor.c.ContainsKey(text))
				{
					throw oNz.C("ExecutionException", "Transaction [{0}] is already open.", new object[]
					{
						transactionId
					});
				}
				// Each named transaction owns its own connection, which stays open until commit or
				// rollback.
				IDataAccess dataAccess = this.d.Tw(true);
				dataAccess.Connect();
				dataAccess.BeginTransaction();
				CacheExecutor.c.R(text, dataAccess);
			}
			if (base.F != null)
			{
				base.F.Log(3, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", "The transaction '" + transactionId + "' is opened.", "SQL ", "Transc");
			}
			return new TIB(this.d, null).j(0).j();
		}

		private IResultSet CommitTransaction(string transactionId)
		{
			if (oCm.Ah(transactionId))
			{
				throw oNz.C("ExecutionException", "Transaction Id was missing.", Array.Empty<object>());
			}
			object obj = CacheExecutor.c;
			lock (obj)
			{
				string text = oCm.AY(transactionId);
				IDataAccess dataAccess;
				if (CacheExecutor.c.ContainsKey(text))
				{
					dataAccess = CacheExecutor.c.A(text);
				}
				else
				{
					throw oNz.C("ExecutionException", "The transaction [{0}] does not exist.", new object[]
					{
						transactionId
					});
				}
				// The entry is removed only after commit and disconnect succeed; if either throws,
				// the transaction stays registered.
				dataAccess.CommitTransaction();
				dataAccess.Disconnect();
				CacheExecutor.c.i(text);
			}
			if (base.F != null)
			{
				base.F.Log(3, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", "The transaction '" + transactionId + "' is committed.", "SQL ", "Transc");
			}
			return new TIB(this.d, null).j(0).j();
		}

		private IResultSet RollbackTransaction(string transactionId)
		{
			if (oCm.Ah(transactionId))
			{
				throw oNz.C("ExecutionException", "Transaction Id was missing.", Array.Empty<object>());
			}
			object obj = CacheExecutor.c;
			lock (obj)
			{
				string text = oCm.AY(transactionId);
				IDataAccess dataAccess;
				if (CacheExecutor.c.ContainsKey(text))
				{
					dataAccess = CacheExecutor.c.A(text);
				}
				else
				{
					throw oNz.C("ExecutionException", "The transaction [{0}] does not exist.", new object[]
					{
						transactionId
					});
				}
				// The entry is removed only after rollback and disconnect succeed.
				dataAccess.RollbackTransaction();
				dataAccess.Disconnect();
				CacheExecutor.c.i(text);
			}
			if (base.F != null)
			{
				base.F.Log(3, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", "The transaction '" + transactionId + "' is rollbacked.", "SQL ", "Transc");
			}
			return new TIB(this.d, null).j(0).j();
		}

		private IResultSet RenameTable(SqlTable table, string newName)
		{
			// Both the original table name and the new name are required.
			if (table == null || oCm.Ah(table.GetName()) || oCm.Ah(newName))
			{
				throw new Exception("Cannot rename table without original name and new name");
			}
			AlterTableAction alterTableAction = new ReNameTableAction(new SqlTable(newName));
			SqlAlterTableStatement sqlAlterTableStatement = new SqlAlterTableStatement((Dialect)null);
			sqlAlterTableStatement.SetAlterTableAction(alterTableAction);
			sqlAlterTableStatement.SetTable(table);
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlAlterTableStatement);
			SQLQuery sQLQuery = new SQLQuery(SqlParser.Parse(sqlBuilder.Build()), 1, null, null);
			if (base.F != null)
			{
				base.F.Log(4, "[" + this.d.Uz() + "|Q-Id]\t[EXEC|Orignl] ", "Executing SQL: '" + sQLQuery.GetQuery().GetOriginal() + "'.", "EXEC", "Orignl");
			}
			IResultSet result;
			try
			{
				this.dhw = this.GetDataAccess().CreateStatement(sQLQuery);
				IResultSet resultSet = this.GetDataAccess().ExecuteQuery(this.dhw, new QueryParameterCollection(), 0);
				if (base.F != null)
				{
					base.F.Log(3, "[" + this.d.Uz() + "|Q-Id]\t[EXEC|Orignl] ", "Executed SQL: '" + sQLQuery.GetQuery().GetOriginal() + "'.", "EXEC", "Orignl");
				}
				result = resultSet;
			}
			catch (Exception ex)
			{
				if (base.F != null)
				{
					base.F.Log(1, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", "Error: " + oCm.qR(ex), "SQL ", "Transc");
				}
				throw;
			}
			return result;
		}

		/// <summary>
		/// Without a target access, runs the SQL through a fresh statement on the provider;
		/// otherwise on the target access, through its change data capture path when that is
		/// enabled.
		/// </summary>
		private IResultSet ExecuteSource(string sql, QueryParameterCollection parameters, int mode, bool passThrough)
		{
			IResultSet result;
			if (this.targetAccess == null)
			{
				StatementExecutor executor;
				if (passThrough)
				{
					executor = new PassThroughExecutor();
					executor.i(this.d);
					executor.SN(new SqlParser(sql, null, EvdeFen.Sql.StatementType.UNPARSED));
					executor.m(1);
					executor.qp();
				}
				else
				{
					executor = new oYE().cX(this.d, 1, sql);
					if (executor is TUv)
					{
						((TUv)executor).j(1);
					}
				}
				executor.n(this.i());
				executor.y(mode);
				result = executor.ST(parameters);
			}
			else
			{
				if (passThrough)
				{
					this.dhw = this.targetAccess.CreateStatement(new SQLQuery(new SqlParser(sql, null, EvdeFen.Sql.StatementType.UNPARSED), 1));
				}
				else
				{
					this.dhw = this.targetAccess.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1));
				}
				this.dhw.SetTimeout(this.i());
				result = ((this.isChangeDataCapture && this.targetAccess is Yd) ? ((Yd)this.targetAccess).wr().NX(this.dhw, parameters) : this.targetAccess.ExecuteQuery(this.dhw, parameters, mode));
			}
			return result;
		}

		private IResultSet ExecuteCache()
		{
			long timer = Tza.E();
			TpN dataContext = this.GetBulkTransfer();
			SqlCacheStatement cache = base.c.GetCache();
			string text;
			int num = this.dhy;
			osa osa = null;
			bool body = false;
			bool flag = this.I.G(1);
			SqlStatement cacheStatement = cache.GetCacheStatement();
			bool flag2 = false;
			if (cacheStatement is SqlQueryStatement)
			{
				// Schema-only and undetermined modes run the source in mode 2.
				if (this.I.Y <= 1)
				{
					num = 2;
				}
				if ((((SqlQueryStatement)cacheStatement).GetJoins() != null && ((SqlQueryStatement)cacheStatement).GetJoins().Size() != 0) || cacheStatement.GetTable().GetNestedJoin() != null)
				{
					flag2 = true;
				}
				// Column metadata is looked up only for single-table queries without joins and
				// cached per full table name for later runs.
				if (flag && !flag2)
				{
					SqlTable table = cacheStatement.GetTable();
					string text2 = oCm.fB(table.GetFullName());
					if (!this.columnMetadata.ContainsKey(text2))
					{
						if (this.targetAccess == null)
						{
							this.columnMetadata.R(text2, new osa(this.d.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName())));
						}
						else
						{
							this.columnMetadata.R(text2, new osa(this.targetAccess.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName())));
						}
					}
					osa = this.columnMetadata.A(text2);
				}
				SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
				sqlBuilder.SetBuildOptions(this.d.VV());
				sqlBuilder.SetStatement(cacheStatement);
				text = sqlBuilder.Build();
			}
			else
			{
				text = ((SqlPassThroughStatement)cacheStatement).GetSqlText();
				body = true;
			}
			IResultSet resultSet = this.ExecuteSource(text, this.Y, num, body);
			long num2 = Tza.E();
			if (base.F != null)
			{
				base.F.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Cache ] ", "Retrieving the live ResultSet is finished. Elapsed time: " + (num2 - timer) + "ms", "SQL ", "Cache ");
			}
			resultSet = new oXI(resultSet);
			// The wrappers run in this order: column mapping, then the row transformer, then
			// delete marking, then row limit and tracking. The oXv wrapper must be last because
			// its A and j values fill the result row.
			if (flag || this.I.I > 0 || (this.columnDefinitions != null && this.columnDefinitions.Size() > 0))
			{
				osa osa2 = osa;
				// With both F and L set, column metadata is not passed to the mapper.
				if (this.I.F && this.I.L)
				{
					osa2 = null;
				}
				resultSet = new oXT(resultSet, osa2, this.columnDefinitions, this.I, flag2);
			}
			RowTransform tEm = this.BuildTransformer(dataContext);
			if (tEm != null)
			{
				SqlParser queryParser = new SqlParser(text, cacheStatement, EvdeFen.Sql.StatementType.SELECT);
				resultSet = new TransformingResultSet(tEm, queryParser, resultSet);
			}
			if (this.I.m)
			{
				// Change data capture always uses soft delete, whatever the replicate option says.
				if (this.isChangeDataCapture)
				{
					if (this.I.F && this.I.L)
					{
						resultSet = new oXJ(resultSet);
					}
					if (base.F != null)
					{
						base.F.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Cache ] ", "Change data capture is always employing the soft_delete mechanism whatever the ReplicateOption is set to", "SQL ", "Cache ");
					}
				}
				else
				{
					resultSet = new oXR(resultSet);
				}
			}
			else if (oCm.VU(this.I.y, "SoftDelete"))
			{
				resultSet = new oXR(resultSet);
			}
			else if (this.I.dvd)
			{
				resultSet = new oXw(resultSet);
				this.I.o = ((oXw)resultSet).C();
			}
			long num3 = Tza.E();
			if (base.F != null)
			{
				base.F.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Cache ] ", "Transforming ResultSet is finished. Elapsed time: " + (num3 - num2) + "ms", "SQL ", "Cache ");
			}
			IResultSet result;
			try
			{
				if (this.d.U > 0)
				{
					// A positive U on the provider wraps the rows in oXd with that value.
					resultSet = new oXd(resultSet, this.d.U);
				}
				resultSet = new oXv(resultSet, this.I, this.isChangeDataCapture);
				result = CacheExecutor.CreateResult(dataContext.V(resultSet, cache.GetTable(), this.I), this.d, ((oXv)resultSet).A(), ((oXv)resultSet).j());
			}
			catch (Exception ex)
			{
				if (base.F != null)
				{
					base.F.Log(0, "[" + this.d.Uz() + "|Q-Id]\t[META|Cache ] ", "Cache failed: " + oCm.qR(ex), "META", "Cache ");
				}
				throw;
			}
			finally
			{
				try
				{
					// Close errors are ignored so that they cannot hide the transfer result or its
					// exception.
					if (resultSet != null)
					{
						resultSet.Close();
					}
				}
				catch (Exception)
				{
				}
				long num4 = Tza.E();
				if (base.F != null)
				{
					base.F.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Cache ] ", "Caching is finished. Elapsed time: " + (num4 - timer) + "ms", "SQL ", "Cache ");
				}
			}
			return result;
		}

		/// <summary>
		/// Removes rows deleted at the source from the cache table; does nothing and returns an
		/// empty result when the destination table has no columns or the lookup fails.
		/// </summary>
		public IResultSet F()
		{
			SqlCacheStatement cache = base.c.GetCache();
			ColumnInfo[] array;
			try
			{
				SqlTable table = cache.GetTable();
				array = this.GetDataAccess().GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
			}
			catch (Exception)
			{
				array = null;
			}
			if (array == null || array.Length == 0)
			{
				if (base.F != null)
				{
					base.F.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[META|Cache ] ", "Skipping GetDeleted: The Destination table does not exist.", "META", "Cache ");
				}
				return CacheExecutor.CreateResult(new TCh(), this.d, null, null);
			}
			TpN tpN = this.GetBulkTransfer();
			SqlGetDeletedStatement sqlGetDeletedStatement = (SqlGetDeletedStatement)cache.GetCacheStatement();
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetBuildOptions(this.d.VV());
			sqlBuilder.SetStatement(sqlGetDeletedStatement);
			string body = sqlBuilder.Build();
			IResultSet resultSet = this.ExecuteSource(body, this.Y, this.dhy, false);
			IResultSet result;
			try
			{
				resultSet = new oXv(resultSet, this.I, this.isChangeDataCapture);
				result = CacheExecutor.CreateResult(tpN.V(resultSet, cache.GetTable(), this.I), this.d, ((oXv)resultSet).A(), ((oXv)resultSet).j());
			}
			catch (Exception ex)
			{
				if (base.F != null)
				{
					base.F.Log(0, "[" + this.d.Uz() + "|Q-Id]\t[META|Cache ] ", "Delete from Cache failed: " + oCm.qR(ex), "META", "Cache ");
				}
				throw;
			}
			finally
			{
				try
				{
					if (resultSet != null)
					{
						resultSet.Close();
					}
				}
				catch (Exception)
				{
				}
			}
			return result;
		}

		private string AcquireLocation()
		{
			// A location is created only when none is set; the caller owns the returned one.
			if (oCm.Ah(this.I.M))
			{
				string text = TIw.Q(this, oCo.E());
				TIw.O(text, true);
				this.I.M = text;
				return text;
			}
			return null;
		}

		private void ReleaseLocation(string location)
		{
			if (!oCm.Ah(location))
			{
				TIw.G(location);
			}
		}

		/// <summary>
		/// A named transaction takes precedence over the private bulk connection and must support
		/// bulk transfer itself.
		/// </summary>
		private TpN GetBulkTransfer()
		{
			if (this.transactionAccess != null)
			{
				if (this.transactionAccess is TpN)
				{
					return (TpN)this.transactionAccess;
				}
				throw new Exception("Unable to cast the DataContext to IBulkTransfer");
			}
			else
			{
				if (this.bulkTransfer == null)
				{
					throw new Exception("Unable to cast the DataContext to IBulkTransfer");
				}
				return this.bulkTransfer;
			}
		}

		private IDataAccess GetDataAccess()
		{
			if (this.transactionAccess != null)
			{
				return this.transactionAccess;
			}
			if (!(this.bulkTransfer is IDataAccess))
			{
				throw new Exception("Unable to cast the Transfer to IDataAccess");
			}
			return (IDataAccess)this.bulkTransfer;
		}

		private IDataAccess FindTransaction(string transactionId)
		{
			if (!oCm.Ah(transactionId))
			{
				string key = oCm.AY(transactionId);
				object obj = CacheExecutor.c;
				lock (obj)
				{
					if (CacheExecutor.c.ContainsKey(key))
					{
						return CacheExecutor.c.A(key);
					}
				}
			}
			return null;
		}

		private RowTransform BuildTransformer(TpN dataContext)
		{
			RowTransform tEm = this.transformer;
			// A built-in transformer is added when name limits apply or the target is a CN; any
			// user transformer runs first in the chain.
			bool flag = this.I.H > 0 || this.I.dut;
			bool flag2 = dataContext is CN;
			if (flag || flag2)
			{
				oXE oXE = new oXE();
				if (flag)
				{
					oXE.B(this.I.H);
					oXE.H(this.I.dut);
				}
				if (flag2)
				{
					string text = null;
					SQLQuery query = new SQLQuery(SqlParser.Parse("SELECT [VALUE] FROM [SYS_SQLINFO] WHERE [NAME] = 'IDENTIFIER_PATTERN'"), 1, null, null);
					IDataStatement dataStatement = null;
					IResultSet resultSet = null;
					try
					{
						dataStatement = ((CN)dataContext).CreateStatement(query);
						resultSet = ((CN)dataContext).ExecuteQuery(dataStatement, null, 0);
						// The identifier pattern is optional; a failed lookup is logged and
						// normalization goes on without it.
						if (resultSet.Next())
						{
							text = (string)resultSet.GetValue(0, 16);
						}
					}
					catch (Exception ex)
					{
						if (base.F != null)
						{
							base.F.Log(3, "[" + this.d.Uz() + "|Q-Id]\t[{1}|{2}]", " Unable to get the identifier pattern to normalize the column name, error: {0}", new string[]
							{
								oCm.qR(ex),
								"META",
								"Cache "
							}, "META", "Cache ");
						}
					}
					finally
					{
						try
						{
							if (resultSet != null)
							{
								resultSet.Close();
							}
						}
						catch (Exception)
						{
						}
						try
						{
							if (dataStatement != null)
							{
								dataStatement.Close();
							}
						}
						catch (Exception)
						{
						}
					}
					if (!oCm.Ah(text))
					{
						oXE.A(text);
					}
				}
				if (tEm != null)
				{
					tEm = new ChainedTransform(tEm, oXE);
				}
				else
				{
					tEm = oXE;
				}
			}
			return tEm;
		}

		/// <summary>
		/// Builds a one-row result with five columns: last max time, affected rows, last primary
		/// key, error code and error message. The error code is an empty string when an error
		/// exists, and both error fields are null otherwise.
		/// </summary>
		private static IResultSet CreateResult(TCh transferResult, oXN connection, object lastMaxTime, string lastPrimaryKey)
		{
			dQo dqo = new dQo();
			dqo.Add(lastMaxTime);
			dqo.Add(transferResult.Q);
			dqo.Add(lastPrimaryKey);
			if (transferResult.q != null)
			{
				dqo.Add("");
				dqo.Add(oCm.qR(transferResult.q));
			}
			else
			{
				dqo.Add(null);
				dqo.Add(null);
			}
			ColumnInfo[] array = new ColumnInfo[5];
			int num = 0;
			array[num++] = CacheExecutor.CreateColumn("LAST_RECORD_MAX_TIME", 6, 0);
			array[num++] = CacheExecutor.CreateColumn("AFFECTED_ROWS", 11, 0);
			array[num++] = CacheExecutor.CreateColumn("LAST_PRIMARY_KEY", 16, 2000);
			array[num++] = CacheExecutor.CreateColumn("LAST_ERROR_CODE", 16, 50);
			array[num++] = CacheExecutor.CreateColumn("LAST_ERROR_MESSAGE", 16, 2000);
			dQT<dQo> rows = new dQT<dQo>();
			rows.Add(dqo);
			TBd tBd = new TBd((TQw)connection, array, rows);
			tBd.P(transferResult.Q);
			tBd.C();
			return tBd;
		}

		private static MetaInfo CreateColumn(string name, int dataType, int length)
		{
			return new MetaInfo(-1, "", "", "", "", name, name, dataType, 0, length, 0, 0, false, false, false, true, true, false, false, null, null, null);
		}

		private static dQB<string, string> ToOptionMap(SqlCollection<SqlCacheOption> options)
		{
			if (options != null && options.Size() > 0)
			{
				dQB<string, string> dQB = new dQB<string, string>();
				foreach (SqlCacheOption current in options)
				{
					// Option names are lowercased, so a later duplicate name overwrites an earlier
					// one.
					dQB.R(current.GetOpName().ToLower(), current.GetOpValue().Evaluate().GetValueAsString(""));
				}
				return dQB;
			}
			return null;
		}
	}
}
