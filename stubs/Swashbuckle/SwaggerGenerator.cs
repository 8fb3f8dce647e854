// Stand-in for Swashbuckle.Core's document generator: a Swagger 2.0 document from Web API's ApiExplorer and the SwaggerResponse attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Swashbuckle.Swagger.Annotations;

namespace Swashbuckle.Application
{
    internal class SwaggerGenerator
    {
        private readonly HttpConfiguration _httpConfig;
        private readonly SwaggerDocsConfig _config;

        public SwaggerGenerator(HttpConfiguration httpConfig, SwaggerDocsConfig config)
        {
            _httpConfig = httpConfig;
            _config = config;
        }

        public JObject GetDocument(string apiVersion, Uri requestUri)
        {
            if (apiVersion != _config.Version)
                return null;

            var summaries = ReadSummaries();
            var definitions = new JObject();
            var paths = new JObject();
            foreach (var api in _httpConfig.Services.GetApiExplorer().ApiDescriptions)
            {
                var path = "/" + Regex.Replace(api.RelativePath.Split('?')[0], @"\{([^}?]+)\?\}", "{$1}");
                var pathItem = (JObject)(paths[path] ?? (paths[path] = new JObject()));
                var action = api.ActionDescriptor;
                var operation = new JObject
                {
                    ["tags"] = new JArray(action.ControllerDescriptor.ControllerName),
                    ["operationId"] = action.ControllerDescriptor.ControllerName + "_" + action.ActionName
                };
                var method = (action as ReflectedHttpActionDescriptor)?.MethodInfo;
                // Summaries are looked up by type and method name alone, so overloads share the
                // first summary found. Swashbuckle matches the full member id, parameter types
                // included.
                if (method != null && summaries.TryGetValue("M:" + method.DeclaringType.FullName + "." + method.Name, out var summary))
                    operation["summary"] = summary;

                var parameters = new JArray();
                foreach (var parameter in api.ParameterDescriptions.Where(p => p.ParameterDescriptor != null))
                {
                    var item = new JObject { ["name"] = parameter.Name };
                    var type = parameter.ParameterDescriptor.ParameterType;
                    if (parameter.Source == ApiParameterSource.FromBody)
                    {
                        item["in"] = "body";
                        item["required"] = true;
                        item["schema"] = GetSchema(type, definitions);
                    }
                    else
                    {
                        var inPath = path.Contains("{" + parameter.Name + "}");
                        item["in"] = inPath ? "path" : "query";
                        item["required"] = inPath || !parameter.ParameterDescriptor.IsOptional;
                        foreach (var property in GetSchema(type, definitions).Properties())
                            item[property.Name] = property.Value;
                    }
                    parameters.Add(item);
                }
                if (parameters.Count > 0)
                    operation["parameters"] = parameters;

                var responses = new JObject();
                // Only the action's own attributes are read here, and a 200 response is added only
                // when there are none. Swashbuckle also reads attributes on the controller, and it
                // keeps its default response unless it is told to remove it.
                foreach (var attribute in action.GetCustomAttributes<SwaggerResponseAttribute>())
                {
                    var response = new JObject { ["description"] = attribute.Description ?? ((HttpStatusCode)attribute.StatusCode).ToString() };
                    if (attribute.Type != null && attribute.Type != typeof(void))
                        response["schema"] = GetSchema(attribute.Type, definitions);
                    responses[attribute.StatusCode.ToString()] = response;
                }
                if (responses.Count == 0)
                    responses["200"] = new JObject { ["description"] = "OK" };
                operation["responses"] = responses;

                pathItem[api.HttpMethod.Method.ToLowerInvariant()] = operation;
            }

            return new JObject
            {
                ["swagger"] = "2.0",
                ["info"] = new JObject { ["version"] = _config.Version, ["title"] = _config.Title },
                ["host"] = requestUri.Authority,
                ["schemes"] = new JArray(requestUri.Scheme),
                ["paths"] = paths,
                ["definitions"] = definitions
            };
        }

        private IDictionary<string, string> ReadSummaries()
        {
            var summaries = new Dictionary<string, string>();
            if (_config.XmlCommentsPath == null || !File.Exists(_config.XmlCommentsPath))
                return summaries;
            foreach (var member in XDocument.Load(_config.XmlCommentsPath).Descendants("member"))
            {
                var name = (string)member.Attribute("name");
                var summary = member.Element("summary");
                if (name == null || summary == null)
                    continue;
                var key = name.Split('(')[0];
                if (!summaries.ContainsKey(key))
                    summaries[key] = Regex.Replace(string.Concat(summary.Nodes().OfType<XText>().Select(t => t.Value)), @"\s+", " ").Trim();
            }
            return summaries;
        }

