/*
 * Handles a request in three fixed steps: Configure from the context, the OnPrepare hook for
 * subclasses, then ColumnLookup.d with an empty dictionary and a new object; Prepare is overridden
 * to do nothing.
 */
namespace HubSpotConnector {
    using System.Windows.Forms;
    using EvdeFen.Sql;

    internal abstract class SimpleHandlerBase : HubSpotBatchConnector, IRequestHandler {
        public virtual void Process(ActionContext context) {
            Configure(context);

            OnPrepare();

            ColumnLookup.d(context, new LookupDictionary<string, BqW>(), new object());
        }

        public override void Prepare() { }

        public virtual void OnPrepare() { }

        public string GetPrefix() {
            string prefix = "";
            return prefix;
        }
    }
}
