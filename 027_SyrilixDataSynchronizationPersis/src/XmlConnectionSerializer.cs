/*
 * Reads and writes connection definitions as XML files. Deserialize validates the raw text against
 * an embedded schema, deserializes it and fills in defaults. It then validates the result and
 * finally decrypts the flagged fields of each data entity. Parse, schema and decryption failures
 * are rethrown as InvalidConnectionDefinitionException. Serialize validates, works on a copy so
 * the caller's object keeps its plain values, optionally strips passwords, encrypts the same
 * flagged fields and writes the copy to a new MemoryStream. EncryptSensitiveData and
 * DecryptSensitiveData must stay mirrored field by field for a saved file to load back.
 */
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Xml;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Syrilix.Data.Synchronization.Persistence
{
    public class XmlConnectionSerializer : ISerializer<ConnectionDefinition>
    {
	    private const string CONNECTION_SCHEMA_NAME = "ConnectionDefinitionSchema.xsd";

	    public ConnectionDefinition Deserialize(Stream stream)
        {
            ErrorHandling.CheckForNull(nameof(stream), stream);

            ConnectionDefinition connection;

            try
            {
                // Disposing the reader also closes the caller's stream, so the stream cannot be
                // used after this method returns. Deserialization therefore has to happen inside
                // this block.
                using (var streamReader = new StreamReader(stream))
                {
                    var xDoc = XDocument.Load(streamReader);
                    var schema = Assembly.GetExecutingAssembly().ReadEmbeddedStringResource(CONNECTION_SCHEMA_NAME);
                    
                    xDoc.ValidateAgainstSchema(schema);

                    // The stream is read twice, once for schema validation and once by
                    // XmlSerializer, so it must be seekable.
                    stream.Position = 0;

                    var serializer = new XmlSerializer(typeof(ConnectionDefinition));
                    connection = (ConnectionDefinition)serializer.Deserialize(stream);
                }
            }
            catch (InvalidOperationException e)
            {
                const string TEXT = "The connection file is invalid. ";
                throw new InvalidConnectionDefinitionException(
                    TEXT + e.Message,
                    e);
            }
            catch (XmlSchemaValidationException e)
            {
                // Schema errors about the metabaseLocation attribute get a fixed message asking
                // for that attribute to be removed.
                var errorMessage = $"{"The connection file is invalid. "}{e.Message}";
                if (e.Message.Contains("metabaseLocation"))
                {
                    errorMessage =
                        $"{"The connection file is invalid. "}{"Explicit declaration of metabase file path is prohibited. Please remove attribute 'metabaseLocation' from xml file"}";
                }

                throw new InvalidConnectionDefinitionException(errorMessage, e);
            }
            catch (XmlException e)
            {
                const string TEXT = "The connection file is invalid. ";
                throw new InvalidConnectionDefinitionException(
                    TEXT + e.Message,
                    e);
            }
            catch (SerializationException e)
            {
                const string TEXT = "The connection file is invalid. ";
                throw new InvalidConnectionDefinitionException(
                    TEXT + e.Message,
                    e);
            }

            // Mappings without their own conflict resolution take the connection-wide one. This
            // step runs before Validate and before decryption.
            if (connection.MappingDefinitionSerialization.MappingsSerialization != null)
            {
                foreach (var mappingDefinition in connection.MappingDefinitionSerialization.MappingsSerialization)
                {
                    if (!mappingDefinition.IsConflictResolutionDefined)
                    {
                        mappingDefinition.ConflictResolution = connection.ConflictResolution;
                    }
                }
            }

            const string UNKNOWN_NAME = "Unknown";
            // The name is not read from the file; every loaded connection is named 'Unknown'.
            connection.Name = UNKNOWN_NAME;

            connection.Validate();

            try
            {
                // Decryption comes last, after Validate, so validation sees these fields in their
                // stored, encrypted form.
                DecryptSensitiveData(connection);
            }
            catch (FormatException e)
            {
                const string TEXT = "The connection file is invalid. ";
                throw new InvalidConnectionDefinitionException(
                    TEXT + e.Message,
                    e);
            }
            catch (InvalidOperationException e)
            {
                const string TEXT = "The connection file is invalid. ";
                throw new InvalidConnectionDefinitionException(
                    TEXT + e.Message,
                    e);
            }

            return connection;
        }

        /// <summary>
        /// Passwords are kept here, since wipeOut defaults to false.
        /// </summary>
        public Stream Serialize(ConnectionDefinition connectionDefinition)
        {
            ErrorHandling.CheckForNull(nameof(connectionDefinition), connectionDefinition);

            return SerializeAndMaskSensitiveInformation(connectionDefinition);
        }

        public Stream SerializeAndMaskSensitiveInformation(ConnectionDefinition connectionDefinition,
            bool wipeOut = false)
        {
            connectionDefinition.Validate();

            // Encryption and wiping change only the clone; the caller's definition keeps its plain
            // values.
            var connectionClone = new ConnectionDefinition();
            connectionDefinition.CopyTo(connectionClone);

            var stream = new MemoryStream();

            var serializer = new XmlSerializer(typeof(ConnectionDefinition));
            
	        if (wipeOut)
	        {
		        WipeOutSensitiveData(connectionClone);
	        }

	        EncryptSensitiveData(connectionClone);
	        // The returned MemoryStream is positioned after the written XML, so callers must
	        // rewind it before reading.
	        serializer.Serialize(stream, connectionClone);

	        return stream;
        }

        /// <summary>
        /// Only the component name 'Password' is passed to the parser when each connection string
        /// is rebuilt.
        /// </summary>
        private void WipeOutSensitiveData(IConnectionDefinition connection)
        {
            var componentsToEncrypt = new[]
            {
				"Password"
            };

            foreach (var dataEntity in connection.DataEntityDefinitions)
            {
                WipeOutComponents(dataEntity, componentsToEncrypt);
            }
        }

        private static void WipeOutComponents(IDataEntityDefinition dataEntityDefinition,
            string[] componentsToWipeOut)
        {
            var parser = ConnectionStringParser.Parse(dataEntityDefinition.ConnectionString);
            dataEntityDefinition.ConnectionString = parser.CreateConnectionString(componentsToWipeOut);
        }

        private static void EncryptSensitiveData(IConnectionDefinition connection)
        {
            foreach (var dataEntity in connection.DataEntityDefinitions)
            {
                if (dataEntity.IsConnectionStringEncrypted)
                {
	               dataEntity.ConnectionString = ConnectionFileEncryptor.Encrypt(dataEntity.ConnectionString);
                }

                if (dataEntity.IsSelectStatementEncrypted)
                {
	                dataEntity.SelectStatement = ConnectionFileEncryptor.Encrypt(dataEntity.SelectStatement);
                }

                if (dataEntity.IsPrimaryKeyEncrypted)
                {
	               // The key columns are joined with commas, encrypted as one string, and the
	               // result is split at any commas it contains. For example, columns Id and Region
	               // become 'Id,Region' before encryption. DecryptSensitiveData joins those parts
	               // again, which restores the exact encrypted text.
	               dataEntity.PrimaryKey = ConnectionFileEncryptor.Encrypt(string.Join(",", dataEntity.PrimaryKey))
	                    .Split(',');
                }

	            // An empty or null replication key is left as it is, here and in
	            // DecryptSensitiveData.
	            if (dataEntity.IsReplicationKeyEncrypted && !string.IsNullOrEmpty(dataEntity.ReplicationKey))
	            {
		            dataEntity.ReplicationKey = ConnectionFileEncryptor.Encrypt(dataEntity.ReplicationKey);
	            }
            }
        }

	    private void DecryptSensitiveData(IConnectionDefinition connection)
	    {
		    foreach (var dataEntity in connection.DataEntityDefinitions)
		    {
			    if (dataEntity.IsConnectionStringEncrypted)
			    {
				    dataEntity.ConnectionString = ConnectionFileEncryptor.Decrypt(dataEntity.ConnectionString);
			    }

			    if (dataEntity.IsSelectStatementEncrypted)
			    {
				    dataEntity.SelectStatement = ConnectionFileEncryptor.Decrypt(dataEntity.SelectStatement);
			    }

			    if (dataEntity.IsPrimaryKeyEncrypted)
			    {
					dataEntity.PrimaryKey = ConnectionFileEncryptor.Decrypt(string.Join(",", dataEntity.PrimaryKey))
						.Split(',');
				}

				if (dataEntity.IsReplicationKeyEncrypted && !string.IsNullOrEmpty(dataEntity.ReplicationKey))
				{
					dataEntity.ReplicationKey = ConnectionFileEncryptor.Decrypt(dataEntity.ReplicationKey);
				}
			}
		}
	}
}
