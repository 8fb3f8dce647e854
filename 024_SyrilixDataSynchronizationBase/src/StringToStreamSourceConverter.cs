/*
 * Column converter from text to a stream source, the reverse of StreamSourceToStringConverter. A
 * null value gives an empty byte source; any other value must be a string, which is stored as
 * UTF-8 bytes without a byte order mark.
 */
using System.Data;
using System.Text;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class StringToStreamSourceConverter : IDataColumnConverter
    {
        public object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value)
        {
            ErrorHandling.CheckForNull(nameof(sourceColumn), sourceColumn);
            ErrorHandling.CheckForNull(nameof(targetColumn), targetColumn);

            if (value == null)
            {
                return new ByteArrayStreamSource(new byte[] { });
            }

            var content = (string)value;
            return new ByteArrayStreamSource(Encoding.UTF8.GetBytes(content));
        }
    }
}
