/*
 * Builds the semantic model of the lazily produced syntax tree from the lazily built compilation;
 * both sources are first read inside RetrieveValue, not at construction.
 */
using Microsoft.CodeAnalysis;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal class SemanticModelFactory : LazyBase<SemanticModel>
	{
		private readonly ILazy<Compilation> _compilation;
		private readonly ILazy<SyntaxNode> _syntax;

		public SemanticModelFactory(ILazy<Compilation> compilation, ILazy<SyntaxNode> syntax)
		{
			_compilation = compilation;
			_syntax = syntax;
		}

		protected override SemanticModel RetrieveValue()
		{
			return _compilation.Value.GetSemanticModel(_syntax.Value.SyntaxTree);
		}
	}
}
