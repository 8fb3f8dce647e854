namespace Syrilix.Data
{
    /// <summary>
    /// Creates <see cref="IRowCondition"/>s.
    /// </summary>
    internal interface IRowConditionFactory
    {
        /// <summary>
        /// Determines whether this instance can handle the given syntax element.
        /// </summary>
        /// <param name="syntaxTreeElement">The syntax element.</param>
        /// <returns>
        ///   <c>true</c> if this instance can handle the given syntax element; otherwise, <c>false</c>.
        /// </returns>
        bool CanHandle(SyntaxTreeElement syntaxTreeElement);

        /// <summary>
        /// Creates the specified syntax element.
        /// </summary>
        /// <param name="syntaxTreeElement">The syntax element.</param>
        /// <returns>A new instance of the row condition.</returns>
        IRowCondition Create(SyntaxTreeElement syntaxTreeElement);
    }
}
