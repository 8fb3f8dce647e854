/*
 * Picks and applies a record serializer for OData HTTP traffic by matching a media type together
 * with the OData version reported by the injected version source. Serializers are registered per
 * version, and the first one registered sets the initial content type. That type is used for
 * outgoing bodies and as the fallback for responses that carry no Content-Type. The same instance
 * also acts as a retry condition: when a request fails with a rejected content type, it records
 * the rejection and switches the shared current content type to the first registered media type
 * not yet rejected. It then signals a retry, or throws once no candidate is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Http;
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Data.Sdr.Operations.Http;
using System.Net.Http;
using System.Threading.Tasks;
using Syrilix.Diagnostics;

namespace Syrilix.OData
{
    internal class ODataSerializationManager : IHttpSerializationManager, IRecordSerializer, IRetryRequestCondition
    {
        /// <summary>
        /// Each entry pairs one version with one serializer, so a serializer added for four
        /// versions appears four times; the order of addition decides which media type is
        /// preferred.
        /// </summary>
        private readonly IList<SerializerConfiguration> _recordSerializers = new List<SerializerConfiguration>();
        private readonly IODataVersionSource _versionSource;
        /// <summary>
        /// Media types the server has refused, kept for the lifetime of the instance so that a
        /// refused type is not chosen again.
        /// </summary>
        private readonly IList<string> _rejectedMediaTypes = new List<string>();
        private string _currentContentType;

        public string MediaType => _currentContentType;

        /// <summary>
        /// Joins the distinct media types with commas, so json and xml give "json,xml"; with no
        /// serializers it yields an empty string.
        /// </summary>
        public string AcceptedMediaTypes => GetAcceptedMediaTypes().Aggregate(string.Empty, (current, element) => current + $"{element},").TrimEnd(',');

        public ODataSerializationManager(IODataVersionSource versionSource)
        {
            _versionSource = versionSource;
        }

        public void AddSerializer(IRecordSerializer serializer, params ODataVersion[] versions)
        {
            // With no versions given, this re-enters with all four versions, and the loop below
            // then runs over the empty array and adds nothing more.
            if (!versions.Any())
                AddSerializer(serializer, ODataVersion.V1, ODataVersion.V2, ODataVersion.V3, ODataVersion.V4);

            foreach (var version in versions)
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
            return _recordSerializers.Select(x => x.Serializer.MediaType).Distinct(StringComparer.CurrentCultureIgnoreCase);
        }

        public IEnumerable<Record> Deserialize(string serializedRecords)
        {
            return Deserialize(_currentContentType, serializedRecords);
        }

        private IEnumerable<Record> Deserialize(string mediaType, string serializedRecords)
        {
            // ToList forces the result now, so a parse error from a lazy serializer surfaces here
            // rather than on later enumeration.
            return GetSerializer(mediaType).Deserialize(serializedRecords).ToList();
        }

        public string Serialize(IEnumerable<Record> records)
        {
            // Clones before stripping fields so the caller's records keep their metadata.
            records = records.Select(x => x.Clone()).ToList();
            // Remove all metadata because OData does not understand it in requests
            foreach (var record in records)
            {
                var metadataFields = record.FieldNames.Where(x => x.StartsWith("Metadata.", System.StringComparison.CurrentCultureIgnoreCase)).ToList();
                record.Remove(metadataFields);
            }

            return GetSerializer(_currentContentType).Serialize(records);
        }

        public async Task<IEnumerable<Record>> Deserialize(HttpResponseMessage response)
        {
            // Falls back to the current content type when the response carries no Content-Type
            // header.
            var mediaType = response.Content.Headers.ContentType?.MediaType ?? _currentContentType;
            return Deserialize(mediaType, await response.Content.ReadAsStringCachedAsync());
        }

        private IRecordSerializer GetSerializer(string mediaType)
        {
            return GetSerializer(mediaType, _versionSource.Version);
        }

        private IRecordSerializer GetSerializer(string mediaType, ODataVersion oDataVersion)
        {
            var foundSerializer = _recordSerializers
                .Where(x => x.Version == oDataVersion)
                .Where(x => x.Serializer.MediaType.EqualsIgnoreCase(mediaType))
                .Select(x => x.Serializer)
                .FirstOrDefault();

            // Reached when no entry matches both version and media type, for example a serializer
            // registered only for V4 while the source reports V3.
            if (foundSerializer == null)
                throw ErrorHandling.CreateException("The media-type '{0}' with OData {1} is not supported!", mediaType, oDataVersion);

            return foundSerializer;
        }

        /// <summary>
        /// Updates to first media-type that can be used from the not rejected media-types (if any) and returns whether there
        /// are still more media-types that can be retried. You can pass in the current content-type too, or a rejected media-type for ex. to update based thereof.
        /// </summary>
        private bool UpdateCurrentContentType(string contentType)
        {
            var mediaTypes = GetAcceptedMediaTypes().ToList();

            // When the rejected content-type was the current content-type, then update that..
            if (_currentContentType.EqualsIgnoreCase(contentType))
            {
                var firstNotRejectedMediaType = mediaTypes.FirstOrDefault(x => !_rejectedMediaTypes.Contains(x, StringComparer.CurrentCultureIgnoreCase));
                if (string.IsNullOrEmpty(firstNotRejectedMediaType))
                {
                    // Current content-type was the last media-type that was not rejected..
                    return false;
                }

                _currentContentType = firstNotRejectedMediaType;
            }

            // Example: with json and xml accepted and json rejected, the current type switches to
            // xml and 2 != 1 returns true.
            return mediaTypes.Count != _rejectedMediaTypes.Count;
        }

        public bool CanRetry(RequestExecutionResult result)
        {
            if (!(result.Error is RejectedContentTypeException rejectedContentType))
                return false;

            var rejectedMediaType = rejectedContentType.ContentType.ToString();
            if (!_rejectedMediaTypes.Contains(rejectedMediaType, StringComparer.InvariantCultureIgnoreCase))
            {
                Logger.Write(LoggingLevel.Debug, "Content-type '{0}' has been rejected ('{1}').", rejectedMediaType, rejectedContentType.Message, _currentContentType);
                _rejectedMediaTypes.Add(rejectedMediaType);
            }

            // Running out of media types is reported as an exception naming the request URI and
            // the accepted types, rather than by returning false.
            if (!UpdateCurrentContentType(rejectedMediaType))
            {
                throw ErrorHandling.CreateException("The server at '{0}' rejected all of the supported media-types: {1}!", result.Response.RequestMessage.RequestUri, AcceptedMediaTypes);
            }

            return true;
        }
    }
}
