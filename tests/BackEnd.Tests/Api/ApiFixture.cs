using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Web.Http;
using Owin;
using Syrilix.Data.Synchronization.MainSystem;
using Xunit;

namespace BackEnd.Tests.Api
{
    /// <summary>
    /// The synchronization system on an empty data folder (the working folder), without a license, and the REST API in memory.
    /// </summary>
    public sealed class ApiFixture : IDisposable
    {
        public ApiFixture()
        {
            DataDirectory = Path.Combine(Path.GetTempPath(), "backend-api-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(DataDirectory, "Logs"));
            // As the back end is started: in its working folder, which the relative DataDirectory setting (".", in
            // App.config) names for the log configuration, the global settings and the synchronization details.
            Environment.CurrentDirectory = DataDirectory;
            // Under Mono, the first use of System.Web's HttpUtility (the Web tests' urlEncode) swaps ConfigurationManager's
            // configuration system for System.Web's, which does not read App.config: do that swap now and undo it.
            System.Web.HttpUtility.UrlEncode(" ");
            typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)?.SetValue(null,
                Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            SynchronizationManager.Initialize(DataDirectory, Path.Combine(DataDirectory, "License.xml"));

            var configuration = new HttpConfiguration();
            new ApiTestStartup().Configure(configuration);
            Http = new HttpClient(new HttpServer(configuration)) { BaseAddress = new Uri("http://localhost/") };
        }

        public string DataDirectory { get; }

        public HttpClient Http { get; }

        public static string FreeLocalUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://localhost:" + port + "/";
        }

        public void Dispose()
        {
            Http.Dispose();
        }
    }

    /// <summary>
    /// The routes of the back end's Startup, without its system initialization from App.config.
    /// </summary>
    public class ApiTestStartup
    {
        public void Configuration(IAppBuilder app)
        {
            var configuration = new HttpConfiguration();
            Configure(configuration);
            app.UseWebApi(configuration);
        }

        public void Configure(HttpConfiguration configuration)
        {
            configuration.MapHttpAttributeRoutes();
            configuration.Formatters.Remove(configuration.Formatters.XmlFormatter);
            configuration.EnsureInitialized();
        }
    }

    [CollectionDefinition("Api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }
}
