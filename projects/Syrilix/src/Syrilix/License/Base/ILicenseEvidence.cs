namespace Syrilix.License.Base
{
    /// <summary>
    /// One named entry of a licence file: it takes part in the signature hash and checks itself
    /// against the running product.
    /// </summary>
    public interface ILicenseEvidence
    {
        string Name { get; set; }

        object Value { get; set; }

        bool Enabled { get; set; }

        bool IncludeInSignature { get; set; }

        byte[] GetChecksum();

        void Validate(ProductIdentity identity);
    }
}
