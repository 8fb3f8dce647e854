/*
 * Uploads a file through an inner uploader and falls back to uploading it wrapped in a zip archive
 * when its extension seems to be blocked. UploadFile zips straight away if the path ends in
 * .l2cc.zip (that suffix is stripped first) or the blocked-extension record already reports the
 * path as blocked; otherwise it tries a plain upload. If the plain upload fails with one of four
 * HTTP statuses and the extension is blockable, the file is re-sent as a zip and the rejection is
 * registered. A successful plain upload calls Unblock, so later calls depend on earlier results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    internal class AutoZippingUploader : IUploader
    {
        private static readonly PathUtility _pathUtility = PathUtility.Url;
        private readonly IUploader _innerUploader;
        private readonly Func<string, string> _pathRenaming;
        private readonly BlockedFileExtensions _blockedFileExtensions;

        /// <summary>
        /// Statuses that may mean the server refused the file for its extension. Any other status,
        /// or a WebException without an HTTP response, is rethrown unchanged.
        /// </summary>
        private static readonly List<HttpStatusCode> POSSIBLE_STATUS_CODES_FOR_ZIPPING = new List<HttpStatusCode>
        {
            HttpStatusCode.NotFound,
            HttpStatusCode.Unauthorized,
            HttpStatusCode.RequestUriTooLong,
            HttpStatusCode.InternalServerError,
        };

        public AutoZippingUploader(IUploader innerUploader, Func<string, string> pathRenaming, IEnumerable<string> neverBlockedExtensions)
        {
            _innerUploader = innerUploader;
            _pathRenaming = pathRenaming;
            // Each uploader builds its own record, so rejections learned here are not shared with
            // other instances.
            _blockedFileExtensions = new BlockedFileExtensions(neverBlockedExtensions);
        }

        public string UploadFile(string filePath, Stream fileContents)
        {
            // The suffix check runs first and rewrites filePath, e.g. report.l2cc.zip becomes
            // report, before the blocked check and UploadZip see it.
            if (TryExtractNameOfZippedFile(ref filePath) || _blockedFileExtensions.IsBlocked(filePath))
                return UploadZip(filePath, fileContents);
            return UploadFileSafely(filePath, fileContents);
        }

        private string UploadFileSafely(string filePath, Stream fileContents)
        {
            try
            {
                filePath = _innerUploader.UploadFile(filePath, fileContents);
            }
            catch (WebException ex)
            {
                // The fallback needs both an ambiguous status and a blockable extension. Otherwise
                // the bare throw keeps the original stack trace.
                if (IsPossiblyBlockedFileExtensionError(ex) && _blockedFileExtensions.IsBlockable(filePath))
                {
                    // Rewinds the stream after the failed upload, so the zip holds the whole file.
                    if (fileContents.CanSeek)
                    {
                        fileContents.Position = 0;
                    }
                    var zippedFilePath = UploadZip(filePath, fileContents);
                    // This is reached only after the zip upload succeeds; if that upload throws,
                    // no rejection is registered.
                    _blockedFileExtensions.RegisterRejection(filePath);
                    Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Warning, string.Format(Texts.FileHasBeenZippedOnUpload, filePath, zippedFilePath, ex.Message));
                    return zippedFilePath;
                }
                throw;
            }
            // Returns the path the inner uploader reported, which need not match the one passed
            // in.
            _blockedFileExtensions.Unblock(filePath);
            return filePath;
        }

        private string UploadZip(string filePath, Stream fileContents)
        {
            // The renamed path feeds both the entry name and the URL: if renaming yields a/b.exe,
            // the entry is b.exe and the URL is a/b.exe.l2cc.zip.
            filePath = _pathRenaming(filePath);
            var zipped = ZipUtility.Zip(_pathUtility.GetLeafName(filePath), fileContents);
            var zipUrl = GetZipUrl(filePath);
            // The inner uploader's result is ignored and the computed zip URL is returned.
            _innerUploader.UploadFile(zipUrl, zipped);
            return zipUrl;
        }

        private static bool TryExtractNameOfZippedFile(ref string fileName)
        {
            if (fileName.ToLower().EndsWith(".l2cc.zip"))
            {
                fileName = fileName.Replace(".l2cc.zip", string.Empty);
                return true;
            }
            return false;
        }

        private static string GetZipUrl(string url)
        {
            if (!url.EndsWith(".l2cc.zip"))
                return url + ".l2cc.zip";
            // Throws rather than build a double suffix, which happens only if the renamed path
            // still ends in .l2cc.zip.
            throw new Exception(string.Format(Texts.ErrorUrlForZippedFileCreation, url, ".l2cc.zip"));
        }

        private static bool IsPossiblyBlockedFileExtensionError(WebException ex)
        {
            var response = ex.Response as HttpWebResponse;
            if (response == null)
                return false;
            var statusCode = response.StatusCode;
            return POSSIBLE_STATUS_CODES_FOR_ZIPPING.Contains(statusCode);
        }
    }
}
