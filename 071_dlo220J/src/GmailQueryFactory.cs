/*
 * Connects the Gmail analyzer to the generic query evaluation and marks the insert columns that
 * the server fills. UB looks up the table info, leaving f unset if the lookup fails, and passes it
 * to a new GmailQueryAnalyzer. Op then uses that stored table info.
 */
using EvdeFen.Sql;
using dlo220J;
namespace dlo220J {
	class GmailQueryFactory : AnalyzerQueryEvaluation {
		internal TableInfo f;

		override protected internal IWhereClauseAnalyzer UB(TableColumns arg_schema, SqlStatement arg_statement) {
			try {
				this.f = OperationHelpers.A(beo, arg_statement.GetTableName(), true);
			}
			catch (ProviderException) {
			}
			GmailQueryAnalyzer queryAnalyzer = new GmailQueryAnalyzer(arg_statement, arg_schema);
			queryAnalyzer.f(this.f);
			return queryAnalyzer;
		}

		override protected internal bool vg(SqlExpression arg_SearchExpression) {
			return false;
		}

		/// <summary>
		/// MessageId on Attachments, and Id on any table whose other:hasEmails is "true", are
		/// server generated. Null leaves every other column to the default handling.
		/// </summary>
		override protected internal object Op(string arg_tableName, string arg_columnName) {
			if (TextHelpers.Lr(arg_tableName, "Attachments") && TextHelpers.Lr(arg_columnName, "MessageId")) {
				return new InsertValueSource(InsertValueSource.mT.ServerGenerated, -1);
			}
			else if (this.f != null && TextHelpers.Lr(this.f.GetExtraInfo("other:hasEmails"), "true") && TextHelpers.Lr(arg_columnName, "Id")) {
				return new InsertValueSource(InsertValueSource.mT.ServerGenerated, -1);
			}
			else {
				return null;
			}
		}
	}
}
