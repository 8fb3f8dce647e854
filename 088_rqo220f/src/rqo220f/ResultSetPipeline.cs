/*
 * Builds a result set step by step: the pipeline holds one connection and a current result set,
 * and each Apply or Use call replaces that result set and returns the same pipeline so calls can
 * be chained. GetResultSet returns whatever the chain produced last. The Apply calls wrap the
 * existing result set, so one must already exist. CreateResult and CreateTableResult instead
 * return a fresh result set and leave the stored one untouched.
 */
using System;
using EvdeFen.Sql;

namespace rqo220f
{
	internal class ResultSetPipeline
	{
		private lt connection;

		/// <summary>
		/// Current end of the chain. Apply calls throw while it is null, so either pass one to the
		/// constructor or call a Use method first.
		/// </summary>
		private IResultSet resultSet;

		public ResultSetPipeline(lt connection, IResultSet resultSet)
		{
			this.connection = connection;
			this.resultSet = resultSet;
		}

		/// <summary>
		/// Only a result set of type vfc can be paged; any other type throws rather than being left
		/// unpaged.
		/// </summary>
		public ResultSetPipeline ApplyPaging(zn paging, int pageSize)
		{
			ResultSetPipeline result;
			if (this.resultSet == null)
			{
				throw Ru.O("Internal Error. ", "Result set is not ready.", new object[0]);
			}
			if (this.resultSet is vfc)
			{
				PagedResultSet pagedResultSet = new PagedResultSet(this.connection, paging, (vfc)this.resultSet);
				pagedResultSet.b(pageSize);
				this.resultSet = pagedResultSet;
				result = this;
			}
			else
			{
				throw Ru.O("Internal Error. ", "The paging is not supported for this type of ResultSet.", new object[0]);
			}
			return result;
		}

		/// <summary>
		/// The projection is built from the metadata of the result set being wrapped, so the
		/// wrapper sees the columns as they were before this step.
		/// </summary>
		public ResultSetPipeline ApplyTransform(tj context, SqlStatement statement, bool enabled)
		{
			if (this.resultSet == null)
			{
				throw Ru.O("Internal Error. ", "Result set is not ready.", new object[0]);
			}
			vvP projection = new vvP(this.resultSet.GetMetadata());
			projection.k(enabled);
			ProjectionResultSet transformed = new ProjectionResultSet(this.connection, statement, this.resultSet);
			transformed.P(context);
			transformed.b(projection);
			transformed.Y(enabled);
			transformed.S();
			this.resultSet = transformed;
			return this;
		}

		/// <summary>
		/// Same wrapping as ApplyTransform, but with the caller's evaluator in place of a
		/// projection built from metadata.
		/// </summary>
		public ResultSetPipeline ApplyEvaluator(tj context, Me evaluator, SqlStatement statement, bool enabled)
		{
			if (this.resultSet == null)
			{
				throw Ru.O("Internal Error. ", "Result set is not ready.", new object[0]);
			}
			ProjectionResultSet transformed = new ProjectionResultSet(this.connection, statement, this.resultSet);
			transformed.P(context);
			transformed.b(evaluator);
			transformed.Y(enabled);
			transformed.S();
			this.resultSet = transformed;
			return this;
		}

		/// <summary>
		/// Ignores any earlier result set in the chain, because the static result replaces it
		/// outright.
		/// </summary>
		public ResultSetPipeline UseStaticResult(int value)
		{
			StaticResultSet staticResult = new StaticResultSet(this.connection, value);
			staticResult.c();
			this.resultSet = staticResult;
			return this;
		}

		public ResultSetPipeline UseStaticRows(ColumnInfo[] columns, Xtw<XtS> rows)
		{
			StaticResultSet staticResult = new StaticResultSet(this.connection, columns, rows);
			staticResult.c();
			this.resultSet = staticResult;
			return this;
		}

		public ResultSetPipeline UseStaticRow(ColumnInfo[] columns, XtS row)
		{
			// A one-element row list lets a single row use the same StaticResultSet constructor as
			// UseStaticRows.
			Xtw<XtS> rows = new Xtw<XtS>();
			rows.Add(row);
			StaticResultSet staticResult = new StaticResultSet(this.connection, columns, rows);
			staticResult.c();
			this.resultSet = staticResult;
			return this;
		}

		public IResultSet CreateResult(SqlParser parser, Gn columns, RecordList<XQc> rows, SqlTable table)
		{
			SqlStatement statement = parser.GetStatement();
			// The parser's statement is rewritten against the given columns and table, and both
			// the result set and its column mapping use the rewritten form.
			SqlStatement rewritten = vvP.c(columns.v(), table, false, statement);
			ServiceRowsResultSet result = new ServiceRowsResultSet(this.connection, rewritten, rows);
			result.f(new vvf(rewritten.GetColumns(), columns.v()));
			result.qA(null);
			return result;
		}

		public IResultSet CreateTableResult(Gn columns, RecordList<XQc> rows, SqlTable table)
		{
			// Table columns are keyed by the lower-cased table name, and the same map is given to
			// both the evaluator and the result set.
			vzS<string, Gn> tableColumns = new vzS<string, Gn>();
			tableColumns.T(table.GetName().ToLower(), columns);
			SqlQueryStatement queryStatement = vvP.S(columns, table.GetName(), false).GetSelect();
			Me evaluator = new vvD(this.connection, queryStatement, tableColumns, false);
			ServiceRowsResultSet result = new ServiceRowsResultSet(this.connection, queryStatement, rows);
			result.f(evaluator);
			result.qA(tableColumns);
			return result;
		}

		public IResultSet GetResultSet()
		{
			return this.resultSet;
		}
	}
}
