/*
 * Builds an exception describing a failed REST call, from either a RestSharp response or another
 * exception. The response constructor starts from a status-code message. It then lets the
 * transport exception and the error message override it, and finally reads the body: a body that
 * passes ErrorModel.IsValidError is copied whole, another JSON object is searched for message,
 * stack and type keys, and anything else becomes the message. Message and StackTrace are served
 * from the ErrorModel, and an InnerError found in the body becomes a nested ApiCallException.
 */
using System;
using System.Linq;
using System.Net;
using Syrilix.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Syrilix.Data.Synchronization.Api.Client
{
    [Serializable]
    public class ApiCallException : Exception
    {
        private readonly ErrorModel _error = new ErrorModel();

        public ApiCallException(IRestResponse response)
            : base(string.Empty, GetInnerException(response))
        {
            StatusCode = response.StatusCode;

            _error.Message = $"Unexpected HTTP-status-code '{(int)response.StatusCode}({response.StatusCode})'.";
            if (response.ErrorException != null)
            {
                // Replaces the model built above, so the status-code message stays only if the new
                // model keeps it.
                _error = new ErrorModel(response.ErrorException);
            }

            if (!string.IsNullOrEmpty(response.ErrorMessage))
            {
                _error.Message = response.ErrorMessage;
            }

            if (!string.IsNullOrEmpty(response.Content))
            {
                // The body is read last, so whatever it supplies overrides the transport values
                // set above.
                ReadError(_error, response.Content);
            }
        }

        public HttpStatusCode StatusCode { get; }

        public ApiCallException(Exception ex)
            : base(string.Empty, ex)
        {
            _error = new ErrorModel(ex);
        }

        /// <summary>
        /// Used only to wrap an InnerError from a response body, so it has no inner exception of
        /// its own.
        /// </summary>
        private ApiCallException(ErrorModel error)
        {
            _error = error ?? throw new ArgumentNullException(nameof(error));
        }

        public override string Message => _error.Message;

        public override string StackTrace
        {
            // Falls back to the real stack trace when the error model carries none.
            get { return string.IsNullOrEmpty(_error.Stack) ? base.StackTrace : _error.Stack; }
        }

        private static Exception GetInnerException(IRestResponse response)
        {
            var innerException = GetInnerException(response.Content);
            // An inner error described in the body takes precedence over the transport exception.
            return innerException ?? response.ErrorException;
        }

        private static Exception GetInnerException(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            if (!TryConvert(content, out JObject jsonObject))
            {
                return null;
            }

            if (!ErrorModel.IsValidError(jsonObject))
            {
                return null;
            }

            var errorModel = JsonConvert.DeserializeObject<ErrorModel>(content);
            var innerException = errorModel.InnerError;
            return innerException == null ? null : new ApiCallException(innerException);
        }

        /// <summary>
        /// Only JsonException counts as "not JSON". A JSON body that is not an object, such as an
        /// array or null, is treated the same way.
        /// </summary>
        private static bool TryConvert(string content, out JObject jsonObject)
        {
            try
            {
                jsonObject = JsonConvert.DeserializeObject<JToken>(content) as JObject;
            }
            catch (JsonException)
            {
                jsonObject = null;
                return false;
            }

            return jsonObject != null;
        }

        private static void ReadError(ErrorModel error, string content)
        {
            if (!TryConvert(content, out JObject jsonObject))
            {
                // A body that is not a JSON object, such as plain text, is kept verbatim as the
                // message.
                error.Message = content;
                return;
            }

            if (ErrorModel.IsValidError(jsonObject))
            {
                JsonConvert.DeserializeObject<ErrorModel>(content).CopyTo(error);
                return;
            }

            // The first property in the object's own order that matches any listed name wins, not
            // the first name listed; e.g. {"text":"a","message":"b"} gives "a". A missing key
            // leaves the earlier value in place.
            ReadProperty(x => error.Message = x, jsonObject, "exceptionmessage", "message", "errormessage", "text");
            ReadProperty(x => error.Stack = x, jsonObject, "stacktrace", "stack", "callstack");
            ReadProperty(x => error.Type = x, jsonObject, "type", "errortype");
        }

        private static void ReadProperty(Action<string> assignValue, JObject jsonObject, params string[] propertyNames)
        {
            var messageProperty = jsonObject.Properties()
                .FirstOrDefault(x => propertyNames.Any(name => x.Name.EqualsIgnoreCase(name)));
            if (messageProperty == null)
            {
                return;
            }

            // Non-string values such as objects or numbers are stored as their JSON text.
            assignValue(messageProperty.Value.ToString());
        }
    }
}
