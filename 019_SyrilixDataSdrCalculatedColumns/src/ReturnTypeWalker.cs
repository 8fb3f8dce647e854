/*
 * Collects, in visit order, the converted type of each initializer whose variable name starts with
 * _returnValue, as produced by ReturnStatementToVarRewriter, using the given semantic model.
 */
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal class ReturnTypeWalker : CSharpSyntaxWalker
	{
		private readonly SemanticModel _semanticModel;
		public IEnumerable<ITypeSymbol> Types => _types;
		private readonly IList<ITypeSymbol> _types = new List<ITypeSymbol>();

		public ReturnTypeWalker(SemanticModel semanticModel)
			: base(SyntaxWalkerDepth.Node)
		{
			_semanticModel = semanticModel;
		}

		public override void VisitVariableDeclarator(VariableDeclaratorSyntax node)
		{
			if (node.Identifier.Text.StartsWith("_returnValue"))
			{
				var statement = node.Initializer.Value;
				var typeInfo = _semanticModel.GetTypeInfo(statement);
				_types.Add(typeInfo.ConvertedType);
			}

			// The base call keeps the walk going into nested nodes.
			base.VisitVariableDeclarator(node);
		}
	}
}
