/*
 * Converts a list of synchronization statistics to and from the History XML format. Deserialize
 * checks the XML against the embedded HistorySchema.xsd before XmlSerializer reads it. It reports
 * each parse, validation or deserialization failure as InvalidConnectionHistoryException, which
 * the all-in-one storage answers by deleting the file. Serialize returns a MemoryStream positioned
 * at its end, which callers rewind before copying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Xml;

namespace Syrilix.Data.Synchronization.Persistence
{
    internal class XmlHistorySerializer : ISerializer<IEnumerable<ISynchronizationStatistics>>
    {   
        public IEnumerable<ISynchronizationStatistics> Deserialize(Stream stream)
        {
            ErrorHandling.CheckForNull(nameof(stream), stream);

            try
            {
                stream.Position = 0;
                // Disposing the StreamReader also closes the passed-in stream, so the caller
                // cannot reuse it after this call.
                using (var streamReader = new StreamReader(stream))
                {
                    var doc = global::System.Xml.Linq.XDocument.Load(streamReader);

                    // Read schema
                    var schema = Assembly.GetExecutingAssembly().ReadEmbeddedStringResource("HistorySchema.xsd");
                    doc.ValidateAgainstSchema(schema);

                    var serializer = new XmlSerializer(typeof (History));

                    // XDocument.Load has already read the stream to its end, so it is rewound for
                    // the second read.
                    stream.Position = 0;

                    // The entries are copied into a new list while the stream is still open.
                    return new List<ISynchronizationStatistics>(((History) (serializer.Deserialize(stream))).Entries);
                }
            }
            catch (InvalidOperationException ex)
            {
                // XmlSerializer reports malformed content as InvalidOperationException, so that
                // case also counts as an invalid history file.
                throw ErrorHandling.CreateException<InvalidConnectionHistoryException>(ex, "Invalid history file: {0}", ex.Message);
            }
            catch (XmlSchemaValidationException ex)
            {
                throw ErrorHandling.CreateException<InvalidConnectionHistoryException>(ex, "Invalid history file: {0}", ex.Message);
            }
            catch (XmlException ex)
            {
                throw ErrorHandling.CreateException<InvalidConnectionHistoryException>(ex, "Invalid history file: {0}", ex.Message);
            }
            catch (SerializationException ex)
            {
                throw ErrorHandling.CreateException<InvalidConnectionHistoryException>(ex, "Invalid history file: {0}", ex.Message);
            }
        }
        
        public Stream Serialize(IEnumerable<ISynchronizationStatistics> history)
        {
            ErrorHandling.CheckForNull(nameof(history), history);
            
            History historyContainer = new History(history);

            var stream = new MemoryStream();

            var serializer = new XmlSerializer(typeof (History));

            serializer.Serialize(stream, historyContainer);

            // The stream is left positioned after the written XML; AllInOneFileStorage.Save sets
            // Position to 0 before copying.
            return stream;
        }
    }
}
