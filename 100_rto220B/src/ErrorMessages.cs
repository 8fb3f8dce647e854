using System;
using System.Collections.Generic;

namespace rto220B
{
    internal class ErrorMessages : MessageTranslationTable
    {
        #region Messages

        private pZm<String, string> messages = null;
        protected internal ErrorMessages()
        {
            // Maps English message keys to Japanese text. A key missing from this list is returned
            // unchanged by E.
            messages = new pZm<string, string>();

            // Lookup
            messages.ts("Either a recipient_id or recipient_screen_name must be specified when sending a direct message.", "„ÉÄ„Ç§„É¨„ÇØ„Éà„É°„ÉÉ„Çª„Éº„Ç∏„ÇíÈ&#129;ö‰ø°„Åô„ÇãÂ†¥Âêà„ÅØ„ÄÅrecipient_id„Åæ„Åü„ÅØrecipient_screen_name„ÅÆ„ÅÑ„Åö„Çå„Åã„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("You must provide valid coordinates, IP address, query, or attributes.", "ÊúâÂäπ„Å™Â∫ßÊ®ô„ÄÅIP„Ç¢„Éâ„É¨„Çπ„ÄÅ„ÇØ„Ç®„É™„Éº„ÄÅ„Åæ„Åü„ÅØÂ±ûÊÄß„ÇíÊèê‰æõ„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("SearchTerms must be specified.", "SearchTerms„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("Oauth access token/secret must be specified.", "„É¶„Éº„Ç∂„Éº/„Éë„Çπ„ÉØ„Éº„Éâ„Åæ„Åü„ÅØOAuth„Ç¢„Ç¨„Çª„Çπ„Éà„Éº„ÇØ„É≥/„Ç∑„Éº„ÇØ„É¨„ÉÉ„Éà„ÅÆ„ÅÑ„Åö„Çå„Åã„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("The '{0}' attribute must be specified.", "'{0}'Â±ûÊÄß„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("Either a screen name or user Id must be specified to call this operation with app-only authentication.", "„Åì„ÅÆÊìç‰Ωú„ÇíË™çË®º„Å™„Åó„ÅßÂëº„Å≥Âá∫„Åô„Å´„ÅØ„ÄÅÁîªÈù¢Âêç„Åæ„Åü„ÅØ„É¶„Éº„Ç∂„ÉºID„ÅÆ„ÅÑ„Åö„Çå„Åã„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("You must use user authentication to interact with this table.", "„Åì„ÅÆ„ÉÜ„Éº„Éñ„É´„Å®ÂØæË©±„Åô„Çã„Å´„ÅØ„ÄÅ„É¶„Éº„Ç∂„ÉºË™çË®º„Çí‰ΩøÁî®„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("Could not authenticate to Twitter. Please enter your user credentials to authenticate.", "Twitter„Åã„ÇâË™çË®º„ÇíÂèó„Åë„Çã„Åì„Å®„Åå„Åß„Åç„Åæ„Åõ„Çì„Åß„Åó„Åü„ÄÇË™çË®º„Åô„Çã„É¶„Éº„Ç∂„ÉºË≥áÊ†ºÊÉÖÂ†±„ÇíÂÖ•Âäõ„Åó„Å¶„Åè„ÅÜ„ÅÑ„ÄÇ");
            messages.ts("Could not authenticate to Twitter: {0}", "Twitter„Åã„ÇâË™çË®º„ÇíÂèó„Åë„Çã„Åì„Å®„Åå„Åß„Åç„Åæ„Åõ„Çì„Åß„Åó„Åü: {0}");
            messages.ts("The user_id or screen_name must be specified.", "user_id„Åæ„Åü„ÅØscreen_name„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("The OperationName must be specified.", "OperationName„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("The OAuthClientId and OAuthClientSecret connection properties must be specified.", "OAuthClientId„Å®OAuthClientSecret„ÅÆÊé•Á∂ö„ÉÄ„É≥„Éó„É≠„Éë„ÉÜ„Ç£„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("Invalid AuthMode. Set AuthMode to 'Web' or 'App'.", "ÁÑ°Âäπ„Å™AuthMode„Åß„Åô„ÄÇAuthMode„Çí'Web'„Åæ„Åü„ÅØ'App'„Å´Ë®≠ÂÆö„Åó„Å¶„Åè„ÅÜ„ÅÑ„ÄÇ");
            messages.ts("Authentication is required in all requests to Twitter. Please set the OAuth connection properties.", "Twitter„Å∏„ÅÆË¶ÅÊ±Ç„Å´„ÅØ„Åô„Åπ„Å¶Ë™çË®º„ÅåÂøÖË¶Å„Åß„Åô„ÄÇOAuthÊé•Á∂ö„Éó„É≠„Éë„ÉÜ„Ç£„ÇíË®≠ÂÆö„Åó„Å¶„Åè„ÅÜ„ÅÑ„ÄÇ");
            messages.ts("You must specify the SearchTerms, User, or List fields to retrieve Tweets with application-only authentication.", "Application-OnlyË™çË®º„Çí‰ΩøÁî®„Åó„Å¶„ÉÑ„Ç§„Éº„Éà„ÇíÂèñÂæó„Åô„Çã„Å´„ÅØ„ÄÅSearchTerms„ÄÅUser„ÄÅ„Åæ„Åü„ÅØList„Éï„Ç£„Éº„É´„Éâ„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");
            messages.ts("You must specify the Subscriber, Member, Owner, or ListId fields to retrieve Lists with application-only authentication.", "Application-OnlyË™çË®º„Çí‰ΩøÁî®„Åó„Å¶„É™„Çπ„Éà„ÇíÂèñÂæó„Åô„Çã„Å´„ÅØ„ÄÅSubscriber„ÄÅMember„ÄÅOwner„ÄÅ„Åæ„Åü„ÅØListId„Éï„Ç£„Éº„É´„Éâ„ÇíÊåáÂÆö„Åô„ÇãÂøÖË¶Å„Åå„ÅÇ„Çä„Åæ„Åô„ÄÇ");

        }

        /// <summary>
        /// Returns an error message based on the requested error code and property key.
        /// </summary>
        /// <param name="code">Requested Error Code</param>
        /// <param name="key">Requested Property Key</param>
        /// <returns>error message</returns>
        public String E(String code, string key)
        {
            // The key itself is the fallback. A localized text replaces it only for code MessageTableErrors.x and
            // only when a non-empty entry exists.
            string message = key;
            if (code.Equals(MessageTableErrors.x))
            {
                string localized = messages.R(key);
                if (!TextHelpers.lk(localized)) message = localized;
            }
            return message;
        }
        #endregion

        ///////////// Utility

		public static ProviderException b(String code, string message, params object[] args)
        {
            // All errors are built with the shared instance F, so they use this message table.
            ProviderException error = MessageTableErrors.c(F, code, message, args);
            return error;
        }

		public static ErrorMessages F = new ErrorMessages();
    }
}
