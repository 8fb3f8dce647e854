namespace Syrilix.License.Base.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Messages() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Syrilix.License.Base.Resources.Messages", typeof(Messages).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license has been deactivated..
        /// </summary>
        internal static string BlacklistedLicense {
            get {
                return ResourceManager.GetString("BlacklistedLicense", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The date "{0}" could not be read: {1}.
        /// </summary>
        internal static string DateParseError {
            get {
                return ResourceManager.GetString("DateParseError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All hash values must have the same length..
        /// </summary>
        internal static string InvalidArrayLength {
            get {
                return ResourceManager.GetString("InvalidArrayLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license key is not valid for the contents of the license file..
        /// </summary>
        internal static string InvalidLicenseKey {
            get {
                return ResourceManager.GetString("InvalidLicenseKey", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license is not valid for the machine "{0}"..
        /// </summary>
        internal static string InvalidMachineName {
            get {
                return ResourceManager.GetString("InvalidMachineName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to "{0}" is not a valid product identity..
        /// </summary>
        internal static string InvalidProductId {
            get {
                return ResourceManager.GetString("InvalidProductId", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license is not valid for version {0} of product "{1}"..
        /// </summary>
        internal static string InvalidProductVersion {
            get {
                return ResourceManager.GetString("InvalidProductVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The version number {0} is not valid: no part may be greater than {1}..
        /// </summary>
        internal static string InvalidVersionNumber {
            get {
                return ResourceManager.GetString("InvalidVersionNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license does not contain the entry "{0}"..
        /// </summary>
        internal static string LicenseEvidenceMissing {
            get {
                return ResourceManager.GetString("LicenseEvidenceMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license expired on {0}..
        /// </summary>
        internal static string LicenseExpired {
            get {
                return ResourceManager.GetString("LicenseExpired", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license key could not be checked: {0}.
        /// </summary>
        internal static string LicenseKeyValidationErrorMessage {
            get {
                return ResourceManager.GetString("LicenseKeyValidationErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license key could not be checked because the user "{0}" is logged on with a temporary profile..
        /// </summary>
        internal static string TemporaryUserProfileErrorMessage {
            get {
                return ResourceManager.GetString("TemporaryUserProfileErrorMessage", resourceCulture);
            }
        }
    }
}
