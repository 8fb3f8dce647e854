/*
 * Runs a parameterised query and keeps the QueryRequest built by CreateStatement in insertRequest,
 * so later Bind calls with compatible parameters reuse it and only the CreateCommand request is
 * new. Bind resets state when there is no cached request, no earlier parameters or a changed input
 * parameter, then stores the parameters and executes. Keys passed to SetLongArgs are turned into
 * ints and returned by GetRowIdArray.
 */
namespace PostgresDriver
{
	using System;

	internal class ProcedureCommand : StoredProcResultSet
	{
		private const int InputDirection = 2;

		private EvdeFen.Sql.QueryParameterCollection queryParameters;
		private bool isExecuteQuery;
		private int bindOption = 0;
		// needed to calculate identity values
		private int[] generatedKeys;
		private QueryRequest insertRequest = null;

		public ProcedureCommand(string query, bool isExecuteQuery, PostgresConnection connection, ISessionContext userStatement) : base(query, connection, userStatement)
		{
			this.isExecuteQuery = isExecuteQuery;
		}

		/// <summary>
		/// Returns true if the parameter collections differ.
		/// </summary>
		private bool ParametersChanged(EvdeFen.Sql.QueryParameterCollection q)
		{
			bool shouldRebuild = false;

			// Only the inputs of the previous collection are checked. If it had inputs at 0 to 2
			// and the new one has two entries, i = 2 fails the size test and forces a rebuild;
			// extra new parameters are not compared.
			for (int i = 0; i < queryParameters.Size() && !shouldRebuild; i++)
			{
				EvdeFen.Sql.QueryParameter origParam = queryParameters.Get(i);
				if (origParam.GetDirection() == InputDirection)
				{
					// make sure parameter isn't out-of-bounds 
					// and is the correct data type.
					shouldRebuild = (q.Size() <= i || q.Get(i).GetDirection() != InputDirection || q.Get(i).GetDataType() != origParam.GetDataType());
				}
			}
			return shouldRebuild;
		}

		/// <summary>
		/// The query has to be executed again.
		/// </summary>
		internal void Bind(EvdeFen.Sql.QueryParameterCollection parameters, int option, bool execute)
		{
			bool shouldRebuild = ((insertRequest == null) || (queryParameters == null || ParametersChanged(parameters)));

			if (shouldRebuild)
			{
				// we need to destroy the first iterator on parameter change
				ResetState();
			}
			// Stored after the reset step, so the new collection is what the next CreateStatement
			// and CreateCommand use.
			queryParameters = parameters;
			bindOption = option;
			ExecuteCommand(execute);
		}

		protected internal override void ResetCommand()
		{
			insertRequest = null;
			// clear references
			queryParameters = null;
			generatedKeys = null;
		}

		protected internal override ExecutionBase CreateCommand(StatementKind type, bool isForwardOnly, bool isCloseEOF)
		{
			ExecutionBase res = new QueryRequest(StatementKind.Delete, isForwardOnly, isCloseEOF, GetCommandText(), GetContext(), this, queryParameters, bindOption, insertRequest, GetStatementName(false), GetPortalName(false));
			return res;
		}

		protected internal override ExecutionBase CreateStatement(bool hadResultSets, bool isForwardOnly)
		{
			// A cached request means the statement exists already, so none is created.
			if (insertRequest != null)
			{
				return null;
			}

			bool shouldWrap = hadResultSets && GetContext().UsesFetchSize();
			QueryRequest res = new QueryRequest(StatementKind.Insert, false, isForwardOnly, GetCommandText(), GetContext(), this, queryParameters, bindOption, null, GetStatementName(HasOutput()), GetPortalName(shouldWrap));

			// Requests for which IsSingleRowZero is true are not cached, so the next bind creates
			// a fresh one.
			if (!res.IsSingleRowZero())
			{
				insertRequest = res;
			}
			return res;
		}

		protected internal override void SetLongArgs(long[] keys)
		{
			// Null keys leave the previous generatedKeys in place.
			if (keys == null)
			{
				return;
			}

			generatedKeys = new int[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				string sKey = GetContext().GetTypeName(System.Convert.ToString(keys[i]), false);
				// try to convert the keys to integers.
				generatedKeys[i] = ColumnQuery.n(sKey, -1);
			}
		}

		protected internal override int[] GetRowIdArray()
		{
			int[] a = generatedKeys;
			return a;
		}

		public bool HasOutput()
		{
			bool a = isExecuteQuery;
			return a;
		}

		protected internal override void ReleaseCommand(bool graceClose)
		{
			// Always passes true, whatever graceClose the caller gave.
			base.ReleaseCommand(true);
		}
	}
}
