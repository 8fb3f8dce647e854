/*
 * Rewrites a syntax tree by applying the first registered conversion that can handle each node.
 * After a node is converted, the normal Roslyn visit continues on the result, so the converted
 * node's children pass through the same conversions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class ConditionedConversionRewriter : CSharpSyntaxRewriter
    {
        private readonly IList<IConditionedConversion> _conversions = new List<IConditionedConversion>();

        /// <summary>
        /// Conversions are tried in the order they were added, so an earlier registration wins over
        /// a later one that also matches.
        /// </summary>
        public void Add<T>(Predicate<T> condition, Func<T, T> conversion)
            where T : SyntaxNode
        {
            _conversions.Add(new ConditionedConversion<T>(condition, conversion));
        }
        
        public override SyntaxNode Visit(SyntaxNode node)
        {
            var conversion = _conversions.FirstOrDefault(x => x.CanHandle(node));
            if (conversion == null)
                return base.Visit(node);
            // The converted node is visited by the base rewriter rather than by this override, so
            // its children are rewritten but the node is not matched a second time.
            return base.Visit(conversion.Convert(node));
        }
    }
}
