/*
 * Adapts any CSOM ClientObject to ILoadable, so QueryExecutor can queue it. Load queues a load on
 * the object's own context, and ToString feeds the executor's log messages.
 */
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class SharePointClientObject : ILoadable
    {
        private readonly ClientObject _clientObject;
        public SharePointClientObject(ClientObject clientObject)
        {
            _clientObject = clientObject;
        }

        public override string ToString()
        {
            return _clientObject.ToString();
        }

        public void Load()
        {
            _clientObject.Context.Load(_clientObject);
        }
    }
}
