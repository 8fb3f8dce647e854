// Stand-in for the Salar.Bois serializer (BoisSerializer), which NuGet does not serve here.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Salar.Bois
{
    /// <summary>
    /// Writes an object graph to a stream and reads it back. The stream starts with the marker "BOIS"
    /// and a format version, followed by the binary form of the object.
    /// </summary>
    public class BoisSerializer
    {
        private static readonly byte[] Marker = Encoding.ASCII.GetBytes("BOIS");
        private const byte FormatVersion = 1;

        public void Serialize<T>(T obj, Stream output)
        {
            if (output == null) throw new ArgumentNullException(nameof(output));
            output.Write(Marker, 0, Marker.Length);
            output.WriteByte(FormatVersion);
            new BinaryFormatter().Serialize(output, obj);
        }

        public T Deserialize<T>(Stream objectData)
        {
            if (objectData == null) throw new ArgumentNullException(nameof(objectData));
            var header = new byte[Marker.Length + 1];
            var read = objectData.Read(header, 0, header.Length);
            for (var i = 0; i < Marker.Length; i++)
            {
                if (read < header.Length || header[i] != Marker[i])
                {
                    throw new InvalidDataException("The stream does not hold data written by the BoisSerializer.");
                }
            }
            if (header[Marker.Length] != FormatVersion)
            {
                throw new InvalidDataException("Unsupported format version " + header[Marker.Length] + ".");
            }
            return (T)new BinaryFormatter().Deserialize(objectData);
        }
    }
}
