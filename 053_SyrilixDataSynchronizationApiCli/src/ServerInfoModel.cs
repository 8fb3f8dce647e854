/*
 * Immutable description of the server: product name, edition, version, expiry date, an
 * architecture number and an order number.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class ServerInfoModel
  {
    [DataMember(Name = "productName")]
    public string ProductName { get; }

    [DataMember(Name = "edition")]
    public string Edition { get; }

    [DataMember(Name = "version")]
    public string Version { get; }

    [DataMember(Name = "expiration")]
    public DateTime? Expiration { get; }

    [DataMember(Name = "backendServerArchitecture")]
    public int BackendServerArchitecture { get; }

    [DataMember(Name = "orderNumber")]
    public string OrderNumber { get; }

    /// <summary>
    /// backendServerArchitecture and orderNumber are the only required parameters. The architecture
    /// is a non-nullable int and so is always set, while orderNumber can still be passed as null.
    /// Expiration is nullable, so a server without an expiry keeps null.
    /// </summary>
    [JsonConstructor]
    public ServerInfoModel(int backendServerArchitecture, string orderNumber, string edition = null, string version = null, DateTime? expiration = null, string productName = null)
    {
      BackendServerArchitecture = backendServerArchitecture;
      Edition = edition;
      Version = version;
      Expiration = expiration;
      OrderNumber = orderNumber;
      ProductName = productName;
    }
  }
}
