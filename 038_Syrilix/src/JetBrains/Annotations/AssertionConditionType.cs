namespace JetBrains.Annotations
{
    /// <summary>
    /// Specifies the condition type of an assertion.
    /// </summary>
    internal enum AssertionConditionType
    {
        /// <summary>
        /// The value must be true.
        /// </summary>
        IS_TRUE = 0,

        /// <summary>
        /// The value must be false.
        /// </summary>
        IS_FALSE = 1,

        /// <summary>
        /// The value must be null.
        /// </summary>
        IS_NULL = 2,

        /// <summary>
        /// The value must not be null.
        /// </summary>
        IS_NOT_NULL = 3
    }
}
