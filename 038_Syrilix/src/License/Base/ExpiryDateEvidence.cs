/*
 * Fails validation with LicenseExpiredException once the local current date is past the stored
 * date. Only the dates are compared, so the license stays valid through the whole expiry day.
 */
using System;
using Syrilix.License.Base.Exceptions;
using Syrilix.License.Base.Resources;

namespace Syrilix.License.Base
{
    internal class ExpiryDateEvidence : DateLicenseEvidence
    {
        protected override void ValidateInternal(ProductIdentity identity)
        {
            base.ValidateInternal(identity);

            if (DateTime.Now.Date <= DateTimeValue.Date)
                return;

            throw new LicenseExpiredException(
                string.Format(
                    Messages.LicenseExpired,
                    DateTimeValue));
        }
    }
}
