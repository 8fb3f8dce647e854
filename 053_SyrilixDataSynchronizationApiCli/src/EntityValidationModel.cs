/*
 * Immutable bundle of three validation results for an entity: connection string, select statement
 * and primary key, each a ValidationModel.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class EntityValidationModel
  {
    /// <summary>
    /// A check that was not reported stays null and, because of EmitDefaultValue = false, is left
    /// out of the output.
    /// </summary>
    [DataMember(Name = "connectionString", EmitDefaultValue = false)]
    public ValidationModel ConnectionString { get; }

    [DataMember(Name = "selectStatement", EmitDefaultValue = false)]
    public ValidationModel SelectStatement { get; }

    [DataMember(Name = "primaryKey", EmitDefaultValue = false)]
    public ValidationModel PrimaryKey { get; }

    [JsonConstructor]
    public EntityValidationModel(
    ValidationModel connectionString = null,
    ValidationModel selectStatement = null,
    ValidationModel primaryKey = null)
    {
      ConnectionString = connectionString;
      SelectStatement = selectStatement;
      PrimaryKey = primaryKey;
    }
  }
}
