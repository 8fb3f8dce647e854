using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Http;
using System.Web.Http.Description;
using Syrilix.Data.Licensing;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.MainSystem;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Api.Server
{
    /// <summary>
    /// Provides the server-wide endpoints of the synchronization server: license handling, server information,
    /// the global log level, the global support package and the global settings.
    /// If an unexpected error occurs, each method responds with HTTP status code 400 and an error model.
    /// </summary>
    // ReSharper disable once CheckNamespace
    public class ServerController : BaseController
    {
        /// <summary>
        /// Returns the installed license of the product.
        /// </summary>
        /// <response code="200">Returns license file as XML</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpGet]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Route("v1/server/license")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "Returns license file as XML" ,Type = typeof(string))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult GetLicense()
        {
            try
            {
                var licenseFile = ConfigurationManager.AppSettings["LicenseFilePath"];
                using (var streamReader = new StreamReader(licenseFile))
                {
                    return Ok(streamReader.ReadToEnd());
                }
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }

        /// <summary>
        /// Installs the given license and stores it as local license.
        /// </summary>
        /// <param name="body">A valid license file of the product.</param>
        /// <response code="200">License has successfully been installed.</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpPost]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Route("v1/server/license")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "License has successfully been installed." ,Type = typeof(void))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult InstallLicense([FromBody]string body)
        {
            try
            {
                SynchronizationManager.CurrentSystem.InstallLicense(Encoding.UTF8.GetBytes(body));
                return Ok();
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }

        /// <summary>
        /// Gets basic information about the server.
        /// </summary>
        /// <response code="200">An object with server information.</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpGet]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Route("v1/server")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "An object with server information." ,Type = typeof(ServerInfoModel))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult GetServerInformation()
        {
            try
            {
                var serverVersion = SynchronizationSystem.SyncService.GetVersion().ToString();
                var productName = SynchronizationSystem.SyncService.GetProductName();
                var productEdition = SynchronizationSystem.SyncService.GetProductEdition();
                var architecture = SynchronizationSystem.SyncService.GetBackendServerArchitecture();
                var expirationDate = SynchronizationSystem.SyncService.GetLicenseExpirationDate();
                var orderNumber = SynchronizationSystem.SyncService.GetLicenseOrderNumber();
                return Ok(new ServerInfoModel(architecture, orderNumber, productEdition, serverVersion,
                    expirationDate, productName));
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }

        /// <summary>
        /// Validates the license on the connected server.
        /// </summary>
        /// <remarks>
        /// GET v1/server/license/validate
        /// </remarks>
        /// <response code="200">The license has been validated successfully. This does not mean, that the license is valid, but
        /// that the validation has been executed and a validation result is provided.</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpGet]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Route("v1/server/license/validate")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "The license has been validated successfully. This does not mean, that the license is valid, but that the validation has been executed and a validation result is provided." ,Type = typeof(ValidationModel))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult ValidateLicense()
        {
            try
            {
                var validationMessage = SynchronizationSystem.SyncService.ValidateLicense();
                if (string.IsNullOrEmpty(validationMessage))
                {
                    return Ok(new ValidationModel(true, null));
                }

                var exception = new InvalidLicenseException(validationMessage);
                Logger.LogException(LoggingLevel.Error, exception);
                return Ok(new ValidationModel(false, new ErrorModel(exception)));
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Gets the Log Level for the whole server.
        /// </summary>
        /// <response code="200">The Global Log Level.</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpGet]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Route("v1/server/globalLogLevel")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "The Global Log Level." ,Type = typeof(LogLevelModel))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult GetGlobalLogLevel()
        {
            try
            {
                return Ok((LogLevelModel) Enum.Parse(typeof(LogLevelModel), SynchronizationSystem.SyncService.GetGlobalLogLevel()));
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }

        /// <summary>
        /// Updates the Log Level of the server to the new Log Level.
        /// </summary>
        /// <param name="logLevel">The Log Level to be set for the server.</param>
        /// <response code="200">The Global Log Level has successfully been updated.</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpPut]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Route("v1/server/globalLogLevel/{logLevel}")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "The Global Log Level has successfully been updated." ,Type = typeof(LogLevelModel))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult UpdateGlobalLogLevel(LogLevelModel logLevel)
        {
            try
            {
                SynchronizationSystem.SyncService.UpdateGlobalLogLevel(logLevel.ToString());
                return Ok((LogLevelModel) Enum.Parse(typeof(LogLevelModel), SynchronizationSystem.SyncService.GetGlobalLogLevel()));
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }

        /// <summary>
        /// Gets the global support package containing all global support files.
        /// </summary>
        /// <response code="200">A zip file is returned containing all the logs and necessary information for support.</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpGet]
        [Route("v1/server/globalSupportPackage")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "A zip file is returned containing all the logs and necessary information for support." ,Type = typeof(global::System.Web.Http.Results.ResponseMessageResult))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult GetGlobalSupportPackage()
        {
            try
            {
                var stream = SynchronizationSystem.SyncService.GetGlobalSupportFilesPackageContent();
                return CreateZipFileResult(stream, "SupportPackage");
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }

        /// <summary>
        /// Gets all the global settings from the server.
        /// </summary>
        /// <response code="200">Returns global settings as json</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpGet]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Route("v1/server/globalSettings")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "Returns global settings as json" ,Type = typeof(string))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult GetGlobalSettings()
        {
            try
            {
                var globalSettings =  SynchronizationManager.CurrentSystem.GetGlobalSettings();
                return Ok(globalSettings);
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }

        /// <summary>
        /// Save global settings from client.
        /// </summary>
        /// <param name="globalSettings">Global settings for the server.</param>
        /// <returns>Http Status Code</returns>
        /// <response code="200">Global settings have successfully been saved.</response>
        /// <response code="400">This will be the response, if an unexpected error occurred.</response>
        [HttpPut]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Route("v1/server/globalSettings")]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.OK, "Global settings have successfully been saved." ,Type = typeof(void))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred." ,Type = typeof(ErrorModel))]
        public IHttpActionResult SaveGlobalSettings([FromBody]GlobalSettings globalSettings)
        {
            try
            {
                SynchronizationManager.CurrentSystem.SaveGlobalSettings(globalSettings);
                return Ok();
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }
    }
}
