/*
 * Lists the three kinds of change a RecordOperation can carry.
 */
namespace Syrilix.Data.Sdr.Operations
{
    public enum Operation
    {
        Update,
        Insert,
        Delete
    }
}
