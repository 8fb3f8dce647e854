/*
 * Registers the record provider for DataConnection under a fixed name, through a single shared
 * Instance. Each data adapter it creates gets the base class's maximum item count and that name.
 */
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Operations.Ado;

namespace Syrilix.SharePoint.FastFileUpload
{
    public sealed class Provider : RecordProvider<DataConnection>
    {
        public static readonly Provider Instance = new Provider();

        protected override string Name
        {
            get { return "Syrilix.SharePoint.FastFileUpload.Provider"; }
        }

        protected override BaseDataAdapter CreateDataAdapterInternal()
        {
            return new DataAdapter(RetrieveMaxItems(), Name);
        }
    }
}
