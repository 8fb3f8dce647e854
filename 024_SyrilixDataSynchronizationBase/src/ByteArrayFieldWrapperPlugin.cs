/*
 * Supplies StreamSourceWrapperPlugin's two conversions for binary cells: wrapping a byte array in
 * a stream source, and turning a stream source back into bytes.
 */
using System.Data;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class ByteArrayFieldWrapperPlugin : StreamSourceWrapperPlugin
    {
        protected override IStreamSource CreateStreamSource(AdoPluginEvent pluginEvent, DataRow row, DataColumn column)
        {
            var byteArray = row[column] as byte[];
            if (byteArray != null)
            {
                return new ByteArrayStreamSource(byteArray);
            }

            // Any cell that is not a byte array, such as DBNull, becomes an empty source.
            return new ByteArrayStreamSource();
        }

        protected override byte[] ReadStreamSource(AdoPluginEvent pluginEvent, DataRow row, DataColumn column)
        {
            var field = row[column] as IStreamSource;
            var byteArrayStreamSource = field as ByteArrayStreamSource;
            // A byte-array source is returned directly; other sources are read to the end, and a
            // missing source gives an empty array.
            if (byteArrayStreamSource != null)
            {
                return byteArrayStreamSource.ToArray();
            }

            if (field == null)
            {
                return new byte[0];
            }

            using (var stream = field.Open())
            {
                return stream.ReadToEnd();
            }
        }
    }
}
