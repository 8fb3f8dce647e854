namespace Syrilix.Exchange
{
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Syrilix_Exchange_Texts
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Syrilix_Exchange_Texts()
        {
        }

        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Syrilix.Exchange.Syrilix.Exchange.Texts", typeof(Syrilix_Exchange_Texts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen
        ///   Threads für alle Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Could not access Item since the search did not return unique results. The following items were found: {0} ähnelt.
        /// </summary>
        internal static string DuplicateItemsErrorMessage
        {
            get
            {
                return ResourceManager.GetString("DuplicateItemsErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Folder path may not be empty! ähnelt.
        /// </summary>
        internal static string EmptyPathErrorMessage
        {
            get
            {
                return ResourceManager.GetString("EmptyPathErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error: Unable to find folder &apos;{0}&apos; ähnelt.
        /// </summary>
        internal static string FolderNotFoundErrorMessage
        {
            get
            {
                return ResourceManager.GetString("FolderNotFoundErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error: Exchange address &apos;{0}&apos; is invalid: {1} ähnelt.
        /// </summary>
        internal static string InvalidExchangeAddressErrorMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidExchangeAddressErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The server returned an invalid response: {0} ähnelt.
        /// </summary>
        internal static string InvalidServerResponseErrorMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidServerResponseErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &apos;{0}&apos; is invalid! You are only allowed to use names from the well known folder name enum, like &apos;Contacts&apos; and &apos;Inbox&apos; ähnelt.
        /// </summary>
        internal static string InvalidWellKnownFolderNameErrorMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidWellKnownFolderNameErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error: Unable to find item &apos;{0}&apos; ähnelt.
        /// </summary>
        internal static string ItemNotFoundErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ItemNotFoundErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Loading folder: &apos;{0}&apos; ähnelt.
        /// </summary>
        internal static string LoadingFolderErrorMessage
        {
            get
            {
                return ResourceManager.GetString("LoadingFolderErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Item is missing expected constructor: &apos;public {0}(ExchangeService service)&apos; ähnelt.
        /// </summary>
        internal static string MissingItemConstructorErrorMessage
        {
            get
            {
                return ResourceManager.GetString("MissingItemConstructorErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unfortunately, filtering and sorting via SQL is currently not supported for non tabular based providers. So, be please aware of this and check your command text! ähnelt.
        /// </summary>
        internal static string QueryUnsupportedErrorMessage
        {
            get
            {
                return ResourceManager.GetString("QueryUnsupportedErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Folder: &apos;{0}&apos; is read-only due to unsupported type! ähnelt.
        /// </summary>
        internal static string ReadOnlyFolderErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ReadOnlyFolderErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Warning: SSL is by default not allowed for Exchange communication, because your current environment is not deemed secure to do so. To overcome this, you can call the &quot;IgnoreSsl()&quot; method on - ähnelt.
        /// </summary>
        internal static string SslIgnoredWarningMessage
        {
            get
            {
                return ResourceManager.GetString("SslIgnoredWarningMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error converting &apos;{0}&apos; to type &apos;{1}&apos; ähnelt.
        /// </summary>
        internal static string TypeConvertingErrorMessage
        {
            get
            {
                return ResourceManager.GetString("TypeConvertingErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Property &apos;{0}&apos; is not a valid item property. ähnelt.
        /// </summary>
        internal static string UnknownItemPropertyErrorMessage
        {
            get
            {
                return ResourceManager.GetString("UnknownItemPropertyErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error: Unknown item type &apos;{0}&apos; ähnelt.
        /// </summary>
        internal static string UnkownItemTypeErrorMessage
        {
            get
            {
                return ResourceManager.GetString("UnkownItemTypeErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Folder: &apos;{0}&apos; has unsupported FolderClass: &apos;{1}&apos;, so the user may access it! ähnelt.
        /// </summary>
        internal static string UnsupportedFolderClassErrorMessage
        {
            get
            {
                return ResourceManager.GetString("UnsupportedFolderClassErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The requested property &apos;{0}&apos; is not supported. Special Meaning Properties and JSON properties may not be updated. Only items with GUID: &apos;{1}&apos; may be updated! ähnelt.
        /// </summary>
        internal static string UnsupportedPropertyErrorMessage
        {
            get
            {
                return ResourceManager.GetString("UnsupportedPropertyErrorMessage", resourceCulture);
            }
        }
    }
}
