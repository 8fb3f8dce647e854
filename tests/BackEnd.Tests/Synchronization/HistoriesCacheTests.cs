using System;
using System.IO;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Synchronization.MainSystem;
using Syrilix.Data.Synchronization.Persistence;
using Xunit;

namespace BackEnd.Tests.Synchronization
{
    /// <summary>
    /// The back end's cache of recent histories per connection, over histories in a file persistence.
    /// </summary>
    public class HistoriesCacheTests : IDisposable
    {
        private readonly string _dataDirectory = Path.Combine(Path.GetTempPath(), "histories-" + Guid.NewGuid().ToString("N"));

        public HistoriesCacheTests()
        {
            Directory.CreateDirectory(_dataDirectory);
        }

        public void Dispose()
        {
            Directory.Delete(_dataDirectory, true);
        }

        [Fact]
        public void A_name_first_read_with_a_small_count_gives_the_larger_count_asked_for_later()
        {
            var persistence = new FilePersistenceProvider(_dataDirectory);
            string first = "First " + Guid.NewGuid().ToString("N"), second = "Second " + Guid.NewGuid().ToString("N");
            foreach (var name in new[] { first, second })
            {
                var history = persistence.GetHistory(name);
                for (int run = 0; run < 3; run++)
                {
                    var start = new DateTime(2024, 5, 1, 8, run, 0);
                    history.Add(new SynchronizationStatistics { StartTime = start, EndTime = start.AddSeconds(30) });
                }
            }
            var cache = new HistoriesCache(persistence);

            cache.GetHistories(new[] { first }, MaximumNumber.Two);
            cache.GetHistories(new[] { second }, MaximumNumber.One);

            Assert.Equal(2, cache.GetHistories(new[] { second }, MaximumNumber.Two)[second].Count());
        }
    }
}
