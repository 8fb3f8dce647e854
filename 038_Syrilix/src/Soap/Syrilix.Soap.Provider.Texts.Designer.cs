using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Syrilix.Soap
{
    [DebuggerNonUserCode]
    internal class Syrilix_Soap_Provider_Texts
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Syrilix_Soap_Provider_Texts()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Syrilix.Soap.Syrilix.Soap.Provider.Texts", typeof(Syrilix_Soap_Provider_Texts).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CompileErrorOnProxyGeneration
        {
            get { return ResourceManager.GetString("CompileErrorOnProxyGeneration", resourceCulture); }
        }

        internal static string CompilerError
        {
            get { return ResourceManager.GetString("CompilerError", resourceCulture); }
        }

        internal static string ErrorFillTable
        {
            get { return ResourceManager.GetString("ErrorFillTable", resourceCulture); }
        }

        internal static string ErrorParsingResultSet
        {
            get { return ResourceManager.GetString("ErrorParsingResultSet", resourceCulture); }
        }

        internal static string FieldNameNotPartOfResult
        {
            get { return ResourceManager.GetString("FieldNameNotPartOfResult", resourceCulture); }
        }

        internal static string GeneralProxyGenerationError
        {
            get { return ResourceManager.GetString("GeneralProxyGenerationError", resourceCulture); }
        }

        internal static string InvalidSelectOnlyOneMethodAllowed
        {
            get { return ResourceManager.GetString("InvalidSelectOnlyOneMethodAllowed", resourceCulture); }
        }

        internal static string MethodDoesNotExist
        {
            get { return ResourceManager.GetString("MethodDoesNotExist", resourceCulture); }
        }

        internal static string MethodHasNoParameters
        {
            get { return ResourceManager.GetString("MethodHasNoParameters", resourceCulture); }
        }

        internal static string MethodParametersMissing
        {
            get { return ResourceManager.GetString("MethodParametersMissing", resourceCulture); }
        }

        internal static string MultiOccurrenceFieldsSkipped
        {
            get { return ResourceManager.GetString("MultiOccurrenceFieldsSkipped", resourceCulture); }
        }

        internal static string MultiOccurringParamSkipped
        {
            get { return ResourceManager.GetString("MultiOccurringParamSkipped", resourceCulture); }
        }

        internal static string NoCodeGenerated
        {
            get { return ResourceManager.GetString("NoCodeGenerated", resourceCulture); }
        }

        internal static string NoMethodsGenerated
        {
            get { return ResourceManager.GetString("NoMethodsGenerated", resourceCulture); }
        }

        internal static string OptionalExtensionsIgnored
        {
            get { return ResourceManager.GetString("OptionalExtensionsIgnored", resourceCulture); }
        }

        internal static string ProxyGenerationSucceeded
        {
            get { return ResourceManager.GetString("ProxyGenerationSucceeded", resourceCulture); }
        }

        internal static string RequiredExtensionsIgnored
        {
            get { return ResourceManager.GetString("RequiredExtensionsIgnored", resourceCulture); }
        }

        internal static string SchemaValidation
        {
            get { return ResourceManager.GetString("SchemaValidation", resourceCulture); }
        }

        internal static string UnsupportedBindingsIgnored
        {
            get { return ResourceManager.GetString("UnsupportedBindingsIgnored", resourceCulture); }
        }

        internal static string UnsupportedOperationsIgnored
        {
            get { return ResourceManager.GetString("UnsupportedOperationsIgnored", resourceCulture); }
        }

        internal static string WsiConformance
        {
            get { return ResourceManager.GetString("WsiConformance", resourceCulture); }
        }
    }
}
