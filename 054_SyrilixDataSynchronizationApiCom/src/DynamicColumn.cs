/*
 * Pairs a column name with the expression that fills that column; both are strings.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class DynamicColumn
    {
        [DataMember(Name = "name")]
        public string Name { get; }

        [DataMember(Name = "expression")]
        public string Expression { get; }

        /// <summary>
        /// Both parameters are optional, so Json.NET can build an instance from an object that sets
        /// only one of them.
        /// </summary>
        [JsonConstructor]
        public DynamicColumn(string name = null, string expression = null)
        {
            this.Name = name;
            this.Expression = expression;
        }
    }
}
