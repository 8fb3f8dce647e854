using Microsoft.CodeAnalysis;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    /// <summary>
    /// Conversion on selected nodes (syntax elements).
    /// </summary>
    internal interface IConditionedConversion
    {
        /// <summary>
        /// Determines whether this instance can handle the specified syntax node.
        /// </summary>
        /// <param name="node">The syntax node converted.</param>
        /// <returns>
        ///   <c>true</c> if this instance can handle the specified syntax element; otherwise, <c>false</c>.
        /// </returns>
        bool CanHandle(SyntaxNode node);

        /// <summary>
        /// Converts the specified syntax node.
        /// </summary>
        /// <param name="node">The syntax node to convert.</param>
        /// <returns>A new conversion.</returns>
        SyntaxNode Convert(SyntaxNode node);
    }
}
