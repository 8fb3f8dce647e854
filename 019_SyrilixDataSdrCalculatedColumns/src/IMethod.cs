/*
 * Callable contract made of a settable map from names to objects and an Invoke that returns an
 * untyped result.
 */
using System.Collections.Generic;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    public interface IMethod
    {
        IDictionary<string, object> Arguments { get; set; }
        object Invoke();
    }
}
