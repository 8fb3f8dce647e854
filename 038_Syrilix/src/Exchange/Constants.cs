using System.Collections.Generic;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Provider constants.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The name of the provider.
        /// </summary>
        public const string ProviderName = "Syrilix.Data.ExchangeProvider";

        /// <summary>
        /// The special ID field name.
        /// </summary>
        public const string IdFieldName = "ID";

        /// <summary>
        /// The row parameter name.
        /// </summary>
        public const string RowParameterName = "Row";

        /// <summary>
        /// The Exchange connection string version field name.
        /// Used to determine the Exchange version.
        /// </summary>
        public const string ConnectionStringExchangeVersion = "Version";

        /// <summary>
        /// The Exchange connection string mailbox user field name.
        /// Used to connect to other user mailboxes within the same organization (Impersonation or delegated permission).
        /// </summary>
        public const string ConnectionStringMailboxUser = "Email";

        /// <summary>
        /// The Exchange connection string naming scheme field name.
        /// Used to determine how property names are normalized.
        /// </summary>
        public const string ConnectionStringNamingScheme = "NamingScheme";

        /// <summary>
        /// The Exchange connection string ignore SSL errors field name.
        /// </summary>
        public const string ConnectionStringIgnoreSsl = "TrustAllSSL";

        /// <summary>
        /// The Exchange connection string impersonation field name.
        /// </summary>
        public const string ConnectionStringImpersonation = "Impersonation";

        /// <summary>
        /// A fake property name, which exists in SharePoint in a different form and needs to be converted.
        /// </summary>
        public const string ProviderFieldnameAppointmentIsCancelled = "iscancelled";

        /// <summary>
        /// Name of the 'IsCancelled' field in the SharePoint Calendar list.
        /// Exists only for SharePoint compatibility mode.
        /// </summary>
        public const string SharePointFieldnameAppointmentIsCancelled = "eventcanceled";

        /// <summary>
        /// Field name in connection string to specify the connection should be recursive.
        /// </summary>
        public const string ConnectionStringRecursive = "recursive";

        /// <summary>
        /// Possible compatibility mode field names for contacts.
        /// </summary>
        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityContact = new Dictionary<string, string>
            {
                { "Surname", "Title" },
                { "PhoneticLastName", "LastNamePhonetic" },
                { "GivenName", "FirstName" },
                { "PhoneticFirstName", "FirstNamePhonetic" },
                { "DisplayName", "FullName" },
                { "EmailAddresses.EmailAddress1.Address", "Email" },
                { "CompanyName", "Company" },
                { "PhoneNumbers.BusinessPhone", "WorkPhone" },
                { "PhoneNumbers.HomePhone", "HomePhone" },
                { "PhoneNumbers.MobilePhone", "CellPhone" },
                { "PhoneNumbers.BusinessFax", "WorkFax" },
                { "PhysicalAddresses.Business.Street", "WorkAddress" },
                { "PhysicalAddresses.Business.City", "WorkCity" },
                { "PhysicalAddresses.Business.PostalCode", "WorkZip" },
                { "PhysicalAddresses.Business.State", "WorkState" },
                { "PhysicalAddresses.Business.CountryOrRegion", "WorkCountry" },
                { "Body.Text", "Comments" },
                { "BusinessHomePage", "WebPage" }
            };

        /// <summary>
        /// Possible compatibility mode field names for tasks.
        /// </summary>
        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityTask = new Dictionary<string, string>
            {
                { "Body.Text", "Body" },
                { "Importance", "Priority" },
                { "Subject", "Title" }
            };

        /// <summary>
        /// Possible compatibility mode field names for appointments.
        /// </summary>
        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityAppointment = new Dictionary<string, string>
            {
                { "Subject", "Title" },
                { "Body.Text", "Description" },
                { "Start", "EventDate" },
                { "TimeZone", "TimeZoneDescription" },
                { "IsAllDayEvent", "fAllDayEvent" },
                { "IsRecurring", "fRecurrence" }
            };

        /// <summary>
        /// Possible compatibility mode field names for mails.
        /// </summary>
        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityMail = new Dictionary<string, string>
            {
                { "Subject", "Title" },
                { "Body.Text", "Body" }
            };

        /// <summary>
        /// Possible compatibility mode field names for notes.
        /// </summary>
        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityNote = new Dictionary<string, string>
            {
                { "TextBody.Text", "Title" }
            };

        /// <summary>
        /// Attribute name for code region.
        /// </summary>
        public const string CodeCategory = "Code";
    }
}
