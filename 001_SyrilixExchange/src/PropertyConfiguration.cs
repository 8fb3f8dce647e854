using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	/// <summary>
	/// Decides which schema properties are skipped and which are hidden from public access.
	/// </summary>
	internal static class PropertyConfiguration
	{
		/// <summary>
		/// Skipped only when the server version is exactly Exchange2007_SP1.
		/// </summary>
		private static readonly List<string> _ignoredPropertiesFor2007 = new List<string>
		{
			"EmailAddresses",
			"PhysicalAddresses",
			"PhoneNumbers",
			"ImAddresses"
		};

		/// <summary>
		/// Patterns are case-insensitive; "*" matches any run of characters and "." is literal.
		/// Matching is unanchored, so a pattern can hit anywhere in the name.
		/// </summary>
		private static readonly List<string> _ignoredPropertyNames = new List<string>
		{
			"EntityExtractionResult*", // Extremely buggy on older Exchange versions. Also: Exchange Online currently throws an exception saying .SyncData :-P
			"*.MailboxType", // Buggy. Considered deprecated.
			"Flag.*", // Covered by other flag properties
			"ReceivedBy.*", // Covered by other flag properties
			"ExtendedProperties*", // Always empty in current use cases
			"AllowedResponseActions*", // Not supported by Exchange 2007, useless in any case
			"ReminderDueBy*", // Not supported by Exchange 2007, useless in any case
			"IsReminderSet*", // Not supported by Exchange 2007, useless in any case
			"ReminderMinutesBeforeStart*", // Not supported by Exchange 2007, useless in any case
			"Attachments*", // Collection with empty items - useless unless you load the attachments.
			"StoreEntryId*", // Useless in any case
			"OnlineMeetingSettings*", // Useless in any case
			"WebClientEditFormQueryString*", // Useless in any case
			"WebClientReadFormQueryString*", // Useless in any case
			"EntityExtractionResult*", // Extremely buggy: Exchange Online currently throws an exception saying .SyncData :-P
			"ParentFolderId*", // In any case readable via the folder.Id
			"MimeContent*", // Would bloat up configuration files. Can be easily loaded on demand in case it is needed.
			"Flag*", // Contains mostly NULLs, rest is empty - useless.
			"IsAssociated*", // Most likely useless in any case
			"IsOnlineMeeting*", // Useless in any case (Exchange Online)
			"ArchiveTag*", // Useless in any case
			"PolicyTag*", // Useless in any case
			"Birthday*", // Useless in any case
			"Photo*", // Useless in any case
			"PostalAddressIndex*", // Useless in any case
			"WeddingAnniversary*", // Useless in any case
			"MSExchangeCertificate*", // Useless in any case
			"UserSMIMECertificate*", // Useless in any case
			"ContactSource*", // Useless in any case
			"HasPicture*", // Useless in any case
			"DelegationState*", // Useless in any case
			"Mode*", // Useless in any case
			"IsTeamTask*", // Useless in any case
			"IsDeliveryReceiptRequested*", // Useless in any case
			"ConversationIndex*", // Useless in any case
			"Sender*", // Only usable for Exchange 2013 onwards
			"ReceivedBy*", // Useless in any case
			"ReceivedRepresenting*", // Useless in any case
			"OriginalStart*", // Useless in any case (calendar property)
			"AppointmentReplyTime*", // Useless in any case (calendar property)
			"ConferenceType*", // Useless in any case (calendar property)
			"AllowNewTimeProposal*", // Useless in any case (calendar property)
			"IconIndex*" // Useless in any case (calendar property)
		};

		public static bool IsUnsupported(string propertyName, ExchangeVersion version)
		{
			// && binds tighter than ||, so the general list applies to every version and the 2007
			// list only to Exchange2007_SP1.
			return version == ExchangeVersion.Exchange2007_SP1 && ContainsMatch(_ignoredPropertiesFor2007, propertyName) || ContainsMatch(_ignoredPropertyNames, propertyName);
		}

		private static bool ContainsMatch(IEnumerable<string> propertyList, string propertyName)
		{
			// Example: "Flag.*" becomes "(?i)Flag\..*", which matches "Flag.Status" and also any
			// name containing "flag." later on.
			return propertyList.Select(x => "(?i)" + x.Replace(".", @"\.").Replace("*", ".*"))
				.Any(x => Regex.IsMatch(propertyName, x));
		}

		/// <summary>
		/// Only Recurrence and ItemClass are hidden; every other name counts as public.
		/// </summary>
		public static bool IsPublic(string name)
		{
			// Non-generic fields that are exposed by explicit properties
			return name != "Recurrence" && name != "ItemClass";
		}
	}
}
