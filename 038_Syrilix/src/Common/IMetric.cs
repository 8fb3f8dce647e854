using System.Threading.Tasks;

namespace Syrilix.Common
{
    /// <summary>
    /// Defines a metric.
    /// </summary>
    internal interface IMetric
    {
        /// <summary>
        /// Gets the name of the metric.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a description of they metric.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the metric value.
        /// </summary>
        Task<long> GetValue();
    }
}
