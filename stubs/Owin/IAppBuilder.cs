// Stand-in for the OWIN application builder (Owin.IAppBuilder) and Web API's UseWebApi extension (Microsoft.AspNet.WebApi.Owin).
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;

namespace Owin
{
    /// <summary>What a startup class configures: the handler the host hands every request to.</summary>
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    internal sealed class AppBuilder : IAppBuilder
    {
        internal const string HandlerKey = "webapi.Handler";

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        internal HttpMessageHandler Handler => Properties.TryGetValue(HandlerKey, out var handler) ? handler as HttpMessageHandler : null;
    }

    public static class WebApiAppBuilderExtensions
    {
        /// <summary>Routes the host's requests to Web API, built on <paramref name="configuration"/>.</summary>
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            builder.Properties[AppBuilder.HandlerKey] = new HttpServer(configuration);
            return builder;
        }
    }
}
