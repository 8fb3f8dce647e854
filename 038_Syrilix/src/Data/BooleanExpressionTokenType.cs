/*
 * Boolean expression token kinds: operators, brackets, text and end.
 */
namespace Syrilix.Data
{
    internal enum BooleanExpressionTokenType
    {
        Or,
        And,
        Not,
        LeftBracket,
        RightBracket,
        Text,
        End
    }
}
