/*
 * Parses one comparison of the form left operand, operator, right operand, as in "Size > 10 MB" or
 * "Name In ('a', 'b')". The constructor builds a StringTokenizer over the text, and Parse must
 * then be called. Parse matches the left operand, the operator and the right operand in that
 * order, each step consuming tokens from the shared tokenizer and skipping surrounding whitespace.
 * Operand text is built token by token. Numbers followed by KB, MB or GB are scaled to bytes,
 * double-quoted strings are rewritten in single-quoted form, square-bracket groups are kept whole,
 * and a leading "(" turns the operand into a comma-separated collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.Data
{
    internal class ConditionParser
    {
        private static readonly Regex _doubleQuotesString = new Regex(@"^""(.*)""$", RegexOptions.Compiled);
        /// <summary>
        /// Unit names match regardless of case; 1024 * 1024 * 1024 is 1073741824, which still fits
        /// an int.
        /// </summary>
        private readonly IDictionary<string, int> _units = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
        private StringTokenizer _tokenizer;

        public ComparisionOperator Operator { get; private set; }
        public Operand LeftOperand { get; private set; }
        public Operand RightOperand { get; private set; }

        public ConditionParser(string expression)
        {
            _units.Add("KB", 1024);
            _units.Add("MB", 1024 * 1024);
            _units.Add("GB", 1024 * 1024 * 1024);

            _tokenizer = CreateTokenizer(expression);
        }

        public void Parse()
        {
            LeftOperand = MatchOperand();
            Operator = MatchOperator();
            RightOperand = MatchOperand();
        }

        private ComparisionOperator MatchOperator()
        {
            _tokenizer.Consume(TokenKind.Whitespace);

            if (!IsAtOperator())
            {
                string message = "The conditional expression does not contain a valid operator. Valid operators are: "
                    + ComparisionOperator.VALID_OPERATORS.ToHumanReadable(JoinWord.Or);
                throw _tokenizer.CreateParsingError(message);
            }

            var operatorToken = _tokenizer.Next();
            string operatorText = operatorToken.Data;

            // Two adjacent operator symbols form one operator, so ">" then "=" becomes ">=" and
            // "!" then "=" becomes "!="; at most two symbols are joined, and
            // ComparisionOperator.Parse decides whether the pair is valid.
            if (IsOperatorSymbol(operatorToken) && IsOperatorSymbol(_tokenizer.Peek()))
            {
                operatorText += _tokenizer.Next().Data;
            }

            _tokenizer.Consume(TokenKind.Whitespace);

            try
            {
                return ComparisionOperator.Parse(operatorText);
            }
            catch (Exception ex)
            {
                // Parse failures are rethrown as a tokenizer parsing error tied to the operator's
                // first token.
                throw _tokenizer.CreateParsingError(operatorToken, ex.Message);
            }
        }

        private Operand MatchOperand(params object[] endTokens)
        {
            // EndOfText always ends an operand, in addition to any caller-given end tokens such as
            // "," and ")" inside a collection.
            endTokens = endTokens.Union(new object[] { TokenKind.EndOfText }).ToArray();

            _tokenizer.Consume(TokenKind.Whitespace);

            // A "(" at the start of an operand, for example after "In", makes it a collection
            // rather than a single value.
            if (_tokenizer.IsAtToken("("))
            {
                return MatchOperandCollection();
            }

            //There might be an operator in front of the operand. 
            //Therefore we add it to the operand 
            string operandText = string.Empty;
            if (IsAtOperator())
            {
                operandText = _tokenizer.Next().Data;
            }

            // Stops at the next operator symbol, "In" or "Like", or at an end token; whitespace
            // tokens between words are kept in the text.
            while (!IsAtOperator() && !_tokenizer.IsAtToken(endTokens))
            {
                // Square-bracket groups are copied whole, so operator symbols inside them do not
                // end the operand.
                if (_tokenizer.IsAtToken("["))
                {
                    operandText += MatchSquareBrackets();
                }
                else operandText += MatchOperandToken();
            }

            _tokenizer.Consume(TokenKind.Whitespace);

            return new Operand(operandText);
        }

        private string MatchOperandToken()
        {
            var token = _tokenizer.Peek();
            switch (token.Kind)
            {
                case TokenKind.Number:
                    return MatchNumber();
                case TokenKind.QuotedString:
                    return MatchQuotedString();
            }

            // Words, whitespace and any symbols not handled above are appended as they stand.
            return _tokenizer.Next().Data;
        }

        /// <summary>
        /// Converts a double-quoted string into a single quoted string.
        /// </summary>
        private string MatchQuotedString()
        {
            string tokenText = _tokenizer.Next().Data;
            // Only a token that starts and ends with a double quote is converted; single-quoted
            // strings pass through unchanged.
            if (!_doubleQuotesString.IsMatch(tokenText))
            {
                return tokenText;
            }

            // Embedded single quotes are doubled before the outer double quotes are replaced, so
            // "it's" becomes 'it''s'.
            string escapedString = tokenText.Replace("'", "''");
            return string.Format("'{0}'", escapedString.Substring(1, (escapedString.Length - 2)));
        }

        private string MatchNumber()
        {
            var numberToken = _tokenizer.Next();
            string numberValue = numberToken.Data;
            // Whitespace after the number is consumed even when no unit follows, so it does not
            // become part of the operand text.
            _tokenizer.Consume(TokenKind.Whitespace);

            //Now check if we have a unit following, like KB, MB, GB
            string unitName = _tokenizer.Peek().Data;

            //If we don't have a unit, just return the value of the number
            if (!_units.ContainsKey(unitName))
            {
                return numberValue;
            }
            _tokenizer.Next();

            double actualNumberValue;
            if (!double.TryParse(numberValue, NumberStyles.Float, CultureInfo.InvariantCulture, out actualNumberValue))
            {
                throw _tokenizer.CreateParsingError(numberToken, "Could not parse the value '{0}' into a number.");
            }

            int unitFactor = _units[unitName];
            // For example "1.5 KB" gives 1.5 * 1024 = "1536" and "5 MB" gives "5242880"; invariant
            // culture keeps the decimal separator a point.
            return (actualNumberValue * unitFactor).ToString(CultureInfo.InvariantCulture);
        }

        private string MatchSquareBrackets()
        {
            string result = _tokenizer.Match("[");
            while (!_tokenizer.IsAtToken("]", TokenKind.EndOfText))
            {
                if (_tokenizer.IsAtToken("["))
                {
                    // Nested brackets recurse, so "[a[b]]" is returned whole, inner brackets
                    // included.
                    result += MatchSquareBrackets();
                }
                else result += _tokenizer.Next().Data;
            }

            result += _tokenizer.Match("]");
            return result;
        }

        private OperandCollection MatchOperandCollection()
        {
            _tokenizer.Match("(");
            var result = MatchCommaSeparatedOperands();
            _tokenizer.Match(")");
            return result;
        }

        private OperandCollection MatchCommaSeparatedOperands()
        {
            var operands = new List<Operand>();
            do
            {
                // Each item ends at a comma or the closing bracket, so "(1, 2, 3)" gives three
                // operands; MatchOperand skips each item's leading whitespace.
                var currentOperand = MatchOperand(",", ")");
                operands.Add(currentOperand);
            } while (_tokenizer.IsMatch(","));

            return new OperandCollection(operands);
        }

        private bool IsAtOperator()
        {
            var token = _tokenizer.Peek();
            // In and Like count as operators regardless of case, as do the four single symbols
            // checked by IsOperatorSymbol.
            return IsOperatorSymbol(token)
                || token.Data.EqualsIgnoreCase("In")
                || token.Data.EqualsIgnoreCase("Like");
        }

        private static bool IsOperatorSymbol(Token token)
        {
            return token.Data == "="
                || token.Data == "<"
                || token.Data == ">"
                || token.Data == "!";
        }

        private static StringTokenizer CreateTokenizer(string expression)
        {
            var tokenizer = new StringTokenizer(expression);
            // Both quote characters delimit strings, and whitespace is kept as tokens so operand
            // text keeps its inner spaces.
            tokenizer.Quotes = new[] { '\'', '"' };
            tokenizer.IgnoreQuotedStrings = false;
            tokenizer.SymbolChars = new[] { '<', '>', '=', '!', '(', ')', ',', '[', ']' };
            tokenizer.IgnoreWhiteSpace = false;
            tokenizer.RecognizeKeywordsInText = false;
            tokenizer.Keywords = new[] { "In", "Like" };
            return tokenizer;
        }
    }
}
