using System.Data.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
    /// <summary>
    /// Implementation of the <see cref="IProvider"/> for the RSS
    /// </summary>
    internal class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
    {
        #region Overrides
        /// <summary>
        /// create Command in derived class
        /// </summary>
        /// <returns></returns>
        protected override BaseDataCommand CreateCommandInternal()
        {
            // ReadCommand is the only command that returns data. The write commands exist only to
            // satisfy the base provider's generic parameters.
            return new ReadCommand();
        }

        /// <summary>
        /// creates the command builder of the derived class.
        /// </summary>
        /// <returns></returns>
        protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand> CreateCommandBuilderInternal()
        {
            // The builder and the adapter both receive the same item limit from RetrieveMaxItems.
            return new DataCommandBuilder(this.RetrieveMaxItems());
        }

        /// <summary>
        /// creates the connection.
        /// </summary>
        /// <returns></returns>
        protected override BaseDataConnection CreateConnectionInternal()
        {
            return new DataConnection();
        }

        /// <summary>
        /// create the data adapter.
        /// </summary>
        /// <returns></returns>
        protected override BaseDataAdapter CreateDataAdapterInternal()
        {
            return new DataAdapter(RetrieveMaxItems(), Name);
        }

        /// <summary>
        ///  Name of the own DataProvider instance
        /// </summary>
        protected override string Name
        {
            // This value is also handed to the DataAdapter, so changing it changes what the
            // adapter receives.
            get { return "Syrilix.Rss.Provider"; }
        }
        #endregion

        #region Provider instance

        /// <summary>
        /// Shared provider instance.
        /// </summary>
        public static Provider Instance = new Provider();

        #endregion
    }
}
