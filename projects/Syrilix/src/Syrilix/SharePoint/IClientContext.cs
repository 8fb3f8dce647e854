using System.Net;

namespace Syrilix.SharePoint
{
    /// <summary>The part of the client context that the query executor uses.</summary>
    internal interface IClientContext
    {
        void ExecuteQuery();
        bool HasPending { get; }
        void WaitUntilOverloadResolved(WebResponse response);
    }
}
