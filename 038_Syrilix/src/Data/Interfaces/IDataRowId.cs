using System;

namespace Syrilix.Data.Interfaces
{
    /// <summary>
    /// Represents the ID of a <see cref="System.Data.DataRow"/>.
    /// </summary>
    public interface IDataRowId : IFormattable
    {
        /// <summary>
        /// Transforms to array.
        /// </summary>
        object[] ToArray();
    }
}
