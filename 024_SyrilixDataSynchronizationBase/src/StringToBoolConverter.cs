/*
 * Turns a string cell into a bool using the configured true and false word lists; null-equivalent
 * values become false rather than null.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data.Synchronization.Base
{
    internal class StringToBoolConverter : IDataColumnConverter
  {
    private readonly IEnumerable<string> _falseEquivalentValues;
    private readonly IEnumerable<object> _nullEquivalentValues;
    private readonly IEnumerable<string> _trueEquivalentValues;

    public StringToBoolConverter(IEnumerable<string> trueEquivalentValues, IEnumerable<string> falseEquivalentValues, IEnumerable<object> nullEquivalentValues)
    {
      _trueEquivalentValues = trueEquivalentValues;
      _falseEquivalentValues = falseEquivalentValues;
      _nullEquivalentValues = nullEquivalentValues;
    }

    public object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value)
    {
      if (_nullEquivalentValues.Contains(value))
      {
        return false;
      }

      var valueString = (string)value;

      // Matching is done on the trimmed, lowercased text, so with the default lists " Ja " becomes
      // true.
      if (_trueEquivalentValues.Contains(valueString.Trim().ToLower()))
      {
        return true;
      }

      if (_falseEquivalentValues.Contains(valueString.Trim().ToLower()))
      {
        return false;
      }

      // Strings in neither list go to bool.Parse, which accepts "True" or "false" in any case and
      // throws FormatException otherwise, for example for "maybe".
      return bool.Parse(valueString);
    }
  }
}
