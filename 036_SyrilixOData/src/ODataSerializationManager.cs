/*
 * Picks a record serializer by OData version and media type, and switches media types when a
 * server rejects one. Serializers are registered per version with AddSerializer, and the first one
 * registered sets the current content type. Serialize and Deserialize use the serializer matching
 * the current or response media type and the version read from the version source. As a retry
 * condition, CanRetry records each rejected content type and moves the current type to the first
 * accepted type not yet rejected. It throws once every accepted type has been rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Data.Sdr.Operations.Http;
using Syrilix.Diagnostics;
using Syrilix.Http;


namespace Syrilix.OData
{
    /// <summary>
    /// Manages multiple serializers and handles issues with content-type rejections by proposing alternative content-type formats.
    /// </summary>
    internal class ODataSerializationManager : IHttpSerializationManager, IRecordSerializer, IRetryRequestCondition
    {
        /// <summary>
        /// The version is read on every serializer lookup, so a change in the source takes effect
        /// immediately.
        /// </summary>
        private readonly IODataVersionSource _versionSource;
        /// <summary>
        /// Starts as the first registered serializer's media type and changes only in
        /// UpdateCurrentContentType.
        /// </summary>
        private string _currentContentType;

		private readonly IList<SerializerConfiguration> _recordSerializers = new List<SerializerConfiguration>();
        /// <summary>
        /// Grows in CanRetry and is never cleared, so a rejection lasts for the lifetime of the
        /// manager.
        /// </summary>
        private readonly IList<string> _rejectedMediaTypes = new List<string>();

        public ODataSerializationManager(IODataVersionSource versionSource)
        {
            _versionSource = versionSource;
        }

        public string MediaType
        {
            get { return _currentContentType; }
        }

        public string AcceptedMediaTypes
        {
            // Joins distinct media types with commas, for example
            // application/json,application/atom+xml.
            get { return GetAcceptedMediaTypes().Aggregate(string.Empty, (current, element) => current + string.Format("{0},", element)).TrimEnd(',');}
        }

        /// <summary>
        /// Adds the specified serializer for the specified OData versions.
        /// </summary>
        /// <param name="serializer">The record serializer.</param>
        /// <param name="versions">The versions - when empty the serializer supports both versions.</param>
        public void AddSerializer(IRecordSerializer serializer, params ODataVersion[] versions)
        {
            // No versions means the call re-enters with V1 through V4; the loop below then runs
            // zero times for this outer call, so each version is registered once.
            if (!versions.Any())
            {
                AddSerializer(serializer, ODataVersion.V1, ODataVersion.V2, ODataVersion.V3, ODataVersion.V4);
            }

            foreach (ODataVersion version in versions)
            {
                _recordSerializers.Add(new SerializerConfiguration(version, serializer));
            }

            if (string.IsNullOrEmpty(_currentContentType))
            {
                _currentContentType = serializer.MediaType;
            }
        }
        
        private IEnumerable<string> GetAcceptedMediaTypes()
        {
            // Distinct keeps first-registration order, which decides the fallback order in
            // UpdateCurrentContentType.
            return _recordSerializers.Select(x => x.Serializer.MediaType).Distinct(StringComparer.CurrentCultureIgnoreCase);
        }
        
        public IEnumerable<Record> Deserialize(string serializedRecords)
        {
            return Deserialize(_currentContentType, serializedRecords);
        }

        private IEnumerable<Record> Deserialize(string mediaType, string serializedRecords)
        {
            // ToList forces deserialization here, so parse errors surface at this call.
            return GetSerializer(mediaType).Deserialize(serializedRecords).ToList();
        }

        public string Serialize(IEnumerable<Record> records)
        {
            // clone the records so any changes do not impact the changes passed in
            records = records.Select(x => x.Clone()).ToList();
            
            // remove the metadata field when sending, since this is just for cache-purposes
            foreach (Record record in records)
            {
                // Fields such as Metadata.ETag are removed from the clones only, leaving the
                // caller's records intact.
                var removalCandidates = record.FieldNames.Where(x => x.StartsWith("Metadata.", StringComparison.CurrentCultureIgnoreCase)).ToList();
                record.Remove(removalCandidates);
            }

            return GetSerializer(_currentContentType).Serialize(records);
        }

        public async Task<IEnumerable<Record>> Deserialize(HttpResponseMessage response)
        {
            // The response's Content-Type takes precedence; the current type is used only when the
            // header is missing.
            var mediaType = response.Content.Headers.ContentType?.MediaType ?? _currentContentType;
            var content = await response.Content.ReadAsStringCachedAsync();

            return Deserialize(mediaType, content);
        }

        private IRecordSerializer GetSerializer(string mediaType)
        {
            return GetSerializer(mediaType, _versionSource.Version);
        }

        private IRecordSerializer GetSerializer(string mediaType, ODataVersion oDataVersion)
        {
            // Both version and media type must match, and the earliest registration wins.
            IRecordSerializer serializer = _recordSerializers.Where(x => x.Version == oDataVersion)
                .Where(x => x.Serializer.MediaType.EqualsIgnoreCase(mediaType)).Select(x => x.Serializer).FirstOrDefault();

            if (serializer == null)
            {
                throw ErrorHandling.CreateException("The media-type '{0}' with OData {1} is not supported!", mediaType, oDataVersion);
            }

            return serializer;
        }

        private bool UpdateCurrentContentType(string contentType)
        {
            // get the remaining media types for pick one of them as a alternative content-type
            var acceptedMediaTypes = GetAcceptedMediaTypes().ToList();

            // The current type is only switched when it is the one rejected; a rejection of
            // another type just adds to the count.
            if (_currentContentType.EqualsIgnoreCase(contentType))
            {
                // select the next content-type that has not been rejected yet and hasn't been considered before
                var nextContentType = acceptedMediaTypes.FirstOrDefault(x => !_rejectedMediaTypes.Contains(x, StringComparer.CurrentCultureIgnoreCase));

                if (string.IsNullOrEmpty(nextContentType))
                {
                    return false;
                }

                _currentContentType = nextContentType;
            }

            // With accepted [json, xml]: rejecting json switches to xml and returns true (2 vs 1);
            // rejecting xml then finds no candidate and returns false.
            return acceptedMediaTypes.Count != _rejectedMediaTypes.Count;
        }

        public bool CanRetry(RequestExecutionResult result)
        {
            // Any other error, or none, means no retry.
            var error = result.Error as RejectedContentTypeException;
            if (error == null)
            {
                return false;
            }

            string contentType = error.ContentType.ToString();

            // Duplicate rejections are not added, which keeps the count comparison in
            // UpdateCurrentContentType meaningful.
            if (!_rejectedMediaTypes.Contains(contentType, StringComparer.InvariantCultureIgnoreCase))
            {
                Logger.Write(LoggingLevel.Info, "Content-type '{0}' has been rejected ('{1}').", contentType, error.Message, _currentContentType);
                _rejectedMediaTypes.Add(contentType);
            }

            if (!UpdateCurrentContentType(contentType))
            {
                throw ErrorHandling.CreateException("The server at '{0}' rejected all of the supported media-types: {1}!", result.Response.RequestMessage.RequestUri, AcceptedMediaTypes);
            }

            // always retry in case of a rejected content-type
            return true;
        }
    }
}
