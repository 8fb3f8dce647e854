namespace Syrilix.Common
{
    /// <summary>
    /// Types of token
    /// </summary>
    internal enum TokenKind
    {
        /// <summary>
        /// A double-quoted string like "Hello World"
        /// </summary>
        QuotedString,
        /// <summary>
        /// Keyword is possibly case insensitive, defined by the user like "AND" or "OR"
        /// </summary>
        Keyword,
        /// <summary>
        /// Word can be anything, like abc or notes.txt
        /// </summary>
        Word,
        /// <summary>
        /// Integer or real
        /// </summary>
        Number,
        /// <summary>
        /// Spaces, tabs, carriage returns, etc.
        /// </summary>
        WhiteSpace,
        /// <summary>
        /// Any token not recognised by the tokenizer, to be handled by the recipient
        /// </summary>
        Unknown,
        /// <summary>
        /// A symbol, character(s) like semi-colon or hyphen
        /// </summary>
        Symbol,
        /// <summary>
        /// End of line
        /// </summary>
        Eol,
        /// <summary>
        /// End of stream
        /// </summary>
        Eof,
        // Names the parts use for the same kinds.
        EndOfText = Eof, EOF = Eof, EndOfStream = Eof, EndOfData = Eof, Whitespace = WhiteSpace, Literal = QuotedString
    }
}
