// Stand-in for Swashbuckle.Core's SwaggerResponseAttribute: documents one response of an API action.
using System;
using System.Net;

namespace Swashbuckle.Swagger.Annotations
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
    public class SwaggerResponseAttribute : Attribute
    {
        /// <summary>
        /// Swashbuckle's attribute also has constructors taking an int code.
        /// </summary>
        public SwaggerResponseAttribute(HttpStatusCode statusCode, string description = null, Type type = null)
        {
            StatusCode = (int)statusCode;
            Description = description;
            Type = type;
        }

        public int StatusCode { get; }

        public string Description { get; set; }

        public Type Type { get; set; }
    }
}
