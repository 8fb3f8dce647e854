/*
 * One explicit mapping pair naming a left-side item and a right-side item; both strings are stored
 * as given and may be null.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class MappingEntry
    {
        [DataMember(Name = "left")]
        public string Left { get; }

        [DataMember(Name = "right")]
        public string Right { get; }

        [JsonConstructor]
        public MappingEntry(string left = null, string right = null)
        {
            this.Left = left;
            this.Right = right;
        }
    }
}
