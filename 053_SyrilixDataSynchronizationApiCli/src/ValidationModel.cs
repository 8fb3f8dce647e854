/*
 * Immutable result of one validation check: a validity flag and an optional error.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class ValidationModel
  {
    [DataMember(Name = "isValid", EmitDefaultValue = false)]
    public bool? IsValid { get; }

    [DataMember(Name = "error", EmitDefaultValue = false)]
    public ErrorModel Error { get; }

    [JsonConstructor]
    public ValidationModel(bool? isValid = null, ErrorModel error = null)
    {
      IsValid = isValid;
      Error = error;
    }

    /// <summary>
    /// Builds a failed result whose error comes from the exception, with its inner exceptions
    /// nested.
    /// </summary>
    public ValidationModel(Exception exception)
      : this(isValid: false, error: new ErrorModel(exception))
    {
    }

    /// <summary>
    /// Builds a passing result with no error.
    /// </summary>
    public ValidationModel()
      : this(isValid: true, error: null)
    {
    }
  }
}
