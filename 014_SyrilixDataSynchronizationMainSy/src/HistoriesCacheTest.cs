/*
 * Tests for HistoriesCache. The cache takes a list of connection names and a MaximumNumber limit,
 * reads each connection's history through an IPersistenceProvider mock, and returns a dictionary
 * keyed by connection name. Each test sets GetHistory on the mock to return generated entries,
 * calls GetHistories, sometimes calls UpdateHistory and then GetHistories again, and checks the
 * returned entries. Moq's Verify counts how often persistence was read. A count of one after
 * repeated requests means later answers must come from memory; a count of two expects a re-read
 * when a larger limit follows an update. Private helpers build random entries dated within the
 * last 60 days and run the parameterized scenarios.
 */
using FluentAssertions;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;
using Moq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Syrilix.Data.Synchronization.MainSystem.Test
{
    /// <summary>
    /// MSTest creates a new instance of this class for each test method, so the instance mocks
    /// start without setups in every test; only the static _random is shared.
    /// </summary>
    [TestClass]
    public class HistoriesCacheTest
    {
        #region Fields

        /// <summary>
        /// Used both as the name in each request list and as the key read from the returned
        /// dictionary; the count helpers add firstConnection and lastConnection beside it.
        /// </summary>
        private const string DEFAULT_CONNECTION_NAME = "connection";

        /// <summary>
        /// Static, so a single generator is created once and shared by every test; it supplies the
        /// day offsets drawn in GetHistoryEntry.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// Stands in for storage: each test sets GetHistory on it, and Verify counts those calls to
        /// tell cached answers from fresh reads.
        /// </summary>
        private readonly Mock<IPersistenceProvider> _persistenceProvider = new Mock<IPersistenceProvider>();

        /// <summary>
        /// Has no setups; it is only passed on to the Connection constructor.
        /// </summary>
        private readonly Mock<ILicense> _license = new Mock<ILicense>();

        /// <summary>
        /// Replaced with a new cache in SetUp before each test.
        /// </summary>
        private HistoriesCache _historiesCache;

        #endregion Fields

        #region Initialization

        [TestInitialize]
        public void SetUp()
        {
            // The cache gets the mock's Object, so every persistence read it makes goes through
            // the GetHistory setup of the running test.
            _historiesCache = new HistoriesCache(_persistenceProvider.Object);
            // Clears recorded invocations, so the Times.Exactly counts in the tests start from
            // zero here.
            _persistenceProvider.ResetCalls();
            // Reset runs after ResetCalls, so any GetHistory call it made would count toward the
            // later Verify totals.
            _historiesCache.Reset();
        }

        #endregion Initialization

        #region Tests

        [TestMethod]
        public void GetHistoriesWithEmptyConnectionListReturnsNoHistories()
        {
            // Every name gets an empty list, so any entry in the result could not have come from
            // storage.
            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns(new List<ISynchronizationStatistics>());

            // With no names requested, the expected dictionary has no keys at all.
            var result = _historiesCache.GetHistories(new List<string>(), MaximumNumber.All);

            result.Should().BeEmpty();
        }

        [TestMethod]
        public void GetHistoriesWithNullConnectionListReturnsNoHistories()
        {
            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns(new List<ISynchronizationStatistics>());

            // A null name list is expected to act like an empty one and give an empty dictionary,
            // not an exception.
            var result = _historiesCache.GetHistories(null, MaximumNumber.All);

            result.Should().BeEmpty();
        }

        [TestMethod]
        public void GetHistoriesReturnsDescendingHistoryList()
        {
            // Ten entries, sorted newest day first by the helper.
            var historyList = GetHistories(10);

            // The lambda returns the same list object on every call, whatever name is asked for.
            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns((string s) => historyList);

            // MaximumNumber.Ten equals the number of generated entries, so all ten are expected
            // back.
            var statistics = _historiesCache.GetHistories(new List<string> { DEFAULT_CONNECTION_NAME }, MaximumNumber.Ten);

            // The returned sequence is reversed before it is compared with the generated list.
            statistics[DEFAULT_CONNECTION_NAME].Reverse().Should().BeEquivalentTo(historyList);
        }

        [TestMethod]
        public void GetHistoriesWithAllReturnsAllHistoryEntriesAfterUpdate()
        {
            var historyList = GetHistories(5);
            var connectionDefinition = new ConnectionDefinition(DEFAULT_CONNECTION_NAME);
            // The same historyList object is handed to the Connection and to the mock setup, so a
            // fresh read from persistence would also see later additions.
            var connection = new Connection(connectionDefinition, historyList, _license.Object, null, ThreadPriority.Normal);

            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns((string s) => historyList);

            // First request with All; before is expected to hold all five entries.
            var before = _historiesCache.GetHistories(
                new List<string> { connectionDefinition.Name }, MaximumNumber.All);

            // This entry uses the 61-day bound, so its start time may fall anywhere among the
            // existing ones; only counts are checked in this test.
            var newEntry = GetHistoryEntry();
            historyList.Add(newEntry);

            // UpdateHistory receives the connection's History after the sixth entry was added to
            // the list.
            _historiesCache.UpdateHistory(connection.Name, connection.History);

            var after = _historiesCache.GetHistories(
                new List<string> { connectionDefinition.Name }, MaximumNumber.All);

            // Five before and six after: the update must show up in a later All request.
            before[DEFAULT_CONNECTION_NAME].Count().Should().Be(5);
            after[DEFAULT_CONNECTION_NAME].Count().Should().Be(6);
        }

        [TestMethod]
        public void TestWithFiveHistoryItemsAndTenNineTenMaxEntriesDoesNotReadAgain()
        {
            // Limits 10, 9, then 10 again over five entries; the first request asks for at least
            // as many as each later one, so one read is expected.
            GetHistories_WithMaxEntriesLessThenPriorValue_DoesNotReadAgain(5, 10, 9, 10);
        }

        [TestMethod]
        public void TestWithFiveHistoryItemsAndTenNineEightMaxEntriesDoesNotReadAgain()
        {
            // Limits 10, 9, 8 only shrink, so nothing beyond the first read should be needed.
            GetHistories_WithMaxEntriesLessThenPriorValue_DoesNotReadAgain(5, 10, 9, 8);
        }

        [TestMethod]
        public void TestWithFiftyHistoryItemsAndTenNineTenMaxEntriesDoesNotReadAgain()
        {
            // Fifty stored entries, more than any limit, with limits 10, 9, 10: the first read
            // must still serve the later two.
            GetHistories_WithMaxEntriesLessThenPriorValue_DoesNotReadAgain(50, 10, 9, 10);
        }

        [TestMethod]
        public void TestWithFiftyHistoryItemsAndTenNineEightMaxEntriesDoesNotReadAgain()
        {
            // Fifty stored entries with shrinking limits 10, 9, 8, again expecting a single read.
            GetHistories_WithMaxEntriesLessThenPriorValue_DoesNotReadAgain(50, 10, 9, 8);
        }

        [TestMethod]
        public void GetHistories_AfterCallWithMaxEntriesAll_DoesNotReadAgain()
        {
            var historyList = GetHistories(5);

            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns((string s) => historyList);

            _historiesCache.GetHistories(new List<string> { DEFAULT_CONNECTION_NAME }, MaximumNumber.All);
            // The cast value 15 need not be a named member of MaximumNumber, since C# enums hold
            // any value of their underlying type; after All, no limit should trigger a second
            // read.
            _historiesCache.GetHistories(new List<string> { DEFAULT_CONNECTION_NAME }, (MaximumNumber)15);

            _persistenceProvider.Verify(x => x.GetHistory(It.IsAny<string>()), Times.Exactly(1));
        }

        [TestMethod]
        public void GetHistoriesWithUnchangedCountDoesNotReadHistoryFromPersistence()
        {
            var historyList = GetHistories(10);
            var connectionDefinition = new ConnectionDefinition(DEFAULT_CONNECTION_NAME);
            var connection = new Connection(connectionDefinition, historyList, _license.Object, null, ThreadPriority.Normal);

            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns((string s) => historyList);

            // Asks for 5 of the ten stored entries.
            _historiesCache.GetHistories(new List<string> { connection.Name }, (MaximumNumber)5);

            var newEntry = GetHistoryEntry();
            historyList.Add(newEntry);

            // The connection's list now has eleven entries, but the next request still asks for
            // five.
            _historiesCache.UpdateHistory(connection.Name, connection.History);

            _historiesCache.GetHistories(new List<string> { connection.Name  }, (MaximumNumber)5);

            // Exactly one read: the second request of five is expected to be served from the cache
            // as changed by UpdateHistory.
            _persistenceProvider.Verify(x => x.GetHistory(It.IsAny<string>()), Times.Exactly(1));
        }

        [TestMethod]
        public void GetHistoriesWithUnchangedCountAfterUpdateReturnsUpdatedHistoryEntries()
        {
            var historyList = GetHistories(10);
            var connectionDefinition = new ConnectionDefinition(DEFAULT_CONNECTION_NAME);
            var connection = new Connection(connectionDefinition, historyList, _license.Object, null, ThreadPriority.Normal);

            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns((string s) => historyList);

            var before = _historiesCache.GetHistories(new List<string> { connection.Name }, (MaximumNumber)5);

            // Passing the newest existing start time makes GetHistoryEntry keep drawing until it
            // gets a later time, so newEntry is the newest entry of all.
            var newEntry = GetHistoryEntry(historyList.Max(x => x.StartTime));
            historyList.Add(newEntry);

            _historiesCache.UpdateHistory(connection.Name, connection.History);

            var after = _historiesCache.GetHistories(new List<string> { connection.Name }, (MaximumNumber)5);

            // newEntry is expected first, then the first four entries of before each shifted down
            // one place; before's fifth entry drops out of the five-entry result.
            after[connection.Name].ElementAt(0).Should().BeEquivalentTo(newEntry);
            after[connection.Name].ElementAt(1).Should().BeEquivalentTo(before[connection.Name].ElementAt(0));
            after[connection.Name].ElementAt(2).Should().BeEquivalentTo(before[connection.Name].ElementAt(1));
            after[connection.Name].ElementAt(3).Should().BeEquivalentTo(before[connection.Name].ElementAt(2));
            after[connection.Name].ElementAt(4).Should().BeEquivalentTo(before[connection.Name].ElementAt(3));
        }

        [TestMethod]
        public void GetHistoriesReturnsSortedHistoryEntries()
        {
            var historyList = GetHistories(10);

            // Each read gets historyList.Shuffle() instead of the sorted list, so the order the
            // cache receives is whatever that call yields.
            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns((string s) => historyList.Shuffle());

            var statistics = _historiesCache.GetHistories(new[] { DEFAULT_CONNECTION_NAME }, (MaximumNumber)5);

            // A limit of 5 over ten entries yields five.
            statistics[DEFAULT_CONNECTION_NAME].Count().Should().Be(5);

            // Index by index, the five results must match the first five entries of the
            // date-sorted list, newest day first.
            ShouldHaveEqualStartTime(historyList, statistics, 0);
            ShouldHaveEqualStartTime(historyList, statistics, 1);
            ShouldHaveEqualStartTime(historyList, statistics, 2);
            ShouldHaveEqualStartTime(historyList, statistics, 3);
            ShouldHaveEqualStartTime(historyList, statistics, 4);
        }

        [TestMethod]
        public void UpdateHistoryUpdatesCacheCorrectly()
        {
            var historyList = GetHistories(10);
            var connectionDefinition = new ConnectionDefinition(DEFAULT_CONNECTION_NAME);
            var connection = new Connection(connectionDefinition, historyList, _license.Object, null, ThreadPriority.Normal);

            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns((string s) => historyList);

            // Loads five entries into the cache.
            var before = _historiesCache.GetHistories(new List<string> { connectionDefinition.Name }, (MaximumNumber)5);

            var newEntry = GetHistoryEntry(historyList.Max(x => x.StartTime));
            historyList.Add(newEntry);

            _historiesCache.UpdateHistory(connection.Name, connection.History);

            // A limit of 6 after only five were loaded is larger, so a second read is expected
            // here.
            var after = _historiesCache.GetHistories(new List<string> { connectionDefinition.Name }, (MaximumNumber)6);

            // Be checks equality via Equals, unlike the member-by-member BeEquivalentTo used
            // elsewhere.
            after[DEFAULT_CONNECTION_NAME].ElementAt(0).Should().Be(newEntry);
            after[DEFAULT_CONNECTION_NAME].ElementAt(1).Should().Be(before[DEFAULT_CONNECTION_NAME].ElementAt(0));

            // Two reads in total: the initial load of five and the reload for six.
            _persistenceProvider.Verify(x => x.GetHistory(It.IsAny<string>()), Times.Exactly(2));
        }

        [TestMethod]
        public void HistoryCountWithOneEntryAndMaximumOneReturnsOne()
        {
            // One stored entry with a limit of one yields one.
            GetHistoriesReturnsCorrectNumberOfHistories(1, MaximumNumber.One, 1);
        }

        [TestMethod]
        public void HistoryCountWithOneEntryAndMaximumTwoReturnsOne()
        {
            // A limit above the stored count is expected to return only what exists: one entry
            // with Two gives one.
            GetHistoriesReturnsCorrectNumberOfHistories(1, MaximumNumber.Two, 1);
        }

        [TestMethod]
        public void HistoryCountWithOneEntryAndMaximumAllReturnsOne()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(1, MaximumNumber.All, 1);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesAndMaximumOneReturnsOne()
        {
            // Ten stored entries cut down to one by MaximumNumber.One.
            GetHistoriesReturnsCorrectNumberOfHistories(10, MaximumNumber.One, 1);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesAndMaximumTenReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(10, MaximumNumber.Ten, 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesAndMaximumTwentyReturnsTen()
        {
            // Twenty exceeds the ten stored entries, so the count is capped at ten.
            GetHistoriesReturnsCorrectNumberOfHistories(10, MaximumNumber.Twenty, 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesAndMaximumAllReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(10, MaximumNumber.All, 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneEntryBeforeAndMaximumOneReturnsOne()
        {
            // firstConnection with one entry exists in storage but is not requested; the requested
            // connection must still yield one.
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 1,
                historyCount: 10,
                lastHistoryCount: 0,
                maxEntries: MaximumNumber.One,
                expectedCount: 1);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneHundredEntriesBeforeAndMaximumOneReturnsOne()
        {
            // A much larger unrequested history stored before the requested one must not change
            // the requested count.
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 100,
                historyCount: 10,
                lastHistoryCount: 0,
                maxEntries: MaximumNumber.One,
                expectedCount: 1);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneEntryAfterAndMaximumOneReturnsOne()
        {
            // An unrequested lastConnection after the requested one, with a limit of one.
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 0,
                historyCount: 10,
                lastHistoryCount: 1,
                maxEntries: MaximumNumber.One,
                expectedCount: 1);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneHundredEntriesAfterAndMaximumOneReturnsOne()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 0,
                historyCount: 10,
                lastHistoryCount: 100,
                maxEntries: MaximumNumber.One,
                expectedCount: 1);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneEntryBeforeAndMaximumTenReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 1,
                historyCount: 10,
                lastHistoryCount: 0,
                maxEntries: MaximumNumber.Ten,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneHundredEntriesBeforeAndMaximumTenReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 100,
                historyCount: 10,
                lastHistoryCount: 0,
                maxEntries: MaximumNumber.Ten,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneEntryAfterAndMaximumTenReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 0,
                historyCount: 10,
                lastHistoryCount: 1,
                maxEntries: MaximumNumber.Ten,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneHundredEntriesAfterAndMaximumTenReturnsTen()
        {
            // A hundred unrequested entries after the requested ones; the limit of ten still
            // yields the requested connection's ten.
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 0,
                historyCount: 10,
                lastHistoryCount: 100,
                maxEntries: MaximumNumber.Ten,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneEntryBeforeAndMaximumTwentyReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 1,
                historyCount: 10,
                lastHistoryCount: 0,
                maxEntries: MaximumNumber.Twenty,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneHundredEntriesBeforeAndMaximumTwentyReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 100,
                historyCount: 10,
                lastHistoryCount: 0,
                maxEntries: MaximumNumber.Twenty,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneEntryAfterAndMaximumTwentyReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 0,
                historyCount: 10,
                lastHistoryCount: 1,
                maxEntries: MaximumNumber.Twenty,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneHundredEntriesAfterAndMaximumTwentyReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 0,
                historyCount: 10,
                lastHistoryCount: 100,
                maxEntries: MaximumNumber.Twenty,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneEntryBeforeAndMaximumAllReturnsTen()
        {
            // With All, only the requested connection's ten entries are expected, not those of the
            // extra connection.
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 1,
                historyCount: 10,
                lastHistoryCount: 0,
                maxEntries: MaximumNumber.All,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneHundredEntriesBeforeAndMaximumAllReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 100,
                historyCount: 10,
                lastHistoryCount: 0,
                maxEntries: MaximumNumber.All,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneEntryAfterAndMaximumAllReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 0,
                historyCount: 10,
                lastHistoryCount: 1,
                maxEntries: MaximumNumber.All,
                expectedCount: 10);
        }

        [TestMethod]
        public void HistoryCountWithTenEntriesOneHundredEntriesAfterAndMaximumAllReturnsTen()
        {
            GetHistoriesReturnsCorrectNumberOfHistories(
                firstHistoryCount: 0,
                historyCount: 10,
                lastHistoryCount: 100,
                maxEntries: MaximumNumber.All,
                expectedCount: 10);
        }

        #endregion Tests

        #region Methods

        /// <summary>
        /// Requests DEFAULT_CONNECTION_NAME three times, with limits cast from int to
        /// MaximumNumber, over historyCount generated entries, and expects exactly one GetHistory
        /// call in total.
        /// </summary>
        private void GetHistories_WithMaxEntriesLessThenPriorValue_DoesNotReadAgain(
            int historyCount, int firstMaxEntries, int secondMaxEntries, int thirdMaxEntries)
        {
            var historyList = GetHistories(historyCount);

            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                .Returns((string s) => historyList);

            _historiesCache.GetHistories(new List<string> { DEFAULT_CONNECTION_NAME }, (MaximumNumber)firstMaxEntries);
            _historiesCache.GetHistories(new List<string> { DEFAULT_CONNECTION_NAME }, (MaximumNumber)secondMaxEntries);
            _historiesCache.GetHistories(new List<string> { DEFAULT_CONNECTION_NAME }, (MaximumNumber)thirdMaxEntries);

            _persistenceProvider.Verify(x => x.GetHistory(It.IsAny<string>()), Times.Exactly(1));
        }

        /// <summary>
        /// Builds count entries newest day first; the loop index is unused and only repeats count
        /// times, so a count of 0 gives an empty list.
        /// </summary>
        private static IList<ISynchronizationStatistics> GetHistories(int count)
        {
            var historyList = new List<ISynchronizationStatistics>();
            for (var i = count - 1; i >= 0; i--)
            {
                historyList.Add(GetHistoryEntry());
            }

            // Sorting uses StartTime.Date only, and OrderByDescending is stable, so entries
            // sharing a day keep their creation order, which is ascending by exact time.
            return historyList.OrderByDescending(x => x.StartTime.Date).ToList();
        }

        private static ISynchronizationStatistics GetHistoryEntry()
        {
            // The bound of 61 days ago lies before any time the overload can draw (at most 59 days
            // back), so its loop ends after the first draw.
            return GetHistoryEntry(DateTime.Now.AddDays(-61));
        }

        /// <summary>
        /// Returns an ISynchronizationResult that callers use as ISynchronizationStatistics; its
        /// StartTime lies strictly after mustBeAfter.
        /// </summary>
        private static ISynchronizationResult GetHistoryEntry(DateTime mustBeAfter)
        {
            // Starting from MinValue forces at least one draw, even when mustBeAfter is itself
            // MinValue.
            var startTime = DateTime.MinValue;
            while (startTime <= mustBeAfter)
            {
                // Draws a whole-day offset of 0 to 59 back from now. Example: with mustBeAfter
                // three days ago, a draw of 3 or more days may be rejected and redrawn, while 0, 1
                // or 2 always pass.
                startTime = DateTime.Now.AddDays(-_random.Next(60));
            }

            // The start time is startTime and the second argument is the current time; the
            // remaining arguments are null or false.
            var statistics = new Common.SynchronizationStatistics(
                startTime, DateTime.Now, null, null, null, null, null, null, null, false, null);
            
            return new SynchronizationResult(statistics, SynchronizationDetails.None);
        }

        /// <summary>
        /// ElementAt throws when either sequence has no element at index, so callers must keep
        /// index below the returned count.
        /// </summary>
        private static void ShouldHaveEqualStartTime(
            IEnumerable<ISynchronizationStatistics> historyList,
            IDictionary<string, IEnumerable<ISynchronizationStatistics>> statistics,
            int index)
        {
            var left = historyList.ElementAt(index);
            var right = statistics[DEFAULT_CONNECTION_NAME].ElementAt(index);

            // Entries drawn with the same day offset differ only by the time between their
            // DateTime.Now calls, and the helper list orders them by date alone; the 10 ms
            // tolerance lets either of them stand at that index.
            Math.Abs((left.StartTime - right.StartTime).TotalMilliseconds).Should().BeLessThan(10);
        }

        private void GetHistoriesReturnsCorrectNumberOfHistories(
            int historyCount, MaximumNumber maxEntries, int expectedCount)
        {
            // Single-connection form: no extra connections before or after the requested one.
            GetHistoriesReturnsCorrectNumberOfHistories(0, historyCount, 0, maxEntries, expectedCount);
        }

        private void GetHistoriesReturnsCorrectNumberOfHistories(
            int firstHistoryCount,
            int historyCount,
            int lastHistoryCount,
            MaximumNumber maxEntries,
            int expectedCount)
        {
            // Fake store of named histories, holding up to three connections, of which only
            // DEFAULT_CONNECTION_NAME is requested.
            var histories = new Dictionary<string, IList<ISynchronizationStatistics>>();
            // Extra connections are added only when their count is positive.
            if (firstHistoryCount > 0)
            {
                histories.Add("firstConnection", GetHistories(firstHistoryCount));
            }

            histories.Add(DEFAULT_CONNECTION_NAME, GetHistories(historyCount));
            
            if (lastHistoryCount > 0)
            {
                histories.Add("lastConnection", GetHistories(lastHistoryCount));
            }

            _persistenceProvider.Setup(x => x.GetHistory(It.IsAny<string>()))
                                .Returns((string s) => histories[s]);

            var statistics = _historiesCache.GetHistories(new[] { DEFAULT_CONNECTION_NAME }, maxEntries);
            // The returned count must equal expectedCount, which is the smaller of the stored
            // count and the limit in every case above.
            statistics[DEFAULT_CONNECTION_NAME].Count().Should().Be(expectedCount);
            // One read overall means the cache must read only the connection it was asked for, not
            // firstConnection or lastConnection.
            _persistenceProvider.Verify(x => x.GetHistory(It.IsAny<string>()), Times.Exactly(1));
        }

        #endregion Methods
    }
}
