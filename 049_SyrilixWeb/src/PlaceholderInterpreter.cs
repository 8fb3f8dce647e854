using Syrilix.Common;
using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Syrilix.Web;

namespace Syrilix.Web
{
    /// <summary>
    /// Searches and replaces placeholders with their values from a given value store.
    /// </summary>
    public class PlaceholderInterpreter
    {
        /// <summary>
        /// Maximum number of characters in a value when written to a log
        /// </summary>
        private const int MAX_LENGTH_VALUES_IN_LOG = 50;

        /// <summary>
        /// All required tokens and keywords
        /// </summary>
        private static readonly IEnumerable<char> INTERPRETER_TOKENS = new List<char>
        {
            ESCAPE_CHARACTER,
            PLACEHOLDER_OPEN,
            PLACEHOLDER_CLOSE,
            PLACEHOLDER_DEFAULT
        };

        /// <summary>
        /// ESCAPE_CHARACTER
        /// </summary>
        private const char ESCAPE_CHARACTER = '\\';

        /// <summary>
        /// BEGIN_OF_PLACEHOLDER
        /// </summary>
        private const char PLACEHOLDER_OPEN = '[';

        /// <summary>
        /// CLOSE_PLACEHOLDER
        /// </summary>
        private const char PLACEHOLDER_CLOSE = ']';

        /// <summary>
        /// DEFAULT_PLACEHOLDER
        /// </summary>
        private const char PLACEHOLDER_DEFAULT = '|';

        /// <summary>
        /// The value store containing the values which replace the placeholders.
        /// </summary>
        private readonly IValueStore _valueStore;

        /// <summary>
        /// The value transformations.
        /// </summary>
        private readonly IEnumerable<IValueTransformation> _valueTransformations;
 
        /// <summary>
        /// The original expression used to assist in error reporting.
        /// </summary>
        private string _originalExpression;

        /// <summary>
        /// The tokenizer that is generating the tokens needed.
        /// </summary>
        private StringTokenizer _tokenizer;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderInterpreter" /> class.
        /// </summary>
        /// <param name="valueStore">The value store.</param>
        /// <param name="valueTransformations">The value transformations.</param>
        /// <exception cref="System.Exception">Invalid transformation token: Tokens cannot be empty or null!</exception>
        public PlaceholderInterpreter(IValueStore valueStore, IEnumerable<IValueTransformation> valueTransformations)
        {
            // Transformations are checked here once, because empty tokens would break keyword
            // recognition for every interpretation.
            ErrorHandling.CheckForNull(nameof(valueStore), valueStore);
            ErrorHandling.CheckForNull(nameof(valueTransformations), valueTransformations);

            if (valueTransformations.Any(x => string.IsNullOrEmpty(x.Token)))
            {
                throw ErrorHandling.CreateException("Invalid transformation token: Tokens cannot be empty or null!");
            }

            _valueStore = valueStore;
            _valueTransformations = valueTransformations;
        }

        /// <summary>
        /// Interprets the data and returns an interpreted string with the placeholders replaced by their values.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// A string that conforms to the placeholder parse.
        /// </returns>
        public string Interpret(string data)
        {
            ErrorHandling.CheckForNull(nameof(data), data);

            // Only outer whitespace is trimmed; whitespace inside, including within defaults, is
            // kept because IgnoreWhiteSpace is false.
            var trimmedData = data.Trim();

            // The tokenizer and expression are fields, so one instance must not interpret two
            // strings at once.
            _originalExpression = trimmedData;

            _tokenizer = new StringTokenizer(trimmedData)
            {
                RecognizeKeywordsInText = true,
                SymbolChars = INTERPRETER_TOKENS.ToArray(),
                IgnoreWhiteSpace = false,
                IgnoreQuotedStrings = true,
                Keywords = _valueTransformations.Select(x => x.Token).ToArray()
            };

            // The top level runs until the end of the input, so a stray ']' there is kept as plain
            // text.
            return ParseExpression(TokenKind.EndOfStream);
        }

