/*
 * Column converter from a stream source value to text. A null value becomes an empty string; any
 * other value must be an IStreamSource, which is opened and read fully with StreamReader's default
 * UTF-8 decoding and byte order mark detection.
 */
using System.Data;
using System.IO;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class StreamSourceToStringConverter : IDataColumnConverter
    {
        public object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value)
        {
            ErrorHandling.CheckForNull(nameof(sourceColumn), sourceColumn);
            ErrorHandling.CheckForNull(nameof(targetColumn), targetColumn);

            if (value == null)
            {
                return "";
            }

            using (var stream = ((IStreamSource)value).Open())
            {
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
