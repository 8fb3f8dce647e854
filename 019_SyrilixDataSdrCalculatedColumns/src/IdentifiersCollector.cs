/*
 * Walks C# syntax and records the trimmed text of each identifier name it visits, so callers can
 * then ask whether a name occurs in that code.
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

		public IdentifiersCollector() : base(SyntaxWalkerDepth.Node)
		{
		}

		public override void VisitIdentifierName(IdentifierNameSyntax node)
		{
			_identifiers.Add(node.GetText().ToString().Trim());
		}

		/// <summary>
		/// Nothing is recorded until the walker has visited a tree; matching is exact and
		/// case-sensitive.
		/// </summary>
		public bool IsReferenced(string identifier)
		{
			return _identifiers.Contains(identifier);
		}
	}
}
