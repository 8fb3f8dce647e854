/*
 * Parses a comma-separated list of expanded fields, each optionally followed by a parenthesised
 * $select= list, into ODataExpandedField objects. Parse reads the names and, after an opening
 * parenthesis, hands the tokenizer to GetSelectedProperties; both methods advance one shared
 * tokenizer position.
 */
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.OData
{
	internal class ExpandedFieldParser
	{
		public static IEnumerable<ODataExpandedField> Parse(string data)
		{
			// Whitespace is kept as tokens, so names can contain it; names are trimmed when
			// stored.
			var tokenizer = new StringTokenizer(data)
			                {
				                IgnoreWhiteSpace = false,
				                RecognizeKeywordsInText = true,
				                Keywords = new[] {"$select="},
				                SymbolChars = new[] {',', '(', ')'}
			                };

			var expandedFields = new List<ODataExpandedField>();

			// Example: "Orders($select=Id, Date),Customer" yields Orders with Id and Date, then
			// Customer with no selected properties. An empty name, as in "Orders,,X", throws.
			while (tokenizer.Peek().Kind != TokenKind.EndOfData)
			{
				var name = tokenizer.MatchUntil(x => x.Kind == TokenKind.EndOfData || x.Data == "," || x.Data == "(");

				if (string.IsNullOrEmpty(name))
				{
					throw ErrorHandling.CreateException("Name of expanded field expected");
				}

				var selectedProperties = new List<string>();

				if (tokenizer.Peek().Data == "(")
				{
					tokenizer.Next();
					selectedProperties = GetSelectedProperties(tokenizer);
				}

				expandedFields.Add(new ODataExpandedField(name.Trim(), selectedProperties));

				if (tokenizer.Peek().Data == ")")
				{
					tokenizer.Next();
				}

				if (tokenizer.Peek().Data == ",")
				{
					tokenizer.Next();
				}
			}

			return expandedFields;
		}

		private static List<string> GetSelectedProperties(StringTokenizer tokenizer)
		{
			var keyword = tokenizer.Next();

			if (keyword.Kind != TokenKind.Keyword ||
			    keyword.Data != "$select=")
			{
				throw ErrorHandling.CreateException("'$select=' expected");
			}

			var activeProperties = new List<string>();

			// A missing closing parenthesis is tolerated, because the loop also stops at end of
			// data.
			while (tokenizer.Peek().Kind != TokenKind.EndOfData &&
			       tokenizer.Peek().Data != ")")
			{
				var name = tokenizer.MatchUntil(x => x.Kind == TokenKind.EndOfData || x.Data == "," || x.Data == ")");

				if (string.IsNullOrEmpty(name))
				{
					throw ErrorHandling.CreateException("Name of selected property expected");
				}

				activeProperties.Add(name.Trim());

				if (tokenizer.Peek().Data == ",")
				{
					tokenizer.Next();
				}
			}

			return activeProperties;
		}
	}
}
