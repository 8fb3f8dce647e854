/*
 * Pairs a test with a rewrite for syntax nodes of type T, so a rewriter can apply it to matching
 * nodes.
 */
using System;
using Microsoft.CodeAnalysis;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal partial class ConditionedConversion<T> : IConditionedConversion
        where T : SyntaxNode
    {
        private readonly Predicate<T> _condition;

        private readonly Func<T, T> _conversion;

        public ConditionedConversion(Predicate<T> condition, Func<T, T> conversion)
        {
            _condition = condition;
            _conversion = conversion;
        }

        /// <summary>
        /// The cast throws if the node is not a T, so callers should check CanHandle first.
        /// </summary>
        public SyntaxNode Convert(SyntaxNode node)
        {
            return _conversion((T)node);
        }
    }
}
