namespace Syrilix.License.Interfaces
{
    /// <summary>
    /// A provider part whose write limits are lifted once a licence is applied to it.
    /// </summary>
    public interface ILicensable
    {
        void ApplyLicense(string licenseFilePath);
    }
}
