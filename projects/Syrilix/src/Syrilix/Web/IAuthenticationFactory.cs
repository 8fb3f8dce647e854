using System;
using System.Collections.Generic;

namespace Syrilix.Web
{
    /// <summary>
    /// Creates the sign-in method named by the settings; null when this factory does not know it.
    /// </summary>
    public interface IAuthenticationFactory
    {
        IAuthentication Create(IDictionary<String, String> settings);
    }
}