        /// <summary>
        /// Parses an expression.
        /// </summary>
        /// <param name="endTokens">Expected tokens that indicate the end of the expression.</param>
        /// <returns>A string with placeholder interpreted.</returns>
        private string ParseExpression(params object[] endTokens)
        {
            StringBuilder result = new StringBuilder();

            // Stops before a matching end token without consuming it, leaving it for the caller to
            // read.
            while (!_tokenizer.IsAtToken(endTokens))
            {
                // Get next token
                Token token = _tokenizer.Next();

                // Does the end of the string disallow to continue parsing at this point?
                if (token.Kind == TokenKind.EndOfStream)
                {
                    if (endTokens.Any(x => TokenKind.EndOfStream.Equals(x)))
                    {
                        break;
                    }

                    // Input ended inside a nested placeholder or default, for example "[User|x"
                    // with no ']'.
                    throw CreateUnexpectedTokenException(token, endTokens);
                }

                result.Append(HandleToken(token));
            }

            return result.ToString();
        }

        private string HandleToken(Token token)
        {
            if (token.Data == ESCAPE_CHARACTER.ToString())
            {
                // The next token is taken literally, so "\[" yields "[" instead of opening a
                // placeholder.
                return _tokenizer.Next().Data;
            }

            if (token.Data == PLACEHOLDER_OPEN.ToString())
            {
                return InterpretPlaceholder();
            }

            return token.Data;
        }

        private Exception CreateUnexpectedTokenException(Token token, IEnumerable<object> expectedTokens)
        {
            return ErrorHandling.CreateException(Syrilix_Web_Texts.UnexpectedTokenErrorMessage, token.Data, token.Kind,
                _originalExpression, token.Column, expectedTokens.Select(x => x.ToString()).ToHumanReadable(JoinWord.Or));
        }

        /// <summary>
        /// Interprets a placeholder by getting the value for a placeholder. If some transformations are 
        /// present they are applied after the placeholder is read. A default value is returned if none
        /// can be found. Both the looked up value and the value after transformation and default value further 
        /// checks for default values are made. An exception is thrown if no value can be found.
        /// </summary>
        /// <returns>The value of a placeholder or a default.</returns>
        private string InterpretPlaceholder()
        {
            // The name ends at ']', '|' or a transformation keyword, so "[User;urlEncode|x]" reads
            // the name "User".
            string valueName = ParseValueName();

            string value = string.Empty;

            if (_valueStore.Contains(valueName))
            {
                // A stored null counts as empty, which lets a default take its place.
                value = (_valueStore.GetValue(valueName) ?? string.Empty).ToString();
            }
            else if (_tokenizer.Peek().Data != PLACEHOLDER_DEFAULT.ToString())
            {
                // If there is no default value defined throw an exception 
                throw new MissingValueStoreEntryException(valueName);
            }

            // A default directly after the name applies before any transformation, so it gets
            // transformed as well.
            value = HandlePlaceholderDefaultValue(value);

            value = HandleTransformation(value);

            // Check again for default value because empty values can result from transformations
            value = HandlePlaceholderDefaultValue(value);

            // If we are not at a CLOSE_PLACEHOLDER raise an error because something went wrong with parsing. 
            Token closeToken = _tokenizer.Next();

            if (closeToken.Data != PLACEHOLDER_CLOSE.ToString())
            {
                throw CreateUnexpectedTokenException(closeToken, new object[] { PLACEHOLDER_CLOSE });
            }

            return value;
        }

