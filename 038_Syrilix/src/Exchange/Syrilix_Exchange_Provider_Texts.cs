using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Exchange provider resource wrapper.
    /// </summary>
    [DebuggerNonUserCode]
    internal class Syrilix_Exchange_Provider_Texts
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Syrilix_Exchange_Provider_Texts()
        {
        }

        /// <summary>
        /// Gets the cached resource manager used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Syrilix.Exchange.Syrilix.Exchange.Provider.Texts", typeof(Syrilix_Exchange_Provider_Texts).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for resource lookups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>
        /// Gets the message for an unsupported exchange version.
        /// </summary>
        internal static string InvalidExchangeVersionErrorMessage => ResourceManager.GetString("InvalidExchangeVersionErrorMessage", resourceCulture);

        /// <summary>
        /// Gets the message for ambiguous folders.
        /// </summary>
        internal static string MultipleFoldersErrorMessage => ResourceManager.GetString("MultipleFoldersErrorMessage", resourceCulture);
    }
}
