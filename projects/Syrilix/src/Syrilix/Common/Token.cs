namespace Syrilix.Common
{
    /// <summary>
    /// One token read by the <see cref="StringTokenizer"/>: its kind, its text and its 1-based position.
    /// </summary>
    internal class Token
    {
        public Token(TokenKind kind, string data, int line, int column)
        {
            Kind = kind;
            Data = data;
            Line = line;
            Column = column;
        }

        public TokenKind Kind { get; private set; }

        public string Data { get; private set; }

        public int Line { get; private set; }

        public int Column { get; private set; }

        public override string ToString()
        {
            return Data;
        }
    }
}
