/*
 * One node of the tree GraphQueryWriter builds: a name, a kind, and a comment that holds the value
 * when the node is an argument. Children hold nested selections, and edges hold the arguments
 * written in parentheses after the name. Both lists are created with the node and returned by
 * reference, so callers add to them directly.
 */
namespace ShopifyConnector
{
    internal partial class QueryPathNode
    {
        private readonly string name;
        private string comment;
        private NodeKind kind;

        private NodeList<QueryPathNode> children = new NodeList<QueryPathNode>();
        private readonly NodeList<QueryPathNode> edges = new NodeList<QueryPathNode>();
        /// <summary>
        /// Defaults to Field with no comment; GraphQueryWriter uses it for intermediate path steps
        /// and for argument targets.
        /// </summary>
        public QueryPathNode(string name) : this(name, null, NodeKind.Field)
        {
        }
        public QueryPathNode(string name, NodeKind kind) : this(name, null, kind)
        {
        }
        public QueryPathNode(string name, string comment, NodeKind kind)
        {
            this.name = name;
            this.comment = comment;
            this.kind = kind;
        }
        public NodeList<QueryPathNode> GetChildren()
        {
            NodeList<QueryPathNode> result = children;
            return result;
        }
        public string GetName()
        {
            string result = this.name;
            return result;
        }
        public string GetComment()
        {
            string result = this.comment;
            return result;
        }
        public NodeKind GetKind()
        {
            NodeKind result = this.kind;
            return result;
        }
        public NodeList<QueryPathNode> GetEdges()
        {
            NodeList<QueryPathNode> result = edges;
            return result;
        }
        public void SetComment(string comment)
        {
            this.comment = comment;
        }
    }
}
