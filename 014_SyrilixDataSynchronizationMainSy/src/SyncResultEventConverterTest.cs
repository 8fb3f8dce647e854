/*
 * Unit tests for SyncResultEventConverter.Convert. Each test builds a SynchronizationStatistics
 * with StatisticsBuilder, setting only the value under test, converts it and checks one property
 * of the returned SyncResultEventData. Together they pin down how counts are carried across, how
 * the duration is derived from the start and end times, how intentionally skipped items are
 * totalled, and how the aborted flag and the aborting error choose among Success, Cancelled and
 * Error.
 */
using Syrilix.Data.Synchronization.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Syrilix.Data.Synchronization.MainSystem.Test
{
    [TestClass]
    public class SyncResultEventConverterTest
    {
        /// <summary>
        /// MSTest creates a new instance of the test class for each test method, so this converter
        /// is not state carried between tests.
        /// </summary>
        private readonly SyncResultEventConverter _syncResultEventConverter = new SyncResultEventConverter();

        [TestMethod]
        public void Convert_WhenCalledWithNull_ReturnsSyncResultEventData()
        {
            // Null input must still yield a SyncResultEventData rather than throw; only the
            // result's type is checked, not its contents.
            var result = _syncResultEventConverter.Convert(null);

            Assert.IsInstanceOfType(result, typeof(SyncResultEventData));
        }

        [TestMethod]
        public void Convert_WhenCalledWithStatistics_ReturnsSyncResultEventData()
        {
            // Uses all builder defaults: zero counts, null collections and error, and minimum
            // start and end times.
            var statistics = new StatisticsBuilder().Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.IsInstanceOfType(result, typeof(SyncResultEventData));
        }

        [TestMethod]
        public void Convert_ReturnsSyncResultEventDataWithCorrectDuration()
        {
            var startTime = new global::System.DateTime(2023, 1, 1, 0, 0, 0);
            var endTime = new global::System.DateTime(2023, 1, 1, 10, 20, 30);
            // End minus start gives 10 hours 20 minutes 30 seconds, which the converter must
            // report unchanged as Duration.
            var expectedDuration = endTime - startTime;
            var statistics = new StatisticsBuilder()
                .WithStartTime(startTime)
                .WithEndTime(endTime)
                .Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(expectedDuration, result.Duration);
        }

        [TestMethod]
        public void Convert_ReturnsSyncResultEventDataWithCorrectSkippedIntentionally()
        {
            // Two reasons with counts 1 and 2; SkippedIntentionally is expected to be their sum,
            // 3.
            var skipped = new[]
            {
                new SkippedItems { Count = 1, Reason = "ReasonNumberOne" },
                new SkippedItems { Count = 2, Reason = "ReasonNumberTwo" }
            };
            var statistics = new StatisticsBuilder().WithSkippedItems(skipped).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(1 + 2, result.SkippedIntentionally);
        }

        [TestMethod]
        public void Convert_ReturnsSyncResultEventDataWithCorrectSuccessfullySynchronized()
        {
            var statistics = new StatisticsBuilder().WithSuccessfulCount(9).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(9, result.SuccessfullySynchronized);
        }

        [TestMethod]
        public void Convert_ReturnsSyncResultEventDataWithCorrectSuccessfulCount()
        {
            // Checks the same property as the previous test with a different value, so a converter
            // that returns a fixed number cannot pass both.
            var statistics = new StatisticsBuilder().WithSuccessfulCount(42).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(42, result.SuccessfullySynchronized);
        }

        [TestMethod]
        public void Convert_ReturnsSyncResultEventDataWithCorrectSkippedDueToErrorCount()
        {
            var statistics = new StatisticsBuilder().WithSkippedDueToErrorCount(21).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(21, result.SkippedDueToError);
        }

        [TestMethod]
        public void Convert_ReturnsSyncResultEventDataWithCorrectWarningCount()
        {
            var statistics = new StatisticsBuilder().WithWarningCount(36).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(36, result.WarningCount);
        }

        [TestMethod]
        public void Convert_ReturnsSyncResultEventDataWithCorrectUnchangedCount()
        {
            var statistics = new StatisticsBuilder().WithUnchangedCount(45).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(45, result.Unchanged);
        }

        [TestMethod]
        public void Convert_WithAbortedButWithoutAbortingError_ReturnsSyncResultEventDataWithSynchronizationResult_Cancelled()
        {
            // An aborted run with no aborting error maps to Cancelled.
            var statistics = new StatisticsBuilder().WithIsAborted(true).WithAbortingError(null).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(ShortSynchronizationResult.Cancelled, result.SynchronizationResult);
        }

        [TestMethod]
        public void Convert_WithAbortedAndAbortingError_ReturnsSyncResultEventDataWithSynchronizationResult_Error()
        {
            // Any non-null error combined with the aborted flag maps to Error instead of
            // Cancelled; the error's context, message and details play no part in the assertion.
            var error = new Error(context: "test", message: "message", details: "details", innerError: null);
            var statistics = new StatisticsBuilder().WithIsAborted(true).WithAbortingError(error).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(ShortSynchronizationResult.Error, result.SynchronizationResult);
        }

        [TestMethod]
        public void Convert_WithoutAborted_ReturnsSyncResultEventDataWithSynchronizationResult_Success()
        {
            // One item skipped due to error is set to show that error-skipped items alone do not
            // turn a non-aborted run into Error.
            var statistics = new StatisticsBuilder().WithIsAborted(false).WithSkippedDueToErrorCount(1).Create();

            var result = _syncResultEventConverter.Convert(statistics);

            Assert.AreEqual(ShortSynchronizationResult.Success, result.SynchronizationResult);
        }
    }
}
