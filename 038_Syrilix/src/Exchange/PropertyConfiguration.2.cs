/*
 * Decides which item property names are treated as unsupported, using wildcard patterns. One list
 * applies only when the requested version is Exchange2007_SP1, and the other applies to every
 * version. IsPublic separately excludes two exact names from the public property list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal static class PropertyConfiguration
    {
        /// <summary>
        /// Checked only for Exchange2007_SP1; these entries have no wildcard, but because matching
        /// is unanchored they also match longer names that contain them, such as
        /// "PhoneNumbers.Home".
        /// </summary>
        private static readonly List<string> _ignoredPropertiesFor2007 = new List<string>
                                                                         {
                                                                             "EmailAddresses",
                                                                             "PhysicalAddresses",
                                                                             "PhoneNumbers",
                                                                             "ImAddresses"
                                                                         };

        /// <summary>
        /// Checked for every version. "*" stands for any run of characters and "." is literal, so
        /// "Sender*" covers both "Sender" and "Sender.Address", and "*.MailboxType" covers nested
        /// names such as "From.MailboxType".
        /// </summary>
        private static readonly List<string> _ignoredPropertyNames = new List<string>
                                                                     {
                                                                         "EntityExtractionResult*",
                                                                         "*.MailboxType",
                                                                         "Flag.*",
                                                                         "ReceivedBy.*",
                                                                         "ExtendedProperties*",
                                                                         "AllowedResponseActions*",
                                                                         "ReminderDueBy*",
                                                                         "IsReminderSet*",
                                                                         "ReminderMinutesBeforeStart*",
                                                                         "Attachments*",
                                                                         "StoreEntryId*",
                                                                         "OnlineMeetingSettings*",
                                                                         "WebClientEditFormQueryString*",
                                                                         "WebClientReadFormQueryString*",
                                                                         "EntityExtractionResult*",
                                                                         "ParentFolderId*",
                                                                         "MimeContent*",
                                                                         "Flag*",
                                                                         "IsAssociated*",
                                                                         "IsOnlineMeeting*",
                                                                         "ArchiveTag*",
                                                                         "PolicyTag*",
                                                                         "Birthday*",
                                                                         "Photo*",
                                                                         "PostalAddressIndex*",
                                                                         "WeddingAnniversary*",
                                                                         "MSExchangeCertificate*",
                                                                         "UserSMIMECertificate*",
                                                                         "ContactSource*",
                                                                         "HasPicture*",
                                                                         "DelegationState*",
                                                                         "Mode*",
                                                                         "IsTeamTask*",
                                                                         "IsDeliveryReceiptRequested*",
                                                                         "ConversationIndex*",
                                                                         "Sender*",
                                                                         "ReceivedBy*",
                                                                         "ReceivedRepresenting*",
                                                                         "OriginalStart*",
                                                                         "AppointmentReplyTime*",
                                                                         "ConferenceType*",
                                                                         "AllowNewTimeProposal*",
                                                                         "IconIndex*"
                                                                     };

        public static bool IsUnsupported(string propertyName, ExchangeVersion version)
        {
            // && binds tighter than ||, so this reads as (Exchange2007_SP1 and in the 2007 list)
            // or in the general list. "PhoneNumbers" is unsupported only on Exchange2007_SP1,
            // while "Attachments" is unsupported on every version.
            return version == ExchangeVersion.Exchange2007_SP1 && ContainsMatch(_ignoredPropertiesFor2007, propertyName) || ContainsMatch(_ignoredPropertyNames, propertyName);
        }

        private static bool ContainsMatch(IEnumerable<string> propertyList, string propertyName)
        {
            // Each pattern becomes a case-insensitive regex by escaping dots and turning "*" into
            // ".*", and the regexes are rebuilt on every call. No ^ or $ is added and IsMatch
            // searches the whole string, so "Mode*" also matches a name like "DisplayMode".
            return propertyList.Select(x => "(?i)" + x.Replace(".", @"\.").Replace("*", ".*")).Any(x => Regex.IsMatch(propertyName, x));
        }

        public static bool IsPublic(string name)
        {
            // Exact, case-sensitive comparison: only "Recurrence" and "ItemClass" are non-public,
            // so "recurrence" counts as public.
            return name != "Recurrence" && name != "ItemClass";
        }
    }
}
