/*
 * Units of time in which an interval can be expressed.
 */
namespace Syrilix.Data.Synchronization.UI.MMC;

public enum IntervalUnit
{
    Minute,
    Hour,
    Day
}
