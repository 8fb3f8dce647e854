// Stand-in for the Dropbox .NET SDK's file routes and models (Dropbox.Api.Files), on a local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Dropbox.Api.Files
{
    public class Metadata
    {
        internal Metadata(string pathDisplay)
        {
            PathDisplay = pathDisplay;
            PathLower = pathDisplay.ToLowerInvariant();
            Name = pathDisplay.Substring(pathDisplay.LastIndexOf('/') + 1);
        }

        public string Name { get; }
        public string PathDisplay { get; }
        public string PathLower { get; }
        public virtual bool IsFolder => false;
        public virtual bool IsFile => false;
        public FolderMetadata AsFolder => this as FolderMetadata;
        public FileMetadata AsFile => this as FileMetadata;
    }

    public class FolderMetadata : Metadata
    {
        internal FolderMetadata(string pathDisplay) : base(pathDisplay)
        {
        }

        public override bool IsFolder => true;
    }

    public class FileMetadata : Metadata
    {
        internal FileMetadata(string pathDisplay, ulong size, DateTime serverModified) : base(pathDisplay)
        {
            Size = size;
            ServerModified = serverModified;
        }

        public ulong Size { get; }
        public DateTime ServerModified { get; }
        public override bool IsFile => true;
    }

    public class ListFolderResult
    {
        internal ListFolderResult(IList<Metadata> entries)
        {
            Entries = entries;
        }

        public IList<Metadata> Entries { get; }
        public bool HasMore => false;
        public string Cursor => null;
    }

    public class UploadSessionStartResult
    {
        internal UploadSessionStartResult(string sessionId)
        {
            SessionId = sessionId;
        }

        public string SessionId { get; }
    }

    public class UploadSessionCursor
    {
        public UploadSessionCursor(string sessionId, ulong offset)
        {
            SessionId = sessionId;
            Offset = offset;
        }

        public string SessionId { get; }
        public ulong Offset { get; }
    }

    public class WriteMode
    {
        public sealed class Overwrite : WriteMode
        {
            public static readonly Overwrite Instance = new Overwrite();
        }

        public sealed class Add : WriteMode
        {
            public static readonly Add Instance = new Add();
        }
    }

    public class CommitInfo
    {
        public CommitInfo(string path, WriteMode mode = null)
        {
            Path = path;
            Mode = mode ?? WriteMode.Add.Instance;
        }

        public string Path { get; }
        public WriteMode Mode { get; }
    }

    public class CreateFolderResult
    {
        internal CreateFolderResult(FolderMetadata metadata)
        {
            Metadata = metadata;
        }

        public FolderMetadata Metadata { get; }
    }

    public class DeleteResult
    {
        internal DeleteResult(Metadata metadata)
        {
            Metadata = metadata;
        }

        public Metadata Metadata { get; }
    }

    public interface IDownloadResponse<out TResponse> : IDisposable
    {
        TResponse Response { get; }
        Task<Stream> GetContentAsStreamAsync();
        Task<byte[]> GetContentAsByteArrayAsync();
    }

    /// <summary>Raised for a path that does not exist, like the service's "path/not_found".</summary>
    public class LookupError
    {
        public LookupError(string path)
        {
            Path = path;
        }

        public string Path { get; }
        public bool IsNotFound => true;
    }

    public class FilesUserRoutes
    {
        private readonly string _root;
        private readonly Func<string> _accessToken;
        private readonly Dictionary<string, MemoryStream> _sessions = new Dictionary<string, MemoryStream>();

        internal FilesUserRoutes(string root, Func<string> accessToken)
        {
            _root = root;
            _accessToken = accessToken;
            Directory.CreateDirectory(root);
        }

        public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path)
        {
            var file = GetFile(path);
            return Task.FromResult<IDownloadResponse<FileMetadata>>(new DownloadResponse(file, System.IO.File.ReadAllBytes(ToLocal(file.PathDisplay))));
        }

        public Task<UploadSessionStartResult> UploadSessionStartAsync(bool close = false, Stream body = null)
        {
            Authorize();
            var sessionId = Guid.NewGuid().ToString("N");
            var content = new MemoryStream();
            body?.CopyTo(content);
            lock (_sessions)
            {
                _sessions[sessionId] = content;
            }

            return Task.FromResult(new UploadSessionStartResult(sessionId));
        }

        public Task UploadSessionAppendV2Async(UploadSessionCursor cursor, bool close = false, Stream body = null)
        {
            var content = GetSession(cursor);
            body?.CopyTo(content);
            return Task.FromResult(0);
        }

        public Task<FileMetadata> UploadSessionFinishAsync(UploadSessionCursor cursor, CommitInfo commit, Stream body = null)
        {
            var content = GetSession(cursor);
            body?.CopyTo(content);
            lock (_sessions)
            {
                _sessions.Remove(cursor.SessionId);
            }

            var local = ToLocal(commit.Path);
            if (System.IO.File.Exists(local) && !(commit.Mode is WriteMode.Overwrite))
            {
                throw new ApiException<string>("path/conflict/file", $"There is already a file at '{commit.Path}'.");
            }

            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(local));
            System.IO.File.WriteAllBytes(local, content.ToArray());
            return Task.FromResult(GetFile(commit.Path));
        }

        public Task<CreateFolderResult> CreateFolderV2Async(string path, bool autorename = false)
        {
            Authorize();
            var local = ToLocal(path);
            if (Directory.Exists(local) || System.IO.File.Exists(local))
            {
                throw new ApiException<string>("path/conflict/folder", $"There is already something at '{path}'.");
            }

            Directory.CreateDirectory(local);
            return Task.FromResult(new CreateFolderResult(new FolderMetadata(ToDropbox(local))));
        }

        public Task<ListFolderResult> ListFolderContinueAsync(string cursor)
        {
            throw new InvalidOperationException("This stand-in lists a folder in one page; there is no page to continue.");
        }

        public Task<ListFolderResult> ListFolderAsync(string path, bool recursive = false)
        {
            Authorize();
            var local = ToLocal(path);
            if (!Directory.Exists(local))
            {
                throw new ApiException<LookupError>(new LookupError(path), $"path/not_found/ '{path}'");
            }

            var entries = new DirectoryInfo(local).GetFileSystemInfos()
                .OrderBy(x => x.Name, StringComparer.Ordinal)
                .Select(x => ToMetadata(x))
                .ToList();
            return Task.FromResult(new ListFolderResult(entries));
        }

        public Task<DeleteResult> DeleteV2Async(string path, string parentRev = null)
        {
            var metadata = Lookup(path);
            var local = ToLocal(path);
            if (metadata.IsFolder)
                Directory.Delete(local, true);
            else
                System.IO.File.Delete(local);

            return Task.FromResult(new DeleteResult(metadata));
        }

        public Task<Metadata> GetMetadataAsync(string path, bool includeMediaInfo = false)
        {
            return Task.FromResult(Lookup(path));
        }

        private Metadata Lookup(string path)
        {
            Authorize();
            var local = ToLocal(path);
            if (Directory.Exists(local))
                return new FolderMetadata(ToDropbox(local));
            if (System.IO.File.Exists(local))
                return ToMetadata(new FileInfo(local));

            throw new ApiException<LookupError>(new LookupError(path), $"path/not_found/ '{path}'");
        }

        private FileMetadata GetFile(string path)
        {
            if (Lookup(path) is FileMetadata file)
            {
                return file;
            }

            throw new ApiException<string>("path/not_file", $"'{path}' is a folder.");
        }

        private MemoryStream GetSession(UploadSessionCursor cursor)
        {
            Authorize();
            lock (_sessions)
            {
                if (!_sessions.TryGetValue(cursor.SessionId, out var content))
                    throw new ApiException<string>("not_found", $"Upload session '{cursor.SessionId}' not found.");
                if ((ulong)content.Length != cursor.Offset)
                    throw new ApiException<string>("incorrect_offset", $"The offset {cursor.Offset} does not match the {content.Length} bytes received.");
                return content;
            }
        }

        private Metadata ToMetadata(FileSystemInfo info)
        {
            if (info is FileInfo file)
                return new FileMetadata(ToDropbox(file.FullName), (ulong)file.Length, file.LastWriteTimeUtc);

            return new FolderMetadata(ToDropbox(info.FullName));
        }

        private void Authorize()
        {
            if (string.IsNullOrEmpty(_accessToken()))
            {
                throw new AuthException(new AuthError(true), "expired_access_token");
            }
        }

        private string ToLocal(string path)
        {
            var segments = (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Any(x => x == ".." || x == "."))
            {
                throw new ApiException<string>("path/malformed_path", $"The path '{path}' is not valid.");
            }

            return segments.Length == 0 ? _root : System.IO.Path.Combine(new[] { _root }.Concat(segments).ToArray());
        }

        private string ToDropbox(string local)
        {
            var relative = local.Substring(_root.Length).Replace(System.IO.Path.DirectorySeparatorChar, '/');
            return relative.StartsWith("/") ? relative : "/" + relative;
        }

        private sealed class DownloadResponse : IDownloadResponse<FileMetadata>
        {
            private readonly byte[] _content;

            public DownloadResponse(FileMetadata response, byte[] content)
            {
                Response = response;
                _content = content;
            }

            public FileMetadata Response { get; }

            public Task<Stream> GetContentAsStreamAsync() => Task.FromResult<Stream>(new MemoryStream(_content));

            public Task<byte[]> GetContentAsByteArrayAsync() => Task.FromResult(_content);

            public void Dispose()
            {
            }
        }
    }
}
