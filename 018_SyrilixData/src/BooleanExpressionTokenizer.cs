/*
 * Splits a boolean filter expression into a queue of tokens: plain condition text, brackets, AND,
 * OR and NOT, closed by an End token. Parse configures a StringTokenizer and ParseInternal walks
 * its tokens. Everything that is neither keyword nor symbol is gathered into a text buffer. The
 * buffer is flushed as one trimmed Text token whenever a bracket or keyword arrives, and once more
 * at the end. Tokens is never cleared, so a second Parse call appends after the first End token.
 */
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Data
{
    internal class BooleanExpressionTokenizer
    {
        /// <summary>
        /// Replaced on every Parse call and read only by ParseInternal.
        /// </summary>
        private StringTokenizer _tokenizer;

        private const string AND_KEYWORD = "AND";
        private const string OR_KEYWORD = "OR";
        private const string NOT_KEYWORD = "NOT";

        /// <summary>
        /// Filled in input order, with End always the last token added by a parse.
        /// </summary>
        public readonly Queue<BooleanExpressionToken> Tokens = new Queue<BooleanExpressionToken>();

        public void Parse(string textToParse)
        {
			var quote = "'".ToCharArray()[0];
            _tokenizer = new StringTokenizer(textToParse)
                             {
                                 SymbolChars = new[] { '(', ')', quote },
                                 IgnoreWhiteSpace = false,
                                 Keywords = new[] { AND_KEYWORD, OR_KEYWORD, NOT_KEYWORD },
                                 IgnoreQuotedStrings = false,
                                 Quotes = new[] { quote }
                             };
            ParseInternal();
        }

        private void ParseInternal()
        {
            string textBuffer = string.Empty;

            var token = _tokenizer.Next();
            while (token.Kind != TokenKind.EndOfText)
            {
                if (token.Kind != TokenKind.Keyword && token.Kind != TokenKind.Symbol)
                {
                    // Anything that is not a keyword or bracket, whitespace included, stays part
                    // of the current condition text.
                    textBuffer += token;
                    token = _tokenizer.Next();
                    continue;
                }

                // After "IN", the bracket opens a value list, not a group, so everything up to the
                // list's closing bracket becomes part of the current condition.
                if (token.Kind == TokenKind.Symbol && token.Data == "(" && textBuffer.Trim().ToUpper().EndsWith("IN"))
                {
                    textBuffer += token;
                    token = _tokenizer.Next();
                    while (token.Kind != TokenKind.EndOfText && !(token.Kind == TokenKind.Symbol && token.Data == ")"))
                    {
                        textBuffer += token;
                        token = _tokenizer.Next();
                    }
                    // If the text ends before the closing bracket, the open list stays in the
                    // buffer and the outer loop ends on EndOfText.
                    if (token.Kind != TokenKind.EndOfText)
                    {
                        textBuffer += token;
                        token = _tokenizer.Next();
                    }
                    continue;
                }

                // Flushes the condition before the bracket or keyword; for example "a = 1 AND b =
                // 2" yields Text "a = 1", And, Text "b = 2", End.
                textBuffer = AddExpressionIfApplicable(textBuffer);

                if (token.Kind == TokenKind.Symbol)
                {
                    if (token.Data == "(")
                    {
                        // Only a ")" that is the very next token after "(" is rejected; Peek looks
                        // ahead without consuming it.
                        if (_tokenizer.Peek().Data == ")")
                        {
                            throw _tokenizer.CreateParsingError(token, "Empty brackets are not allowed!");
                        }
                        Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.LeftBracket));
                    }

                    if (token.Data == ")")
                        Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.RightBracket));

                    token = _tokenizer.Next();
                }
                else
                {
                    // Upper-casing lets "and", "Or" and "NOT" map to the same token types.
                    switch (token.Data.ToUpper())
                    {
                        case AND_KEYWORD:
                            Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.And));
                            break;
                        case NOT_KEYWORD:
                            Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.Not));
                            break;
                        case OR_KEYWORD:
                            Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.Or));
                            break;
                    }

                    token = _tokenizer.Next();
                }
            }

            // Flushes a trailing condition; the returned buffer is not needed since nothing
            // follows.
            AddExpressionIfApplicable(textBuffer);

            Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.End));
        }

        private string AddExpressionIfApplicable(string expression)
        {
            // A whitespace-only buffer is returned unchanged rather than emitted, so spaces around
            // brackets and keywords never become Text tokens; non-blank text is trimmed and the
            // buffer reset to empty.
            if (!string.IsNullOrEmpty(expression.Trim()))
            {
                Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.Text, expression.Trim()));
                expression = string.Empty;
            }
            return expression;
        }
    }
}
