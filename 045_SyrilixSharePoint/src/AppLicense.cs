using System;
using System.Xml.Linq;
using System.Xml.XPath;
using Syrilix.Data.Licensing;
using Syrilix.Xml;
using Syrilix.Web;

namespace Syrilix.SharePoint
{
    public static class AppLicense
    {
        /// <summary>
        /// product license query url template
        /// </summary>
        private static string _licenseQueryUrlTemplate = "{0}/_api/SP.Utilities.Utility.getAppLicenseInformation%28guid%27{1}%27%29";

        private static string LICENSE_TOKEN_ITEMS_PATH = "//d:Items";

        private static string LICENSE_TOKEN_PATH = "//d:Items/d:element/d:RawXMLLicenseToken";

        // server to verify licenses
        private static readonly string VERIFICATION_REST_URL =
            "https://verificationservice.officeapps.live.com/ova/verificationagent.svc/rest/verify?token=";

        /// <summary>
        /// product id to verify license
        /// </summary>
        public static readonly string PRODUCT_ID = "{00000000-0000-0000-0000-000000000000}";

        /// <summary>
        /// Gets license token for product using static product id.
        /// </summary>
        /// <param name="appwebUrl">app web url</param>
        /// <param name="authentication">ws authentication object</param>
        /// <returns>product license</returns>
        public static string GetLicenseToken(string appwebUrl, IHttpWebRequestAuthentication authentication)
        {
            // Trailing slashes are removed so joining with "/_api" does not make a double slash.
            string siteUrlNoSlash = new Uri(appwebUrl).AbsoluteUri.TrimEnd('/');
            // query license information
            var request = new AuthenticatedWebRequest(
                Web.Http.CreateRestRequest(String.Format(
                    _licenseQueryUrlTemplate, 
                    siteUrlNoSlash, PRODUCT_ID.TrimStart('{').TrimEnd('}'))),
                   authentication);
            
            XDocument response;

            try
            {
                response = Web.Http.GetRestResponse(request);
            }
            catch (ArgumentNullException)
            {
                // Only ArgumentNullException is translated here; other failures reach the caller
                // as they are.
                throw new ArgumentNullException("There is no valid license for this user in SharePoint (OR) license cannot be obtained due to some error.");
            }
            // response may contain multiple license tokens
            if (!response.XPathSelectElement(LICENSE_TOKEN_ITEMS_PATH, response.GetNamespaceManager()).HasElements)
            {
                throw new LicenseNotFoundException("There are no valid licenses found assigned to the current user.");
            }
            // get token
            return response.XPathSelectElement(LICENSE_TOKEN_PATH, response.GetNamespaceManager()).Value;
        }

        /// <summary>
        /// Verifies token using verification webservice.
        /// </summary>
        /// <param name="licenseToken">license token located in application</param>
        /// <returns>verification response</returns>
        public static VerifyEntitlementTokenResponse VerifyToken(string licenseToken, out string verificationResponse)
        {
            string urlCall = "{0}{1}";
            // The token is escaped because it is passed in the query string.
            string url = String.Format(urlCall, VERIFICATION_REST_URL, Uri.EscapeDataString(licenseToken));
            
            verificationResponse = Web.Http.GetResponseText(url);

            // try load response as xml
            if (XDocument.Parse(verificationResponse).Root == null)
                throw new Exception("Invalid verification response: "+ verificationResponse);

            return verificationResponse.DeserializeFromXMLString<VerifyEntitlementTokenResponse>();
        }

        /// <summary>
        /// Checks if the product id is valid (matching)
        /// </summary>
        /// <param name="productId">product id</param>
        /// <returns>true if match</returns>
        public static bool IsProductIdValid(string productId)
        {
            // The product id is accepted both with and without the braces that PRODUCT_ID has.
            return productId.Equals(PRODUCT_ID, StringComparison.CurrentCultureIgnoreCase) ||
                   ("{" + productId + "}").Equals(PRODUCT_ID, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Validates a verification response. Throws AppLicenseValidateException.
        /// </summary>
        /// <param name="response"></param>
        public static void ValidateResponse(VerifyEntitlementTokenResponse response, bool allowTestLicenses)
        {
            bool isValid, isFree, isTrial, isTest;
            try
            {
                // AssetId cannot be empty
                // product id cannot be empty
                // and entitlement type cannot be empty
                if (String.IsNullOrEmpty(response.AssetId) || String.IsNullOrEmpty(response.ProductId) ||
                    String.IsNullOrEmpty(response.EntitlementType))
                {
                    throw new FormatException("Verification response");
                }
                // The failure of any field inside this block is reported as a parse exception.
                isValid = response.IsValid.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                isFree = response.EntitlementType != null && response.EntitlementType.Equals("free", StringComparison.InvariantCultureIgnoreCase);
                isTrial = response.EntitlementType != null && response.EntitlementType.Equals("trial", StringComparison.InvariantCultureIgnoreCase);
                isTest = response.IsTest.Equals("true", StringComparison.InvariantCultureIgnoreCase);
            }
            catch (Exception ex)
            {
                throw new AppLicenseValidateException(
                    String.Format("Verification response parse exception. Details: '{0}'", ex));
            }

            // check if product id is same as supplied
            if (!IsProductIdValid(response.ProductId))
            {
                // invalid app id
                throw new AppLicenseValidateException(
                    String.Format(
                        "The product id '{0}' of the given token does not match the Syrilix Cloud Connector App Id",
                        response.ProductId));
            }
            
            // For test licences the validity flag is ignored; they are only rejected further down,
            // when test licences are not allowed.
            if (!isTest && !isValid)
            {
                throw new AppLicenseValidateException("The license is invalid according to office validation service.");
            }

            // unexpected license type Free. Bad license.
            if (isFree)
            {
                throw new AppLicenseValidateException("Unexpected license entitlement type:'Free'. Licensing product requires 'Paid' or valid 'Trial' token.");
            }

            // check expiration on trial licenses
            if (isTrial)
            {
                var isTrialExpired = response.IsExpired.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                var expirationDate = DateTime.MinValue;
                // An unparsable expiry date stays at MinValue, so the trial is then treated as
                // expired.
                DateTime.TryParse(response.EntitlementExpiryDate, out expirationDate );
                
                // The expiry date is compared with local time.
                if (isTrialExpired || expirationDate < DateTime.Now)
                    throw new LicenseExpiredException("The trial app license is expired.");
            }

            // explicit test environment check
            if (isTest && !allowTestLicenses)
            {
                throw new AppLicenseValidateException("Usage of the test licenses in production environment is prohibited.");
            }
        }
    }
}
