/*
 * Turns a text into a list of tokens once, on first use, and lets a parser walk that list with a
 * cursor: Peek looks at the next token, Next moves past it, and the Match and Consume helpers
 * build on these two. Tokenizing reads the symbol, quote, keyword and comment settings at that
 * moment, so changing them later has no effect, while IgnoreWhiteSpace is checked on every
 * look-ahead. Comments become a single blank token, and an Eof token always closes the list, so
 * the cursor never runs past it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Syrilix.Common
{
    /// <summary>
    /// Splits a text into words, numbers, quoted strings, symbols, keywords, whitespace and line ends.
    /// The settings are read when the first token is requested; IgnoreWhiteSpace may change at any time.
    /// </summary>
    internal class StringTokenizer
    {
        private readonly string _text;
        private List<Token> _tokens;
        private int _index;

        public StringTokenizer(string text)
        {
            // A null text tokenizes like an empty one, giving just the Eof token.
            _text = text ?? string.Empty;
            SymbolChars = new[] { '=', '+', '-', '/', ',', '.', '*', '~', '!', '@', '#', '$', '%', '^', '&', '(', ')', '{', '}', '[', ']', ':', ';', '<', '>', '?', '|', '\\' };
            Quotes = new[] { '"', '\'' };
            Keywords = new string[0];
        }

        public char[] SymbolChars { get; set; }
        public char[] Quotes { get; set; }
        public string[] Keywords { get; set; }
        public bool IgnoreWhiteSpace { get; set; }
        public bool IgnoreQuotedStrings { get; set; }
        public bool RecognizeKeywordsInText { get; set; }
        public string CommentStart { get; set; }
        public string CommentEnd { get; set; }
        public string SingleLineComment { get; set; }

        public Token Peek()
        {
            // Leaves _index unchanged, so while whitespace is ignored the same tokens are skipped
            // again on the next call.
            return Tokens[NextIndex()];
        }

        public Token Next()
        {
            int index = NextIndex();
            var token = Tokens[index];
            // At Eof the cursor stays put, so further calls keep returning Eof.
            if (token.Kind != TokenKind.Eof)
                _index = index + 1;
            return token;
        }

        /// <summary>
        /// A token matches a <see cref="TokenKind"/> by kind, a char or string by its text (case-insensitive).
        /// </summary>
        public bool IsAtToken(params object[] tokens)
        {
            var current = Peek();
            return tokens.Any(x => Matches(current, x));
        }

        /// <summary>Consumes the token when it is the given one.</summary>
        public bool IsMatch(object token)
        {
            if (!IsAtToken(token))
                return false;
            Next();
            return true;
        }

        /// <summary>Consumes the given token and returns its text; anything else is a parsing error.</summary>
        public string Match(object token)
        {
            var current = Peek();
            if (!Matches(current, token))
                throw CreateParsingError(current, string.Format("'{0}' expected", token));
            // Returns the text as read from the input, e.g. a keyword in the case it was written,
            // not the expected string.
            return Next().Data;
        }

        /// <summary>Returns the text up to (not including) the first of the given tokens or the end.</summary>
        public string MatchTo(params object[] tokens)
        {
            return MatchUntil(x => tokens.Any(t => Matches(x, t)));
        }

        public string ReadTo(params string[] tokens)
        {
            return MatchTo(tokens.Cast<object>().ToArray());
        }

        public string MatchUntil(Func<Token, bool> isEnd)
        {
            var result = new StringBuilder();
            var token = Peek();
            // While IgnoreWhiteSpace is set, Peek and Next step over whitespace and line ends, so
            // those are left out of the returned text; otherwise the text comes back as written,
            // with each comment as one blank.
            while (token.Kind != TokenKind.Eof && !isEnd(token))
            {
                result.Append(Next().Data);
                token = Peek();
            }
            return result.ToString();
        }

        /// <summary>Skips the tokens of the given kinds, whether or not whitespace is ignored.</summary>
        public void Consume(params TokenKind[] kinds)
        {
            var tokens = Tokens;
            // Works on _index directly rather than through NextIndex, and the Eof token, always
            // last, ends the loop even if Eof is among the kinds.
            while (tokens[_index].Kind != TokenKind.Eof && kinds.Contains(tokens[_index].Kind))
                _index++;
        }

        public void ConsumeWhitespace()
        {
            Consume(TokenKind.WhiteSpace, TokenKind.Eol);
        }

        public Exception CreateParsingError(string message)
        {
            return CreateParsingError(Peek(), message);
        }

        public Exception CreateParsingError(Token token, string message)
        {
            // The position is 1-based; for Eof the quoted text is empty.
            return new InvalidOperationException(string.Format("{0} (line {1}, column {2}, at '{3}')", message, token.Line, token.Column, token.Data));
        }

        private static bool Matches(Token token, object expected)
        {
            // A TokenKind is compared by kind only; a char is compared ordinally with the token
            // text, so case counts; a string ignores case and never matches Eof; any other object
            // matches nothing.
            if (expected is TokenKind)
                return token.Kind == (TokenKind)expected;
            if (expected is char)
                return token.Data == expected.ToString();
            var text = expected as string;
            return text != null && token.Kind != TokenKind.Eof && string.Equals(token.Data, text, StringComparison.InvariantCultureIgnoreCase);
        }

        private int NextIndex()
        {
            var tokens = Tokens;
            int index = _index;
            // Eof is neither whitespace nor a line end, so the scan always stops at the end of the
            // list.
            while (IgnoreWhiteSpace && (tokens[index].Kind == TokenKind.WhiteSpace || tokens[index].Kind == TokenKind.Eol))
                index++;
            return index;
        }

        private List<Token> Tokens
        {
            // Built on first access and kept, so later changes to the settings other than
            // IgnoreWhiteSpace are not seen.
            get { return _tokens ?? (_tokens = Tokenize()); }
        }

        private List<Token> Tokenize()
        {
            var tokens = new List<Token>();
            // Longest first, so for in-text recognition the longest keyword at a position wins,
            // e.g. with "ORDER" and "ORDER BY" the text "order by" gives one keyword.
            var keywords = (Keywords ?? new string[0]).Where(x => !string.IsNullOrEmpty(x)).OrderByDescending(x => x.Length).ToArray();
            var symbols = SymbolChars ?? new char[0];
            // With IgnoreQuotedStrings set no quote char is special, so a quote falls through to
            // the later rules.
            var quotes = IgnoreQuotedStrings ? new char[0] : (Quotes ?? new char[0]);
            int pos = 0, line = 1, column = 1;

            Func<int, string> keywordAt = p => keywords.FirstOrDefault(k => string.Compare(_text, p, k, 0, k.Length, StringComparison.InvariantCultureIgnoreCase) == 0);
            // A null or empty prefix never matches, so unset comment markers are switched off.
            Func<int, string, bool> startsWith = (p, s) => !string.IsNullOrEmpty(s) && string.CompareOrdinal(_text, p, s, 0, s.Length) == 0;

            while (pos < _text.Length)
            {
                char c = _text[pos];
                int start = pos;
                TokenKind kind;

                // Line ends are checked first so they always form their own token; "\r\n" counts
                // as one line end, a lone "\r" or "\n" as one each.
                if (c == '\r' || c == '\n')
                {
                    pos += c == '\r' && pos + 1 < _text.Length && _text[pos + 1] == '\n' ? 2 : 1;
                    tokens.Add(new Token(TokenKind.Eol, _text.Substring(start, pos - start), line, column));
                    line++;
                    column = 1;
                    continue;
                }

                if (startsWith(pos, CommentStart))
                {
                    int end = string.IsNullOrEmpty(CommentEnd) ? -1 : _text.IndexOf(CommentEnd, pos + CommentStart.Length, StringComparison.Ordinal);
                    pos = end < 0 ? _text.Length : end + CommentEnd.Length;
                    AddComment(tokens, start, pos, ref line, ref column);
                    continue;
                }

                if (startsWith(pos, SingleLineComment))
                {
                    // Stops before the line end, which then becomes its own Eol token.
                    while (pos < _text.Length && _text[pos] != '\r' && _text[pos] != '\n')
                        pos++;
                    AddComment(tokens, start, pos, ref line, ref column);
                    continue;
                }

                // In-text keywords take priority over every rule below, even over quotes and
                // numbers.
                string keyword = RecognizeKeywordsInText ? keywordAt(pos) : null;
                if (keyword != null)
                {
                    pos += keyword.Length;
                    kind = TokenKind.Keyword;
                }
                else if (quotes.Contains(c))
                {
                    pos++;
                    while (pos < _text.Length)
                    {
                        // The token keeps its enclosing quotes and any doubled quotes as written,
                        // e.g. 'it''s' stays 7 chars; an unclosed string runs to the end of the
                        // text.
                        if (_text[pos] == c)
                        {
                            // A doubled quote stands for the quote itself.
                            if (pos + 1 < _text.Length && _text[pos + 1] == c) { pos += 2; continue; }
                            pos++;
                            break;
                        }
                        pos++;
                    }
                    kind = TokenKind.QuotedString;
                }
                else if (char.IsWhiteSpace(c))
                {
                    // Line-break chars are excluded so they are left for the Eol rule.
                    while (pos < _text.Length && char.IsWhiteSpace(_text[pos]) && _text[pos] != '\r' && _text[pos] != '\n')
                        pos++;
                    kind = TokenKind.WhiteSpace;
                }
                else if (symbols.Contains(c))
                {
                    pos++;
                    kind = TokenKind.Symbol;
                }
                else if (char.IsDigit(c))
                {
                    while (pos < _text.Length && char.IsDigit(_text[pos]))
                        pos++;
                    // A fraction is taken only when a digit follows the point: "1.2.3" gives
                    // Number "1.2", Symbol ".", Number "3", and "3." gives Number "3" followed by
                    // the symbol.
                    if (pos + 1 < _text.Length && _text[pos] == '.' && char.IsDigit(_text[pos + 1]))
                    {
                        pos++;
                        while (pos < _text.Length && char.IsDigit(_text[pos]))
                            pos++;
                    }
                    kind = TokenKind.Number;
                }
                else
                {
                    pos++;
                    while (pos < _text.Length)
                    {
                        char n = _text[pos];
                        // With in-text recognition a word also ends where a keyword begins: with
                        // keyword "in", "print" gives Word "pr", Keyword "in", Word "t". Digits do
                        // not end a word, so "a1" is one word.
                        if (char.IsWhiteSpace(n) || symbols.Contains(n) || quotes.Contains(n)
                            || startsWith(pos, CommentStart) || startsWith(pos, SingleLineComment)
                            || (RecognizeKeywordsInText && keywordAt(pos) != null))
                            break;
                        pos++;
                    }
                    kind = TokenKind.Word;
                    // Otherwise a whole word that equals a keyword, ignoring case, becomes a
                    // keyword.
                    if (!RecognizeKeywordsInText && keywords.Any(k => k.Equals(_text.Substring(start, pos - start), StringComparison.InvariantCultureIgnoreCase)))
                        kind = TokenKind.Keyword;
                }

                tokens.Add(new Token(kind, _text.Substring(start, pos - start), line, column));
                // Column counts chars, so a tab advances it by one.
                column += pos - start;
            }

            // Always appended last, at the position just after the text; Next, NextIndex and
            // Consume rely on it to stop.
            tokens.Add(new Token(TokenKind.Eof, string.Empty, line, column));
            return tokens;
        }

        /// <summary>A comment reads as one blank.</summary>
        private void AddComment(List<Token> tokens, int start, int end, ref int line, ref int column)
        {
            // The blank carries the comment's start position; the loop then moves line and column
            // past the comment, counting only '\n' as a new line.
            tokens.Add(new Token(TokenKind.WhiteSpace, " ", line, column));
            for (int i = start; i < end; i++)
            {
                if (_text[i] == '\n') { line++; column = 1; }
                else column++;
            }
        }
    }
}
