/*
 * Immutable record of where a data provider's documentation lives. Values are set once through the
 * constructor and read through get-only properties.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class DataProviderDocumentationModel
  {
    /// <summary>
    /// Nullable, so a flag that was never given stays null instead of reading as false.
    /// </summary>
    [DataMember(Name = "isExplicitlyDocumented")]
    public bool? IsExplicitlyDocumented { get; }

    /// <summary>
    /// This key and HelpLink are serialized with a leading capital, unlike isExplicitlyDocumented.
    /// </summary>
    [DataMember(Name = "FaqLink")]
    public string FaqLink { get; }

    [DataMember(Name = "HelpLink")]
    public string HelpLink { get; }

    public DataProviderDocumentationModel(bool? isExplicitlyDocumented = null, string faqLink = null, string helpLink = null)
    {
      IsExplicitlyDocumented = isExplicitlyDocumented;
      FaqLink = faqLink;

      HelpLink = helpLink;
    }
  }
}
