namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// A node that edits part of one connection: offers saving and discarding the connection's pending changes.
    /// </summary>
    public abstract class ConnectionSpecificScopeNode : ScopeNodeBase
    {
        protected ConnectionSpecificScopeNode(ConnectionSpecificViewModel model)
            : base(model)
        {
            CreateAction(model.SaveChangesCommand).ImageIndex = 14;
            CreateAction(model.DiscardChangesCommand).ImageIndex = 17;
        }
    }
}
