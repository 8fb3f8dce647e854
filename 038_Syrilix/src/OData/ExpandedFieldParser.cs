/*
 * Parses an OData expand list into fields, each with the properties named in an optional
 * ($select=...) group. For "Orders($select=Id,Date),Customer" the result is Orders with Id and
 * Date, then Customer with none. Whitespace is kept as tokens and trimmed from names afterwards.
 */
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.OData
{
	internal class ExpandedFieldParser
	{
		public static IEnumerable<ODataExpandedField> Parse(string data)
		{
			var tokenizer = new StringTokenizer(data)
			{
				IgnoreWhiteSpace = false,
				RecognizeKeywordsInText = true,
				Keywords = new[] { "$select=" },
				SymbolChars = new[] { ',', '(', ')' }
			};


			var expandedFields = new List<ODataExpandedField>();
			while (tokenizer.Peek(0).Kind != TokenKind.Eof)
			{
				// A name ends at a comma, an opening parenthesis or the end of input; an empty
				// name, as with a leading comma, throws.
				var expandedFieldName = tokenizer.ReadUntil(x => x.Kind == TokenKind.Eof || x.Data == "," || x.Data == "(");
				if (string.IsNullOrEmpty(expandedFieldName))
				{
					throw ErrorHandling.CreateException("Name of expanded field expected");
				}
				var selectedProperties = new List<string>();

				if (tokenizer.Peek(0).Data == "(")
				{
					tokenizer.Next();
					selectedProperties = GetSelectedProperties(tokenizer);
				}

				expandedFields.Add(new ODataExpandedField(expandedFieldName.Trim(), selectedProperties));
				if (tokenizer.Peek(0).Data == ")")
				{
					tokenizer.Next();
				}

				if (tokenizer.Peek(0).Data == ",")
				{
					tokenizer.Next();
				}
			}

			return expandedFields;
		}

		private static List<string> GetSelectedProperties(StringTokenizer tokenizer)
		{
			var token = tokenizer.Next();
			// The group must open with the $select= keyword, so "Orders()" throws here.
			if (token.Kind != TokenKind.Keyword || token.Data != "$select=")
			{
				throw ErrorHandling.CreateException("'$select=' expected");
			}

			var selectedProperties = new List<string>();
			// The loop stops at the closing parenthesis, which the caller consumes; an empty
			// property name, as in "Id,,Date", throws.
			while (tokenizer.Peek(0).Kind != TokenKind.Eof && tokenizer.Peek(0).Data != ")")
			{
				var selectedProperty = tokenizer.ReadUntil(x => x.Kind == TokenKind.Eof || x.Data == "," || x.Data == ")");
				if (string.IsNullOrEmpty(selectedProperty))
				{
					throw ErrorHandling.CreateException("Name of selected property expected");
				}

				selectedProperties.Add(selectedProperty.Trim());
				if (tokenizer.Peek(0).Data == ",")
				{
					tokenizer.Next();
				}
			}

			return selectedProperties;
		}
	}
}
