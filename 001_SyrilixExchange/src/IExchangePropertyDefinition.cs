/*
 * Describes a property by its name, value type and whether it is read-only.
 */
using System;

namespace Syrilix.Exchange
{
    public interface IExchangePropertyDefinition
    {
        string Name { get; }
        Type DataType { get; }
        bool ReadOnly { get; }
    }
}
