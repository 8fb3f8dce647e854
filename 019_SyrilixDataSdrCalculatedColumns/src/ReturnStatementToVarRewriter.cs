/*
 * Rewrites each return statement inside a method named Invoke into a block that stores the
 * returned expression in a numbered local and returns it, e.g. return a + b; becomes { var
 * _returnValue1_ = a + b; return _returnValue1_; }. Returns in other methods stay unchanged. The
 * local names carry the _returnValue prefix that ReturnTypeWalker looks for.
 */
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal class ReturnStatementToVarRewriter : CSharpSyntaxRewriter
	{
		private int _currentIndex;
		public override SyntaxNode VisitReturnStatement(ReturnStatementSyntax node)
		{
			var invokeMethod = node.Ancestors(true).OfType<MethodDeclarationSyntax>()
				.FirstOrDefault();
			if (invokeMethod == null || invokeMethod.Identifier.Text != "Invoke")
				return node;

			_currentIndex++;
			var returnValueVarName = $"_returnValue{_currentIndex}_";

			return SyntaxFactory.Block(
				SyntaxFactory.LocalDeclarationStatement(
					SyntaxFactory.VariableDeclaration(
						SyntaxFactory.ParseTypeName("var"),
						SyntaxFactory.SeparatedList<VariableDeclaratorSyntax>()
							.Add(
								SyntaxFactory.VariableDeclarator(
								SyntaxFactory.Identifier(returnValueVarName)
								).WithInitializer(
								SyntaxFactory.EqualsValueClause(node.Expression))))),
				SyntaxFactory.ReturnStatement(SyntaxFactory.IdentifierName(returnValueVarName)));
		}
	}
}
