/*
 * Exposes one Dropbox item as a stream source whose length is the item size taken when the
 * reference is made. Opening a directory gives an empty stream. A file is downloaded and wrapped
 * so the stream reports that length. Its string form is always "Binary", and nothing is read back
 * from a string.
 */
using System.IO;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
	public class DropboxReference : IStreamSource, ISaveAsString
	{
		private readonly DropboxClient _client;
		private readonly DropboxItem _dropboxItem;

		public DropboxReference(DropboxClient client, DropboxItem dropboxItem)
		{
			_client = client;
			_dropboxItem = dropboxItem;
			Length = dropboxItem.Size;
		}

		public long Length { get; }

		public Stream Open()
		{
			if (_dropboxItem.IsDirectory)
			{
				return new MemoryStream();
			}

			var stream = _client.Download(_dropboxItem.Path);

			return new GreedyStream(new StreamWithLength(stream, Length));
		}

		public void FromStringRepresentation(string data)
		{
			// We don't need to do anything, since we don't store anything
		}

		public string ToStringRepresentation() => "Binary";

		public override string ToString() => _dropboxItem.Path;
	}
}
