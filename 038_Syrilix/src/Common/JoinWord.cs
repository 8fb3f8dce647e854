namespace Syrilix.Common
{
    /// <summary>
    /// Words joining two conditions.
    /// </summary>
    internal enum JoinWord
    {
        /// <summary>
        /// No join word.
        /// </summary>
        None,

        /// <summary>
        /// Logical and.
        /// </summary>
        And,

        /// <summary>
        /// Logical or.
        /// </summary>
        Or
    }
}
