using Newtonsoft.Json.Linq;

namespace Syrilix.Data.Synchronization.Api.Common
{
    public static partial class ModelUtility
    {
        /// <summary>
        /// The text of a schema keyword of a property, e.g. "integer" for "type" or "0" for "minimum"; null when it is not given.
        /// </summary>
        private static string GetValue(JToken schemaDefinition, string keyword)
        {
            return (string)schemaDefinition[keyword];
        }
    }
}
