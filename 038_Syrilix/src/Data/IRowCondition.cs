namespace Syrilix.Data
{
    /// <summary>
    /// Defines a row condition.
    /// </summary>
    internal interface IRowCondition
    {
        /// <summary>
        /// Determines whether the given row satisifes the condition.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <returns>
        ///   <c>true</c> if the row satisifes the condition; otherwise, <c>false</c>.
        /// </returns>
        bool IsSatisfied(System.Data.DataRow row);
    }
}
