/*
 * Creates this provider's objects. Reads go through ReadCommand and DataConnection. The command
 * builder and the data adapter both get the item limit from RetrieveMaxItems, and the adapter also
 * gets the provider name.
 */
using Syrilix.Data.ProviderBase;
using Syrilix.Web;
namespace Syrilix.Xml
{
    public class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
    {
        public static Provider Instance = new Provider ();

        protected override BaseDataCommand CreateCommandInternal ()
        {
            return new ReadCommand();
        }

        protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand> CreateCommandBuilderInternal()
        {
            return new DataCommandBuilder (RetrieveMaxItems());
        }

        protected override BaseDataConnection CreateConnectionInternal ()
        {
            return new DataConnection();
        }

        protected override BaseDataAdapter CreateDataAdapterInternal ()
        {
            return new DataAdapter (RetrieveMaxItems(), Name);
        }

        /// <summary>
        /// Passed to each DataAdapter as its provider name.
        /// </summary>
        protected override string Name
        {
            get { return "Syrilix.Xml.Provider"; }
        }
    }
}
