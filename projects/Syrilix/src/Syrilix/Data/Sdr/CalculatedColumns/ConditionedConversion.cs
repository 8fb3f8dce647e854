using Microsoft.CodeAnalysis;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    /// <summary>
    /// The rest of <see cref="ConditionedConversion{T}"/>: a node is handled when it is a T that meets the condition.
    /// </summary>
    internal partial class ConditionedConversion<T>
    {
        public bool CanHandle(SyntaxNode node)
        {
            var typedNode = node as T;
            return typedNode != null && _condition(typedNode);
        }
    }
}
