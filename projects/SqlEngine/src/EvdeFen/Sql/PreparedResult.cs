namespace EvdeFen.Sql {
	/// <summary>
	/// What IDataAccess.PrepareQuery returns: the result columns a statement will give (providers override
	/// GetColumns to work them out late) and the parameters' metadata.
	/// </summary>
	public class PreparedResult {
		private readonly MetaInfo[] _columns;
		private readonly SpParameterInfo[] _parameters;

		public PreparedResult(MetaInfo[] columns, SpParameterInfo[] parameters) {
			_columns = columns;
			_parameters = parameters;
		}

		public virtual MetaInfo[] GetColumns() {
			return _columns;
		}

		public virtual SpParameterInfo[] GetParameters() {
			return _parameters;
		}
	}
}
