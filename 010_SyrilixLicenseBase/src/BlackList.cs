/*
 * Checks a license's evidence set against a list of blocked evidence sets embedded in the assembly
 * as a resource. The resource is read on first use and kept in a static field. Contains reports a
 * match when any listed set Intersects the given one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Syrilix.License.Base
{
    public static class BlackList
    {
        private const string BLACKLIST_RESOURCE_NAME = "Syrilix.License.Base.Resources.Blacklist.bin";
        private static IEnumerable<LicenseEvidenceSet> _blackList;

        public static bool Contains(LicenseEvidenceSet licenseEvidenceSet)
        {
            // Loads the list on the first call; later calls return at once because the field is
            // already set.
            Initialize();
            return _blackList.Any(blackListedEvidenceSet => blackListedEvidenceSet.Intersects(licenseEvidenceSet));
        }

        private static void Initialize()
        {
            if (_blackList != null)
            {
                return;
            }

            using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(BLACKLIST_RESOURCE_NAME))
            {
                if (resourceStream == null)
                {
                    return;
                }

                byte[] data = new byte[resourceStream.Length];
                resourceStream.Read(data, 0, (int)resourceStream.Length);

                byte[] array = Convert.FromBase64String(Encoding.ASCII.GetString(data));

                BinaryFormatter formatter = new BinaryFormatter();

                using (MemoryStream memoryStream = new MemoryStream(array))
                {
                    // The resource holds ASCII base64 of a binary-serialized sequence of byte
                    // arrays, each in the form LicenseEvidenceSet.FromBinary reads. Select is
                    // deferred, so the entries are decoded again each time Contains enumerates
                    // them.
                    _blackList = ((IEnumerable<byte[]>)formatter.Deserialize(memoryStream)).Select(LicenseEvidenceSet.FromBinary);
                }
            }
        }
    }
}
