/*
 * Enumerates ten evidence names, spelled exactly like the string constants in the license
 * definition classes.
 */
namespace Syrilix.License.LicenseFileDefinitions
{
    public enum EvidenceNames
    {
        licenseCount,
        machineNames,
        product,
        expiryDate,
        licensee,
        issuer,
        issueDate,
        edition,
        productional,
        orderNumber
    }
}
