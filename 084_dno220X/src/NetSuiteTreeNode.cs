/*
 * Tree node data with child and parent links, attribute and namespace maps, a null Text, and an
 * empty Name and Prefix.
 */
namespace dno220X {
internal sealed class NetSuiteTreeNode {
public qTd<NetSuiteTreeNode> Children = new qTd<NetSuiteTreeNode> ();public fzv<string, string> Attributes =  new fzv<string, string> ();public fzv<string, string> Namespaces =  new fzv<string, string> ();public string Text = null;public string Name = "";public string Prefix = "";public NetSuiteTreeNode Parent = null;}}
