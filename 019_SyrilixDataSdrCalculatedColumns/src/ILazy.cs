/*
 * Covariant read-only wrapper that exposes a single value of type T.
 */
namespace Syrilix.Data.Sdr.CalculatedColumns
{
    interface ILazy<out T>
    {
        T Value { get; }
    }
}
