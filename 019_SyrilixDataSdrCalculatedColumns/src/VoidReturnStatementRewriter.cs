/*
 * Prepares return statements in a script: a bare return gets "new object()" as its value, and a
 * return that already has a value is tagged "InvalidReturn" so later steps can find it.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class VoidReturnStatementRewriter : CSharpSyntaxRewriter
    {
        public override SyntaxNode VisitReturnStatement(ReturnStatementSyntax node)
        {
            // A missing expression covers a return whose expression failed to parse, not only an
            // explicit "return;".
            if (node.Expression == null || node.Expression.IsMissing)
            {
                return node.WithExpression
                (
                    SyntaxFactory.ParseExpression("new object()")
                );
            }
            // The tag is a named annotation, so later code can search the tree for it without
            // tracking nodes.
            return node.WithAdditionalAnnotations(new SyntaxAnnotation("InvalidReturn"));
        }
    }
}
