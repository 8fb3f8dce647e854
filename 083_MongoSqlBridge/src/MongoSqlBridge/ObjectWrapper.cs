/*
 * Wraps any object as a NodeBase, passing null as the first base argument, and builds nodes as
 * ForwardingNodes over the wrapper.
 */
namespace MongoSqlBridge {
    internal sealed class ObjectWrapper : NodeBase {
        public ObjectWrapper(object value) : base(null, value) {
        }

        protected internal override Node CreateNode() {
            Node node = new ForwardingNode(false, this);
            return node;
        }
    }
}
