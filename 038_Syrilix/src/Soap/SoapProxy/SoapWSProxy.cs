/*
 * Turns a WSDL service description, read from a stream or fetched from a service URL, into a
 * compiled client proxy and runs its web methods into DataTables. Both constructors parse the
 * description, build a WebServiceInfo from it, and then generate, compile and instantiate the
 * proxy class, so _wsvcClass is set before any public method runs. GetSchemaTable turns a method's
 * output parameter tree into named, aliased columns. FillTable first checks the argument count
 * against the input parameters and builds that schema table. It then converts the string arguments
 * to the proxy's parameter types, invokes the method by reflection and hands the result to
 * ObjectToDataTableConverter.
 */
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Services;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Syrilix.Soap.SoapProxy
{
  internal class SoapWSProxy
  {
    /// <summary>
    /// Instance of the generated service class; every web method call and the credential and cookie
    /// settings reach it only through reflection.
    /// </summary>
    private object _wsvcClass;
    private readonly ServiceDescription _serviceDescription;
    private readonly WebServiceInfo _webServiceInfo;

    public WebServiceInfo WebServiceInfo { get { return _webServiceInfo; } }

    public SoapWSProxy(Stream stream, string protocol)
    {
      _serviceDescription = ServiceDescription.Read(stream);
      _webServiceInfo = new WebServiceInfo(_serviceDescription);

      // Needs _webServiceInfo assigned first, because the proxy type is looked up by its
      // ServiceName.
      CreateProxyFromServiceDescription(protocol);
    }

    public SoapWSProxy(string webServiceAsmxUrl, string wsdlQuery, string userName, string password, string domain, string protocol, CookieContainer cookieContainer)
    {
      Uri webServiceUri = new Uri(webServiceAsmxUrl);
      NetworkCredential networkCreds = null;

      // Credentials for fetching the WSDL are built only when a user name is given; otherwise the
      // source gets null.
      if (!string.IsNullOrEmpty(userName))
        networkCreds = new NetworkCredential(userName, password, domain);

      var source = new Common.WsdlSource(webServiceUri, networkCreds);
      _serviceDescription = ServiceDescription.Read(source.Open(wsdlQuery));
      _webServiceInfo = new WebServiceInfo(_serviceDescription);

      CreateProxyFromServiceDescription(protocol);
      // Sets credentials on the proxy itself, through its Credentials property, for the later web
      // method calls; this needs the proxy instance, so it must follow
      // CreateProxyFromServiceDescription.
      _wsvcClass.GetType().GetProperty("Credentials").SetValue(_wsvcClass, new NetworkCredential(userName, password, domain), null);
      if (cookieContainer != null)
      {
        var mi = _wsvcClass.GetType().GetMethod("set_CookieContainer");
        try
        {
          object[] param = { cookieContainer };
          // Any exception here is swallowed, including one from a missing setter, so the proxy is
          // then used without the cookie container.
          mi.Invoke(_wsvcClass, param);
        }
        catch (Exception)
        {
          // ignored
        }
      }
    }

    /// <summary>
    /// Generates client code for the given protocol and compiles it in memory against the listed
    /// framework assemblies. The CodeNamespace has no name, so the generated types sit in the
    /// global namespace and the service class's full name equals ServiceName, which is what lets
    /// the CreateInstance call at the end find it.
    /// </summary>
    private void CreateProxyFromServiceDescription(string protocol)
    {
      var importer = new ServiceDescriptionImporter { ProtocolName = protocol };
      importer.AddServiceDescription(_serviceDescription, null, null);
      importer.Style = ServiceDescriptionImportStyle.Client;
      importer.CodeGenerationOptions = CodeGenerationOptions.GenerateProperties;
      var nmspace = new CodeNamespace();
      var unit = new CodeCompileUnit();
      unit.Namespaces.Add(nmspace);
      // Import writes the generated code into nmspace and unit and returns warning flags, which
      // are checked before any compile is attempted.
      var warning = importer.Import(nmspace, unit);
      ValidateImporterResult(warning);
      var provider = CodeDomProvider.CreateProvider("CSharp");

      var cplist = new[] { "System.dll", "System.Web.Services.dll", "System.Web.dll", "System.Xml.dll", "System.Data.dll" };
      var parameters = new CompilerParameters(cplist) { GenerateInMemory = true };
      CompilerResults results = provider.CompileAssemblyFromDom(parameters, unit);
      // Each compiler error is logged at debug level with its number and text, and one exception
      // is thrown after all have been logged.
      if (results.Errors.Count > 0)
      {
        foreach (CompilerError oops in results.Errors)
        {
          Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Debug, Syrilix_Soap_Provider_Texts.CompilerError, oops.ErrorNumber, oops.ErrorText);
        }
        throw Common.ErrorHandling.CreateException(Syrilix_Soap_Provider_Texts.CompileErrorOnProxyGeneration);
      }

      Assembly assembly = results.CompiledAssembly;
      // Assembly.CreateInstance returns null when no type has that name, which leaves _wsvcClass
      // null.
      _wsvcClass = assembly.CreateInstance(_webServiceInfo.ServiceName);
    }

    /// <summary>
    /// Fatal warnings throw; ignored optional extensions, bindings and operations are only logged.
    /// A combination of flags is handled by its lowest fatal flag, or else by its lowest flag.
    /// </summary>
    private void ValidateImporterResult(ServiceDescriptionImportWarnings warning)
    {
      string warningName = warning.ToString();
      var fatal = warning & (ServiceDescriptionImportWarnings.NoCodeGenerated | ServiceDescriptionImportWarnings.NoMethodsGenerated | ServiceDescriptionImportWarnings.RequiredExtensionsIgnored | ServiceDescriptionImportWarnings.WsiConformance | ServiceDescriptionImportWarnings.SchemaValidation);
      int key = (int)(fatal != 0 ? fatal : warning);
      // In two's complement, key & -key keeps only the lowest set bit: for key 24 (binary 11000)
      // it gives 8. With no warnings key is 0, the result is 0, and the default branch logs
      // success.
      switch ((ServiceDescriptionImportWarnings)(key & -key))
      {
        case ServiceDescriptionImportWarnings.NoCodeGenerated:
          throw Common.ErrorHandling.CreateException(string.Format(Syrilix_Soap_Provider_Texts.GeneralProxyGenerationError, warningName, Syrilix_Soap_Provider_Texts.NoCodeGenerated));
        case ServiceDescriptionImportWarnings.NoMethodsGenerated:
          throw Common.ErrorHandling.CreateException(string.Format(Syrilix_Soap_Provider_Texts.GeneralProxyGenerationError, warningName, Syrilix_Soap_Provider_Texts.NoMethodsGenerated));
        case ServiceDescriptionImportWarnings.OptionalExtensionsIgnored:
          Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, Syrilix_Soap_Provider_Texts.GeneralProxyGenerationError, warningName, Syrilix_Soap_Provider_Texts.OptionalExtensionsIgnored);
          break;
        case ServiceDescriptionImportWarnings.RequiredExtensionsIgnored:
          throw Common.ErrorHandling.CreateException(string.Format(Syrilix_Soap_Provider_Texts.GeneralProxyGenerationError, warningName, Syrilix_Soap_Provider_Texts.RequiredExtensionsIgnored));
        case ServiceDescriptionImportWarnings.UnsupportedBindingsIgnored:
          Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, Syrilix_Soap_Provider_Texts.GeneralProxyGenerationError, warningName, Syrilix_Soap_Provider_Texts.UnsupportedBindingsIgnored);
          break;
        case ServiceDescriptionImportWarnings.UnsupportedOperationsIgnored:
          Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, Syrilix_Soap_Provider_Texts.GeneralProxyGenerationError, warningName, Syrilix_Soap_Provider_Texts.UnsupportedOperationsIgnored);
          break;
        case ServiceDescriptionImportWarnings.WsiConformance:
          throw Common.ErrorHandling.CreateException(string.Format(Syrilix_Soap_Provider_Texts.GeneralProxyGenerationError, warningName, Syrilix_Soap_Provider_Texts.WsiConformance));
        case ServiceDescriptionImportWarnings.SchemaValidation:
          throw Common.ErrorHandling.CreateException(string.Format(Syrilix_Soap_Provider_Texts.GeneralProxyGenerationError, warningName, Syrilix_Soap_Provider_Texts.SchemaValidation));
        default:
          Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Verbose, Syrilix_Soap_Provider_Texts.ProxyGenerationSucceeded);
          break;
      }
    }

    /// <summary>
    /// Method uses default aliaser
    /// </summary>
    public DataTable GetSchemaTable(string methodName, string[] fieldNames)
    {
      return GetSchemaTable(methodName, fieldNames, new Aliaser());
    }

    /// <summary>
    /// Throws, listing the known method names, when the method is absent. With exactly one output
    /// parameter, that parameter is the root: its own name is not used as a prefix, and it is
    /// expanded even if it occurs many times. With several output parameters, each one's name
    /// starts its column names.
    /// </summary>
    public DataTable GetSchemaTable(string methodName, string[] fieldNames, Aliaser aliaser)
    {
      var table = new DataTable("Schema");
      if (_webServiceInfo.WebMethods.Contains(methodName))
      {
        foreach (WebMethodParameter outputParameter in _webServiceInfo.WebMethods[methodName].OutputParameters)
        {
          if (_webServiceInfo.WebMethods[methodName].OutputParameters.Count() == 1)
            ParameterToTableColumns(table, outputParameter, aliaser, string.Empty, true);
          else
          {
            ParameterToTableColumns(table, outputParameter, aliaser, "");
          }
        }

        // The columns are then narrowed by ReduceToColumns to the aliases of the requested field
        // names.
        table.ReduceToColumns(fieldNames.Select(aliaser.GetAlias).ToArray());
      }
      else
      {
        throw Common.ErrorHandling.CreateException(Syrilix_Soap_Provider_Texts.MethodDoesNotExist, methodName, string.Join(", ", _webServiceInfo.WebMethods.Select(x => x.Name).ToArray()));
      }
      return table;
    }

    private static void ParameterToTableColumns(DataTable table, WebMethodParameter outputParameter,
      Aliaser aliaser, string namePrefix = "")
    {
      ParameterToTableColumns(table, outputParameter, aliaser, namePrefix, false);
    }

    /// <summary>
    /// Adds one column per leaf of the parameter tree, named by the dot-joined path and passed
    /// through the aliaser. Example: a lone output parameter with child Customer, whose children
    /// are Name and Id, gives columns for Customer.Name and Customer.Id. Multi-occurring parameters
    /// below the root are skipped with an info log.
    /// </summary>
    private static void ParameterToTableColumns(DataTable table, WebMethodParameter outputParameter, 
      Aliaser aliaser, string namePrefix, bool isRootParameter)
    {
      if (!outputParameter.IsMultiOccurrence | isRootParameter)
      {
        if (outputParameter.Elements.Count > 0)
        {
          string newPrefix = isRootParameter ? string.Empty : namePrefix + outputParameter.Name + ".";
          foreach (WebMethodParameter methodParameter in outputParameter.Elements)
          {
            // Parameters named base come from WebServiceInfo for simple-type restrictions and
            // complex-content extensions. When the parent itself is base, its children are added
            // under the parent's prefix, so inherited members appear at the same level as the
            // derived type's own members.
            if (outputParameter.Name != "base")
            {
              // A base child with no elements marks a restricted simple type, so the parent
              // becomes one column with the base's type instead of a nested path.
              if (methodParameter.Name == "base" && methodParameter.Elements.Count == 0)
                table.Columns.Add(new DataColumn(aliaser.GetAlias(namePrefix + outputParameter.Name), Type.GetType(methodParameter.Type)));
              else
                ParameterToTableColumns(table, methodParameter, aliaser, newPrefix);
            }
            else
              ParameterToTableColumns(table, methodParameter, aliaser, isRootParameter ? string.Empty : namePrefix);
          }
        }
        else
        {
          table.Columns.Add(new DataColumn(aliaser.GetAlias(namePrefix + outputParameter.Name), Type.GetType(outputParameter.Type)));
        }
      }
      else
      {
        Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, string.Format(Syrilix_Soap_Provider_Texts.MultiOccurringParamSkipped, outputParameter.Name));
      }
    }

    /// <summary>
    /// Method uses default aliaser.
    /// </summary>
    public DataTable FillTable(string methodName, object[] args, string[] fieldNames, int maxRecords)
    {
      return FillTable(methodName, args, fieldNames, new Aliaser(), maxRecords);
    }

    /// <summary>
    /// The argument count is checked before the schema table is built, and only the reflection call
    /// and conversion sit inside the try. Their failures arrive wrapped in an ErrorFillTable
    /// exception that carries the original message, while the checks above throw their own
    /// messages.
    /// </summary>
    public DataTable FillTable(string methodName, object[] args, string[] fieldNames, Aliaser aliaser, int maxRecords)
    {
      CheckMethodParameters(methodName, args);

      var table = GetSchemaTable(methodName, fieldNames, aliaser);

      MethodInfo mi = _wsvcClass.GetType().GetMethod(methodName);

      //dynamically call the web method
      try
      {
        object[] typedMethodArgs = GetTypedMethodArgs(args, mi);
        object webServiceResult = mi.Invoke(_wsvcClass, typedMethodArgs);

        // maxRecords goes to the converter that copies the result into the schema table.
        return new ObjectToDataTableConverter(maxRecords).GetDataTable(table, webServiceResult, fieldNames, aliaser);
      }
      catch (Exception ex)
      {
        throw Common.ErrorHandling.CreateException(ex, Syrilix_Soap_Provider_Texts.ErrorFillTable, ex.Message);
      }
    }

    /// <summary>
    /// checks the number og given method args
    /// </summary>
    private void CheckMethodParameters(string methodName, object[] args)
    {
      WebMethodInfo methodInfo = _webServiceInfo.WebMethods[methodName];

      if (methodInfo.InputParameters.Length != 0)
      {
        // A method with inputs needs exactly one argument per input. The error lists each input
        // and a sample query: for method GetOrders with inputs id and year, the sample becomes
        // "Select * from GetOrders(id-value,year-value)" once TrimEnd drops the trailing comma.
        if (args == null || args.Length != methodInfo.InputParameters.Length)
        {
          string parameterNames = string.Empty;
          string sqlExample = string.Format("Select * from {0}(", methodName);
          foreach (WebMethodParameter parameter in methodInfo.InputParameters)
          {
            parameterNames += string.Format("{0} ({1}), ", parameter.Name, parameter.Type);
            sqlExample += string.Format("{0}-value,", parameter.Name);
          }

          sqlExample = sqlExample.TrimEnd(',');
          sqlExample += ")";

          throw Common.ErrorHandling.CreateException(Syrilix_Soap_Provider_Texts.MethodParametersMissing, parameterNames, sqlExample);
        }
      }

      // A method without inputs accepts only null or an empty array.
      if (methodInfo.InputParameters.Length == 0)
        if (args != null && args.Length != 0) throw Common.ErrorHandling.CreateException(Syrilix_Soap_Provider_Texts.MethodHasNoParameters, methodName);
    }

    /// <summary>
    /// Converts each argument by the simple name of the proxy parameter's type, so arguments are
    /// expected as strings. A non-string becomes null through the as cast; Convert turns that null
    /// into 0 or false, while decimal.Parse throws. Unlisted types pass through unchanged. Null
    /// args stay null, which suits a method without parameters.
    /// </summary>
    private object[] GetTypedMethodArgs(object[] args, MethodInfo mi)
    {
      if (args != null)
      {
        object[] typedMethodArgs = new object[args.Length];
        ParameterInfo[] paramInfos = mi.GetParameters();
        for (int i = 0; i < paramInfos.Length; i++)
        {
          switch (paramInfos[i].ParameterType.Name)
          {
            case "XmlNode":
              var doc = new XmlDocument();
              // An XmlNode argument becomes an empty element whose name is the given string.
              typedMethodArgs[i] = doc.CreateElement(args[i] as string);
              break;
            case "Decimal":
              // decimal.Parse and the Convert calls below parse with the current culture.
              typedMethodArgs[i] = decimal.Parse(args[i] as string); 
              break;
            case "Double":
              typedMethodArgs[i] = Convert.ToDouble(args[i] as string); 
              break;
            case "Int32":
              typedMethodArgs[i] = Convert.ToInt32(args[i] as string);   
              break;
            case "Int64":
              typedMethodArgs[i] = Convert.ToInt64(args[i] as string);   
              break;
            case "Boolean":
              typedMethodArgs[i] = Convert.ToBoolean(args[i] as string); 
              break;
            default:
              typedMethodArgs[i] = args[i];         
              break;
          }
        }
        return typedMethodArgs;
      }
      return null;
    }
  }
}
