/*
 * Splits text into named sections: an identifier token followed by an opening brace starts a
 * Section holding the body text, plus one less than the tokenizer's line and column for its first
 * token. Nested braces inside a body are copied whole by a recursive block reader, so only the
 * matching closing brace ends a section. Sections are kept by name. An InvalidOperationException
 * stops parsing but keeps the sections read so far.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal class SectionParser
	{
		private readonly IDictionary<string, Section> _sections = new Dictionary<string, Section>();

		public SectionParser(string text)
		{
			try
			{
				Parse(text);
			}
			catch (InvalidOperationException)
			{
				// Just ignore invalid sections
			}
		}

		private void Parse(string text)
		{
			var tokenizer = new StringTokenizer(text);
			while (!tokenizer.IsAtToken(TokenKind.EOF))
			{
				var token = tokenizer.Next();
				if (token.Kind != TokenKind.Identifier)
				{
					continue;
				}

				var sectionName = token.Data;
				tokenizer.Consume(TokenKind.Whitespace, TokenKind.Text);
				if (tokenizer.IsMatch("{"))
				{
					var section = ReadSection(tokenizer);
					// A repeated name makes Add throw ArgumentException, which the constructor's
					// catch does not absorb.
					_sections.Add(sectionName, section);

					tokenizer.Match("}");
				}

			}
		}

		private static Section ReadSection(StringTokenizer tokenizer)
		{
			var stringBuilder = new StringBuilder();

			var token = tokenizer.Peek();
			var line = token.Line - 1;
			var column = token.Column - 1;

			// Stops at the section's closing brace without consuming it; Parse matches it
			// afterwards.
			while (token.Kind != TokenKind.EOF && token.Data != "}")
			{
				if (token.Data == "{")
				{
					ReadBlock(tokenizer, stringBuilder);
				}
				else
				{
					stringBuilder.Append(token.Data);
					tokenizer.Next();
				}

				token = tokenizer.Peek();
			}

			return new Section(stringBuilder.ToString(), line, column);
		}

		private static void ReadBlock(StringTokenizer tokenizer, StringBuilder stringBuilder)
		{
			// Appends the opening brace and the text up to the next brace, recurses while that
			// brace opens another block, then appends the token that ended the loop, the block's
			// closing brace.
			stringBuilder.Append(tokenizer.Match("{"));
			stringBuilder.Append(tokenizer.MatchTo("{", "}"));

			while (tokenizer.IsAtToken("{"))
			{
				ReadBlock(tokenizer, stringBuilder);
				stringBuilder.Append(tokenizer.MatchTo("{", "}"));
			}

			stringBuilder.Append(tokenizer.Next());
		}

		public bool Contains(string sectionName)
		{
			return _sections.ContainsKey(sectionName);
		}

		/// <summary>
		/// An unknown name throws KeyNotFoundException; check Contains first.
		/// </summary>
		public Section this[string sectionName] => _sections[sectionName];
	}
}
