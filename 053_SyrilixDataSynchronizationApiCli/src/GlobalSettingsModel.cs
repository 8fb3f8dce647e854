/*
 * Mutable settings holding a single notification e-mail address, serialized under
 * notificationEmailAddress.
 */
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Api.Client
{

  [DataContract]
  public class GlobalSettingsModel
  {
    [DataMember(Name = "notificationEmailAddress")]
    public string NotificationEmailAddress { get; set; }
  }
}
