namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// Folder node holding the connection's data entity nodes.
    /// </summary>
    public class DataEntitiesScopeNode : ScopeNodeBase
    {
        public DataEntitiesScopeNode(ConnectionPropertiesViewModel model)
            : base(model)
        {
            DisplayName = "Data Entities";
            ImageIndex = 28;
            SelectedImageIndex = 28;
        }
    }
}
