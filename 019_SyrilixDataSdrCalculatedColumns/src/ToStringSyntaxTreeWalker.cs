/*
 * Renders a syntax tree as text, one line per node: two spaces of indent per depth, the node kind,
 * the converted type name when a semantic model is given, all padded to 60 characters, then the
 * node text with whitespace collapsed, passed through SubstringOrAll(0, 80).
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	public class ToStringSyntaxTreeWalker : CSharpSyntaxWalker
	{
		private readonly SemanticModel _semanticModel;
		private readonly StringBuilder _stringBuilder = new StringBuilder();

		/// <summary>
		/// Static, so all instances share it; Visit raises it before the base walk and lowers it
		/// after, so from 0 the root gets two spaces and its children four.
		/// </summary>
		private static int _depth; 

		public ToStringSyntaxTreeWalker(SemanticModel semanticModel)
			: base(SyntaxWalkerDepth.Node)
		{
			_semanticModel = semanticModel;
		}

		public string Output => _stringBuilder.ToString();

		public override void Visit(SyntaxNode node)
		{
			_depth++;

			var type = string.Empty;
			if (_semanticModel != null)
			{
				var typeInfo = _semanticModel.GetTypeInfo(node);
				var typeSymbol = typeInfo.ConvertedType;
				if (typeSymbol != null)
					type = " : " + typeSymbol.Name;
			}

			var depthTimeString = new string(' ', _depth * 2);
			var label = string.Format("{0}{1}{2}", depthTimeString, node.Kind(), type).PadRight(60);
			_stringBuilder.AppendFormat("{0}    --- '{1}'" + Environment.NewLine, label, GetNodeText(node).SubstringOrAll(0, 80));

			base.Visit(node);

			_depth--;
		}

		private static string GetNodeText(SyntaxNode node)
		{
			return Regex.Replace(node.GetText().ToString().Trim()
				.Replace("\n", "")
				.Replace("\r", "")
				.Replace("\t", ""), @"\s+", " ");
		}

	}
}
