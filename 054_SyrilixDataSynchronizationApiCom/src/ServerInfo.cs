/*
 * Identifies the server: edition and version strings plus a backend architecture number.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class ServerInfo
    {
        [DataMember(Name = "edition")]
        public string Edition { get; }

        [DataMember(Name = "version")]
        public string Version { get; }

        [DataMember(Name = "backendServerArchitecture")]
        public int BackendServerArchitecture { get; }

        /// <summary>
        /// backendServerArchitecture is the only parameter without a default and is a plain int, so
        /// when Json.NET finds no matching member it passes 0 rather than null.
        /// </summary>
        [JsonConstructor]
        public ServerInfo(int backendServerArchitecture, string edition = null, string version = null)
        {
            this.BackendServerArchitecture = backendServerArchitecture;
            this.Edition = edition;
            this.Version = version;
        }
    }
}
