/*
 * Parses a small SELECT dialect with a recursive-descent reader over a StringTokenizer and exposes
 * the pieces through its properties. ParseInternal drives a fixed order: SELECT, any
 * TOP/BOTTOM/SKIP limits, the field list, an optional FROM table list, an optional WHERE filter
 * kept as raw text, and then end of input. IsMatch and Match consume tokens, while the Peek-based
 * checks decide where an identifier ends. Each call to Parse creates a new tokenizer and resets
 * the result properties, so they describe only the last query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Syrilix.Common;

namespace Syrilix.Data
{
    internal class SqlParser
    {
        private const string SELECT_KEYWORD = "SELECT";

        private const string FROM_KEYWORD = "FROM";

        private const string BOTTOM_KEYWORD = "BOTTOM";

        private const string TOP_KEYWORD = "TOP";

        private const string SKIP_KEYWORD = "SKIP";

        private const string AS_KEYWORD = "AS";

        private const string WHERE_KEYWORD = "WHERE";

        /// <summary>
        /// Replaced for each query. All Match and Read helpers read and advance this shared
        /// instance, so they work only during ParseInternal.
        /// </summary>
        private StringTokenizer _tokenizer;

        /// <summary>
        /// Any failure, including an InvalidSqlQueryException raised while parsing, is wrapped in a
        /// new InvalidSqlQueryException whose message adds the inner message.
        /// </summary>
        public void Parse(string query)
        {
            try
            {
                ParseInternal(query);
            }
            catch (Exception exception)
            {
                throw new InvalidSqlQueryException(string.Format("Could not parse SQL query: {0}", exception.Message), exception);
            }
        }

        private void ParseInternal(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                throw new InvalidSqlQueryException("The query cannot be empty!");
            }
            // Fields, Tables, Top, Skip and Filter are reset on each parse.
            Tables = new SqlElement[0];
            Fields = new SqlElement[0];
            Top = 0;
            Skip = 0;
            Filter = null;

            // Commas, brackets and parentheses become separate symbol tokens, which the
            // element-list and identifier logic split on. Whitespace is skipped until MatchToEnd
            // turns that off.
            _tokenizer = new StringTokenizer(query)
                         {
                             SymbolChars = new [] { ',', '[', ']', '(', ')' },
                             IgnoreWhiteSpace = true,
                             Keywords = new [] { SELECT_KEYWORD, FROM_KEYWORD, BOTTOM_KEYWORD, TOP_KEYWORD, SKIP_KEYWORD, AS_KEYWORD, WHERE_KEYWORD }
                         };

            Match(SELECT_KEYWORD);
            MatchLimits();
            MatchFieldList();
            // Without FROM, Tables stays the empty array set above.
            if (IsMatch(FROM_KEYWORD))
            {
                MatchTableList();
            }
            MatchFilter();

            // Without a WHERE clause, remaining tokens are rejected here; for example, "SELECT a
            // FROM t FROM u" stops the table list at the second FROM and fails.
            var token = _tokenizer.Next();
            if (token.Kind != TokenKind.Eof)
            {
                throw CreateParsingError("<end of expression>", token);
            }
        }

        private void MatchLimits()
        {
            // Limit keywords may appear in any order and may repeat; each one read overwrites the
            // earlier value, so "TOP 10 SKIP 5 TOP 3" ends with Top 3 and Skip 5.
            while (_tokenizer.IsAtToken(BOTTOM_KEYWORD, TOP_KEYWORD, SKIP_KEYWORD))
            {
                if (IsMatch(BOTTOM_KEYWORD))
                {
                    Top = ParseInteger();
                }

                if (IsMatch(TOP_KEYWORD))
                {
                    Top = ParseInteger();
                }

                if (IsMatch(SKIP_KEYWORD))
                {
                    Skip = ParseInteger();
                }
            }
        }

        private int ParseInteger()
        {
            // Consumes the next token whatever its kind and requires it to parse as an int, so
            // "TOP ten" fails.
            var token = _tokenizer.Next();

            int integer;
            if (!int.TryParse(token.Data, out integer))
            {
                throw CreateParsingError("<number>", token);
            }

            return integer;
        }

        private void MatchFilter()
        {
            if (IsMatch(WHERE_KEYWORD))
            {
                // Typographic single quotes in the filter become ASCII apostrophes, so string
                // literals end up with one quote style.
                Filter = MatchToEnd().Replace("‘", "'").Replace("’", "'");
            }
        }

        private string MatchToEnd()
        {
            var builder = new StringBuilder();
            // Whitespace tokens are kept from here on so the filter keeps its spacing; the
            // tokenizer is not read again after this except for the final end check.
            _tokenizer.IgnoreWhiteSpace = false;
            var token = _tokenizer.Next();
            while (token.Kind != TokenKind.Eof)
            {
                builder.Append(token.Data);
                token = _tokenizer.Next();
            }

            return builder.ToString().Trim();
        }

        private void MatchTableList()
        {
            var elements = new List<SqlElement>();
            MatchElementList(elements);
            Tables = elements;
        }

        /// <summary>
        /// A leading "(" starts a group whose identifiers also stop at ")". After the closing
        /// parenthesis the list ends, so "(a, b)" yields a and b. Otherwise elements are read one
        /// by one, recursing after each comma.
        /// </summary>
        private void MatchElementList(ICollection<SqlElement> elements, params string[] expectedSymbols)
        {
            if (IsMatch("("))
            {
                MatchElementList(elements, ")");
                Match(")");
                return;
            }
            elements.Add(MatchElement(expectedSymbols));
            if (IsMatch(","))
            {
                MatchElementList(elements, expectedSymbols);
            }
        }

        private SqlElement MatchElement(params string[] expectedSymbols)
        {
            var name = MatchIdentifier(expectedSymbols);
            // Stays an empty string when no AS follows the name.
            var alias = string.Empty;

            if (IsMatch(AS_KEYWORD))
            {
                alias = MatchIdentifier();
            }
            return new SqlElement(name, alias);
        }

        private string MatchIdentifier(params string[] expectedSymbols)
        {
            // A bracketed name adds "]" to the stop symbols so reading halts before it, then
            // requires the closing bracket.
            if (IsMatch("["))
            {
                string result;
                var symbols = new List<string>(expectedSymbols);
                symbols.Add("]");
                result = MatchIdentifier(symbols.ToArray());
                Match("]");

                return result;
            }

            var cookedToken = _tokenizer.Peek();
            // A string token is taken whole, with surrounding double quotes trimmed.
            if (cookedToken.Kind == TokenKind.String)
            {
                _tokenizer.Next();
                return cookedToken.Data.Trim('"');
            }

            var name = ReadIdentifier(expectedSymbols);

            if (string.IsNullOrEmpty(name))
            {
                // CreateParsingError throws by itself, so an empty name aborts here even without a
                // throw statement.
                CreateParsingError("<identifier>", cookedToken);
            }

            return name;
        }

        /// <summary>
        /// Concatenates token data until a keyword, a comma or end of input, or until an expected
        /// symbol is followed only by further symbols up to such an end. With no expected symbols,
        /// "count(x)" before FROM is read as one name, because the parentheses are simply appended.
        /// </summary>
        private string ReadIdentifier(params string[] expectedSymbols)
        {
            var result = string.Empty;

            while (true)
            {
                if (IsEndOfIdentifier())
                {
                    return result;
                }

                var nextToken = _tokenizer.Peek();

                if (nextToken.Kind == TokenKind.Symbol
                    && expectedSymbols.Any(x => x == nextToken.Data)
                    && IsEndOfIdentifierOrSymbol())
                {
                    return result;
                }

                result += _tokenizer.Next().Data;
            }
        }

        private bool IsEndOfIdentifierOrSymbol()
        {
            return IsEndOfIdentifierOrSymbol(0);
        }

        /// <summary>
        /// Looks ahead from depth: true if the token there ends an identifier, otherwise continues
        /// only while tokens are symbols. In "[b]) FROM", "]" at depth 0 and ")" at depth 1 are
        /// symbols, and FROM at depth 2 ends it.
        /// </summary>
        private bool IsEndOfIdentifierOrSymbol(int depth)
        {
            var nextToken = _tokenizer.Peek(depth);
            if (IsEndOfIdentifier(depth))
            {
                return true;
            }
            return nextToken.Kind == TokenKind.Symbol && IsEndOfIdentifierOrSymbol(depth + 1);
        }

        private bool IsEndOfIdentifier()
        {
            return IsEndOfIdentifier(0);
        }

        private bool IsEndOfIdentifier(int depth)
        {
            var nextToken = _tokenizer.Peek(depth);

            return nextToken.Kind == TokenKind.Keyword || nextToken.Data == "," || nextToken.Kind == TokenKind.Eof;
        }

        private void MatchFieldList()
        {
            var elements = new List<SqlElement>();
            MatchElementList(elements);
            Fields = elements;
        }

        /// <summary>
        /// Compares case-insensitively with the invariant culture, so "select" matches SELECT, and
        /// consumes the token only on a match.
        /// </summary>
        private bool IsMatch(string token)
        {
            var nextToken = _tokenizer.Peek();
            if (!token.Equals(nextToken.Data, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            _tokenizer.Next();
            return true;
        }

        private void Match(string token)
        {
            if (!IsMatch(token))
            {
                throw CreateParsingError(token, _tokenizer.Peek());
            }
        }

        private static Exception CreateParsingError(string expected, Token found)
        {
            throw new InvalidSqlQueryException(string.Format(
                                                   "Parsing error: Expected '{0}' at character {1}{2}, but found '{3}'",
                                                   expected,
                                                   found.Column,
                                                   found.Line > 1 ? string.Format(", line {0}", found.Line) : "",
                                                   found.Data ?? "<nothing>"));
        }

        /// <summary>
        /// Null before the first Parse; afterwards it holds the parsed elements in source order.
        /// </summary>
        public IEnumerable<SqlElement> Fields
        {
            get;
            private set;
        }

        /// <summary>
        /// Top and Skip are 0 when the query has no such keyword.
        /// </summary>
        public int Top
        {
            get;
            private set;
        }

        public IEnumerable<SqlElement> Tables
        {
            get;
            private set;
        }

        /// <summary>
        /// Null when there is no WHERE clause; otherwise the trimmed raw text after WHERE.
        /// </summary>
        public string Filter
        {
            get;
            private set;
        }

        public int Skip
        {
            get;
            private set;
        }
    }
}
