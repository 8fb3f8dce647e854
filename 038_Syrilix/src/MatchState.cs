/// <summary>
/// Describes what has been found during a match.
/// </summary>
internal enum MatchState
{
    /// <summary>
    /// A symbol has been found.
    /// </summary>
    HasSymbol = 1,

    /// <summary>
    /// A match has been found.
    /// </summary>
    HasMatch = 2,

    /// <summary>
    /// Both a symbol and a match have been found.
    /// </summary>
    HasSymbolAndMatch = 3
}
