namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// How many items a run skipped for one reason.
    /// </summary>
    public class SkippedItems : ISkippedItems
    {
        public int Count { get; set; }

        public string Reason { get; set; }
    }
}
