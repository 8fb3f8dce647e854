/*
 * Expands placeholder expressions in text using values from a value store and a set of
 * keyword-triggered transformations. Interpret trims the input, sets up a tokenizer over it and
 * parses it by recursive descent. Plain tokens are copied, and a backslash copies the next token
 * literally. A "[" starts a placeholder made of a name, an optional default, an optional
 * transformation keyword with raw data and an optional second default, closed by "]". Names and
 * defaults are themselves expressions, so placeholders can nest. All parse methods share the
 * tokenizer field, which each Interpret call replaces, so one instance handles one expression at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    internal class PlaceholderInterpreter
    {
        private const char ESCAPE_CHARACTER = '\\';
        private const char PLACEHOLDER_OPEN = '[';
        private const char PLACEHOLDER_CLOSE = ']';
        private const char PLACEHOLDER_DEFAULT = '|';

        /// <summary>
        /// These are the symbol characters the tokenizer splits out as single tokens; everything
        /// else is text or a transformation keyword.
        /// </summary>
        private static readonly IEnumerable<char> INTERPRETER_TOKENS = new List<char>
        {
            ESCAPE_CHARACTER,
            PLACEHOLDER_OPEN,
            PLACEHOLDER_CLOSE,
            PLACEHOLDER_DEFAULT,
        };

        private readonly IValueStore _valueStore;
        private readonly IEnumerable<IValueTransformation> _valueTransformations;

        private string _originalExpression;
        private StringTokenizer _tokenizer;

        public PlaceholderInterpreter( IValueStore valueStore, IEnumerable<IValueTransformation> valueTransformations )
        {
            ErrorHandling.CheckForNull( "valueStore", valueStore );
            ErrorHandling.CheckForNull( "valueTransformations", valueTransformations );
            // Tokens become tokenizer keywords, so an empty one is rejected here before any
            // parsing.
            if ( valueTransformations.Any(x => string.IsNullOrEmpty( x.Token )) )
            {
                throw ErrorHandling.CreateException( "Invalid transformation token: Tokens cannot be empty or null!" );
            }

            _valueStore = valueStore;
            _valueTransformations = valueTransformations;
        }

        /// <summary>
        /// Leading and trailing whitespace in data is dropped before parsing, and the whole
        /// expression must parse through to Eof.
        /// </summary>
        public string Interpret( string data )
        {
            ErrorHandling.CheckForNull( "data", data );

            var dataCopy = data.Trim();
            _originalExpression = dataCopy;
            _tokenizer = new StringTokenizer( dataCopy )
                             {
                                 RecognizeKeywordsInText = true,
                                 SymbolChars = INTERPRETER_TOKENS.ToArray(),
                                 IgnoreWhiteSpace = false,
                                 IgnoreQuotedStrings = true,
                                 Keywords = _valueTransformations.Select(x => x.Token).ToArray()
                             };
            return ParseExpression( TokenKind.Eof );
        }

        /// <summary>
        /// Concatenates handled tokens until the tokenizer reaches one of endTokens, which mix
        /// characters and TokenKind values; the end token itself is left for the caller. Reaching
        /// Eof returns the text only when Eof is among endTokens. Otherwise it raises an
        /// unexpected-token error, for example for "[User" without "]".
        /// </summary>
        private string ParseExpression(params object[] endTokens)
        {
            var result = new StringBuilder();
            while ( !_tokenizer.IsAtToken( endTokens ) )
            {
                var token = _tokenizer.Next();
                if ( token.Kind == TokenKind.Eof )
                {
                    if ( endTokens.Any(x => TokenKind.Eof.Equals( x )) )
                    {
                        return result.ToString();
                    }
                    throw CreateUnexpectedTokenException( token, endTokens );
                }

                result.Append(HandleToken( token ));
            }

            return result.ToString();
        }

        private string HandleToken( Token token )
        {
            // An escape copies the next token's data unchanged, so "\[" yields "[" instead of
            // starting a placeholder.
            if ( token.Data == ESCAPE_CHARACTER.ToString() ) // Escape character
            {
                return _tokenizer.Next().Data; 
            }

            if ( token.Data == PLACEHOLDER_OPEN.ToString() ) // Placeholder
            {
                return InterpretPlaceholder();
            }

            return token.Data;
        }

        /// <summary>
        /// The message reports the token's data and kind, the trimmed expression, the column and
        /// the expected tokens joined with "or".
        /// </summary>
        private Exception CreateUnexpectedTokenException( Token token, IEnumerable<object> expectedTokens )
        {
            return ErrorHandling.CreateException(
                Syrilix_Web_Texts.UnexpectedTokenErrorMessage,
                                 token.Data,
                                 token.Kind,
                                 _originalExpression,
                                 token.Column,
                                 expectedTokens.Select(x => x.ToString()).ToHumanReadable(JoinWord.Or)
                );
        }

        /// <summary>
        /// For example, "[User|guest]" gives "bob" when User is stored as "bob". It gives "guest"
        /// when User is stored as null or "", and also when there is no User entry, because a
        /// default follows. If no "|" comes right after the name, a missing entry throws
        /// MissingValueStoreEntryException. The first default applies to the looked-up value and
        /// the second to the transformed value; after that, "]" must follow.
        /// </summary>
        private string InterpretPlaceholder()
        {
            string valueName = ParseValueName();
            string valueAsString = string.Empty;
            if ( _valueStore.Contains( valueName ) )
            {
                valueAsString = ( _valueStore.GetValue( valueName ) ?? string.Empty ).ToString();
            }
            else if (_tokenizer.Peek().Data != PLACEHOLDER_DEFAULT.ToString())
            {

                throw new MissingValueStoreEntryException( valueName );
            }

            valueAsString = HandlePlaceholderDefaultValue( valueAsString );
            valueAsString = HandleTransformation( valueAsString );
            valueAsString = HandlePlaceholderDefaultValue( valueAsString );

            var token = _tokenizer.Next();
            if ( token.Data == PLACEHOLDER_CLOSE.ToString() )
            {
                return valueAsString;
            }
            throw CreateUnexpectedTokenException( token, new object[] { PLACEHOLDER_CLOSE } );
        }

        private string HandleTransformation( string value )
        {
            IValueTransformation transformation;
            // Without a keyword right after the name or default, the value passes through
            // unchanged.
            if ( !TryDetectTransformation( out transformation ) )
            {
                return value;
            }

            // Consumes the keyword; ReadTransformData then collects everything up to the next "|"
            // or unmatched "]".
            _tokenizer.Next();
            string transformationData = ReadTransformData();
            string transformedValue = transformation.Transform( value, transformationData );
            // The debug name drops "Transformation" from the type name, so TrimTransformation logs
            // as "Trim". Only lengths are logged, never the values.
            string transformationName = transformation.GetType().Name.Replace("Transformation", "");
            string transformationDetails = string.Empty;
            if ( !string.IsNullOrEmpty( transformationData ) )
            {
                transformationDetails = " with transformation data '" + transformationData + "'";
            }
            Logger.Write(
                LoggingLevel.Debug,
                "Transformation '{0}'{1} on a value of {2} characters returned {3} characters", 
                transformationName,
                transformationDetails,
                ( value ?? string.Empty ).Length,
                ( transformedValue ?? string.Empty ).Length
            );
            return transformedValue;
        }

        /// <summary>
        /// Returns the raw token text up to the first "|", or up to a "]" not balanced by an
        /// earlier "[" in the data, so data like "a[0]" stays whole. This text does not pass
        /// through HandleToken, so this class does not expand placeholders or escapes inside it.
        /// </summary>
        private string ReadTransformData()
        {
            var numberOfOpenBrackets = 0;
            return _tokenizer.ReadUntil( x =>
                {
                    if ( x.Data == PLACEHOLDER_DEFAULT.ToString() )
                    {
                        return true;
                    }

                    if ( x.Data == PLACEHOLDER_OPEN.ToString() )
                    {
                        numberOfOpenBrackets++;
                    }

                    if ( x.Data == PLACEHOLDER_CLOSE.ToString() )
                    {
                        if ( numberOfOpenBrackets == 0 )
                        {
                            return true;
                        }
                        numberOfOpenBrackets--;
                    }
                    return false;
                } );
        }

        private bool TryDetectTransformation( out IValueTransformation transformation )
        {
            transformation = null;
            var currentToken = _tokenizer.Peek();
            if ( currentToken.Kind != TokenKind.Keyword )
            {
                return false;
            }
            // Single throws when no transformation token, or more than one, equals the keyword
            // ignoring case.
            transformation = _valueTransformations.Single(
                x => x.Token.Equals( currentToken.Data, StringComparison.InvariantCultureIgnoreCase )
                );
            return true;
        }

        /// <summary>
        /// Consumes "|" and the default expression after it. The default is returned only when
        /// value is null or empty; otherwise it is parsed and discarded.
        /// </summary>
        private string HandlePlaceholderDefaultValue( string value )
        {
            if ( _tokenizer.Peek().Data != PLACEHOLDER_DEFAULT.ToString() )
            {
                return value;
            }
            _tokenizer.Next();
            string defaultValue = ParseDefaultValue();
            if ( string.IsNullOrEmpty(value) )
            {
                return defaultValue;
            }
            return value;
        }

        private string ParseDefaultValue()
        {
            return ParseExpression( PLACEHOLDER_CLOSE, TokenKind.Keyword );
        }

        /// <summary>
        /// A name ends at "]", "|" or a transformation keyword and may itself contain nested
        /// placeholders. For example, "[Prefix[Id]]" looks up "Prefix" followed by the value of Id.
        /// </summary>
        private string ParseValueName()
        {
            return ParseExpression( PLACEHOLDER_CLOSE, PLACEHOLDER_DEFAULT, TokenKind.Keyword );
        }
    }
}
