/*
 * Builds the Roslyn compilation for a script once, on first access, and caches it for later reads.
 * The syntax tree comes from a separate lazy syntax source, so parsing is deferred until the
 * compilation is actually needed. The output is a class-library assembly named after the script's
 * AssemblyName.
 */
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class CompilationFactory : LazyBase<Compilation>
    {
        private readonly Script _script;

        private readonly ILazy<SyntaxNode> _syntax;

        public CompilationFactory(Script script, ILazy<SyntaxNode> syntax)
        {
            _script = script;
            _syntax = syntax;
        }

        protected override Compilation RetrieveValue()
        {
            return CSharpCompilation.Create
                   (
                       _script.AssemblyName,
                       new[]
                       {
                           _syntax.Value.SyntaxTree
                       },
                       _script.References.Select(x => { return MetadataReference.CreateFromFile(x.Location); }),
                       new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary)
                   );
        }
    }
}
