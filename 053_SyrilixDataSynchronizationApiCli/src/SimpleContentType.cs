/*
 * Content type that does no conversion at all, fulfilling IContentType by passing objects straight
 * through.
 */
namespace Syrilix.Data.Synchronization.Api.Client
{
  public class SimpleContentType : IContentType
  {
    public string ContentType { get;  }

    public SimpleContentType(string contentType)
    {
      ContentType = contentType;
    }

    /// <summary>
    /// A plain cast, so a mismatched type throws InvalidCastException. Serialize likewise returns
    /// its argument unchanged.
    /// </summary>
    public T Deserialize<T>(object data)
    {
      return (T)data;
    }

    public object Serialize(object data) => data;
  }
}
