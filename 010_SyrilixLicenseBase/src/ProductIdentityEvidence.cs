/*
 * Evidence that ties a license to a product id and version. During validation the running
 * product's identity is matched against the licensed one.
 */
using Syrilix.License.Base.Exceptions;
using Syrilix.License.Base.Resources;
using System;

namespace Syrilix.License.Base
{
    [Serializable]
    public class ProductIdentityEvidence : LicenseEvidence
    {
        private ProductIdentity _currentProductIdentity;
        
        public override object Value
        {
            get { return _currentProductIdentity; }
            // A string is parsed with ProductIdentity.Parse and a ProductIdentity is kept as is;
            // any other value leaves the identity unchanged.
            set
            {
                var valueAsString = value as string;
                if (valueAsString != null)
                {
                    _currentProductIdentity = ProductIdentity.Parse(valueAsString);
                }

                var productIdentity = value as ProductIdentity;
                if (productIdentity != null)
                {
                    _currentProductIdentity = productIdentity;
                }
            }
        }

        protected override byte[] GetChecksumInternal()
        {
            // Combines a hash of the name with the identity's own checksum, rather than the base
            // class's hash of the Value text.
            return HashGenerator.CombineHashes(HashGenerator.CalculateHashCode(Name), _currentProductIdentity.GetChecksum());
        }

        protected override void ValidateInternal(ProductIdentity identity)
        {
            base.ValidateInternal(identity);

            // This check needs the caller's identity; the base validation does not look at it.
            if (identity == null)
            {
                throw new ArgumentNullException("identity");
            }

            if (!_currentProductIdentity.Matches(identity))
            {
                var version = identity.Version.ToString();
                // Shows wildcard parts as "*" in the message, so "1.2.4000.0" becomes "1.2.*.0"
                // with the default setting.
                version = version.Replace(LicenseContext.WildcardRepresentation.ToString(), "*");

                throw new InvalidProductIdentityException(string.Format(Messages.InvalidProductVersion, version, identity.ProductId));
            }
        }
    }
}
