/*
 * Builds an AdalAuthentication when the Authentication setting names one of the known kinds,
 * supplying that kind's application id and, for the two Exchange kinds, a default URL. The
 * optional User and Resource settings become empty strings when absent. A missing, empty or
 * unknown name returns null, so an aggregating factory can try the next factory.
 */
using System;
using System.Collections.Generic;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.Web
{
  public class AdalAuthenticationFactory : IAuthenticationFactory
  {
    private readonly IPersistenceHandlerFactory _persistenceHandlerFactory;
    private readonly Boolean _userInteractionAllowed;
    /// <summary>
    /// Lookups use a current-culture, case-insensitive comparison, so 'microsoft_modern' matches;
    /// these keys also decide which names this factory handles.
    /// </summary>
    private readonly IDictionary<String, String> _applicationKeys = new Dictionary<String, String>(StringComparer.CurrentCultureIgnoreCase)
    {
      { "Microsoft_Modern", "<application-id-microsoft-modern>" },
      { "Microsoft_Modern_Admin", "<application-id-microsoft-modern-admin>" },
      { "Microsoft_Modern_Crm", "<application-id-microsoft-modern-crm>" },
      { "Microsoft_Modern_Intune", "<application-id-microsoft-modern-intune>" },
      { "Microsoft_Modern_Graph", "<application-id-microsoft-modern-graph>" },
      { "Microsoft_Modern_Graph_Admin", "<application-id-microsoft-modern-graph-admin>" },
      { "Microsoft_Modern_Graph_Admin_1", "<application-id-microsoft-modern-graph-admin-1>" },
      { "Microsoft_Modern_Graph_Admin_2", "<application-id-microsoft-modern-graph-admin-2>" },
      { "Microsoft_Modern_Exchange", "<application-id-microsoft-modern-exchange>" },
      { "Microsoft_Modern_Exchange_Admin", "<application-id-microsoft-modern-exchange-admin>" },
      { "Microsoft_Modern_Dynamics_ERP", "<application-id-microsoft-modern-dynamics-erp>" },
      { "Microsoft_Modern_ProjectWebApp", "<application-id-microsoft-modern-projectwebapp>" }
    };

    /// <summary>
    /// Only these names get a fallback URL, which AdalAuthentication uses when the request carries
    /// none.
    /// </summary>
    private readonly IDictionary<String, String> _defaultUrls = new Dictionary<String, String>(StringComparer.CurrentCultureIgnoreCase)
    {
      { "Microsoft_Modern_Exchange", "https://outlook.office365.com" },
      { "Microsoft_Modern_Exchange_Admin", "https://outlook.office365.com" }
    };

    public AdalAuthenticationFactory(IPersistenceHandlerFactory persistenceHandlerFactory, Boolean userInteractionAllowed)
    {
      _persistenceHandlerFactory = persistenceHandlerFactory;
      _userInteractionAllowed = userInteractionAllowed;
    }

    public IAuthentication Create(IDictionary<String, String> settings)
    {
      var name = settings.GetValue("Authentication", String.Empty);
      if (String.IsNullOrEmpty(name))
      {
        return null;
      }

      if (_applicationKeys.ContainsKey(name))
      {
        var userName = String.Empty;
        if (settings.ContainsKey("User"))
        {
          userName = settings["User"];
        }

        var resource = String.Empty;
        if (settings.ContainsKey("Resource"))
        {
          resource = settings["Resource"];
        }

        var defaultUrl = String.Empty;
        if (_defaultUrls.ContainsKey(name))
        {
          defaultUrl = _defaultUrls[name];
        }

        // The per-name application id is the client id that ADAL requests tokens for; every
        // authentication this factory creates shares the same persistence factory and interaction
        // flag.
        return new AdalAuthentication(name, defaultUrl, _applicationKeys[name], userName, _persistenceHandlerFactory, _userInteractionAllowed, resource);
      }

      return null;
    }
  }
}
