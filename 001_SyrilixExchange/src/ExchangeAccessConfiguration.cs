/*
 * Holds the settings used to reach an Exchange server: address, version, user, authentication,
 * certificate checking and mailbox impersonation.
 */
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Web;


namespace Syrilix.Exchange
{
    public class ExchangeAccessConfiguration
    {
        /// <summary>
        /// Nullable, so a version can be left unset.
        /// </summary>
        public ExchangeVersion? Version { get; set; }

        public string Url { get; set; }

        public string Username { get; set; }

        public bool IgnoreSsl { get; set; }

        public bool UseImpersonation { get; set; }

        public string MailboxUser { get; set; }

        public IAuthentication Authentication { get; set; }
    }
}
