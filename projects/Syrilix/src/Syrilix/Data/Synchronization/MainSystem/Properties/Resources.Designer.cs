namespace Syrilix.Data.Synchronization.MainSystem.Properties
{
    using global::System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Syrilix.Data.Synchronization.MainSystem.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to The product edition '{0}' allows at most {1} connections, but there are {2}..
        /// </summary>
        internal static string ConnectionLimitExceededErrorMessage => ResourceManager.GetString("ConnectionLimitExceededErrorMessage", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The connection '{0}' cannot be renamed to '{1}', because a connection with that name already exists..
        /// </summary>
        internal static string DuplicateConnectionNameErrorMessage => ResourceManager.GetString("DuplicateConnectionNameErrorMessage", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The installed license is invalid: {0}.
        /// </summary>
        internal static string InvalidLicenseInstalledMessage => ResourceManager.GetString("InvalidLicenseInstalledMessage", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to the NLog configuration written when none exists.
        /// </summary>
        internal static string Nlog => ResourceManager.GetString("Nlog", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to There is no connection named '{0}'..
        /// </summary>
        internal static string UnknownConnectionNameErrorMessage => ResourceManager.GetString("UnknownConnectionNameErrorMessage", resourceCulture);
    }
}
