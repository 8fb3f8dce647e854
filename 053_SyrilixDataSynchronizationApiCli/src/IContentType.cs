/*
 * Contract for a body format: its MIME type, plus serialize and deserialize.
 */
namespace Syrilix.Data.Synchronization.Api.Client
{
    public interface IContentType
    {
        string ContentType { get; }

        T Deserialize<T>(object data);
        object Serialize(object data);
    }
}
