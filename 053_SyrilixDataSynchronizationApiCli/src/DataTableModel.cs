/*
 * Tabular payload: a sequence of records plus one extra record of extended properties. Each record
 * is a RecordModel, which is itself a list of key/value pairs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class DataTableModel
  {
    /// <summary>
    /// With EmitDefaultValue = false, a null member is left out of the serialized output instead of
    /// being written as null.
    /// </summary>
    [DataMember(Name = "records", EmitDefaultValue = false)]
    public IEnumerable<RecordModel> Records { get; }

    [DataMember(Name = "extendedProperties", EmitDefaultValue = false)]
    public RecordModel ExtendedProperties { get; }

    [JsonConstructor]
    public DataTableModel(IEnumerable<RecordModel> records = null, RecordModel extendedProperties = null)
    {
      Records = records;
      ExtendedProperties = extendedProperties;
    }
  }
}
