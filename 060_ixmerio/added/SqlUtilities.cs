namespace EvdeFen.Sql {
	using System.Collections.Generic;
	using System.Data;

	/// <summary>
	/// Statement helpers that the part's command calls: the parameters a statement names.
	/// </summary>
	internal static class SqlUtilities {
		/// <summary>Adds the statement's parameters (name as written, the value bound to it), in the order they stand.</summary>
		public static void CollectParameters(SqlStatement statement, List<QueryParameter> parameters) {
			foreach (SqlValueExpression parameter in statement.GetParameterList()) {
				object value = parameter.IsEvaluatable() ? parameter.GetParameterValue() : null;
				parameters.Add(new QueryParameter(parameter.GetParameterName(), (int)CData.Core.TypeCodes.GetDbType(value == null ? null : value.GetType()), value));
			}
		}
	}
}
