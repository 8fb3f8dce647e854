/*
 * Builds GraphQL-style query text from slash-separated paths. The Add methods put a "query" or
 * "mutation" keyword in front of each path and normalize it. They then hand its parts to AddNode,
 * which walks or grows a tree of QueryPathNode objects under Root, sharing common prefixes and
 * attaching arguments as edges. ToString walks that tree depth first, writing nested brace blocks
 * with argument lists and fragment spreads, then appends the fragment bodies held in Values. All
 * Add calls must come before ToString, because the text reflects the tree as it stands when
 * ToString runs.
 */
namespace ShopifyConnector
{
    internal class GraphQueryWriter
    {
        private readonly string queryKeyword;
        /// <summary>
        /// Named "/" and never written itself: ToString starts at its children, so the top level of
        /// the output is the "query" and "mutation" nodes.
        /// </summary>
        protected QueryPathNode Root;
        private readonly string mutationKeyword;
        protected Dictionary2<string, string> Values;
        public GraphQueryWriter()
        {
            queryKeyword = "query";
            mutationKeyword = "mutation";
            this.Root = new QueryPathNode("/");
            this.Values = new Dictionary2<string, string>();
        }
        /// <summary>
        /// The "/query/" prefix puts every query field under one shared "query" node, so repeated
        /// calls build a single query block, not several.
        /// </summary>
        public void AddQueryField(string path)
        {
            if (!StringUtil.wy(path))
            {
                this.AddPath(("/" + queryKeyword) + "/" + path);
            }
        }
        public void AddPath(string path)
        {
            this.AddNode(StringUtil.Pq(NormalizePath(path), "/"), 0, Root, null, null, QueryPathNode.NodeKind.Field);
        }
        /// <summary>
        /// The argument is attached to the node at the end of the path, which is created if needed.
        /// A later call with the same path and argument name replaces the value, so the last value
        /// wins.
        /// </summary>
        public void AddQueryFieldWithArgs(string path, string argumentName, string argumentValue)
        {
            if (!StringUtil.wy(path))
            {
                path = ("/" + queryKeyword) + "/" + path;
                this.AddNode(StringUtil.Pq(NormalizePath(path), "/"), 0, Root, argumentName, argumentValue, QueryPathNode.NodeKind.Argument);
            }
        }
        public void AddMutationField(string path)
        {
            if (!StringUtil.wy(path))
            {
                this.AddPath(("/" + this.mutationKeyword) + "/" + path);
            }
        }
        public void AddMutationFieldWithArgs(string path, string argumentName, string argumentValue)
        {
            if (!StringUtil.wy(path))
            {
                path = ("/" + this.mutationKeyword) + "/" + path;
                this.AddNode(StringUtil.Pq(NormalizePath(path), "/"), 0, Root, argumentName, argumentValue, QueryPathNode.NodeKind.Argument);
            }
        }
        /// <summary>
        /// Fragment spreads always sit under the query node, and the leaf is marked Fragment so
        /// WriteNodes writes it with a leading "...".
        /// </summary>
        public void AddFragment(string path)
        {
            if (!StringUtil.wy(path))
            {
                path = ("/" + queryKeyword) + "/" + path;
                this.AddNode(StringUtil.Pq(NormalizePath(path), "/"), 0, Root, null, null, QueryPathNode.NodeKind.Fragment);
            }
        }
        /// <summary>
        /// The body is kept under name apart from the tree and written after it by ToString, so a
        /// spread and its body can be added in either order.
        /// </summary>
        public void AddFragmentBody(string name, string body)
        {
            if (!StringUtil.wy(body))
            {
                body = StringUtil.LM(body, "\\\\+r", "\r");
                body = StringUtil.LM(body, "\\\\+n", "\n");
                body = StringUtil.LM(body, "(\\r\\n|\\r|\\n)", "\r\n");
                this.Values.h(name, body);
            }
        }
        public override string ToString()
        {
            TextBuilder builder = new TextBuilder();
            this.WriteNodes(Root.GetChildren(), builder);
            MapCursor cursor;
            cursor = this.Values.R();
            while (cursor.rl())
            {
                string key;
                key = (string)(cursor.rN());
                builder.rW((this.Values.I(key))).rW("\r\n");
            }
            string result;
            result = builder.ToString();
            return result;
        }
        /// <summary>
        /// Recursive step: index selects the current part, and the first child of parent whose name
        /// equals it (ordinal, case-sensitive) is reused. Before the last part, a missing child is
        /// created as a Field and the walk descends. For parts {"query","orders","id"} and then
        /// {"query","orders","name"}, the query and orders nodes are shared and id and name become
        /// sibling leaves.
        /// </summary>
        private void AddNode(string[] parts, int index, QueryPathNode parent, string argumentName, string argumentValue, QueryPathNode.NodeKind kind)
        {
            string part = parts[index];
            NodeList<QueryPathNode> children = parent.GetChildren();
            QueryPathNode match;
            match = null;
            foreach (QueryPathNode child in children)
            {
                if (child.GetName().Equals(part))
                {
                    match = child;
                    break;
                }
            }
            if (index < parts.Length - 1)
            {
                if (match == null)
                {
                    match = new QueryPathNode(part);
                    children.Add(match);
                }
                this.AddNode(parts, index + 1, match, argumentName, argumentValue, kind);
            }
            else if (index == parts.Length - 1)
            {
                // Arguments go into the target node's edges, not its children, so they appear in
                // its parenthesised list rather than as selections.
                if (kind == QueryPathNode.NodeKind.Argument)
                {
                    if (match == null)
                    {
                        match = new QueryPathNode(part);
                        children.Add(match);
                    }
                    QueryPathNode argument;
                    argument = FindChild(argumentName, match.GetEdges());
                    if (argument == null)
                    {
                        match.GetEdges().Add(new QueryPathNode(argumentName, argumentValue, kind));
                    }
                    else
                    {
                        argument.SetComment(argumentValue);
                    }
                }
                else if ((kind == QueryPathNode.NodeKind.Field || kind == QueryPathNode.NodeKind.Fragment) && FindChild(part, children) == null)
                {
                    match = new QueryPathNode(part, kind);
                    children.Add(match);
                }
            }
        }
        private QueryPathNode FindChild(string name, NodeList<QueryPathNode> nodes)
        {
            QueryPathNode result;
            foreach (QueryPathNode node in nodes)
            {
                if (node.GetName().Equals(name))
                {
                    result = node;
                    return result;
                }
            }
            result = null;
            return result;
        }
        private void WriteNodes(NodeList<QueryPathNode> nodes, TextBuilder builder)
        {
            foreach (QueryPathNode node in nodes)
            {
                // A childless node is written as its bare name on its own line, with "..." in
                // front for a fragment. Arguments on such a node are not written.
                if (node.GetChildren().c() == 0)
                {
                    if (node.GetKind() == QueryPathNode.NodeKind.Fragment)
                    {
                        builder.rW("...");
                    }
                    builder.rW(node.GetName());
                    builder.rW("\r\n");
                }
                else
                {
                    // A node with children is written as its name, its argument list and " {",
                    // then its children, then "}", so query → orders → id reads query {, orders {,
                    // id, }, } on successive lines.
                    builder.rW(node.GetName());
                    builder.rW(this.WriteArguments(node));
                    builder.rW(" {").rW("\r\n");
                    this.WriteNodes(node.GetChildren(), builder);
                    builder.rW("}").rW("\r\n");
                }
            }
        }
        /// <summary>
        /// Produces nothing when there are no edges. Otherwise it writes the edges in order as
        /// name:value pairs joined by ", " inside parentheses, e.g. first=10 and sortKey=ID give
        /// (first:10, sortKey:ID). Values are written as stored, so any quoting must already be
        /// part of them.
        /// </summary>
        private TextBuilder WriteArguments(QueryPathNode node)
        {
            TextBuilder builder = new TextBuilder();
            NodeList<QueryPathNode> arguments = node.GetEdges();
            if (arguments != null && arguments.c() > 0)
            {
                builder.rW("(");
                for (int i = 0; i < arguments.c(); i++)
                {
                    QueryPathNode argument;
                    argument = arguments.n(i);
                    if (i > 0)
                    {
                        builder.rW(", ");
                    }
                    builder.rW((argument.GetName())).rW(":").rW((argument.GetComment()));
                }
                builder.rW(")");
            }
            TextBuilder result;
            result = builder;
            return result;
        }
        public static string NormalizePath(string path)
        {
            string normalized = StringUtil.LM(path, "\\/+", "/");
            if (normalized.StartsWith("/"))
            {
                normalized = ResourceMatcher.h(normalized, 1);
            }
            if (normalized.EndsWith("/"))
            {
                normalized = ResourceMatcher.m(normalized, 0, normalized.Length - 1);
            }
            string result;
            result = normalized;
            return result;
        }
        /// <summary>
        /// Returns the shared "query" node, or null when no query path has been added yet. Mutation
        /// nodes are never returned.
        /// </summary>
        public QueryPathNode FindQueryRoot()
        {
            QueryPathNode node = this.FindChild(queryKeyword, Root.GetChildren());
            return node;
        }
    }
}
