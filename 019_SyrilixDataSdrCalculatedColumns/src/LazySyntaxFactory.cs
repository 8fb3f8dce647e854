/*
 * Builds a Roslyn syntax tree for a user expression or script by filling an embedded class
 * template. RetrieveValue parses the template with the namespace and the arguments-dictionary name
 * substituted, and replaces its "Usings" placeholder with the script's namespaces. It renames the
 * class "ClassName", gives it one property per argument the user code actually mentions, and puts
 * the user code in as the body of "Invoke". The user code is parsed behind a local bound to
 * Arguments, and its first statement carries the user-code annotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using SyntaxList = Microsoft.CodeAnalysis.SyntaxList<Microsoft.CodeAnalysis.CSharp.Syntax.StatementSyntax>;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal class LazySyntaxFactory : LazyBase<SyntaxNode>
	{
		private readonly Script _script;
		private readonly string _className;
		private readonly string _userCodeAnnotation;

		public LazySyntaxFactory(Script script, string className, string userCodeAnnotation)
		{
			_script = script;
			_className = className;
			_userCodeAnnotation = userCodeAnnotation;
		}
		protected override SyntaxNode RetrieveValue()
		{
			// A null or empty body throws before any template is loaded or parsed.
			if (string.IsNullOrEmpty(_script.Body))
				throw ErrorHandling.CreateException("The expression/script cannot be empty!");

			Logger.Write(LoggingLevel.Debug, "Creating syntax-tree for expression/script '{0}'", _script.Body);

			var compilationUnit = CreateCompilationUnit();

			var methodBody = CreateMethodBody();

			if (_script.IsVoid)
				methodBody = AddVoidReturns(methodBody);

			// This parses the body a second time, only to find which arguments it mentions;
			// arguments that are never mentioned get no property.
			var referencedArguments = GetReferencedArguments();

			// BUG-FIX for Microsoft CodeAnalysis,
			// that does not include all needed Type-references into the compilation-result
			CreateArgumentTypeReferences(referencedArguments);

			// Each rule matches nodes by identifier text, so the template must contain a class
			// named ClassName and a method named Invoke for the swaps to happen.
			var rewriter = new ConditionedConversionRewriter();

			rewriter.Add<ClassDeclarationSyntax>(
				x => x.Identifier.Text == "ClassName",
				x => x
					.WithIdentifier(SyntaxFactory.ParseToken(_className))
					.AddMembers(GetArgumentProperties(referencedArguments))
			);
			rewriter.Add<MethodDeclarationSyntax>(
				x => x.Identifier.Text == "Invoke",
				x => x.WithBody(methodBody)
			);
		
			return rewriter.Visit(compilationUnit);
		}

		/// <summary>
		/// The block is never empty, because the arguments declaration comes first, so Last()
		/// always has a statement. If it is not a return, "return new object();" is appended so
		/// Invoke ends with a return.
		/// </summary>
		private static BlockSyntax AddVoidReturns(BlockSyntax methodBody)
		{
			methodBody = (BlockSyntax)new VoidReturnStatementRewriter().Visit(methodBody);

			if (!(methodBody.Statements.Last() is ReturnStatementSyntax))
			{
				methodBody = methodBody.AddStatements(
					SyntaxFactory.ParseStatement("return new object();\r\n"));
			}

			return methodBody;
		}

		private CompilationUnitSyntax CreateCompilationUnit()
		{
			// Keys become the text markers $arguments$ and $namespace$ in the template.
			var classReplacements = new Dictionary<string, string>
			{
				{ "arguments", _script.ArgumentsDictionaryName },
				{ "namespace", _script.Namespace }
			};

			var compilationUnit = SyntaxFactory.ParseCompilationUnit(LoadTemplate("ClassTemplate.cs", classReplacements));


			var usingStatements = _script.Namespaces.Select(
				x => SyntaxFactory.UsingDirective(SyntaxFactory.ParseName(x))
			);

			// Add using for referenced namespaces into compilation-unit
			var usingsPlaceholder = compilationUnit
				.ChildNodes()
				.OfType<UsingDirectiveSyntax>()
				.First(x => x.Name.GetText().ToString() == "Usings");

			// Syntax trees are immutable, so InsertNodesBefore returns a new tree and the
			// placeholder must be found again in that tree before it can be removed.
			compilationUnit = compilationUnit.InsertNodesBefore(usingsPlaceholder, usingStatements);

			usingsPlaceholder = compilationUnit
				.ChildNodes()
				.OfType<UsingDirectiveSyntax>()
				.First(x => x.Name.GetText().ToString() == "Usings");

			return compilationUnit.RemoveNode(usingsPlaceholder, SyntaxRemoveOptions.KeepNoTrivia);
		}

		private BlockSyntax CreateMethodBody()
		{
			return CreateMethodBody(_script.Body, _script.ArgumentsDictionaryName);
		}
		/// <summary>
		/// Reads the named template as text from the resources embedded in the executing assembly.
		/// </summary>
		private static string LoadTemplate(string name)
			=> Assembly.GetExecutingAssembly().ReadEmbeddedStringResource(name);

		/// <summary>
		/// Each referenced argument's type is passed to the script's AddType.
		/// </summary>
		private void CreateArgumentTypeReferences(IDictionary<string, Type> arguments)
		{
			foreach (var x in arguments.Values)
				_script.AddType(x);
		}

		private IDictionary<string, Type> GetReferencedArguments()
		{
			var referencedArguments = SelectReferencedArguments(CreateMethodBody(), _script.Arguments);

			Logger.Write(LoggingLevel.Debug, "Referenced arguments for expression/script '{0}': {1}",
					_script.Body,
					referencedArguments.Select(x => $"{x.Key}:{x.Value}").ToHumanReadable()
				);

			return referencedArguments;
		}

		private static IDictionary<string, Type> SelectReferencedArguments(SyntaxNode syntax, IEnumerable<KeyValuePair<string, Type>> arguments)
		{
			#region Select referenced arguments

			var referencedIdentifierWalker = new IdentifiersCollector();
			referencedIdentifierWalker.Visit(syntax);

			// Argument names may contain spaces, but identifiers cannot, so "Unit Price" is
			// matched as Unit_Price. The dictionary still keeps the original key.
			var referencedArguments = arguments.Where(x => referencedIdentifierWalker.IsReferenced(x.Key.Replace(" ", "_")));

			#endregion
			return referencedArguments.ToDictionary(x => x.Key, x => x.Value);
		}

		/// <summary>
		/// The first statement declares a local with the script's dictionary name, set from the
		/// generated class's Arguments, so user code can reach the values through that name.
		/// </summary>
		private BlockSyntax CreateMethodBody(string expression, string argumentsName)
		{
			var blockSyntax = SyntaxFactory.Block();

			// add context object initialisation
			blockSyntax = blockSyntax.AddStatements(
				SyntaxFactory.ParseStatement($@"var {argumentsName} = Arguments;{"\r\n"}"));

			var userCodeAnnotation = new SyntaxAnnotation(_userCodeAnnotation);

			var statements = ParseStatements(expression);

			// With no statements, only the declaration remains, and the annotation goes on the
			// block itself.
			if (!statements.Any())
				return blockSyntax.WithAdditionalAnnotations(userCodeAnnotation);

			// A single expression in a non-void script becomes its return value. For example,
			// "Price * Qty" becomes return Price * Qty; with the expression reparsed from the raw
			// text.
			if (!_script.IsVoid && statements.Count == 1 && statements.First() is ExpressionStatementSyntax)
			{
				blockSyntax = blockSyntax.AddStatements(
					SyntaxFactory.ReturnStatement().WithExpression(
						SyntaxFactory.ParseExpression(expression).WithAdditionalAnnotations(userCodeAnnotation)));
			}
			else
			{
				// add user statements
				var statementsWithAnnotation = statements.ToArray();
				// Only the first user statement is annotated, which marks where user code begins.
				statementsWithAnnotation[0] = statements.First().WithAdditionalAnnotations(userCodeAnnotation);
				blockSyntax = blockSyntax.AddStatements(statementsWithAnnotation);
			}

			return blockSyntax;
		}

		private static BlockSyntax CreateStatementBlock(string statements)
		{
			var block = SyntaxFactory.Block();
			return AddStatements(block, statements);
		}

		private static BlockSyntax AddStatements(BlockSyntax block, string statements)
		{
			// Wrapping the text in braces makes ParseStatement return one block, whose child
			// statements are then copied one by one.
			statements = "{" + statements + "}";

			var statementSyntax = SyntaxFactory.ParseStatement(statements);

			// add statements
			foreach (var s in statementSyntax.ChildNodes().OfType<StatementSyntax>())
				block = block.AddStatements(s);

			return block;
		}

		private static string LoadTemplate(string templateName, IDictionary<string, string> placeholders)
		{
			string template = LoadTemplate(templateName);

			foreach (var key in placeholders.Keys)
			{
				// Markers in templates take the form $name$, for example $fieldName$ or $type$.
				string placeholder = $"${key}$";
				template = template.Replace(placeholder, placeholders[key]);
			}

			return template;
		}

		private static SyntaxList ParseStatements(string expression)
		{
			// The statements are parsed inside a dummy class and method. The Single() chain goes
			// class, then method, then its body block.
			var blockSyntax = SyntaxFactory.ParseCompilationUnit(
				"public class MyClass { public void MyMethod() {\r\n" + expression +
				"}}")
				.ChildNodes().Single().ChildNodes().Single().ChildNodes()
				.OfType<BlockSyntax>().Single();
			return blockSyntax.Statements;
		}

		private static MemberDeclarationSyntax[] GetArgumentProperties(IDictionary<string, Type> arguments)
		{
			return arguments.Select(x => CreateProperty(x.Key, x.Value)).ToArray();
		}
		private static MemberDeclarationSyntax CreateProperty(string name, Type type)
		{
			var typeName = GetTypeName(type);

			// The property name has spaces replaced by underscores, but the accessor templates get
			// the original name as fieldName.
			return SyntaxFactory.PropertyDeclaration(SyntaxFactory.ParseTypeName(typeName), name.Replace(" ", "_"))
				.WithAccessorList(CreatePropertyAccessors(name, typeName));
		}
		/// <summary>
		/// Builds C# generic syntax from reflection names. For example, Dictionary`2 with String
		/// and Int32 arguments becomes "Dictionary&lt;String, Int32&gt;", with each argument
		/// converted recursively. Non-generic types keep their short name without a namespace.
		/// </summary>
		private static string GetTypeName(Type type)
		{
			if (!type.IsGenericType)
				return type.Name;
			var tick = type.Name.IndexOf('`');
			var name = tick < 0 ? type.Name : type.Name.Substring(0, tick);
			return $"{name}<{string.Join(", ", type.GetGenericArguments().Select(GetTypeName))}>";
		}
		/// <summary>
		/// Each property gets a getter and a setter, whose bodies come from the two templates.
		/// </summary>
		private static AccessorListSyntax CreatePropertyAccessors(string name, string type)
		{
			var result = SyntaxFactory.AccessorList()
				.AddAccessors(
					CreateAccessor(SyntaxKind.GetAccessorDeclaration, "ArgumentPropertyGetterTemplate.cs", name, type),
					CreateAccessor(SyntaxKind.SetAccessorDeclaration, "ArgumentPropertySetterTemplate.cs", name, type)
					);

			return result;
		}
		private static AccessorDeclarationSyntax CreateAccessor(SyntaxKind keyword, string template, string name, string type)
		{
			var statementBlock = CreateStatementBlock(LoadTemplate(
				template,
				new Dictionary<string, string>
				{
					{ "fieldName", name },
					{ "type", type }
				}
				));
			var result = SyntaxFactory.AccessorDeclaration(keyword).WithBody(statementBlock);

			return result;
		}
	}
}
