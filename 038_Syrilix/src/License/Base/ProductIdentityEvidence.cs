/*
 * Evidence whose value is a ProductIdentity, set either directly or as a string parsed with
 * ProductIdentity.Parse. Its checksum combines the hash of Name with the identity's own checksum.
 * Validation fails with InvalidProductIdentityException when the stored identity does not match
 * the identity being checked.
 */
using System;
using Syrilix.License.Base.Exceptions;
using Syrilix.License.Base.Resources;

namespace Syrilix.License.Base
{
    [Serializable]
    internal class ProductIdentityEvidence : LicenseEvidence
    {
        private ProductIdentity? _currentProductIdentity;

        public override object Value
        {
            get { return _currentProductIdentity!; }
            // Values that are neither a string nor a ProductIdentity leave the identity unchanged.
            // Before any assignment, the getter returns null.
            set
            {
                var stringValue = value as string;

                if (stringValue != null)
                {
                    _currentProductIdentity = ProductIdentity.Parse(stringValue);
                }

                var productValue = value as ProductIdentity;

                if (productValue != null)
                {
                    _currentProductIdentity = productValue;
                }
            }
        }

        protected override byte[] GetChecksumInternal()
        {
            // CombineHashes throws ArgumentException unless the identity's checksum has the same
            // length as the 20-byte hash of the name.
            return HashGenerator.CombineHashes(
                HashGenerator.CalculateHashCode(Name),
                _currentProductIdentity!.GetChecksum());
        }

        protected override void ValidateInternal(ProductIdentity identity)
        {
            base.ValidateInternal(identity);

            if (identity == null)
                throw new ArgumentNullException(nameof(identity));

            if (!_currentProductIdentity!.Matches(identity))
            {
                var currentVersion = identity.Version.ToString();
                // In the error message, the WildcardRepresentation number is shown as "*". With
                // the default 4000, "2.4000.0" becomes "2.*.0".
                currentVersion = currentVersion.Replace(LicenseContext.WildcardRepresentation.ToString(), "*");

                throw new InvalidProductIdentityException(string.Format(Messages.InvalidProductVersion, currentVersion, identity.ProductId));
            }
        }
    }
}
