/*
 * Maps a caller-facing provider alias to a new metadata provider wrapped in a ProviderHandle.
 * LookupProvider finds the alias's position in ProviderAliases and takes the internal name at the
 * same position in internalProviderNames. It passes that name to CreateProvider, which picks the
 * concrete MetadataProviderBase subclass. Both arrays must stay the same length and in matching
 * order, because the position is the only link between them.
 */
using System;

namespace App.ProviderMetadata {
    internal sealed class ProviderResolver {

        public static readonly string[] ProviderAliases = new string[]{"ado", "cloudhub", "apiserver", "sync", "arcesb", "xls", "rssis", "bt"};
        /// <summary>
        /// Paired by position with ProviderAliases: "cloudhub" at index 1 resolves to "datahubh",
        /// and "apiserver" at index 2 resolves to "odatah".
        /// </summary>
        private static readonly string[] internalProviderNames = new string[]{"ado", "datahubh", "odatah", "synch", "connector", "xls", "rssis", "bt"};

        public static ProviderHandle LookupProvider(string providerName) {
            int index = -1;
            // A linear, case-insensitive search under the current culture, where the first match
            // wins. A null name matches nothing, so it falls through to the null return below.
            for (int i= 0; i< ProviderAliases.Length; i++) {
                if (ProviderAliases[i].Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                    index = i;
                    break;
                }
            }
            if (index == -1) {
                return null;
            }
            // CreateProvider builds a new provider instance on each call, so two handles never
            // share one provider.
            MetadataProviderBase provider = CreateProvider(internalProviderNames[index]);
            if (provider == null) {
                return null;
            }
            return new ProviderHandle(provider);
        }

        private static MetadataProviderBase CreateProvider(string providerName) {
            if ("ado".Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                return new AdoProvider();
            }
            else if ("datahubh".Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                return new ConnectionPropertyCatalog3();
            }
            else if ("odatah".Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                return new PropertyMetadataProvider();
            }
            else if ("synch".Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                return new ConnectionPropertyCatalog2();
            }
            else if ("connector".Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                return new ConnectionPropertyCatalog();
            }
            else if ("xls".Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                return new RedisConnectionMetadata();
            }
            else if ("rssis".Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                return new RedisPropertyCatalog();
            }
            else if ("bt".Equals(providerName, StringComparison.CurrentCultureIgnoreCase)) {
                return new BizTalkProvider();
            }
            return null;
        }
    }
}
