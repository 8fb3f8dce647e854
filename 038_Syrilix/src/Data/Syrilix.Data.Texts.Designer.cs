namespace Syrilix.Data {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Syrilix_Data_Texts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Syrilix_Data_Texts() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Syrilix.Data.Syrilix.Data.Texts", typeof(Syrilix_Data_Texts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ColumnWithNameDoesNotExistErrorMessage {
            get {
                return ResourceManager.GetString("ColumnWithNameDoesNotExistErrorMessage", resourceCulture);
            }
        }
        
        internal static string ConstraintViolationOnColumnErrorMessage {
            get {
                return ResourceManager.GetString("ConstraintViolationOnColumnErrorMessage", resourceCulture);
            }
        }
        
        internal static string ConstraintViolationOnRowErrorMessage {
            get {
                return ResourceManager.GetString("ConstraintViolationOnRowErrorMessage", resourceCulture);
            }
        }
        
        internal static string DuplicateConnectionStringComponentErrorMessage {
            get {
                return ResourceManager.GetString("DuplicateConnectionStringComponentErrorMessage", resourceCulture);
            }
        }
        
        internal static string EmptySqlQueryErrorMessage {
            get {
                return ResourceManager.GetString("EmptySqlQueryErrorMessage", resourceCulture);
            }
        }
        
        internal static string InvalidDefaultValueAssumedValueRemark {
            get {
                return ResourceManager.GetString("InvalidDefaultValueAssumedValueRemark", resourceCulture);
            }
        }
        
        internal static string InvalidDefaultValueEmptyRemark {
            get {
                return ResourceManager.GetString("InvalidDefaultValueEmptyRemark", resourceCulture);
            }
        }
        
        internal static string InvalidDefaultValueErrorRemark {
            get {
                return ResourceManager.GetString("InvalidDefaultValueErrorRemark", resourceCulture);
            }
        }
        
        internal static string InvalidDefaultValueWarningMessage {
            get {
                return ResourceManager.GetString("InvalidDefaultValueWarningMessage", resourceCulture);
            }
        }
        
        internal static string InvalidMappingDueToMissingColumnErrorMessage {
            get {
                return ResourceManager.GetString("InvalidMappingDueToMissingColumnErrorMessage", resourceCulture);
            }
        }
        
        internal static string InvalidValueErrorMessage {
            get {
                return ResourceManager.GetString("InvalidValueErrorMessage", resourceCulture);
            }
        }
        
        internal static string MissingFormKeywordErrorMessage {
            get {
                return ResourceManager.GetString("MissingFormKeywordErrorMessage", resourceCulture);
            }
        }
        
        internal static string MissingPrimaryKeyErrorMessage {
            get {
                return ResourceManager.GetString("MissingPrimaryKeyErrorMessage", resourceCulture);
            }
        }
        
        internal static string NoDefaultValueWarningMessage {
            get {
                return ResourceManager.GetString("NoDefaultValueWarningMessage", resourceCulture);
            }
        }
        
        internal static string UnknownConnectionStringComponentErrorMessage {
            get {
                return ResourceManager.GetString("UnknownConnectionStringComponentErrorMessage", resourceCulture);
            }
        }
    }
}
