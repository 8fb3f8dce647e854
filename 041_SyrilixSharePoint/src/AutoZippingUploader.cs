/*
 * Uploads a file through another uploader, sending it zipped when its path already ends in
 * ".l2cc.zip", when its path is reported as blocked, or when a plain upload fails with one of
 * several HTTP statuses and the path is blockable. For every zipped upload, the path goes through
 * the renaming function first. The content is compressed under the renamed leaf name and stored at
 * the renamed path plus ".l2cc.zip". The shared BlockedFileExtensions instance records a rejection
 * after a successful zip fallback and is passed the path to Unblock after a successful plain
 * upload, so later calls can zip up front.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    internal class AutoZippingUploader : IUploader
    {
        // PRIVATE FIELDS --------------------------------------------

        private readonly IUploader _innerUploader;
        private readonly Func<string, string> _pathRenaming;
        private readonly BlockedFileExtensions _blockedFileExtensions;

        // PRIVATE FIELDS shared across all instances ---------------

        private static readonly PathUtility _pathUtility = PathUtility.Url;

        /// <summary>
        /// Only these statuses trigger the zip fallback; any other WebException, or one without an
        /// HTTP response, is rethrown unchanged.
        /// </summary>
        private static readonly List<HttpStatusCode> POSSIBLE_STATUS_CODES_FOR_ZIPPING
                                                     = new List<HttpStatusCode>
                                                           {
                                                               HttpStatusCode.NotFound
                                                               , HttpStatusCode.Unauthorized
                                                               , HttpStatusCode.RequestUriTooLong
                                                               , HttpStatusCode.InternalServerError
                                                           };

        // CONSTRUCTOR -----------------------------------------------

        public AutoZippingUploader(IUploader innerUploader, Func<string, string> pathRenaming
                                   , IEnumerable<string> neverBlockedExtensions)
        {
            _innerUploader = innerUploader;
            _pathRenaming = pathRenaming;
            _blockedFileExtensions = new BlockedFileExtensions(neverBlockedExtensions);
        }

        /// <summary>
        /// Uploads the file to the returned URL.
        /// </summary>
        /// <param name="filePath">The initial path of the file</param>
        /// <param name="fileContents">The file contents</param>
        /// <returns>The new path of the file, in case the file was renamed or zipped</returns>
        public string UploadFile(string filePath, Stream fileContents)
        {
            // The ref call strips the suffix before the blocked check, so "a.txt.l2cc.zip" is
            // uploaded zipped under the leaf "a.txt" and ends up at the renamed "a.txt" plus
            // ".l2cc.zip" again.
            if (TryExtractNameOfZippedFile(ref filePath) || _blockedFileExtensions.IsBlocked(filePath))
            {
                return UploadZip(filePath, fileContents);
            }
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
                // Both conditions must hold: the status must be in the list and the path must be
                // blockable, otherwise the original exception propagates.
                if (IsPossiblyBlockedFileExtensionError(ex) && _blockedFileExtensions.IsBlockable(filePath))
                {
                    // The failed attempt may have read part of the stream; a non-seekable stream
                    // is zipped from wherever it was left.
                    if (fileContents.CanSeek)
                    {
                        fileContents.Position = 0;
                    }
                    string zippedFileName = UploadZip(filePath, fileContents);

                    // The rejection is recorded only after the zip upload succeeded; if UploadZip
                    // throws, nothing is registered.
                    _blockedFileExtensions.RegisterRejection(filePath);
                    Logger.Write(LoggingLevel.Info, string.Format(Texts.FileHasBeenZippedOnUpload, filePath, zippedFileName, ex.Message));

                    return zippedFileName;
                }
                throw;
            }
            _blockedFileExtensions.Unblock(filePath);
            return filePath;
        }

        private string UploadZip(string filePath, Stream fileContents)
        {
            filePath = _pathRenaming(filePath);

            // adding l2cc.zip to the URL as an extension, so the deltascout would not be deceived
            Stream zippedFileStream = ZipUtility.Zip(_pathUtility.GetLeafName(filePath), fileContents);
            string destinationZippedFileName = GetZipUrl(filePath);
            // The computed zip URL is returned, not the inner uploader's return value.
            _innerUploader.UploadFile(destinationZippedFileName, zippedFileStream);
            return destinationZippedFileName;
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
            // For example "docs/a.exe" becomes "docs/a.exe.l2cc.zip"; a URL that already carries
            // the suffix, which renaming could produce, throws instead of being doubled.
            return !url.EndsWith(".l2cc.zip")
                       ? url + ".l2cc.zip"
                       : throw new Exception(string.Format(Texts.ErrorUrlForZippedFileCreation, url, ".l2cc.zip"));
        }

        private static bool IsPossiblyBlockedFileExtensionError(WebException ex)
        {
            var response = ex.Response as HttpWebResponse;
            if (response == null)
            {
                return false;
            }
            HttpStatusCode webExceptionCode = response.StatusCode;
            // it seems that this error can occur with multiple codes, so we test for all of them
            {
                return POSSIBLE_STATUS_CODES_FOR_ZIPPING.Contains(webExceptionCode);
            }
        }
    }
}
