/*
 * Compiles a user expression or script into an in-memory assembly and validates it first, with
 * every result reported in the user's own coordinates. A chain of lazy factories does the work:
 * the syntax wraps the script in a generated class, and that syntax feeds the compilation, the
 * semantic model and the return-type analysis, while diagnostics come from the semantic model.
 * Validate turns significant diagnostics into ValidationResults, then checks void scripts for
 * stray returns and checks that multiple returns agree in type. Compile emits the assembly bytes
 * and wraps them in a CompiledMethod, which is cached on the instance after the first success.
 * Compiler positions are shifted so they count from the annotated start of user code, and then
 * offset by the script's own LineOffset and CharacterOffset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal partial class MethodCompiler
    {
        /// <summary>
        /// Marks the node where user code begins; GetUserCodeNodeLocation requires exactly one node
        /// with this annotation in the syntax tree.
        /// </summary>
        private const string USER_CODE_ANNOTATION = "OriginalUserCode";
        private readonly Script _script;
        private readonly bool _preferSeperateAppDomain;

        /// <summary>
        /// The lazies build nothing until their Value is read, so constructing a MethodCompiler is
        /// cheap and the tree is parsed at most once.
        /// </summary>
        private readonly ILazy<SyntaxNode> _syntax;
        private readonly string _className;
        private readonly ILazy<Compilation> _compilation;
        private readonly ILazy<IEnumerable<Diagnostic>> _diagnostics;
        private readonly ILazy<IEnumerable<ITypeSymbol>> _returnTypes;
        /// <summary>
        /// Set only after a successful emit, so a failed Compile is retried from scratch on the
        /// next call.
        /// </summary>
        private CompiledMethod _compiledMethod;

        public MethodCompiler(Script script, bool preferSeperateAppDomain)
        {
            _script = script;
            _preferSeperateAppDomain = preferSeperateAppDomain;

            // Generated before the syntax factory because the syntax embeds it; it is also used
            // for the full type name and for stripping the class name from compiler messages.
            _className = GenerateClassName();
            _syntax = new LazySyntaxFactory(script, _className, USER_CODE_ANNOTATION);
            _compilation = new CompilationFactory(_script, _syntax);
            _semanticModel = new SemanticModelFactory(_compilation, _syntax);
            _diagnostics = new DiagnosticsFactory(_semanticModel);
            _returnTypes = new ReturnTypesFactory(_script, _syntax);
        }

        public CompiledMethod Compile()
        {
            if (_compiledMethod != null)
            {
                return _compiledMethod;
            }

            Logger.Write(
                LoggingLevel.Debug,
                "Starting compilation of expression/script: '{0}'",
                _script.Body);

            // ValidateReturns is non-null only for a void script with an InvalidReturn-annotated
            // node, so Compile refuses such scripts without emitting.
            if (ValidateReturns() != null)
            {
                throw ErrorHandling.CreateException("Return value is not expected!");
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                // Reading Value here forces the whole lazy chain (syntax, then compilation) if
                // Validate has not already done so.
                Microsoft.CodeAnalysis.Emit.EmitResult result = _compilation.Value.Emit(memoryStream);
                Logger.Write(
                    LoggingLevel.Info,
                    "Compilation finished in {0}ms",
                    stopwatch.ElapsedMilliseconds);

                if (result.Success)
                {
                    _compiledMethod = CreateCompiledMethod(_preferSeperateAppDomain, memoryStream);
                    return _compiledMethod;
                }

                // Compilation errors reach the caller as an exception carrying the first error's
                // id and message.
                throw HandleCompilationError(result);
            }
        }

        public ValidationResults Validate()
        {
            Logger.Write(
                LoggingLevel.Debug,
                "Validating expression/script '{0}'",
                _script.Body);

            // Checked before any lazy is touched, so an empty body never reaches the parser.
            if (string.IsNullOrEmpty(_script.Body))
            {
                return new ValidationResults(new ValidationResult[] { new ValidationResult(
                    Severity.Error, 1, 1, "The expression/script cannot be empty!") });
            }

            ValidationResults returnValidationResult = ValidateReturns();
            if (returnValidationResult != null)
            {
                return returnValidationResult;
            }

            List<ValidationResult> results = _diagnostics.Value
                .Where(IsSignificant)
                .Select(CreateValidationResult).ToList();

            // Return-type consistency is only checked when no remaining diagnostic is an error.
            if (results.All(x => x.Severity != Severity.Error))
            {
                ValidationResult validationResult = ValidateReturnTypeConsistency();
                if (validationResult != null)
                {
                    results.Add(validationResult);
                }
            }

            return new ValidationResults(results);
        }

        private ValidationResults ValidateReturns()
        {
            if (!_script.IsVoid)
            {
                return null;
            }

            // Only the first InvalidReturn node is reported, even if the script has several.
            SyntaxNode node = _syntax.Value.GetAnnotatedNodes("InvalidReturn").FirstOrDefault();
            if (node == null)
            {
                return null;
            }

            int line, character;
            GetActualLocation(node.GetLocation(), out line, out character);
            return new ValidationResults(new ValidationResult[]
            {
                CreateValidationResult(Severity.Error, "A return value is not expected!", line, character)
            });
        }

        private void GetActualLocation(Diagnostic diagnostic, out int line, out int character)
        {
            GetActualLocation(diagnostic.Location, out line, out character);
        }

        private void GetActualLocation(Location location, out int line, out int character)
        {
            line = 0;
            character = 0;
            if (location == null)
            {
                return;
            }

            Microsoft.CodeAnalysis.Text.LinePosition position = location.GetLineSpan().StartLinePosition;
            Microsoft.CodeAnalysis.Text.LinePosition userCodeNodePosition = GetUserCodeNodeLocation().GetLineSpan().StartLinePosition;

            line = position.Line - userCodeNodePosition.Line + 1;
            character = position.Character + 1;
            if (line == 1)
            {
                // On the first user line, wrapper code precedes the user text on the same line, so
                // the user code's starting column is subtracted as well.
                character = position.Character - userCodeNodePosition.Character + 1;
            }
        }

        private Location GetUserCodeNodeLocation()
        {
            List<SyntaxNode> nodes = _syntax.Value.GetAnnotatedNodes(USER_CODE_ANNOTATION).ToList();
            if (!nodes.Any())
            {
                throw ErrorHandling.CreateException("User code position could not be found!");
            }

            if (nodes.Count > 1)
            {
                throw ErrorHandling.CreateException("Found multiple user code positions!");
            }

            SyntaxNode node = nodes.Single();
            // When the user code has leading trivia, its start is used instead, so leading
            // whitespace or comments count as part of the user's text.
            Microsoft.CodeAnalysis.SyntaxTriviaList trivia = node.GetLeadingTrivia();
            if (trivia.Any())
            {
                return trivia.First().GetLocation();
            }
            return node.GetLocation();
        }

        private static Exception HandleCompilationError(Microsoft.CodeAnalysis.Emit.EmitResult result)
        {
            // Warnings promoted to errors count as failures too.
            Diagnostic diagnostic = result.Diagnostics.FirstOrDefault(
                x => x.Severity == DiagnosticSeverity.Error || x.IsWarningAsError);

            if (diagnostic == null)
            {
                return ErrorHandling.CreateException(
                    "The compilation failed, but the compiler did not return any errors!");
            }

            return ErrorHandling.CreateException("{0}: {1}", diagnostic.Id, diagnostic.GetMessage());
        }

        private CompiledMethod CreateCompiledMethod(bool preferSeperateAppDomain, MemoryStream memoryStream)
        {
            Type returnType = GetReturnType();
            // A separate domain is used only when it is preferred and the result can cross the
            // boundary: a void result, a serializable type, or a MarshalByRefObject.
            bool useSeperateDomain = preferSeperateAppDomain &&
                (returnType == null ||
                returnType.IsSerializable ||
                typeof(MarshalByRefObject).IsAssignableFrom(returnType));

            // A null returnType makes useSeperateDomain true when a separate domain is preferred,
            // so here returnType is never null and FullName is safe.
            if (!useSeperateDomain && preferSeperateAppDomain)
            {
                Logger.Write(
                    LoggingLevel.Info,
                    "No seperate application-domain will be used, because the type '{0}' is neither serializable nor inheriting from MarshalByRefObject.",
                    returnType.FullName);
            }

            return new CompiledMethod(
                string.Format("{0}.{1}", _script.Namespace, _className),
                returnType,
                memoryStream.ToArray(),
                useSeperateDomain);
        }

        private static string GenerateClassName()
        {
            // Removing the dashes from the GUID leaves letters and digits only, so the name is a
            // valid identifier and differs for each compiler instance.
            return "DynamicClass" + Guid.NewGuid().ToString().Replace("-", "").Replace("{", "");
        }

        private ValidationResult ValidateReturnTypeConsistency()
        {
            // With fewer than two return statements, there is nothing to compare.
            if (_syntax.Value.DescendantNodes().Count(x => x is ReturnStatementSyntax) < 2)
            {
                return null;
            }

            // The first return type is the reference, and every other type must be assignable to
            // it. Example: object then string passes, but string then int fails.
            List<Type> returnTypes = _returnTypes.Value.Select(GetType).ToList();
            Type type = returnTypes.First();
            foreach (Type otherType in returnTypes)
            {
                if (!type.IsAssignableFrom(otherType))
                {
                    // Reported at (1, 1) because the mismatch is not tied to one location; this
                    // bypasses CreateValidationResult, so no script offsets are applied.
                    return new ValidationResult(
                        Severity.Error,
                        1,
                        1,
                        string.Format(
                            "The types of return values are inconsistent: There is a return with type '{0}' and another one with type '{1}'!",
                            type.FullName,
                            otherType.FullName));
                }
            }

            return null;
        }

        private bool IsSignificant(Diagnostic diagnostic)
        {
            // Errors are always kept, but warnings and information are kept only when they map
            // inside the user code.
            if (diagnostic.Severity == DiagnosticSeverity.Error)
            {
                return true;
            }

            int line, character;
            GetActualLocation(diagnostic, out line, out character);
            if (line < 1 || character < 1)
            {
                return false;
            }

            return true;
        }

        private ValidationResult CreateValidationResult(Diagnostic diagnostic)
        {
            int line, character;
            GetActualLocation(diagnostic, out line, out character);

            Severity severity = GetSeverity(diagnostic.Severity);
            string message = diagnostic.GetMessage();

            return CreateValidationResult(severity, message, line, character);
        }

        private ValidationResult CreateValidationResult(Severity severity, string message, int line, int character)
        {
            // Positions outside the user code collapse to (0, 0) before the offsets are applied.
            if (line < 1 || character < 1)
            {
                line = 0;
                character = 0;
            }

            // Only the first line is shifted horizontally, because later lines start at column 1
            // in the enclosing text. Example: with LineOffset 4 and CharacterOffset 2, (1, 8)
            // becomes (5, 10), and (0, 0) becomes (4, 0).
            if (line == 1)
            {
                character += _script.CharacterOffset;
            }

            line += _script.LineOffset;

            // Removes a quoted generated-class prefix such as 'DynamicClass…': from the message,
            // then upper-cases the first character.
            message = Regex.Replace(message, string.Format("'{0}[^']*':\\s*", _className), "");
            message = message[0].ToString().ToUpper() + message.Substring(1);

            return new ValidationResult(severity, line, character, message);
        }

        private static Severity GetSeverity(DiagnosticSeverity severity)
        {
            switch (severity)
            {
                case DiagnosticSeverity.Warning:
                    return Severity.Warning;
                case DiagnosticSeverity.Error:
                    return Severity.Error;
                default:
                    // Hidden and Info diagnostics, and any other severity, map to Information.
                    return Severity.Information;
            }
        }

        /// <summary>
        /// Returns null both for void scripts and when the analysis finds no return type; the first
        /// found symbol decides the type.
        /// </summary>
        private Type GetReturnType()
        {
            if (_script.IsVoid)
            {
                return null;
            }

            ITypeSymbol symbol = _returnTypes.Value.FirstOrDefault();
            if (symbol == null)
            {
                Logger.Write(LoggingLevel.Info, "Return type for expression/script '{0}': void", _script.Body);
                return null;
            }

            Type type = GetType(symbol);
            Logger.Write(LoggingLevel.Info, "Determined return type for expression/script '{0}': {1}", _script.Body, type.FullName);

            return type;
        }

        /// <summary>
        /// Static, so resolved types are shared by every MethodCompiler instance and keyed by the
        /// display string built in GetTypeAsString.
        /// </summary>
        private static Cache<string, Type> _typeCache = new Cache<string, Type>(TimeSpan.MaxValue, 100);

        private Type GetType(ITypeSymbol symbol)
        {
            string typeAsString = GetTypeAsString(symbol);
            if (_typeCache.Contains(typeAsString))
            {
                return _typeCache.Get(typeAsString);
            }

            Type result = RetrieveType(typeAsString);
            _typeCache.Set(typeAsString, result);
            return result;
        }

        /// <summary>
        /// The format omits global:: and qualifies the name with namespaces and containing types;
        /// generic arguments are added separately by ExpandTypeArguments.
        /// </summary>
        private static string GetTypeAsString(ITypeSymbol symbol)
        {
            SymbolDisplayFormat displayFormat = new SymbolDisplayFormat(
                SymbolDisplayGlobalNamespaceStyle.Omitted,
                SymbolDisplayTypeQualificationStyle.NameAndContainingTypesAndNamespaces);

            string result = symbol.ToDisplayString(displayFormat);
            result = ExpandTypeArguments(symbol, result);
            return result;
        }

        private static string ExpandTypeArguments(ITypeSymbol symbol, string typeName)
        {
            INamedTypeSymbol namedTypeSymbol = symbol as INamedTypeSymbol;
            if (namedTypeSymbol == null)
            {
                return typeName;
            }

            System.Collections.Immutable.ImmutableArray<ITypeSymbol> typeArguments = namedTypeSymbol.TypeArguments;
            if (!typeArguments.Any())
            {
                return typeName;
            }

            // Arguments are resolved recursively and joined with commas into a reflection-style
            // name. Example: List<int> becomes System.Collections.Generic.List`1[System.Int32].
            string arguments = typeArguments.Select(GetTypeAsString).ToString(',');
            return string.Format("{0}`{1}[{2}]", typeName, typeArguments.Count(), arguments);
        }

        /// <summary>
        /// Resolution order: types already loaded in the current domain, then the name combined
        /// with each of the script's namespaces, and finally Type.GetType, which throws if the name
        /// is still unresolved.
        /// </summary>
        private Type RetrieveType(string name)
        {
            // Try to find type in current app-domain.
            Type exactType;
            if (AppDomain.CurrentDomain.TryFindType(name, out exactType))
            {
                return exactType;
            }

            foreach (string unsafeNamespace in _script.Namespaces)
            {
                exactType = Type.GetType(PathUtility.Property.Combine(unsafeNamespace, name), false);
                if (exactType != null)
                {
                    return exactType;
                }
            }

            return Type.GetType(name, true);
        }
    }
}
