using System.Collections.Generic;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    /// <summary>
    /// Method used in formulas of calculated columns.
    /// </summary>
    internal interface IMethod
    {
        /// <summary>
        /// Invokes this instance.
        /// </summary>
        object Invoke();

        /// <summary>
        /// Gets or sets the arguments.
        /// </summary>
        /// <value>
        /// The arguments.
        /// </value>
        IDictionary<string, object> Arguments { get; set; }
    }
}
