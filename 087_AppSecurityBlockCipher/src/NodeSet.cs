/*
 * A HashSet of Node values that uses Node's default equality comparer, because the constructor
 * passes none.
 */
namespace App.Security.BlockCipher
{
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Security;
using System.Security.Permissions;
internal class NodeSet : System.Collections.Generic.HashSet<Node> {
public NodeSet () {
}
}
}