        private static JObject GetSchema(Type type, JObject definitions)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(char) || type == typeof(Guid) || type == typeof(Uri) || type == typeof(TimeSpan))
                return new JObject { ["type"] = "string" };
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
                return new JObject { ["type"] = "string", ["format"] = "date-time" };
            if (type == typeof(bool))
                return new JObject { ["type"] = "boolean" };
            if (type == typeof(byte) || type == typeof(short) || type == typeof(int))
                return new JObject { ["type"] = "integer", ["format"] = "int32" };
            if (type == typeof(long))
                return new JObject { ["type"] = "integer", ["format"] = "int64" };
            // These are given no format here, whereas Swashbuckle marks float as float and both
            // double and decimal as double.
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return new JObject { ["type"] = "number" };
            // Enums are always listed by name as strings here. Swashbuckle describes them as
            // integers by default, unless it is set to describe them as strings.
            if (type.IsEnum)
                return new JObject { ["type"] = "string", ["enum"] = new JArray(Enum.GetNames(type)) };
            if (type == typeof(object) || typeof(IHttpActionResult).IsAssignableFrom(type) || typeof(HttpResponseMessage).IsAssignableFrom(type))
                return new JObject { ["type"] = "object" };

            var dictionary = GetGenericInterface(type, typeof(IDictionary<,>));
            if (dictionary != null)
                return new JObject { ["type"] = "object", ["additionalProperties"] = GetSchema(dictionary.GetGenericArguments()[1], definitions) };
            if (type.IsArray)
                return new JObject { ["type"] = "array", ["items"] = GetSchema(type.GetElementType(), definitions) };
            var enumerable = GetGenericInterface(type, typeof(IEnumerable<>));
            if (enumerable != null)
                return new JObject { ["type"] = "array", ["items"] = GetSchema(enumerable.GetGenericArguments()[0], definitions) };

            // Definitions are keyed by the bare type name, so generic types, and types of the same
            // name in other namespaces, share one entry. Swashbuckle builds a fuller id.
            var name = type.Name;
            if (definitions[name] == null)
            {
                var properties = new JObject();
                var definition = new JObject { ["type"] = "object", ["properties"] = properties };
                definitions[name] = definition;
                foreach (var property in type.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                    properties[property.Name] = GetSchema(property.PropertyType, definitions);
            }
            return new JObject { ["$ref"] = "#/definitions/" + name };
        }

        private static Type GetGenericInterface(Type type, Type definition)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
                return type;
            return type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
        }
    }

    internal class SwaggerDocsHandler : HttpMessageHandler
    {
        private readonly SwaggerGenerator _generator;

        public SwaggerDocsHandler(SwaggerGenerator generator)
        {
            _generator = generator;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var apiVersion = (string)request.GetRouteData().Values["apiVersion"];
            var document = _generator.GetDocument(apiVersion, request.RequestUri);
            if (document == null)
                return Task.FromResult(request.CreateErrorResponse(HttpStatusCode.NotFound, "Unknown API version '" + apiVersion + "'."));
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(document.ToString(), Encoding.UTF8, "application/json")
            });
        }
    }

    internal class SwaggerUiHandler : HttpMessageHandler
    {
        private readonly SwaggerGenerator _generator;
        private readonly string _version;

        public SwaggerUiHandler(SwaggerGenerator generator, string version)
        {
            _generator = generator;
            _version = version;
        }

        /// <summary>
        /// This stub answers every asset path with a plain table of operations, whereas Swashbuckle
        /// serves the embedded swagger-ui files.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var document = _generator.GetDocument(_version, request.RequestUri);
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>")
                .Append(WebUtility.HtmlEncode((string)document["info"]["title"]))
                .Append("</title></head><body><h1>").Append(WebUtility.HtmlEncode((string)document["info"]["title"])).Append("</h1>")
                .Append("<p><a href=\"../docs/").Append(_version).Append("\">swagger/docs/").Append(_version).Append("</a></p><table>");
            foreach (var path in ((JObject)document["paths"]).Properties())
            {
                foreach (var operation in ((JObject)path.Value).Properties())
                {
                    var responses = string.Join(", ", ((JObject)operation.Value["responses"]).Properties().Select(r => r.Name));
                    html.Append("<tr><td>").Append(operation.Name.ToUpperInvariant()).Append("</td><td>")
                        .Append(WebUtility.HtmlEncode(path.Name)).Append("</td><td>")
                        .Append(WebUtility.HtmlEncode((string)operation.Value["summary"] ?? string.Empty)).Append("</td><td>")
                        .Append(responses).Append("</td></tr>");
                }
            }
            html.Append("</table></body></html>");
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(html.ToString(), Encoding.UTF8, "text/html")
            });
        }
    }
}
