/*
 * Sets up the self-hosted Web API with attribute routes and a Swagger description read from the
 * XML doc file beside the assembly. It then removes XML output and starts the synchronization
 * system once the pipeline is built.
 */
using System.IO;
using System.Reflection;
using System.Web.Http;
using Owin;
using Swashbuckle.Application;

namespace Syrilix.Data.Synchronization.Api.Server
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            // Configure Web API for self-host.
            var config = new global::System.Web.Http.HttpConfiguration();
            config.MapHttpAttributeRoutes();

            // Falls back to an empty string, so Path.Combine then yields just the bare XML file
            // name.
            var currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;
            config.EnableSwagger(c =>
            {
                c.SingleApiVersion("v1", "Syrilix Synchronization API");
                c.IncludeXmlComments(Path.Combine(currentPath, "Syrilix.Data.Synchronization.Api.Server.XML"));
            }).EnableSwaggerUi();
            
            config.Formatters.Remove(config.Formatters.XmlFormatter);

            app.UseWebApi(config);
            
            config.EnsureInitialized();
            SynchronizationSystem.Initialize();
        }
    }
}
