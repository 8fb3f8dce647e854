using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;
using System;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Reflection;

namespace Syrilix.Web
{
  /// <summary>
  /// Implements an Web Client capable for uploading and downloading Files inclusive automatic authentication strutegy if so required.
  /// </summary>
  internal class AuthenticatedWebClient 
  {
    /// <summary>
    /// 100 MB; uploads at or above this size are streamed instead of buffered in memory.
    /// </summary>
    private const long UPLOAD_BUFFER_SIZE = 100 * 1024 * 1024;
    /// <summary>
    /// Ten minutes, in milliseconds.
    /// </summary>
    private const int DEFAULT_READWRITE_TIMEOUT = 10 * 60 * 1000;
    private const string USER_AGENT_NAME = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";
    private const string DEFAULT_UPLOAD_FILE_CONTENT_TYPE = "application/octet-stream";

    private readonly IHttpWebRequestAuthentication _authentication;
    private readonly int _requestTimeout;

    public AuthenticatedWebClient(IHttpWebRequestAuthentication authentication, int requestTimeout)
    {
      _authentication = authentication;
      _requestTimeout = requestTimeout;
    }
    
    /// <summary>
    /// Uploads the specified file.
    /// </summary>
    /// <param name="fullFileUrl">Full file name including domain, path and filename.</param>
    /// <param name="fileData">The file data.</param>
    /// <exception cref="WebException" />
    /// <exception cref="Exception" />
    public void UploadFile(string fullFileUrl, Stream fileData)
    {
      ErrorHandling.CheckForNull("fullFileUrl", fullFileUrl);
      ErrorHandling.CheckForNull("fileData", fileData);

      LogCurrentMemory();

      long uploadSize = fileData.Length;

      Logger.Write(LoggingLevel.Debug, "Starting upload of {0} MB", Math.Floor((double)uploadSize / 1000000));

      // The response is only disposed; an error status surfaces as a WebException from Upload.
      using (var webResponse = GetAuthenticatedWebRequest(new Uri(fullFileUrl), "PUT", uploadSize).Upload(fileData))
      {
        webResponse.Close();
      }

      LogCurrentMemory();
    }


    /// <summary>
    /// Downloads the file with the specified full file url.
    /// </summary>
    /// <param name="fullFileUrl">Full url of the file.</param>
    /// <returns>File Stream</returns>
    public Stream DownloadFile(string fullFileUrl)
    {
      ErrorHandling.CheckForNull("fullFileUrl", fullFileUrl);

      Logger.Write(LoggingLevel.Debug, "Downloading file '{0}'", fullFileUrl);

      HttpWebResponse response = GetAuthenticatedWebRequest(new Uri(fullFileUrl), "GET", -1).GetResponse();
      long size = response.ContentLength;
      // The caller owns the returned stream and must dispose it to release the response.
      // ContentLength is -1 when the server sends no length.
      return new StreamWithLength(response.GetResponseStream(), size);
    }

    #region Internal 

    private static void LogCurrentMemory()
    {
      Logger.Write(LoggingLevel.Debug, "Currently allocated memory size: {0} MB", GetCurrentMemory());
    }

    private static double GetCurrentMemory()
    {
      // Uses 1,000,000 bytes per MB, so 2,500,000 bytes logs as 2.
      return Math.Floor((double)Process.GetCurrentProcess().PrivateMemorySize64 / 1000000);
    }

    /// <summary>
    /// Creates and configures a new <see cref="AuthenticatedWebRequest"/> based on the given credentials, token and configuration.
    /// </summary>    
    private AuthenticatedWebRequest GetAuthenticatedWebRequest(Uri address, string method, long uploadSize)
    {
      var webRequest = new AuthenticatedWebRequest(address, _authentication)
      {
        UserAgent = USER_AGENT_NAME + string.Format(" ISV|Layer2GmbH|CloudConnector/{0}", Assembly.GetExecutingAssembly().GetName().Version),
        Timeout = _requestTimeout,
        ReadWriteTimeout = DEFAULT_READWRITE_TIMEOUT,
        ContentType = DEFAULT_UPLOAD_FILE_CONTENT_TYPE,
        Method = method,
        UploadBufferSize = UPLOAD_BUFFER_SIZE
      };
      // -1 marks a request without a body, such as a download, so no length or buffering is set.
      if (uploadSize != -1)
      {
        webRequest.ContentLength = uploadSize;
        // Buffering keeps the whole body in memory; for example a 50 MB upload is buffered and a
        // 200 MB one is streamed.
        webRequest.AllowWriteStreamBuffering = uploadSize < UPLOAD_BUFFER_SIZE;
      }

      return webRequest;
    }
    #endregion
  }
}
