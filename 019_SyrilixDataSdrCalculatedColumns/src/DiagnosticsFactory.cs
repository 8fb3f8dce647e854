/*
 * Collects the compiler diagnostics from a lazily created semantic model the first time they are
 * requested and caches the result.
 */
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class DiagnosticsFactory : LazyBase<IEnumerable<Diagnostic>>
    {
        private readonly ILazy<SemanticModel> _semanticModel;
        public DiagnosticsFactory(ILazy<SemanticModel> semanticModel)
        {
            _semanticModel = semanticModel;
        }

        protected override IEnumerable<Diagnostic> RetrieveValue()
        {
            return _semanticModel.Value.GetDiagnostics();
        }
    }
}
