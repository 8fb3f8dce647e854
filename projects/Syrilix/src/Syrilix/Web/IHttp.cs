using System;

namespace Syrilix.Web
{
    /// <summary>
    /// Posts form data to a fixed endpoint and returns the response text.
    /// </summary>
    public interface IHttp
    {
        String ExecuteRequest(String postData);
    }
}
