/*
 * Keeps named values in a ResultSet state store by wrapping each one in a StateEntry. SetState
 * reuses any entry already stored under the key before writing it back. GetState returns null both
 * when no entry comes back and when the entry holds null, so those two cases look alike. A
 * non-StateEntry object under the key makes the cast throw.
 */
namespace ShopifyConnector {
    internal class StateStoreHelper {
        public static object GetState(ResultSet store, string key) {
            StateStoreHelper.StateEntry entry = (StateStoreHelper.StateEntry) store.ME(key);
            object value;
            if (entry != null) {
                value = entry.value;
            } else {
                value = null;
            }
            return value;
        }
        public static void SetState(ResultSet store, string key, object value) {
            StateStoreHelper.StateEntry entry = (StateStoreHelper.StateEntry) store.ME(key);
            if (entry == null) {
                entry = new StateStoreHelper.StateEntry();
            }
            entry.value = value;
            store.kW(key, entry);
        }
        public static ResultSet GetStateStore(IRequestContext context) {
            return (ResultSet) context.Wr("statestore");
        }
        public sealed class StateEntry : IStreamAdapter {
            public object value;
            public void Reset() {
                this.value = null;
            }
        }
    }
}
