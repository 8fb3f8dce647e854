namespace Syrilix.Data.Sdr.CalculatedColumns
{
    /// <summary>
    /// Represents a lazy evaluated value.
    /// </summary>
    internal interface ILazy<out T>
    {
        /// <summary>
        /// Gets the value of this <see cref="ILazy&lt;T&gt;"/>..
        /// </summary>
        /// <value>The value.</value>
        T Value { get; }
    }
}
