/*
 * Represents one FTP path as a file-system element. Each operation sends one FtpWebRequest with
 * the element's credentials in binary mode, and a folder's children come from parsing its LIST
 * details output. Size and modified time are fetched lazily and cached in fields, and an upload
 * clears both caches so the next read asks the server again. Downloads are buffered fully in
 * memory before the stream is returned, and deleting a folder first deletes its children.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// A file or folder on an FTP server, reached through FtpWebRequest. Listings are read in the
    /// Unix "ls -l" form that most servers answer LIST with.
    /// </summary>
    public class FtpElement : ElementBase, IStreamSource, ISaveAsString
    {
        /// <summary>
        /// The first character of the permission string gives the type (d, l or -). After the link
        /// count, owner and group come the size, month, day, a time or a year, and the rest of the
        /// line as the name, spaces included. For example, "drwxr-xr-x 2 u g 4096 Jan 5 12:30 docs"
        /// gives type d, size 4096 and name docs. Lines in any other format do not match and are
        /// dropped.
        /// </summary>
        private static readonly Regex _listLine = new Regex(@"^(?<type>[dl-])\S*\s+\d+\s+\S+\s+\S+\s+(?<size>\d+)\s+(?<month>\w{3})\s+(?<day>\d{1,2})\s+(?<timeOrYear>\d{1,2}:\d{2}|\d{4})\s+(?<name>.+)$", RegexOptions.Compiled);

        private readonly NetworkCredential _credentials;
        private readonly ChildRetrieval _childRetrieval;
        private readonly bool _isFolder;
        /// <summary>
        /// Null means not fetched yet; the size may already come from the parent's listing, but the
        /// modified time is filled only by GetModified.
        /// </summary>
        private long? _size;
        private DateTime? _modified;

        public FtpElement(NetworkCredential credentials, string rootUrl, string url, bool isFolder, long? size, ChildRetrieval childRetrieval)
            : base(rootUrl, url, '/', childRetrieval)
        {
            _credentials = credentials;
            _isFolder = isFolder;
            _size = size;
            _childRetrieval = childRetrieval;
        }

        public override bool IsFolder => _isFolder;

        public override bool Exists
        {
            // The server is probed on every read. A folder is listed, and a file is asked for its
            // size, which also refreshes the size cache. Only status 550 (file unavailable) counts
            // as missing; any other failure propagates.
            get
            {
                try
                {
                    if (_isFolder)
                        Send(WebRequestMethods.Ftp.ListDirectory, AbsolutePath + "/").Dispose();
                    else
                        _size = Send(WebRequestMethods.Ftp.GetFileSize, AbsolutePath).Using(x => x.ContentLength);
                    return true;
                }
                catch (WebException exception) when (exception.Response is FtpWebResponse response && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    return false;
                }
            }
        }

        long IStreamSource.Length => GetSize();

        protected override IEnumerable<IElement> GetChildren(bool includeHidden)
        {
            if (!_isFolder)
            {
                return new IElement[0];
            }

            string listing;
            using (var response = Send(WebRequestMethods.Ftp.ListDirectoryDetails, AbsolutePath + "/"))
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                listing = reader.ReadToEnd();
            }

            // Symbolic links, "." and "..", and, unless includeHidden is set, names starting with
            // a dot are skipped. Each child gets the size parsed from its line, so reading a
            // file's size costs no extra request.
            return listing.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => _listLine.Match(x))
                .Where(x => x.Success && x.Groups["type"].Value != "l")
                .Select(x => new { Match = x, Name = x.Groups["name"].Value })
                .Where(x => x.Name != "." && x.Name != ".." && (includeHidden || !x.Name.StartsWith(".")))
                .Select(x => (IElement)new FtpElement(_credentials, Root, AbsolutePath + "/" + x.Name, x.Match.Groups["type"].Value == "d", long.Parse(x.Match.Groups["size"].Value), _childRetrieval))
                .ToList();
        }

        public override IStreamSource CreateStreamSource() => this;

        /// <summary>
        /// Folders yield an empty stream. A file is downloaded whole into memory and rewound to 0,
        /// so the caller reads it from the start after the connection is already closed.
        /// </summary>
        public Stream Open()
        {
            if (_isFolder)
            {
                return new MemoryStream();
            }

            var content = new MemoryStream();
            using (var response = Send(WebRequestMethods.Ftp.DownloadFile, AbsolutePath))
            using (var stream = response.GetResponseStream())
            {
                stream.CopyTo(content);
            }

            content.Position = 0;
            return content;
        }

        public string ToStringRepresentation() => "Binary";

        public void FromStringRepresentation(string data)
        {
        }

        /// <summary>
        /// Folders report 0; a file's size comes from the cache or, when that is empty, from one
        /// SIZE request whose ContentLength is then stored.
        /// </summary>
        protected override long GetSize()
        {
            if (_isFolder)
            {
                return 0;
            }

            if (_size == null)
            {
                _size = Send(WebRequestMethods.Ftp.GetFileSize, AbsolutePath).Using(x => x.ContentLength);
            }

            return _size.Value;
        }

        protected override void SetCreated(DateTime? value)
        {
        }

        protected override DateTime? GetCreated() => null;

        protected override void SetModified(DateTime? value)
        {
        }

        /// <summary>
        /// Uses the server's date timestamp once per cache fill; folders always report null.
        /// </summary>
        protected override DateTime? GetModified()
        {
            if (_isFolder)
            {
                return null;
            }

            if (_modified == null)
            {
                _modified = Send(WebRequestMethods.Ftp.GetDateTimestamp, AbsolutePath).Using(x => x.LastModified);
            }

            return _modified;
        }

        /// <summary>
        /// Reports the modified time, so for a file it costs no request beyond the one GetModified
        /// may already make.
        /// </summary>
        protected override DateTime? GetLastAccessTime() => GetModified();

        protected override string GetOwner() => _credentials.UserName;

        protected override string GetAttributes() => _isFolder ? FileAttributes.Directory.ToString() : FileAttributes.Normal.ToString();

        /// <summary>
        /// Children are removed through their own Delete, which recurses into subfolders, before
        /// the folder itself is removed.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (_isFolder)
            {
                foreach (var child in GetChildren(true))
                {
                    child.Delete();
                }

                Send(WebRequestMethods.Ftp.RemoveDirectory, AbsolutePath).Dispose();
            }
            else
            {
                Send(WebRequestMethods.Ftp.DeleteFile, AbsolutePath).Dispose();
            }
        }

        /// <summary>
        /// For a folder the stream is ignored and only the directory is created. A file is uploaded
        /// from the stream's current position, and the response is awaited before the caches are
        /// cleared.
        /// </summary>
        protected override void WriteInternal(Stream stream)
        {
            if (_isFolder)
            {
                Send(WebRequestMethods.Ftp.MakeDirectory, AbsolutePath).Dispose();
                return;
            }

            var request = CreateRequest(WebRequestMethods.Ftp.UploadFile, AbsolutePath);
            using (var requestStream = request.GetRequestStream())
            {
                stream.CopyTo(requestStream);
            }

            request.GetResponse().Dispose();
            _size = null;
            _modified = null;
        }

        /// <summary>
        /// The caller owns the returned response and must dispose it, either directly or through
        /// Using.
        /// </summary>
        private FtpWebResponse Send(string method, string url) => (FtpWebResponse)CreateRequest(method, url).GetResponse();

        private FtpWebRequest CreateRequest(string method, string url)
        {
            var request = (FtpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Credentials = _credentials;
            request.UseBinary = true;
            return request;
        }
    }

    internal static class FtpWebResponseExtensions
    {
        /// <summary>
        /// Disposes the response once read returns, even when read throws, and hands back the value
        /// read.
        /// </summary>
        public static T Using<T>(this FtpWebResponse response, Func<FtpWebResponse, T> read)
        {
            using (response)
            {
                return read(response);
            }
        }
    }
}
