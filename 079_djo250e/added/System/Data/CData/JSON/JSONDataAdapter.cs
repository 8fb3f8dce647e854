/*
 * Connects JSONCommand to the DataSet tooling: the adapter fills from its SelectCommand, and the
 * builder supplies the parameter naming for the commands it generates.
 */
namespace System.Data.CData.JSON {
	using System.Data.Common;

	/// <summary>Fills data sets from a JSONCommand's rows.</summary>
	public class JSONDataAdapter : DbDataAdapter {
		public JSONDataAdapter() {
		}

		public JSONDataAdapter(JSONCommand selectCommand) {
			SelectCommand = selectCommand;
		}
	}

	/// <summary>Builds a JSONDataAdapter's INSERT, UPDATE and DELETE commands from its SELECT.</summary>
	public class JSONCommandBuilder : DbCommandBuilder {
		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) {
		}

		protected override string GetParameterName(int parameterOrdinal) {
			return "@p" + parameterOrdinal;
		}

		protected override string GetParameterName(string parameterName) {
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal) {
			return "@p" + parameterOrdinal;
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
		}
	}
}
