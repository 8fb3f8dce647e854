/*
 * Unit tests pinning down how ConnectionEventConverter turns a ConnectionDefinition into event
 * data. The instance Convert method yields an object carrying name, scheduling, direction,
 * providers, sync type, filter, disabled-operation and conflict-resolution values. The static
 * ConvertLegacy method yields a string dictionary keyed by Providers and Trial. Every test builds
 * a fresh ConnectionDefinition, sets only the fields under test, calls the converter once and
 * asserts the resulting properties. The tests treat DataEntityDefinitions[0] as the left side and
 * [1] as the right side, and rely on a new definition already holding both entries.
 */
using System;
using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Syrilix.Data.Synchronization.MainSystem.Test
{
    [TestClass]
    public class ConnectionEventConverterTest
    {
        /// <summary>
        /// MSTest creates a new test-class instance for each test method, so each test gets its own
        /// converter. Only the Convert tests use this field, since ConvertLegacy is called
        /// statically.
        /// </summary>
        private readonly ConnectionEventConverter _connectionEventConverter = new ConnectionEventConverter();

        /// <summary>
        /// ExpectedException makes the test pass only when the call throws exactly
        /// ArgumentNullException. No assert follows because the exception ends the method.
        /// </summary>
        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void ConvertToConnectionEventData_WhenConnectionDefinitionIsNull_ThrowsArgumentNullException()
        {
            _connectionEventConverter.Convert(null);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WhenConnectionDefinitionIsNotNull_ReturnsConnectionEventData()
        {
            // Passing a default-constructed definition shows Convert copes with every field left
            // at its default, including the two entity definitions it reads.
            var connectionDefinition = new ConnectionDefinition();

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.IsNotNull(result);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_ReturnsCorrectName()
        {
            // Name is the only field set, and it is expected to come through on the result
            // unchanged.
            var connectionDefinition = new ConnectionDefinition
            {
                Name = "TestName"
            };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual("TestName", result.Name);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithSchedulingEnabled_ReturnsCorrectIsScheduled()
        {
            // IsEnabled on the definition surfaces as IsScheduled on the result. The next test
            // checks the false case, so both values are covered.
            var connectionDefinition = new ConnectionDefinition
            {
                IsEnabled = true
            };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.IsTrue(result.IsScheduled);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithSchedulingDisabled_ReturnsCorrectIsScheduled()
        {
            var connectionDefinition = new ConnectionDefinition
            {
                IsEnabled = false
            };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.IsFalse(result.IsScheduled);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithBiDirectional_ReturnsCorrectDirection()
        {
            var connectionDefinition = new ConnectionDefinition();
            // Both sides marked BiDirectional are expected to map to
            // SynchronizationType.BiDirectional.
            connectionDefinition.DataEntityDefinitions[0].Type = EntityDirection.BiDirectional;
            connectionDefinition.DataEntityDefinitions[1].Type = EntityDirection.BiDirectional;

            var result = _connectionEventConverter.Convert(connectionDefinition);

            // The result uses Base.SynchronizationType, a different enum from the EntityDirection
            // values set on the entity definitions.
            Assert.AreEqual(Base.SynchronizationType.BiDirectional, result.Direction);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithLeftToRight_ReturnsCorrectDirection()
        {
            var connectionDefinition = new ConnectionDefinition();
            // The left entity typed Right and the right entity typed Left is the pairing expected
            // to give LeftToRight. The next test swaps the two types and expects RightToLeft.
            connectionDefinition.DataEntityDefinitions[0].Type = EntityDirection.Right;
            connectionDefinition.DataEntityDefinitions[1].Type = EntityDirection.Left;

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual(Base.SynchronizationType.LeftToRight, result.Direction);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithRightToLeft_ReturnsCorrectDirection()
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[0].Type = EntityDirection.Left;
            connectionDefinition.DataEntityDefinitions[1].Type = EntityDirection.Right;

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual(Base.SynchronizationType.RightToLeft, result.Direction);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_ReturnsCorrectProviderLeft()
        {
            var connectionDefinition = new ConnectionDefinition();
            // Distinct names on the two sides show that ProviderLeft is taken from index 0. The
            // following test mirrors this for ProviderRight and index 1.
            connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName = "myProvider";
            connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName = "otherProvider";

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual("myProvider", result.ProviderLeft);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_ReturnsCorrectProviderRight()
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName = "otherProvider";
            connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName = "myProvider";

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual("myProvider", result.ProviderRight);
        }

        /// <summary>
        /// Each row holds leftProvider, rightProvider and the expected SyncType, in the order of
        /// the test method's parameters. The first seven rows put a listed provider on the left and
        /// the next seven put the same names on the right. So a match on either side gives File;
        /// for example, ("something", "Syrilix.Ftp.Provider") expects File.
        /// </summary>
        private static IEnumerable<object[]> ProviderNameToSyncTypeMapping()
        {
            yield return new object[] { "Syrilix.FileSystem.Provider", "something", "File" };
            yield return new object[] { "Syrilix.Ftp.Provider", "something", "File" };
            yield return new object[] { "Syrilix.Dropbox.Provider", "something", "File" };
            yield return new object[] { "Syrilix.Box.Provider", "something", "File" };
            yield return new object[] { "Syrilix.GoogleDrive.Provider", "something", "File" };
            yield return new object[] { "Syrilix.AzureBlobStorage.Provider", "something", "File" };
            yield return new object[] { "Syrilix.SharePoint.FastFileUpload.Provider", "something", "File" };

            yield return new object[] { "something", "Syrilix.FileSystem.Provider", "File" };
            yield return new object[] { "something", "Syrilix.Ftp.Provider", "File" };
            yield return new object[] { "something", "Syrilix.Dropbox.Provider", "File" };
            yield return new object[] { "something", "Syrilix.Box.Provider", "File" };
            yield return new object[] { "something", "Syrilix.GoogleDrive.Provider", "File" };
            yield return new object[] { "something", "Syrilix.AzureBlobStorage.Provider", "File" };
            yield return new object[] { "something", "Syrilix.SharePoint.FastFileUpload.Provider", "File" };

            // Neither name appears in the rows above, and this is the only row expecting Data.
            yield return new object[] { "something", "somethingElse", "Data" };
        }

        /// <summary>
        /// DynamicDataSourceType.Method tells MSTest to call ProviderNameToSyncTypeMapping and run
        /// this test once per yielded array, 15 runs in all.
        /// </summary>
        [TestMethod]
        [DynamicData(nameof(ProviderNameToSyncTypeMapping), DynamicDataSourceType.Method)]
        public void ConvertToConnectionEventData_ReturnsCorrectSyncType(string leftProvider, string rightProvider, string syncType)
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName = leftProvider;
            connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName = rightProvider;

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual(syncType, result.SyncType);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithSharePointProviderAndListsUrl_ReturnsSyncTypeData()
        {
            var connectionDefinition = new ConnectionDefinition();
            // Syrilix.SharePoint.Provider is not among the providers in the mapping above. For it,
            // the expected SyncType depends on the Url field inside the semicolon-separated
            // ConnectionString.
            connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName = "Syrilix.SharePoint.Provider";
            // Here the Url path begins with /Lists/, and the expected SyncType is Data. The right
            // side is an unlisted name, so the result hinges on the left entity.
            connectionDefinition.DataEntityDefinitions[0].ConnectionString = "Field1=something;Url=https://mysharepoint.com/Lists/MyLists;Field2=somethingElse";
            connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName = "something";

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual("Data", result.SyncType);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithSharePointProvider_WithoutListsUrl_ReturnsSyncTypeFile()
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName = "Syrilix.SharePoint.Provider";
            // Here Lists appears only as a later path segment after /Something/, and the expected
            // SyncType is File. So the word Lists somewhere in the URL is not enough to give Data.
            connectionDefinition.DataEntityDefinitions[0].ConnectionString = "Field1=something;Url=https://mysharepoint.com/Something/Lists;Field2=somethingElse";
            connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName = "something";

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual("File", result.SyncType);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithLeftSelectStatement_ReturnsCorrectFiltersUsed()
        {
            var connectionDefinition = new ConnectionDefinition();
            // A SelectStatement on the left side alone is enough for FiltersUsed to be true. The
            // next test does the same for the right side, and the one after shows FiltersUsed is
            // false when neither side sets one.
            connectionDefinition.DataEntityDefinitions[0].SelectStatement = "myFilter";

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.IsTrue(result.FiltersUsed);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithRightSelectStatemen_ReturnsCorrectFiltersUsed()
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[1].SelectStatement = "myFilter";

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.IsTrue(result.FiltersUsed);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithoutSelectStatement_ReturnsCorrectFiltersUsed()
        {
            var connectionDefinition = new ConnectionDefinition();

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.IsFalse(result.FiltersUsed);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_ReturnsCorrectLeftDisabledOperations()
        {
            var connectionDefinition = new ConnectionDefinition();
            // Each side's DisabledOperations array is joined with a plain comma and no spaces. For
            // example, {"operation1", "operation2"} becomes "operation1,operation2".
            connectionDefinition.DataEntityDefinitions[0].DisabledOperations = new[] { "operation1", "operation2" };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual("operation1,operation2", result.DisabledOperationsLeft);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_ReturnsCorrectRightDisabledOperations()
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[1].DisabledOperations = new[] { "operation1", "operation2" };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual("operation1,operation2", result.DisabledOperationsRight);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_ReturnsCorrectDisabledOperationsOfBothSides()
        {
            var connectionDefinition = new ConnectionDefinition();
            // Different lists on the two sides check that each result property takes only its own
            // side's operations rather than a merged string.
            connectionDefinition.DataEntityDefinitions[0].DisabledOperations = new[] { "leftOperation1", "leftOperation2" };
            connectionDefinition.DataEntityDefinitions[1].DisabledOperations = new[] { "rightOperation1", "rightOperation2" };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual("leftOperation1,leftOperation2", result.DisabledOperationsLeft);
            Assert.AreEqual("rightOperation1,rightOperation2", result.DisabledOperationsRight);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithFailAndAbort_ReturnsCorrectConflictResolution()
        {
            // The result's ConflictResolution is compared with the mode enum passed to
            // ConflictResolutionDescription, not with the description object. One test per mode
            // covers FailAndAbort, WarnAndContinue, KeepBoth and WinnerLoser.
            var connectionDefinition = new ConnectionDefinition
            {
                ConflictResolution =
                    new ConflictResolutionDescription(ConflictResolutionMode.FailAndAbort)
            };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual(ConflictResolutionMode.FailAndAbort, result.ConflictResolution);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithWarnAndContinue_ReturnsCorrectConflictResolution()
        {
            var connectionDefinition = new ConnectionDefinition
            {
                ConflictResolution =
                    new ConflictResolutionDescription(ConflictResolutionMode.WarnAndContinue)
            };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual(ConflictResolutionMode.WarnAndContinue, result.ConflictResolution);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithKeepBoth_ReturnsCorrectConflictResolution()
        {
            var connectionDefinition = new ConnectionDefinition
            {
                ConflictResolution =
                    new ConflictResolutionDescription(ConflictResolutionMode.KeepBoth)
            };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual(ConflictResolutionMode.KeepBoth, result.ConflictResolution);
        }

        [TestMethod]
        public void ConvertToConnectionEventData_WithWinnerLoser_ReturnsCorrectConflictResolution()
        {
            var connectionDefinition = new ConnectionDefinition
            {
                ConflictResolution =
                    new ConflictResolutionDescription(ConflictResolutionMode.WinnerLoser)
            };

            var result = _connectionEventConverter.Convert(connectionDefinition);

            Assert.AreEqual(ConflictResolutionMode.WinnerLoser, result.ConflictResolution);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void ConvertToLegacyEventData_WhenConnectionDefinitionIsNull_ThrowsArgumentNullException()
        {
            // ConvertLegacy is static and checks both arguments. This test and the next each pass
            // a single null to show that either argument alone triggers ArgumentNullException.
            ConnectionEventConverter.ConvertLegacy(null, "orderNumber");
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void ConvertToLegacyEventData_WhenOrderNumberIsNull_ThrowsArgumentNullException()
        {
            ConnectionEventConverter.ConvertLegacy(new ConnectionDefinition(), null);
        }

        [TestMethod]
        public void ConvertToLegacyEventData_WhenConnectionDefinitionAndOrderNumberAreNotNull_ReturnsEmptyDictionary()
        {
            var connectionDefinition = new ConnectionDefinition();

            // Only the result's non-null value and its Dictionary<string, string> type are
            // asserted here. The keys are checked by the tests that follow.
            var result = ConnectionEventConverter.ConvertLegacy(connectionDefinition, "orderNumber");

            Assert.IsNotNull(result);
            Assert.IsInstanceOfType(result, typeof(Dictionary<string, string>));
        }

        [TestMethod]
        public void ConvertToLegacyEventData_ReturnsCorrectProviders()
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName = "leftProvider";
            connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName = "rightProvider";

            var result = ConnectionEventConverter.ConvertLegacy(connectionDefinition, "orderNumber");

            // Providers joins the left and then the right ProviderInvariantName with a comma,
            // taking index 0 before index 1.
            Assert.AreEqual("leftProvider,rightProvider", result["Providers"]);
        }

        [TestMethod]
        public void ConvertToLegacyEventData_WithOrderNumberEqualsTrial_ReturnsCorrectTrialFlag()
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName = "leftProvider";
            connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName = "rightProvider";

            // The mixed-case "tRial" still yields "yes", so the order number is matched against
            // trial without regard to case.
            var result = ConnectionEventConverter.ConvertLegacy(connectionDefinition, "tRial");

            Assert.AreEqual("yes", result["Trial"]);
        }

        [TestMethod]
        public void ConvertToLegacyEventData_WithOrderNumberNotEqualsTrial_ReturnsCorrectTrialFlag()
        {
            var connectionDefinition = new ConnectionDefinition();
            connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName = "leftProvider";
            connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName = "rightProvider";

            // Any other order number gives "no". The Trial flag is stored as the string "yes" or
            // "no" rather than a boolean.
            var result = ConnectionEventConverter.ConvertLegacy(connectionDefinition, "something");

            Assert.AreEqual("no", result["Trial"]);
        }
    }
}
