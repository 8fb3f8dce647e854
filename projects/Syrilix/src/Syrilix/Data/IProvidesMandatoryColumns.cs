using System.Collections.Generic;

namespace Syrilix.Data
{
    /// <summary>
    /// A connection whose provider needs some columns in every synchronization, whatever the
    /// mapping holds (e.g. a file's path and content).
    /// </summary>
    public interface IProvidesMandatoryColumns
    {
        List<string> MandatoryColumns { get; }
    }
}
