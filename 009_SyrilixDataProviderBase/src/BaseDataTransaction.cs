/*
 * Provides a DbTransaction subclass that always reports ReadCommitted isolation and returns null
 * for its owning connection.
 */
using System.Data;
using System.Data.Common;

namespace Syrilix.Data.ProviderBase
{
	public class BaseDataTransaction : DbTransaction
	{
		public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;

		/// <summary>
		/// The public Connection property reads this override, so callers get null.
		/// </summary>
		protected override DbConnection DbConnection => null;

		public override void Commit()
		{
		}

		public override void Rollback()
		{
		}
	}
}
