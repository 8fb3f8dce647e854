namespace EvdeFen.Sql {
	/// <summary>
	/// What a provider marks on a table of a statement it rewrites: isMaster, the table a filtering sub-query reads.
	/// </summary>
	public class SqlTableMeta {
		public bool isMaster;
	}
}
