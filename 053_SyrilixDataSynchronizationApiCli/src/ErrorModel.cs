/*
 * Serializable error description made of type, message, stack and a nested inner error. It can be
 * built from fields, built from an Exception, or created empty and filled later, since every
 * property is settable. IsValidError tests whether a JSON object has this shape, and CopyTo moves
 * the fields into another instance.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class ErrorModel
  {
    [DataMember(Name = "type")]
    public string Type { get; set; }

    [DataMember(Name = "message")]
    public string Message { get; set; }

    [DataMember(Name = "stack")]
    public string Stack { get; set; }

    [DataMember(Name = "innerError")]
    public ErrorModel InnerError { get; set; }

    [JsonConstructor]
    public ErrorModel(string type = null, string message = null, string stack = null, ErrorModel innerError = null)
    {
      Type = type;
      Message = message;
      Stack = stack;
      InnerError = innerError;
    }

    public ErrorModel()
    {
    }

    /// <summary>
    /// Recurses down the InnerException chain, so each nested exception becomes a nested
    /// ErrorModel. Type holds the assembly-qualified name. A null exception throws
    /// NullReferenceException.
    /// </summary>
    public ErrorModel(Exception exception)
    {
      Type = exception.GetType().AssemblyQualifiedName;
      Message = exception.Message;
      Stack = exception.StackTrace;

      if (exception.InnerException != null)
      {
        InnerError = new ErrorModel(exception.InnerException);
      }
    }

    public override string ToString()
    {
      return Message;
    }

    /// <summary>
    /// Returns true only when all four property names are present, compared case-sensitively. Their
    /// values may be null and extra properties are ignored. Example: an object with type, message
    /// and stack but no innerError returns false.
    /// </summary>
    public static bool IsValidError(JObject jsonObject)
    {
      if (jsonObject.Properties().All(x => x.Name != "type"))
      {
        return false;
      }

      if (jsonObject.Properties().All(x => x.Name != "message"))
      {
        return false;
      }

      if (jsonObject.Properties().All(x => x.Name != "stack"))
      {
        return false;
      }

      if (jsonObject.Properties().All(x => x.Name != "innerError"))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Shallow copy: the target ends up sharing this instance's InnerError object rather than
    /// getting its own.
    /// </summary>
    public void CopyTo(ErrorModel error)
    {
      error.Message = Message;
      error.InnerError = InnerError;
      error.Stack = Stack;
      error.Type = Type;
    }
  }
}
