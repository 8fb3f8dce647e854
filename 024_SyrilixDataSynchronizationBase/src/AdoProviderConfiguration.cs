/*
 * Holds the settings for one ADO provider, each copied once by the constructor into the property
 * of the same meaning. Most properties are read-only afterwards, but IsExplicitlyDocumented and
 * Tags have setters, so other code can change them after construction.
 */
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class AdoProviderConfiguration
    {
        /// <summary>
        /// The parameter order differs from the order of the assignments below. Callers must pass
        /// arguments in the order declared here, not in the order the properties are listed.
        /// </summary>
        public AdoProviderConfiguration(
            string invariantName,
            bool warnIfNotInstalled,
            bool hasSelectStatement,
            bool logsRowErrors,
            bool supportsKeepBoth,
            bool isExplicitlyDocumented,
            bool isWriteOnlyEntity,
            bool isWriteOnlyRowEntity,
            string faqLink,
            string helpLink,
            ConnectionStringValidation connectionStringValidation,
            IEnumerable<string> extendedMetadata)
        {
            InvariantName = invariantName;
            WarnIfNotInstalled = warnIfNotInstalled;
            HasSelectStatement = hasSelectStatement;
            HelpLink = helpLink;
            LogsRowErrors = logsRowErrors;
            IsExplicitlyDocumented = isExplicitlyDocumented;
            IsWriteOnlyEntity = isWriteOnlyEntity;
            IsWriteOnlyRowEntity = isWriteOnlyRowEntity;
            FaqLink = faqLink;
            SupportsKeepBoth = supportsKeepBoth;
            ConnectionStringValidation = connectionStringValidation;
            ExtendedMetadata = extendedMetadata;
        }
        
        public string InvariantName { get; }

        public string HelpLink { get; }

        public string FaqLink { get; }

        public bool HasSelectStatement { get; }

        public bool WarnIfNotInstalled { get; }

        public bool LogsRowErrors { get; }

        public bool IsExplicitlyDocumented { get; set; }

        public bool IsWriteOnlyEntity { get; }

        public bool IsWriteOnlyRowEntity { get; }

        public bool SupportsKeepBoth { get; }

        public ConnectionStringValidation ConnectionStringValidation { get; }

        public IEnumerable<string> ExtendedMetadata { get; }

        /// <summary>
        /// No constructor parameter sets this property, so it stays null until a caller assigns it.
        /// </summary>
        public string[] Tags { get; set; }
    }
}
