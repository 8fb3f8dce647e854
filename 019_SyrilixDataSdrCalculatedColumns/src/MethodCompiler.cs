/*
 * Turns a user script into an in-memory assembly and validates it, reporting problems in the
 * user's own line and column numbers. The constructor only wires a chain of lazy sources: syntax
 * from the script and a generated class name, a compilation from the syntax, a semantic model and
 * diagnostics from both, and return-type symbols from the syntax. Nothing is parsed or compiled
 * until Compile or Validate reads one of them. Compile emits once and keeps the result. Validate
 * rejects empty or misused void scripts, keeps significant diagnostics, then checks that several
 * returns agree on a type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Emit;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal class MethodCompiler
	{
		/// <summary>
		/// Marks the node where user code begins; GetUserCodeNodeLocation throws unless exactly one
		/// node carries it.
		/// </summary>
		private const string USER_CODE_ANNOTATION = "OriginalUserCode";

		private readonly Script _script;
		private readonly bool _preferSeparateAppDomain;

		private readonly ILazy<SyntaxNode> _syntax;
		private readonly string _className;

		private readonly ILazy<Compilation> _compilation;

		private readonly ILazy<IEnumerable<Diagnostic>> _diagnostics;
		private readonly ILazy<IEnumerable<ITypeSymbol>> _returnTypes;

		/// <summary>
		/// Set only after a successful emit; a failed Compile leaves it null, so a later call tries
		/// again.
		/// </summary>
		private CompiledMethod _compiledMethod;

		/// <summary>
		/// Static, so every instance shares it: keyed by the reflection-style name from
		/// GetTypeAsString.
		/// </summary>
		private static readonly Cache<string, Type> _typeCache = new Cache<string, Type>(TimeSpan.MaxValue, 100);

		public MethodCompiler(Script script, bool preferSeparateAppDomain)
		{
			_script = script;
			_preferSeparateAppDomain = preferSeparateAppDomain;
			// A Guid without dashes gives each instance a distinct class name, used by both the
			// syntax factory and the CompiledMethod type name.
			_className = GenerateClassName();
			_syntax = new LazySyntaxFactory(script, _className, USER_CODE_ANNOTATION);
			_compilation = new CompilationFactory(_script, _syntax);
			var semanticModel = new SemanticModelFactory(_compilation, _syntax);
			_diagnostics = new DiagnosticsFactory(semanticModel);
			_returnTypes = new ReturnTypesFactory(_script, _syntax);
		}

		public CompiledMethod Compile()
		{
			if (_compiledMethod != null)
			{
				return _compiledMethod;
			}

			Logger.Write(LoggingLevel.Verbose, "Starting compilation of expression/script: '{0}'", _script.Body);

			// Non-null only for a void script whose syntax holds an InvalidReturn annotation.
			var validationResults = ValidateReturns();
			if (validationResults != null)
			{
				throw ErrorHandling.CreateException("Return value is not expected!");
			}

			using (var memoryStream = new MemoryStream())
			{
				var stopwatch = Stopwatch.StartNew();
				var result = _compilation.Value.Emit(memoryStream);
				Logger.Write(LoggingLevel.Debug, "Compilation finished in {0}ms", stopwatch.ElapsedMilliseconds);
				if (!result.Success)
				{
					throw HandleCompilationError(result);
				}

				// ToArray copies the emitted bytes before the using block disposes the stream.
				_compiledMethod = CreateCompiledMethod(_preferSeparateAppDomain, memoryStream);
				return _compiledMethod;
			}
		}

		public ValidationResults Validate()
		{
			Logger.Write(LoggingLevel.Verbose, "Validating expression/script '{0}'", _script.Body);
			if (string.IsNullOrEmpty(_script.Body))
			{
				// An empty body is reported at 1,1 without building any syntax.
				return new ValidationResults(new[] { new ValidationResult(Severity.Error, 1, 1, "The expression/script cannot be empty!") });
			}

			var returnValidationResults = ValidateReturns();
			if (returnValidationResults != null)
			{
				return returnValidationResults;
			}

			var validationResults = _diagnostics.Value
				.Where(IsSignificant)
				.Select(CreateValidationResult)
				.ToList();

			// The return-type check runs only when no diagnostic is an error.
			if (validationResults.All(x => x.Severity != Severity.Error))
			{
				var returnTypeValidationResult = ValidateReturnTypeConsistency();
				if (returnTypeValidationResult != null)
				{
					validationResults.Add(returnTypeValidationResult);
				}
			}

			return new ValidationResults(validationResults);
		}

		private ValidationResults ValidateReturns()
		{
			if (!_script.IsVoid)
			{
				return null;
			}

			// Only the first annotated return is reported, even if there are several.
			var syntaxNode = _syntax.Value.GetAnnotatedNodes("InvalidReturn").FirstOrDefault();
			if (syntaxNode == null)
			{
				return null;
			}

			GetActualLocation(syntaxNode.GetLocation(), out var line, out var character);

			return new ValidationResults(new[] { CreateValidationResult(Severity.Error, "A return value is not expected!", line, character) });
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

			var diagnosticLinePosition = location.GetLineSpan().StartLinePosition;
			var userCodeLinePosition = GetUserCodeNodeLocation().GetLineSpan().StartLinePosition;

			line = diagnosticLinePosition.Line - userCodeLinePosition.Line + 1;
			character = diagnosticLinePosition.Character + 1;
			if (line == 1)
			{
				character = diagnosticLinePosition.Character - userCodeLinePosition.Character + 1;
			}
		}

		private Location GetUserCodeNodeLocation()
		{
			var allNodes = _syntax.Value.GetAnnotatedNodes(USER_CODE_ANNOTATION).ToList();
			if (!allNodes.Any())
			{
				throw ErrorHandling.CreateException("User code position could not be found!");
			}
			if (allNodes.Count > 1)
			{
				throw ErrorHandling.CreateException("Found multiple user code positions!");
			}

			var userCodeNode = allNodes.Single();
			var userCodeTrivia = userCodeNode.GetLeadingTrivia();
			// Leading trivia counts as part of the user's text, so positions start at the trivia
			// rather than the first token.
			if (userCodeTrivia.Any())
			{
				return userCodeTrivia.First().GetLocation();
			}

			return userCodeNode.GetLocation();
		}

		private static Exception HandleCompilationError(EmitResult result)
		{
			// Warnings promoted to errors count as errors; only the first one's id and message are
			// reported.
			var firstRelevantError = result.Diagnostics.FirstOrDefault(x => x.Severity == DiagnosticSeverity.Error || x.IsWarningAsError);
			if (firstRelevantError == null)
			{
				return ErrorHandling.CreateException("The compilation failed, but the compiler did not return any errors!");
			}

			return ErrorHandling.CreateException("{0}: {1}", firstRelevantError.Id, firstRelevantError.GetMessage());
		}

		private CompiledMethod CreateCompiledMethod(bool preferSeparateAppDomain, MemoryStream memoryStream)
		{
			var returnType = GetReturnType();

			// If the return type is not serializable and does not support MarshalByRef, no separate app-domain will be used
			var useSeparateAppDomain = preferSeparateAppDomain && (returnType == null || returnType.IsSerializable || typeof(MarshalByRefObject).IsAssignableFrom(returnType));

			// returnType cannot be null here: a null type with a separate domain preferred makes
			// useSeparateAppDomain true.
			if (!useSeparateAppDomain && preferSeparateAppDomain)
			{
				Logger.Write(LoggingLevel.Debug, "No separate application-domain will be used, because the type '{0}' is neither serializable nor inheriting from MarshalByRefObject.", returnType.FullName);
			}

			return new CompiledMethod(_script.Namespace + "." + _className, returnType, memoryStream.ToArray(), useSeparateAppDomain);
		}

		private static string GenerateClassName()
		{
			return "DynamicClass" + Guid.NewGuid().ToString().Replace("-", "").Replace("{", "");
		}

		private ValidationResult ValidateReturnTypeConsistency()
		{
			// Counts return statements in the whole tree; with fewer than two there is nothing to
			// compare.
			if (_syntax.Value.DescendantNodes().Count(x => x is ReturnStatementSyntax) < 2)
			{
				return null;
			}

			// Symbols that are null map to null and are skipped below.
			var types = _returnTypes.Value.Select(GetType).ToArray();
			var commonBaseType = GetCommonBaseType(types);
			foreach (var type in types)
			{
				if (type == null)
				{
					continue;
				}

				if (!commonBaseType.IsAssignableFrom(type))
				{
					return new ValidationResult(Severity.Error, 1, 1, "The types of return values are inconsistent: There is a return with type '" + commonBaseType.FullName + "' and another one with type '" + type.FullName + "'!");
				}
			}
			return null;
		}

		/// <summary>
		/// Starts from the first non-null type and moves to any later type it is assignable to,
		/// keeping the broadest one in a chain. Example: [int, object] gives object; [string, int]
		/// gives string, because neither is assignable to the other, so the consistency check then
		/// flags int. With no non-null types the result is object.
		/// </summary>
		private static Type GetCommonBaseType(Type[] types)
		{
			Type commonBaseType = null;
			foreach (var type in types)
			{
				if (type == null)
				{
					continue;
				}

				if (commonBaseType == null || type.IsAssignableFrom(commonBaseType))
				{
					commonBaseType = type;
				}
			}
			return commonBaseType ?? typeof(object);
		}

		/// <summary>
		/// Errors are always kept; other diagnostics are dropped when they map before the user code
		/// start (line or character below 1), as in the generated wrapper.
		/// </summary>
		private bool IsSignificant(Diagnostic diagnostic)
		{
			if (diagnostic.Severity == DiagnosticSeverity.Error)
			{
				return true;
			}
			GetActualLocation(diagnostic, out var line, out var character);
			if (line < 1 || character < 1)
			{
				return false;
			}

			return true;
		}

		private ValidationResult CreateValidationResult(Diagnostic diagnostic)
		{
			GetActualLocation(diagnostic, out var line, out var character);
			var severity = GetSeverity(diagnostic.Severity);
			var message = diagnostic.GetMessage();
			return CreateValidationResult(severity, message, line, character);
		}

		private ValidationResult CreateValidationResult(Severity severity, string message, int line, int character)
		{
			if (line < 1 || character < 1)
			{
				line = 0;
				character = 0;
			}
			if (line == 1)
			{
				character += _script.CharacterOffset;
			}
			line += _script.LineOffset;

			// Strips a quoted name that starts with the generated class name, plus its colon and
			// spacing, so messages don't expose the wrapper; the first letter is then upper-cased.
			message = Regex.Replace(message, $"'{_className}[^']*':\\s*", "");
			message = message[0].ToString().ToUpper() + message.Substring(1);
			return new ValidationResult(severity, line, character, message);
		}

		private static Severity GetSeverity(DiagnosticSeverity severity)
		{
			// Hidden and Info both map to Information.
			if (severity == DiagnosticSeverity.Warning)
			{
				return Severity.Warning;
			}
			if (severity == DiagnosticSeverity.Error)
			{
				return Severity.Error;
			}
			return Severity.Information;
		}

		/// <summary>
		/// Void scripts have no return type; otherwise it is the common base of all return types,
		/// which is object when none resolve.
		/// </summary>
		private Type GetReturnType()
		{
			if (_script.IsVoid)
			{
				return null;
			}

			var commonBaseType = GetCommonBaseType(_returnTypes.Value.Select(GetType).ToArray());
			Logger.Write(LoggingLevel.Debug, "Determined return type for expression/script '{0}': {1}", _script.Body, commonBaseType.FullName);
			return commonBaseType;
		}

		private Type GetType(ITypeSymbol symbol)
		{
			if (symbol == null)
			{
				return null;
			}

			var typeName = GetTypeAsString(symbol);
			if (_typeCache.Contains(typeName))
			{
				return _typeCache.Get(typeName);
			}

			// RetrieveType throws when nothing resolves, so failed names are never cached.
			var type = RetrieveType(typeName);
			_typeCache.Set(typeName, type);
			return type;
		}

		private static string GetTypeAsString(ITypeSymbol symbol)
		{
			// Omits global:: and generic parameters and avoids keyword aliases, so List<int>
			// renders as System.Collections.Generic.List.
			var fullName = symbol.ToDisplayString(new SymbolDisplayFormat(
				globalNamespaceStyle: SymbolDisplayGlobalNamespaceStyle.Omitted,
				typeQualificationStyle: SymbolDisplayTypeQualificationStyle.NameAndContainingTypesAndNamespaces,
				genericsOptions: SymbolDisplayGenericsOptions.None,
				memberOptions: SymbolDisplayMemberOptions.None,
				delegateStyle: SymbolDisplayDelegateStyle.NameOnly,
				extensionMethodStyle: SymbolDisplayExtensionMethodStyle.Default,
				parameterOptions: SymbolDisplayParameterOptions.None,
				propertyStyle: SymbolDisplayPropertyStyle.NameOnly,
				localOptions: SymbolDisplayLocalOptions.None,
				kindOptions: SymbolDisplayKindOptions.None,
				miscellaneousOptions: SymbolDisplayMiscellaneousOptions.None
			));

			fullName = ExpandTypeArguments(symbol, fullName);
			return fullName;
		}

		private static string ExpandTypeArguments(ITypeSymbol symbol, string typeName)
		{
			if (!(symbol is INamedTypeSymbol type))
			{
				return typeName;
			}

			var typeArguments = type.TypeArguments;
			if (!typeArguments.Any())
			{
				return typeName;
			}

			var typeArgumentNames = string.Join(",", typeArguments.Select(GetTypeAsString));
			// Adds reflection-style arity and arguments, so List<int> becomes
			// System.Collections.Generic.List`1[System.Int32], which Type.GetType can read.
			return $"{typeName}`{typeArguments.Count()}[{typeArgumentNames}]";
		}

		/// <summary>
		/// Tries the current application domain, then the name combined with each script namespace,
		/// and finally the bare name with throwOnError, which throws TypeLoadException when every
		/// step fails.
		/// </summary>
		private Type RetrieveType(string name)
		{
			if (AppDomain.CurrentDomain.TryFindType(name, out var type))
			{
				return type;
			}

			foreach (var namespaceString in _script.Namespaces)
			{
				// Better to only load the type than fully load all types in the namespace.
				type = Type.GetType(PathUtility.Property.Combine(namespaceString, name), throwOnError: false);
				if (type != null)
				{
					return type;
				}
			}

			return Type.GetType(name, throwOnError: true);
		}
	}
}
