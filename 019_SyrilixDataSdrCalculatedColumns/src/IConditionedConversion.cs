/*
 * Pairs a test on a Roslyn syntax node with a conversion that returns a node.
 */
using System;
using Microsoft.CodeAnalysis;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    interface IConditionedConversion
    {
        bool CanHandle(SyntaxNode node);
        SyntaxNode Convert(SyntaxNode node);
    }
}
