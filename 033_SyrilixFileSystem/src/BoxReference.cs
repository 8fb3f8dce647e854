/*
 * Stream source for one Box item. Length comes from the item's size, which must be present, and
 * Open downloads file content only when called. The string form is always "Binary", and reading
 * one back changes nothing.
 */
using System.IO;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.FileSystem
{
    public class BoxReference : IStreamSource, ISaveAsString
    {
        private readonly BoxClient _client;
        private readonly Box.V2.Models.BoxItem _boxItem;
        public BoxReference(BoxClient client, Box.V2.Models.BoxItem boxItem)
        {
            _client = client;
            _boxItem = boxItem;
            
            if (boxItem.Size.HasValue.IsFalse()) throw ErrorHandling.CreateException($"The box item {boxItem.GetPath()} does not have a size!");
            
            Length = boxItem.Size.GetValueOrDefault();
        }
        public long Length { get; }
        
        public Stream Open()
        {
            // Folders have no content and get an empty stream. Files are downloaded and wrapped
            // with the known Length.
            if (_boxItem.GetItemType() == BoxType.Folder) return new MemoryStream();
            return new GreedyStream(new StreamWithLength(_client.Download(_boxItem), Length));
        }

        public void FromStringRepresentation(string data)
        {
        }

        public string ToStringRepresentation()
        {
            return "Binary";
        }

        public override string ToString()
        {
            return "Binary";
        }
    }
}
