/*
 * Turns a provider name into a ProviderHandle in two steps. The name is matched without regard to
 * case against ProviderNames. The matching index then selects the entry at the same position in
 * ProviderKinds. CreateMetadata turns that kind into a concrete metadata object. An unknown name
 * or kind gives null.
 */
using System;

namespace App.Security.BlockCipher
{
    internal class ProviderLocator
    {
        /// <summary>
        /// Parallel to ProviderKinds: both arrays must keep the same length and order, since one
        /// index is used for both.
        /// </summary>
        public static readonly string[] ProviderNames = new string[]
        {
            "ado",
            "cloudhub",
            "apiserver",
            "sync",
            "arcesb"
        };

        private static readonly string[] ProviderKinds = new string[]
        {
            "ado",
            "datahubh",
            "odatah",
            "synch",
            "connector"
        };

        /// <summary>
        /// For example, "Sync" matches index 3, which selects "synch" and so a
        /// ConnectionPropertyCatalog. A null name matches no entry, so the result is null.
        /// </summary>
        public static ProviderHandle FindProvider(string name)
        {
            int num = -1;
            for (int i = 0; i < ProviderNames.Length; i++)
            {
                // The first match wins, so a duplicated name would never reach its later position.
                if (ProviderNames[i].Equals(name, StringComparison.CurrentCultureIgnoreCase))
                {
                    num = i;
                    break;
                }
            }
            if (num == -1)
            {
                return null;
            }
            ProviderMetadataBase metadata = CreateMetadata(ProviderKinds[num]);
            if (metadata == null)
            {
                return null;
            }
            return new ProviderHandle(metadata);
        }

        /// <summary>
        /// Each comparison uses current-culture, case-insensitive matching, the same as the name
        /// lookup.
        /// </summary>
        private static ProviderMetadataBase CreateMetadata(string kind)
        {
            if ("ado".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyCatalog3();
            }
            if ("datahubh".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyCatalog2();
            }
            if ("odatah".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ProviderConnectionSettings();
            }
            if ("synch".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyCatalog();
            }
            if ("connector".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyList();
            }
            return null;
        }
    }
}
