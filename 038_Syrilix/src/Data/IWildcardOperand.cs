/*
 * Contract for operands that yield a value and a matching regex from a DataRow.
 */
using System.Data;
using System.Text.RegularExpressions;

namespace Syrilix.Data
{
    internal interface IWildcardOperand
    {
        bool ContainsWildcards { get; }
        string GetValue(DataRow row);
        Regex CreateRegex(DataRow row, bool isCaseSensitive);        
    }
}
