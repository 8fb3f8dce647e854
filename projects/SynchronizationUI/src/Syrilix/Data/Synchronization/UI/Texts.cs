/*
 * Exposes each view-model text as a property that reads the string resource named exactly like the
 * property. All reads go through one ResourceManager over the Texts resources embedded in this
 * assembly. The manager is created on the first read and reused, and every property then calls
 * Get, which asks it for the string in Culture. No string is cached here, so each read does a
 * fresh lookup, and a change of Culture affects every later read.
 */
using System.Globalization;
using System.Resources;

namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// The view models' texts, read from the embedded Texts.resx; titles and descriptions of commands and
    /// properties are also looked up by name (&lt;key&gt;Title, &lt;key&gt;Description).
    /// </summary>
    internal static class Texts
    {
        /// <summary>
        /// Empty until ResourceManager is first read; nothing here resets it.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The base name must match the embedded resource's manifest name (default namespace plus
        /// file name). If no resources exist under it, GetString throws
        /// MissingManifestResourceException at the first lookup rather than here.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Syrilix.Data.Synchronization.UI.Texts", typeof(Texts).Assembly));

        /// <summary>
        /// Null unless set: a null culture makes ResourceManager use the thread's current UI
        /// culture, falling back to the neutral resources for keys a culture lacks.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returns null when the resources hold no string under the name, so a key missing from
        /// Texts.resx shows up as a null text, not an error.
        /// </summary>
        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// From here on every key is the property's own name via nameof, so renaming a property
        /// renames the key it reads, and the resource entry must be renamed with it. For example,
        /// ConnectionNameTitle reads the entry ConnectionNameTitle.
        /// </summary>
        internal static string ConnectionNameDescription => Get(nameof(ConnectionNameDescription));
        internal static string ConnectionNameTitle => Get(nameof(ConnectionNameTitle));
        internal static string ConnectionStringTitle => Get(nameof(ConnectionStringTitle));
        internal static string ConnectionTypeDescription => Get(nameof(ConnectionTypeDescription));
        internal static string ConnectionTypeTitle => Get(nameof(ConnectionTypeTitle));
        internal static string DefaultConnectionStringDescription => Get(nameof(DefaultConnectionStringDescription));
        internal static string DeleteConnectionDescription => Get(nameof(DeleteConnectionDescription));
        internal static string DeleteConnectionTitle => Get(nameof(DeleteConnectionTitle));
        internal static string DeleteLogsDescription => Get(nameof(DeleteLogsDescription));
        internal static string DeleteLogsTitle => Get(nameof(DeleteLogsTitle));
        /// <summary>
        /// Texts for a dialog come as a Text and Title pair under the same stem, as here and for
        /// the log level and support package message boxes.
        /// </summary>
        internal static string DeletionProtectionExplanationDialogText => Get(nameof(DeletionProtectionExplanationDialogText));
        internal static string DeletionProtectionExplanationDialogTitle => Get(nameof(DeletionProtectionExplanationDialogTitle));
        internal static string DeletionProtectionThresholdDescription => Get(nameof(DeletionProtectionThresholdDescription));
        internal static string DeletionProtectionThresholdTitle => Get(nameof(DeletionProtectionThresholdTitle));
        internal static string DisabledOperationsDescription => Get(nameof(DisabledOperationsDescription));
        internal static string DisabledOperationsTitle => Get(nameof(DisabledOperationsTitle));
        internal static string DynamicColumnsDescription => Get(nameof(DynamicColumnsDescription));
        internal static string DynamicColumnsTitle => Get(nameof(DynamicColumnsTitle));
        internal static string EmptyMappingErrorMessage => Get(nameof(EmptyMappingErrorMessage));
        internal static string EntityNameDescription => Get(nameof(EntityNameDescription));
        internal static string EntityNameTitle => Get(nameof(EntityNameTitle));
        internal static string EntityTypeDescription => Get(nameof(EntityTypeDescription));
        internal static string EntityTypeTitle => Get(nameof(EntityTypeTitle));
        internal static string InstallingLicenseErrorMessage => Get(nameof(InstallingLicenseErrorMessage));
        internal static string IntervalDescription => Get(nameof(IntervalDescription));
        internal static string IntervalTitle => Get(nameof(IntervalTitle));
        internal static string InvalidMappingErrorMessage => Get(nameof(InvalidMappingErrorMessage));
        internal static string LastSynchronizationSummaryDescription => Get(nameof(LastSynchronizationSummaryDescription));
        /// <summary>
        /// This pair ends in DisplayName rather than Title, so its resource entry must be
        /// LastSynchronizationSummaryDisplayName.
        /// </summary>
        internal static string LastSynchronizationSummaryDisplayName => Get(nameof(LastSynchronizationSummaryDisplayName));
        internal static string LogLevelDialogText => Get(nameof(LogLevelDialogText));
        internal static string LogLevelDialogTitle => Get(nameof(LogLevelDialogTitle));
        internal static string MappingLoadMessage => Get(nameof(MappingLoadMessage));
        /// <summary>
        /// Keys are matched letter for letter, so this name and its resource entry must be changed
        /// together.
        /// </summary>
        internal static string MappingVerficationErrorMessage => Get(nameof(MappingVerficationErrorMessage));
        internal static string MaximumConsecutiveErrorsDescription => Get(nameof(MaximumConsecutiveErrorsDescription));
        /// <summary>
        /// Three separate entries for one setting: a Name, a Title and a Description, each its own
        /// key.
        /// </summary>
        internal static string MaximumConsecutiveErrorsName => Get(nameof(MaximumConsecutiveErrorsName));
        internal static string MaximumConsecutiveErrorsTitle => Get(nameof(MaximumConsecutiveErrorsTitle));
        internal static string NextRunDescription => Get(nameof(NextRunDescription));
        internal static string NextRunTitle => Get(nameof(NextRunTitle));
        /// <summary>
        /// A few keys, such as OpenLicenseFile and SaveSupportFilesPackage, carry no Title or
        /// Description suffix and are read as single texts.
        /// </summary>
        internal static string OpenLicenseFile => Get(nameof(OpenLicenseFile));
        internal static string OpenLogFileDescription => Get(nameof(OpenLogFileDescription));
        internal static string OpenLogFileTitle => Get(nameof(OpenLogFileTitle));
        internal static string OpenLogsFolderDescription => Get(nameof(OpenLogsFolderDescription));
        internal static string OpenLogsFolderTitle => Get(nameof(OpenLogsFolderTitle));
        internal static string OpenPreviewDescription => Get(nameof(OpenPreviewDescription));
        internal static string OpenPreviewTitle => Get(nameof(OpenPreviewTitle));
        internal static string PasswordDescription => Get(nameof(PasswordDescription));
        internal static string PasswordTitle => Get(nameof(PasswordTitle));
        internal static string PrimaryKeyDescription => Get(nameof(PrimaryKeyDescription));
        internal static string PrimaryKeyTitle => Get(nameof(PrimaryKeyTitle));
        internal static string ProviderDescription => Get(nameof(ProviderDescription));
        /// <summary>
        /// Message texts such as this one sit between the Title and Description pairs in
        /// alphabetical order; the order of properties has no effect on lookup.
        /// </summary>
        internal static string ProviderNotAvailableMessage => Get(nameof(ProviderNotAvailableMessage));
        internal static string ProviderTitle => Get(nameof(ProviderTitle));
        /// <summary>
        /// Entries ending in ActionName give a command's label separately from its Title, e.g. this
        /// one and VerifyConnectionStringActionName.
        /// </summary>
        internal static string RefreshAuthenticationTokenActionName => Get(nameof(RefreshAuthenticationTokenActionName));
        internal static string RefreshAuthenticationTokenDescription => Get(nameof(RefreshAuthenticationTokenDescription));
        internal static string RefreshAuthenticationTokenTitle => Get(nameof(RefreshAuthenticationTokenTitle));
        internal static string ReplicationKeyDescription => Get(nameof(ReplicationKeyDescription));
        internal static string ReplicationKeyTitle => Get(nameof(ReplicationKeyTitle));
        internal static string SaveSupportFilesPackage => Get(nameof(SaveSupportFilesPackage));
        internal static string SchedulingEnabledDescription => Get(nameof(SchedulingEnabledDescription));
        internal static string SchedulingEnabledTitle => Get(nameof(SchedulingEnabledTitle));
        internal static string SelectStatementDescription => Get(nameof(SelectStatementDescription));
        internal static string SelectStatementTitle => Get(nameof(SelectStatementTitle));
        internal static string SpecificConnectionStringDescription => Get(nameof(SpecificConnectionStringDescription));
        /// <summary>
        /// The SupportsFilePackageCreated stem covers two message boxes, one under ErrorMessageBox
        /// and one under MessageBox, each with Text and Title keys.
        /// </summary>
        internal static string SupportsFilePackageCreatedErrorMessageBoxText => Get(nameof(SupportsFilePackageCreatedErrorMessageBoxText));
        internal static string SupportsFilePackageCreatedErrorMessageBoxTitle => Get(nameof(SupportsFilePackageCreatedErrorMessageBoxTitle));
        internal static string SupportsFilePackageCreatedMessageBoxText => Get(nameof(SupportsFilePackageCreatedMessageBoxText));
        internal static string SupportsFilePackageCreatedMessageBoxTitle => Get(nameof(SupportsFilePackageCreatedMessageBoxTitle));
        internal static string SynchronizationAbortedText => Get(nameof(SynchronizationAbortedText));
        internal static string SynchronizationDirectionDescription => Get(nameof(SynchronizationDirectionDescription));
        internal static string SynchronizationDirectionTitle => Get(nameof(SynchronizationDirectionTitle));
        internal static string UpdateLicenseTitle => Get(nameof(UpdateLicenseTitle));
        internal static string VerifyConnectionStringActionName => Get(nameof(VerifyConnectionStringActionName));
        internal static string VerifyConnectionStringDescription => Get(nameof(VerifyConnectionStringDescription));
        internal static string VerifyConnectionStringTitle => Get(nameof(VerifyConnectionStringTitle));
        /// <summary>
        /// The three Verify pairs for primary key, replication key and select statement each match
        /// a property pair above (PrimaryKey, ReplicationKey, SelectStatement).
        /// </summary>
        internal static string VerifyPrimaryKeyDescription => Get(nameof(VerifyPrimaryKeyDescription));
        internal static string VerifyPrimaryKeyTitle => Get(nameof(VerifyPrimaryKeyTitle));
        internal static string VerifyReplicationKeyDescription => Get(nameof(VerifyReplicationKeyDescription));
        internal static string VerifyReplicationKeyTitle => Get(nameof(VerifyReplicationKeyTitle));
        internal static string VerifySelectStatementDescription => Get(nameof(VerifySelectStatementDescription));
        internal static string VerifySelectStatementTitle => Get(nameof(VerifySelectStatementTitle));
        /// <summary>
        /// Like every property here, this is evaluated on each read. Views that keep the returned
        /// string keep the text of the culture in force when they read it.
        /// </summary>
        internal static string WriteOnlyDescription => Get(nameof(WriteOnlyDescription));
        internal static string WriteOnlyTitle => Get(nameof(WriteOnlyTitle));
    }
}
