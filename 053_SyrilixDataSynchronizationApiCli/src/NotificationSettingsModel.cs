/*
 * Immutable pair of flags choosing which notification mails include an item.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class NotificationSettingsModel
  {
    [DataMember(Name = "includeInDailyMail")]
    public bool IncludeInDailyMail { get; }

    [DataMember(Name = "includeInErrorMail")]
    public bool IncludeInErrorMail { get; }

    /// <summary>
    /// The defaults differ: the daily-mail flag is false when omitted, while the error-mail flag is
    /// true when omitted.
    /// </summary>
    [JsonConstructor]
    public NotificationSettingsModel(bool includeInDailyMail = false, bool includeInErrorMail = true)
    {
      IncludeInDailyMail = includeInDailyMail;
      IncludeInErrorMail = includeInErrorMail;
    }
  }
}