        /// <summary>
        /// Applies the defined transformation on the value and sets it as new value. If no transformation
        /// is present just the given value is returned.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The value with transformation applied if present.</returns>
        /// <exception cref="System.Exception">Could not find a transformation function</exception>
        private string HandleTransformation(string value)
        {
            IValueTransformation transformation;
            if (!TryDetectTransformation(out transformation))
            {
                return value;
            }

            // modifier recognized, go on
            _tokenizer.Next(); // eat token

            // read (transform data) until we find the end of
            // the placeholder or just the default value
            string tranformData = ReadTransformData();

            // Apply transformation
            string result = transformation.Transform(value, tranformData);

            var transformationName = transformation.GetType().Name.Replace("Transformation", "");
            var transformationData = string.Empty;
            if (!string.IsNullOrEmpty(tranformData))
            {
                transformationData = " with transformation data '" + tranformData + "'";
            }

            Logger.Write(LoggingLevel.Debug, "Transformation '{0}'{1} on value '{2}' returned '{3}'",
                transformationName, transformationData, FormatValue(value), FormatValue(result));

            return result;
        }

        /// <summary>
        /// Shorten given value if longer than maximum and remove line breaks.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <returns>The formatted value.</returns>
        private static string FormatValue(string value)
        {
            // Values longer than fifty characters are shortened so logs stay one line and
            // readable.
            return value.Shorten(MAX_LENGTH_VALUES_IN_LOG).Replace("\n", " ").Replace("\r", " ");
        }

        /// <summary>
        /// Reads all text between the transformation token until the end of the
        /// placeholder or value.
        /// </summary>
        /// <returns>A string that represents data needed by a transformation or null if empty.</returns>
        private string ReadTransformData()
        {
            // Nested placeholders are counted so a ']' closing an inner bracket does not end the
            // data; a '|' ends it even when nested.
            var numberOfOpenBrackets = 0;
            return _tokenizer.MatchUntil(
                x =>
                {
                    if (x.Data == PLACEHOLDER_DEFAULT.ToString())
                    {
                        return true;
                    }
                    if (x.Data == PLACEHOLDER_OPEN.ToString())
                    {
                        numberOfOpenBrackets++;
                    }
                    if (x.Data == PLACEHOLDER_CLOSE.ToString())
                    {
                        if (numberOfOpenBrackets == 0)
                        {
                            return true;
                        }
                        numberOfOpenBrackets--;
                    }
                    return false;
                });
        }

        /// <summary>
        /// Tries to detect a transformation token.
        /// </summary>
        /// <param name="transformation">If found a transformation instance.</param>
        /// <returns>If found: true; otherwise false;</returns>
        private bool TryDetectTransformation(out IValueTransformation transformation)
        {
            // no transformation found?
            transformation = null;

            Token currentToken = _tokenizer.Peek();

            if (currentToken.Kind != TokenKind.Keyword)
            {
                return false;
            }

            // Single throws if two transformations share a token ignoring case.
            transformation = _valueTransformations.Single(x =>
                x.Token.Equals(currentToken.Data, StringComparison.InvariantCultureIgnoreCase));

            return true;
        }

        /// <summary>
        /// Checks if the value is empty and if so returns the default value.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <returns>If the value is empty the default value (if existing), otherwise the value.</returns>
        private string HandlePlaceholderDefaultValue(string value)
        {
            if (_tokenizer.Peek().Data != PLACEHOLDER_DEFAULT.ToString())
            {
                return value;
            }
            // eat default token
            _tokenizer.Next();

            // The default is always read and consumed, even when the value is not empty, so the
            // tokenizer ends up at ']' or at a transformation keyword.
            string defaultValue = ParseDefaultValue();
            // check for default
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Returns the default value of a placeholder.
        /// </summary>
        /// <returns>A string that represents the default value of a placeholder.</returns>
        private string ParseDefaultValue()
        {
            // Defaults can themselves hold placeholders and escapes, since they are parsed as full
            // expressions.
            return ParseExpression(PLACEHOLDER_CLOSE, TokenKind.Keyword);
        }

        /// <summary>
        /// Returns the value of a placeholder name.
        /// </summary>
        /// <returns>A string that represents a placeholder name.</returns>
        private string ParseValueName()
        {
            return ParseExpression(PLACEHOLDER_CLOSE, PLACEHOLDER_DEFAULT, TokenKind.Keyword);
        }
    }
}
