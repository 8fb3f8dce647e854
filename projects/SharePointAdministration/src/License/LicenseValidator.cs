using System;
using Syrilix.SharePoint.Base.License;

namespace Syrilix.SharePoint.UI.Administration.Lists.License
{
    /// <summary>
    /// The product's licence check: the licence file is looked for in the folder of the product's
    /// main feature and validated for the product id and the assembly version.
    /// </summary>
    internal class LicenseValidator : ProductLicenseValidator
    {
        protected override Guid FeatureId => Constants.BDLC_FEATURE_ID;

        protected override string ProductId => Constants.PRODUCT_ID;

        protected override Version ProductVersion => Constants.PRODUCT_VERSION;

        public string GetCurrentVersionAsString => Constants.VERSION_NAME_PREFIX + ProductVersion;
    }
}
