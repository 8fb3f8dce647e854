/*
 * Dumps a syntax tree to the log, only when the minimum logging level is exactly Debug: a
 * node-by-node listing at Trace level, then the tree formatted through an AdhocWorkspace as source
 * code at Debug level.
 */
using System;
using Syrilix.Diagnostics;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Formatting;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal static class SyntaxTreeLogger
	{
		public static void Log(SyntaxNode syntax)
		{
			// No semantic model is passed, so the listing shows no types.
			Log(syntax, null);
		}
		public static void Log(SyntaxNode syntax, SemanticModel semanticModel)
		{
			if (Logger.MinLoggingLevel != LoggingLevel.Debug)
				return;

			var walker = new ToStringSyntaxTreeWalker(semanticModel);
			walker.Visit(syntax);

			Logger.Write(LoggingLevel.Trace, "Syntax tree: {0}{1}{0}", Environment.NewLine, walker.Output);

			var ws = new AdhocWorkspace();
			syntax = Formatter.Format(syntax, ws);

			Logger.Write(LoggingLevel.Debug, "Sourcecode: {0}{1}{0}", Environment.NewLine, syntax.GetText());
		}
	}
}
