/*
 * Immutable result of checking a dynamic column expression: the severity, position and message of
 * one finding.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class DynamicColumnValidationModel
  {
    [DataMember(Name = "severity", EmitDefaultValue = false)]
    public ErrorSeverityModel? Severity { get; }

    /// <summary>
    /// Line and Character locate the finding. Every member is nullable, and because of
    /// EmitDefaultValue = false a null member is left out of the serialized output.
    /// </summary>
    [DataMember(Name = "line", EmitDefaultValue = false)]
    public int? Line { get; }

    [DataMember(Name = "character", EmitDefaultValue = false)]
    public int? Character { get; }

    [DataMember(Name = "message", EmitDefaultValue = false)]
    public string Message { get; }

    [JsonConstructor]
    public DynamicColumnValidationModel(
      ErrorSeverityModel? severity = null,
      int? line = null,
      int? character = null,
      string message = null)
    {
      Severity = severity;
      Line = line;
      Character = character;
      Message = message;
    }
  }
}
