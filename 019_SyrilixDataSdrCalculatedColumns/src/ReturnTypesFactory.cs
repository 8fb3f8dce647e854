/*
 * Works out which types a script's return statements produce. The script's syntax is rewritten
 * first and then compiled into a throwaway assembly, using the same references as the real build,
 * only to obtain a semantic model. A walker then goes over the rewritten tree with that model and
 * collects the return types. The result is cached by the lazy base, so this analysis runs at most
 * once per instance when it succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class ReturnTypesFactory : LazyBase<IEnumerable<ITypeSymbol>>
    {
        private readonly Script _script;

        private readonly ILazy<SyntaxNode> _syntax;
        
        public ReturnTypesFactory(Script script, ILazy<SyntaxNode> syntax)
        {
            _script = script;
            _syntax = syntax;
        }

        protected override IEnumerable<ITypeSymbol> RetrieveValue()
        {
            var normalizedSyntax = new ReturnStatementToVarRewriter().Visit(_syntax.Value);
            // This compilation is used only to query types; it is never emitted.
            var compilation = CSharpCompilation.Create
                              (
                                 "TemporaryAnalyseCompilation",
                                 new[]
                                 {
                                     normalizedSyntax.SyntaxTree
                                 },
                                 _script.References.Select(x => { return MetadataReference.CreateFromFile(x.Location); }),
                                 new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary)
                              );
            // The model has to be taken from the rewritten tree, because the walker visits that
            // tree and a semantic model can only answer for nodes of its own tree.
            var semanticModel = compilation.GetSemanticModel(normalizedSyntax.SyntaxTree);
            var walker = new ReturnTypeWalker(semanticModel);
            walker.Visit(normalizedSyntax);
            return walker.Types;
        }
    }
}
