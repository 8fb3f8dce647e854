/*
 * Holds the fixed strings the provider shares: its name, the ID column and Row parameter names,
 * connection-string keys, and one alias table per item type that maps native Exchange property
 * paths to SharePoint-style column names. ExchangeBaseDataCommand registers the five alias tables
 * under NamingScheme.SharePoint in its constructor. Its aliaser loads the matching table when the
 * connection asks for that scheme.
 */
using System.Collections.Generic;

namespace Syrilix.Exchange
{
    public static class Constants
    {
        public const string ProviderName = "Syrilix.Data.ExchangeProvider";
        /// <summary>
        /// DataAdapter writes a GUID string into this column for each new DataTable row, and
        /// InsertCommand overwrites it with the id of the created item; commands also read the
        /// parameter of this name to find the item to change.
        /// </summary>
        public const string IdFieldName = "ID";
        /// <summary>
        /// Commands expect the DataRow being written under this parameter name; CanBeUpdated skips
        /// it so it is never sent to Exchange as a field value.
        /// </summary>
        public const string RowParameterName = "Row";

        /// <summary>
        /// DataConnection reads these keys; an empty or missing Version value leaves the Exchange
        /// version null.
        /// </summary>
        public const string ConnectionStringExchangeVersion = "Version";
        public const string ConnectionStringMailboxUser = "Email";
        public const string ConnectionStringNamingScheme = "NamingScheme";
        public const string ConnectionStringIgnoreSsl = "TrustAllSSL";
        public const string ConnectionStringImpersonation = "Impersonation";
        public const string ProviderFieldnameAppointmentIsCancelled = "iscancelled";
        public const string SharePointFieldnameAppointmentIsCancelled = "eventcanceled";
        public const string ConnectionStringRecursive = "recursive";

        #region Code Categories

        public const string CodeCategory = "Code";

        #endregion

        /// <summary>
        /// Keys are dotted native property paths and values are the column names used under the
        /// SharePoint scheme; for example a contact's PhysicalAddresses.Business.City appears as
        /// WorkCity.
        /// </summary>
        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityContact =
            new Dictionary<string, string>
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

        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityTask =
            new Dictionary<string, string>
            {
                { "Body.Text", "Body" },
                { "Importance", "Priority" },
                { "Subject", "Title" }
            };

        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityAppointment =
            new Dictionary<string, string>
            {
                { "Subject", "Title" },
                { "Body.Text", "Description" },
                { "Start", "EventDate" },
                { "TimeZone", "TimeZoneDescription" },
                { "IsAllDayEvent", "fAllDayEvent" },
                { "IsRecurring", "fRecurrence" }
            };

        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityMail =
            new Dictionary<string, string>
            {
                { "Subject", "Title" },
                { "Body.Text", "Body" }
            };

        public static readonly Dictionary<string, string> FieldAliasesForSharePointCompatibilityNote =
            new Dictionary<string, string>
            {
                { "TextBody.Text", "Title" }
            };
    }
}
