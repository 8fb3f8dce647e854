/*
 * Wraps a delegate as an ILoadable, so that calling Load runs it and any load step can be queued.
 */
using System;

namespace Syrilix.SharePoint
{
    internal class Loadable : ILoadable
    {
        private readonly Action _loadAction;

        public Loadable(Action loadAction)
        {
            _loadAction = loadAction;
        }

        #region ILoadable Members

        public void Load()
        {
            _loadAction();
        }
        #endregion
    }
}
