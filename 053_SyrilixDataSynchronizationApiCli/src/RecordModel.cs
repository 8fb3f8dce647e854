/*
 * A record is a list of key/value pairs. Being a list, it keeps insertion order and allows
 * repeated keys.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class RecordModel : List<KeyValuePairModel>
  {
  }
}
