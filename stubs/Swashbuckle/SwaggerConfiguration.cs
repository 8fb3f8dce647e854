// Stand-in for Swashbuckle.Core's configuration (Swashbuckle.Application): serves a Swagger 2.0 document built from Web API's ApiExplorer and a page listing it.
using System;
using System.Web.Http;

namespace Swashbuckle.Application
{
    public static class HttpConfigurationExtensions
    {
        /// <summary>Serves the document of each configured version at swagger/docs/{apiVersion}.</summary>
        public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration httpConfig, Action<SwaggerDocsConfig> configure = null)
        {
            var config = new SwaggerDocsConfig();
            configure?.Invoke(config);
            var generator = new SwaggerGenerator(httpConfig, config);
            httpConfig.Routes.MapHttpRoute("swagger_docs", "swagger/docs/{apiVersion}", null, null, new SwaggerDocsHandler(generator));
            return new SwaggerEnabledConfiguration(httpConfig, generator, config);
        }
    }

    public class SwaggerDocsConfig
    {
        internal string Version { get; private set; } = "v1";

        internal string Title { get; private set; } = "API";

        internal string XmlCommentsPath { get; private set; }

        public void SingleApiVersion(string version, string title)
        {
            Version = version;
            Title = title;
        }

        /// <summary>Summaries of the actions are read from this XML documentation file, when it exists.</summary>
        public void IncludeXmlComments(string filePath)
        {
            XmlCommentsPath = filePath;
        }
    }

    public class SwaggerEnabledConfiguration
    {
        private readonly HttpConfiguration _httpConfig;
        private readonly SwaggerGenerator _generator;
        private readonly SwaggerDocsConfig _config;

        internal SwaggerEnabledConfiguration(HttpConfiguration httpConfig, SwaggerGenerator generator, SwaggerDocsConfig config)
        {
            _httpConfig = httpConfig;
            _generator = generator;
            _config = config;
        }

        /// <summary>Serves a page listing the operations of the document at swagger/ui/index.</summary>
        public void EnableSwaggerUi()
        {
            _httpConfig.Routes.MapHttpRoute("swagger_ui", "swagger/ui/{*assetPath}", null, null, new SwaggerUiHandler(_generator, _config.Version));
        }
    }
}
