/*
 * Keeps a tree of JSON path segments, with named fields and numeric array positions as separate
 * node kinds, so paths with shared prefixes share nodes. ParsePath walks down from the node it is
 * called on, creating children as needed, and AppendPath rebuilds a node's path text by recursing
 * up to the parentless root. CollectNodes then walks the tree from the top and lists the nodes
 * that hold array positions.
 */
using System;
using System.Security;
using System.Transactions;

using EvdeFen.Sql;

// Tree structure which represents the structure of a JSON path
// expression.
//
// Each node has its value stored as either a string (Name) or an int
// (Index).  Index nodes are distinguishable via the IsIndex field.
//
// Child nodes are stored in a list.

namespace Couchbase.Provider
{
internal sealed class PathNode
{
    public readonly PathNode Parent;

    public readonly bool IsIndex;
    public readonly string Name;
    public int Index;

    public ItemList<PathNode> Children;

    internal PathNode()
    {
        Parent = null;

        Name = null;
        IsIndex = false;
        Children = new ItemList<PathNode>();
    }

    private PathNode(PathNode parent, string name)
    {
        Parent = parent;

        Name = name;
        IsIndex = false;
        Children = new ItemList<PathNode>();
    }

    private PathNode(PathNode parent, int index)
    {
        Parent = parent;

        Index = index;
        Name = null;
        IsIndex = true;
        Children = new ItemList<PathNode>();
    }

    /// <summary>
    /// Find-or-create: the first index child with the same position is reused, so parsing equal
    /// paths twice does not add duplicate branches.
    /// </summary>
    internal PathNode GetIndexChild(int index)
    {
        PathNode child;
        using (ListEnumerator<PathNode> items = Children.U())
        {
            while (items.MoveNext())
            {
                child = items.Current;

                if (child.IsIndex && (child.Index == index))
                {
                    return child;
                }
            }
        }

        PathNode created = new PathNode(this, index);
        Children.Add(created);

        return created;
    }

    /// <summary>
    /// Same find-or-create rule for named children, matched with exact string equality.
    /// </summary>
    internal PathNode GetKeyChild(string name)
    {
        PathNode child;
        using (ListEnumerator<PathNode> items = Children.U())
        {
            while (items.MoveNext())
            {
                child = items.Current;

                if (!child.IsIndex && child.Name.Equals(name))
                {
                    return child;
                }
            }
        }

        PathNode created = new PathNode(this, name);
        Children.Add(created);

        return created;
    }

    /// <summary>
    /// The root adds no text. Index segments are always preceded by the separator, even at the
    /// start, while name segments get one only when builder.N() is positive.
    /// </summary>
    internal void AppendPath(string separator, PathBuilder builder)
    {
        if (Parent == null)
        {
            return;
        }

        Parent.AppendPath(separator, builder);

        if (IsIndex)
        {
            builder.Ml(separator).Ml((object) Index);
        }
        else
        {
            if (builder.N() > 0)
            {
                builder.Ml(separator);
            }
            builder.Ml(Name);
        }
    }

    /// <summary>
    /// markers[pos] describes the boundary before parts[pos + 1], so markers must not be longer
    /// than the number of parts minus one. A '[' marker makes the next part an index. Any other
    /// marker joins the next part to the buffered name, so several parts can form one key segment.
    /// Example: parts [a, b, 0, c] with markers ".[." give key "a.b", index 0, and then key "c".
    /// </summary>
    internal PathNode ParsePath(string path, string markers, string separator)
    {
        string[] parts = StringUtils.Mq(path, separator);
        PathBuilder buffer = new PathBuilder();
        PathNode node = this;

        buffer.Ml(parts[0]);
        for (int pos = 0; pos < markers.Length; pos++)
        {
            bool isIndex = markers[pos] == '[';

            if (isIndex)
            {
                // The buffered name is flushed as a key child only when it is not empty, so
                // consecutive index segments attach directly to one another.
                if (buffer.N() > 0)
                {
                    node = node.GetKeyChild(buffer.ToString());
                    buffer.J(0);
                }

                node = node.GetIndexChild(StringUtils.ns(parts[pos + 1], 0));
            }
            else
            {
                if (buffer.N() > 0)
                {
                    buffer.Ml(separator);
                }

                buffer.Ml(parts[pos + 1]);
            }
        }

        // Remaining buffered text becomes the final key segment; the node returned is the deepest
        // node created or reused.
        if (buffer.N() > 0)
        {
            node = node.GetKeyChild(buffer.ToString());
        }

        PathNode result = node;
        return result;
    }

    /// <summary>
    /// A node is added once, when its first index child is reached, and before that child's subtree
    /// is searched, so parents appear ahead of their descendants.
    /// </summary>
    internal void CollectNodes(ItemList<PathNode> nodes)
    {
        bool added = false;
        PathNode child;
        using (ListEnumerator<PathNode> items = Children.U())
        {
            while (items.MoveNext())
            {
                child = items.Current;

                if (child.IsIndex && !added)
                {
                    added = true;
                    nodes.Add(this);
                }

                child.CollectNodes(nodes);
            }
        }
    }
}
}
