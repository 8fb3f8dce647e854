using Syrilix.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// The command builder for SharePoint provider.
    /// </summary>
    public class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="maxItems"></param>
        internal DataCommandBuilder(int maxItems)
            : base(maxItems)
        { }

        /// <summary>
        /// Returns SharePoint's own ID parameter which is considered as unique identifier of the row.
        /// </summary>
        /// <param name="adapter"></param>
        /// <returns></returns>
        protected override DataParameter GetIdParameter(BaseDataAdapter adapter)
        { return new DataParameter() {ParameterName = ID_PARAMETER_NAME, SourceColumn = ID_PARAMETER_NAME}; }


        /// <summary>
        /// ID field of SharePoint list items.
        /// </summary>
        private const string ID_PARAMETER_NAME = "ID";
    }
}
