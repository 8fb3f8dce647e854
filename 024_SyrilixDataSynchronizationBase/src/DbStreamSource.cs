/*
 * Stream source that reads a binary value from a database only when opened. Each Open opens the
 * connection if needed, runs the command and streams the first column of the first row.
 */
using System.Data;
using System.Data.Common;
using System.IO;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Common.Interfaces;

namespace Syrilix.Data.Synchronization.Base
{
    internal class DbStreamSource : IStreamSource, ISaveAsString, IFileReference
    {
        private readonly DbConnection _connection;
        private readonly DbCommand _command;


        public DbStreamSource()
        {
        }

        public DbStreamSource(DbConnection connection, DbCommand command)
        {
            _connection = connection ?? throw ErrorHandling.CreateException("Connection cannot be null!");
            _command = command ?? throw ErrorHandling.CreateException("Command cannot be null!");
        }


        public Stream Open()
        {
            if (_connection.State != ConnectionState.Open) _connection.Open();
            var reader = _command.ExecuteReader();
            // An empty result set gives null instead of a stream.
            if (!reader.Read()) return null;
            var stream = reader.GetStream(0);
            reader.Close();
            return stream;
        }


        public string ConnectionString => _connection.ConnectionString;

        public string SelectStatement => _command.CommandText;

        /// <summary>
        /// Reports -1 instead of a length, because nothing is queried to find the size.
        /// </summary>
        public long Length => -1;

        public string ToStringRepresentation()
        {
            return "Binary";
        }

        /// <summary>
        /// Ignores its input, because the string form is always the fixed text Binary and nothing
        /// can be restored from it.
        /// </summary>
        public void FromStringRepresentation(string data)
        {
        }
    }
}
