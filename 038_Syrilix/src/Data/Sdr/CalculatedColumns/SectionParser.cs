/*
 * Splits text into named sections written as a word followed by a brace-delimited body, storing
 * each body with a position derived from its first token. Nested braces are copied into the body
 * whole, so only the matching outer brace ends a section. Text outside sections is skipped.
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
                // An InvalidOperationException stops parsing silently; sections added before it
                // remain available.
                Parse(text);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void Parse(string text)
        {
            StringTokenizer tokenizer = new StringTokenizer(text);
            while (!tokenizer.IsAtToken(TokenKind.Eof))
            {
                Token current = tokenizer.Next();
                if (current.Kind == TokenKind.Word)
                {
                    string name = current.Data;
                    // Whitespace and line ends between the name and the brace are skipped; a word
                    // not followed by a brace is ignored.
                    tokenizer.Consume(TokenKind.WhiteSpace, TokenKind.Eol);
                    if (tokenizer.IsMatch("{"))
                    {
                        Section section = ReadSection(tokenizer);
                        _sections.Add(name, section);
                        tokenizer.Match("}");
                    }
                }
            }
        }

        private static Section ReadSection(StringTokenizer tokenizer)
        {
            StringBuilder stringBuilder = new StringBuilder();
            Token next = tokenizer.Peek();
            // The stored line and column are one less than the Line and Column of the first token
            // after the opening brace.
            int line = next.Line - 1;
            int column = next.Column - 1;
            while (next.Kind != TokenKind.Eof && next.Data != "}")
            {
                if (next.Data == "{")
                {
                    ReadBlock(tokenizer, stringBuilder);
                }
                else
                {
                    stringBuilder.Append(next.Data);
                    tokenizer.Next();
                }

                next = tokenizer.Peek();
            }

            return new Section(stringBuilder.ToString(), line, column);
        }

        private static void ReadBlock(StringTokenizer tokenizer, StringBuilder stringBuilder)
        {
            // Copies a balanced block, recursing on each nested opening brace. For example,
            // {a{b}c} is appended whole, and the final Next consumes the matching closing brace.
            stringBuilder.Append(tokenizer.Match("{"));
            stringBuilder.Append(tokenizer.ReadTo("{", "}"));
            while (tokenizer.IsAtToken("{"))
            {
                ReadBlock(tokenizer, stringBuilder);
                stringBuilder.Append(tokenizer.ReadTo("{", "}"));
            }

            stringBuilder.Append(tokenizer.Next());
        }

        public bool Contains(string sectionName)
        {
            return _sections.ContainsKey(sectionName);
        }

        public Section this[string sectionName]
        {
            get { return _sections[sectionName]; }
        }
    }
}
