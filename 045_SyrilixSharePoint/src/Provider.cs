using Syrilix.Common;
using Syrilix.CloudConnector.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// SharePoint Provider implementation.
    /// </summary>
    /// <remarks>
    /// As for the ADO.NET specifications, Provider object is the main instance instantiated by OS in Programmatically Access. Every connection string is derived from this class for every provider instances. The method overrides here are 
    /// just of the operational way of SharePoint Services. So, instead of like SQL injected commands on application layer, it uses a high-level structured communication to read and write the structured data in two-way. 
    /// </remarks>
    public class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
    {
        /// <summary>
        /// Shared instance; it is a public mutable field, so it can be replaced from outside.
        /// </summary>
        public static Provider Instance = new Provider();

        public Provider()
        {
            // CTOR
        }

        /// <summary>
        /// Defines the supported data types based on the given product.
        /// </summary>
        /// <param name="productName">The name of the product.</param>
        /// <param name="productEdition">The product version.</param>
        protected override void SetSupportedDataTypes(string productName, string productEdition)
        {
            // Missing product details give full support for both documents and list items.
            if (string.IsNullOrWhiteSpace(productName) || string.IsNullOrWhiteSpace(productEdition))
            {
                SupportedRecordTypes = SupportedRecordTypes.DocumentAndListItem;
                return;
            }

            // The product name is compared ignoring case; only "FilePal" limits the provider to
            // documents.
            SupportedRecordTypes = productName.EqualsIgnoreCase("FilePal")
                ? SupportedRecordTypes.DocumentOnly
                : SupportedRecordTypes.DocumentAndListItem;
        }

        /// <summary>
        /// Creates the provider-side command for SharePoint provider to make transactions with the backing data source.
        /// </summary>
        /// <returns>Read command for SharePoint for only getting list ONLY. SharePoint provider cannot use
        /// command text like SQL. It is uses CAML in very limited uses. Administrator's accessibility in SharePoint
        /// list views is high. So it allows read implementation that avoids user alter the view.
        /// </returns>
        protected override BaseDataCommand CreateCommandInternal()
        { return new ReadCommand(); }

        /// <summary>
        /// Command builder is a higher-level ADO.NET data base component that made of single-functioned provider-side commands
        /// to perform structural life-cycle about the backing data source. SharePoint provider has no exception from this.
        /// So, SharePoint Provider instances of the BaseCommandBuilder returns us InsertCommand, UpdateCommand and DeleteCommand in RAM.
        /// </summary>
        protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
            CreateCommandBuilderInternal()
        { return new DataCommandBuilder(RetrieveMaxItems()); }
        /// <summary>
        /// Data connection is data bus that carries the access credentials and session of the backing data source.
        /// For SharePoint connectivity, it remains connection string for started communication. So, the data connection
        /// must be defined with the connection string which is specified by the rules of Microsoft SharePoint. After validation,
        /// DataConnection instance will group up the credentials in one carrier object. Provider uses that instance to verify itself
        /// in SharePoint framework. 
        /// </summary>
        protected override BaseDataConnection CreateConnectionInternal()
        { return new DataConnection(SupportedRecordTypes); }

        /// <summary>
        /// Note that while adapting with SharePoint, Provider and ADO.NET does not have any two-way implication between each other.
        /// SharePoint provider autonomous to built-in communication library of .NET. While SharePoint Omnidirectional SQL access
        /// strictly depends on System.Data.Common libraries.
        /// 
        /// System.Data.Common, System.Data and all sub-classes expected to produce a two-way object adapting in SQL or not. But SharePoint autonomously does not support any wider implementation than
        /// this.
        /// 
        /// Therefore, this adapter only fulfill only DataReader based adapting. It is not IDataAdapter strictly! (loosely adapts).
        /// </summary>
        /// <returns>The list on SharePoint wrapped by SharePoint DataReader. While ADO.NET expects DataTable instances for providers that adapts in SQL or not,</returns>
        protected override BaseDataAdapter CreateDataAdapterInternal()
        { return new DataAdapter(RetrieveMaxItems(), Name); }

        /// <summary>
        /// The name of the SharePoint provider.
        /// </summary>
        protected override string Name => "Syrilix.SharePoint.Provider";
    }
}
