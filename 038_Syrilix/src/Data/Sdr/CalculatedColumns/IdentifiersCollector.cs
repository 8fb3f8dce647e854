/*
 * Walks a C# syntax tree and records every identifier name it visits, so callers can ask whether a
 * given identifier appears anywhere in the walked tree.
 */
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class IdentifiersCollector : CSharpSyntaxWalker
    {
        private readonly IList<string> _identifiers = new List<string>();

        public IdentifiersCollector()
            : base(SyntaxWalkerDepth.Node)
        {
        }

        public override void VisitIdentifierName(IdentifierNameSyntax node)
        {
            // Trimming drops whitespace carried in the node's text, so lookups compare the bare
            // name.
            _identifiers.Add(node.GetText().ToString().Trim());
        }

        public bool IsReferenced(string identifier)
        {
            return _identifiers.Contains(identifier);
        }
    }
}
