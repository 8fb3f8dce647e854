/*
 * Supplies a product edition reporting the name "Internal" and a fixed item limit of 25.
 */
using Syrilix.License.LicenseFileDefinitions;

namespace Syrilix.Data.Licensing
{
    internal class InternalProductEdition : BaseProductEdition
    {
        public override string Name => "Internal";
        public override int MaxItemCount => 25;
    }
}
