/*
 * Answers two questions about property names: whether a name is public, according to the
 * configured PublicFields, and whether a name is unusable with a given Exchange version.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Syrilix.Common.Collections;
using Syrilix.Common;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Stores configured property names.
    /// </summary>
    internal class  PropertyConfiguration
    {
        #region Web.config configured Properties

        private static readonly ICollection<string> PublicFields =
            Configuration.PublicFields;

        #endregion

        /// <summary>
        /// Property paths that are not available, keyed by version; only Exchange2007_SP1 has
        /// entries, so for every other version no name is reported as unsupported.
        /// </summary>
        private static readonly Dictionary<ExchangeVersion, string[]> UnsupportedPropertyNames =
            new Dictionary<ExchangeVersion, string[]>
            {
                { ExchangeVersion.Exchange2007_SP1, new string[]
                    {
                        "Item.DateTimeSent",
                        "Item.DateTimeReceived",
                        "Item.DateTimeCreated",
                        "Item.LastModifiedTime",
                        "Appointment.Conflicts"
                    }
                }
            };

        public static bool IsUnsupported([NotNull] string propertyName, ExchangeVersion version)
        {
            ErrorHandling.CheckForNull("propertyName", propertyName);

            string[] unsupportedProperties;
            // Compares the whole name case-insensitively, so "item.datetimesent" matches while a
            // longer path such as "Item.DateTimeSent.Date" does not.
            if (UnsupportedPropertyNames.TryGetValue(version, out unsupportedProperties))
                return unsupportedProperties.Any(x => String.Compare(x, propertyName, StringComparison.InvariantCultureIgnoreCase) == 0);

            return false;
        }

        public static bool IsPublic(string propertyName)
        {
            return PublicFields.Contains(propertyName);
        }
    }
}
