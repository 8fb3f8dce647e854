/*
 * Checks license evidence against a list of rejected evidence sets embedded in the assembly as
 * Base64 text wrapping a binary-serialized collection of byte arrays. Contains loads the list into
 * a static field on first use, then reports a match when any listed set intersects the given one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Syrilix.License.Base
{
    internal static class BlackList
    {
        public static bool Contains(LicenseEvidenceSet licenseEvidenceSet)
        {
            // Initialize returns at once when the field is already set, so only the first call
            // reads the resource.
            Initialize();
            return _blackList!.Any(blackListedEvidenceSet => blackListedEvidenceSet.Intersects(licenseEvidenceSet));
        }

        private const string BLACKLIST_RESOURCE_NAME = "Syrilix.License.Base.Resources.Blacklist.bin";
        private static IEnumerable<LicenseEvidenceSet>? _blackList;

        private static void Initialize()
        {
            if (_blackList != null)
                return;

            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(BLACKLIST_RESOURCE_NAME))
            {
                if (stream == null)
                    return;

                var buffer = new byte[stream.Length];
                stream.Read(buffer, 0, (int)stream.Length);
                // The resource bytes are read as ASCII Base64 text and decoded to the serialized
                // form before deserializing.
                var binary = Convert.FromBase64String(Encoding.ASCII.GetString(buffer));

                var formatter = new BinaryFormatter();
                formatter.Binder = new BlackListBinder();

                using (var bufferStream = new MemoryStream(binary))
                {
                    // Select is deferred, so FromBinary runs over the stored arrays each time
                    // Contains enumerates the list.
                    _blackList =
                        ((IEnumerable<byte[]>)formatter.Deserialize(bufferStream))
                        .Select(LicenseEvidenceSet.FromBinary);

                }
            }
        }

        private sealed class BlackListBinder : SerializationBinder
        {
            private static readonly Type[] AllowedTypes = { typeof(byte[]), typeof(byte[][]), typeof(List<byte[]>) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType($"{typeName}, {assemblyName}");

                // Any type other than byte[], byte[][] or List<byte[]> stops deserialization with
                // a SerializationException.
                if (type == null || !AllowedTypes.Contains(type))
                    throw new SerializationException($"Type '{typeName}' is not allowed in the blacklist.");

                return type;
            }
        }

    }
}
