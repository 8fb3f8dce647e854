using EvdeFen.Sql;
using System.Data.Common;

namespace ActiveDirectoryProvider.Settings
{
	/// <summary>
	/// Represents accessed query.
	/// </summary>
	internal class CancellableQuery : CommandQueryBase
	{
		/// <summary>
		/// Database command that used to execute the current query.
		/// </summary>
		private DbCommand m_dbCommand;

		/// <summary>
		/// Creates instance of DBQueryProcessor.
		/// </summary>
		public CancellableQuery(IDataConnection database, SQLQuery aQuery)
			: base(database, aQuery)
		{
		}

		/// <summary>
		/// Cancels the command that executes the current query.
		/// </summary>
		public void Cancel()
		{
			// Cancel does nothing while no command is held.
			if (m_dbCommand != null)
			{
				m_dbCommand.Cancel();
			}
		}
	}
}
