using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

// ReSharper disable ConvertClosureToMethodGroup
namespace Syrilix.Data.Synchronization.Base
{
	internal sealed class BinarySerializerEntity : IDataEntity, IProgressIndicator
	{
		/// <summary>
		/// The key used to store the extended property value in every <see cref="DataColumn"/> that has been converted to a string.
		/// </summary>
		private const string STRING_CONVERTABLE_COLUMN_TYPE = "StringConvertableColumnType";

		private readonly List<IDataTableSerializer> _serializers = new List<IDataTableSerializer>{new BinaryFormatterSerializer(), new BinaryObjectIndexedSerializer()};
		private readonly BaseTypeMappings _baseTypeMappings = new BaseTypeMappings();
		private readonly string _fileName;
		private readonly string _filePath;
		private readonly IFileSystem _fileSystem;
        private bool _resolvingAssembly;

        public BinarySerializerEntity(string filePath, string displayName, EntityDirection direction)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentOutOfRangeException("filePath", "File path can not be empty!");
			}
			_baseTypeMappings.Add<IStreamSource, FileReference>();
			_baseTypeMappings.Add<Syrilix.Common.Interfaces.IFileReference, FileReference>();

			_filePath = filePath;
			var directoryPath = PathUtility.FilePath.RemoveLastSegment(filePath);
		    _fileName = PathUtility.FilePath.GetLeafName(filePath);
			_fileSystem = new SubPathFileSystem(new SafeIOFileSystem(), directoryPath);
			Direction = direction;
			DisplayName = displayName;
		}

		public BinarySerializerEntity(string fileName, string displayName, EntityDirection direction, IFileSystem fileSystem)
		{
			ErrorHandling.CheckForNull("fileSystem", fileSystem);
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentOutOfRangeException("fileName", "File name can not be empty!");
			}
			_baseTypeMappings.Add<IStreamSource, FileReference>();
			_baseTypeMappings.Add<Syrilix.Common.Interfaces.IFileReference, FileReference>();
			_fileName = fileName;
			_fileSystem = fileSystem;
			Direction = direction;
			DisplayName = displayName;
		}

		#region IDataEntity
		public string DisplayName { get; }

		public EntityDirection Direction { get; }

		public string ConnectionString => string.Empty;

		public void Read(DataTable table, int count)
		{
			ErrorHandling.CheckForNull("table", table);

			if (!_fileSystem.Exists(_fileName))
			{
				return;
			}

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
		    try
		    {
		        using (var fileStream = _fileSystem.Read(_fileName))
		        {
		            var serializer = _serializers.First(x => x.CanHandle(fileStream));
		            using (var tableToDeserialize = serializer.Deserialize(fileStream))
		            {
		                table.Merge(tableToDeserialize, false, MissingSchemaAction.AddWithKey);
		            }
		        }
                DeserializeColumnsFromXml(table);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveAssembly;
            }
			table.AcceptChanges();
		}

		public IEntityStatistics Write(DataTable table)
		{
			ErrorHandling.CheckForNull("table", table);

			SerializeColumns(table);
			table.ClearDataSet();
			table.RemotingFormat = SerializationFormat.Binary;
			var serializer = _serializers.Last();
			using (var memoryStream = new MemoryStream())
			{
				serializer.Serialize(memoryStream, table);
				memoryStream.Position = 0;
				using (var fileStream = _fileSystem.Create(_fileName))
				{
					memoryStream.CopyTo(fileStream);
				}
				if (!string.IsNullOrEmpty(_filePath) && File.Exists(_filePath))
				{
					try
					{
						new FileInfo(_filePath).AllowFullAccessForAuthenticatedUsers();
					}
					catch (PlatformNotSupportedException)
					{
						// Platforms without Windows access control lists keep the file's own permissions.
					}
				}
			}
			return new TableWriteStatistics(table.TableName, DateTime.Now);
		}

		public IEnumerable<string> MandatoryColumns => new List<string>();
	    
        public void TestConnection()
		{
		}
		#endregion // IDataEntity
	    
	    /// <summary>
	    /// Checks if there is a matching assembly in the same version as this library for any assembly that is not loadable.
	    /// </summary>
	    /// <param name="sender">Not Used.</param>
	    /// <param name="args">Contains the name if the requested assembly.</param>
	    /// <returns>The requested assembly or a null reference if no compatible assembly
	    ///  can be found that is compatible with this library.</returns>
	    private Assembly ResolveAssembly(object sender, ResolveEventArgs args)
	    {
            // Known Issue: Breakpoints in this method do NOT work reliable, because the debugger is connected to a
            //  completely different app-domain at a complete different time.
	        if (_resolvingAssembly)
	        {
	            return null;
	        }
	        _resolvingAssembly = true;
	        try
	        {
	            var name = args.Name;
	            if (args.Name.StartsWith("Syrilix"))
	            {
	                var newVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
	                name = Regex.Replace(args.Name, @"\d+\.\d+\.\d+\.\d+", newVersion);
	                Logger.Write(LoggingLevel.Verbose, "Loading alternative assembly '{0}' for '{1}'", name, args.Name);
	            }
	            try
	            {
	                return Assembly.Load(name);
	            }
	            catch (FileNotFoundException)
	            {
                    return null;
	            }
	        }
	        finally
	        {
	            _resolvingAssembly = false;
	        }
	    }


		private static void SerializeColumns(DataTable table)
		{
			if (0 == table.Rows.Count)
			{
				return;
			}

			foreach (var column in (from DataColumn x in table.Columns where GetFirstRowValue(table, x) is ISaveAsString select x).ToList())
			{
				column.ExtendedProperties[STRING_CONVERTABLE_COLUMN_TYPE] = column.DataType.FullName;
				table.ChangeColumnType<ISaveAsString>(column, typeof(string), x => x.ToStringRepresentation());
			}
		}

		private static object GetFirstRowValue(DataTable table, DataColumn column)
		{
			return table.Rows.Cast<DataRow>().Select(row => row[column]).FirstOrDefault(currentValue => currentValue != null && currentValue != DBNull.Value);
		}

		private void DeserializeColumnsFromXml(DataTable table)
		{
			foreach (var column in (from DataColumn x in table.Columns where x.ExtendedProperties.Contains(STRING_CONVERTABLE_COLUMN_TYPE) select x).ToList())
			{
				var typeString = (string)column.ExtendedProperties[STRING_CONVERTABLE_COLUMN_TYPE];
                if (typeString == "Syrilix.Common.Interfaces.IStreamSource")
                {
                    typeString = "Syrilix.CloudConnector.Common.IStreamSource";
                }

			    var app = AppDomain.CurrentDomain;
			    var type = app.FindType(typeString);
				// ReSharper disable AccessToForEachVariableInClosure
				table.ChangeColumnType<string>(column, type, x =>
				{
					var instance = (ISaveAsString)_baseTypeMappings.CreateInstance(type);
					instance.FromStringRepresentation(x);
					return instance;
				});
				// ReSharper restore AccessToForEachVariableInClosure
			}
		}

        /// <summary>This member is not used by this entity and thus always returns -1.</summary>
        /// <value>Returns <c>-1</c> to indicate that this member is not available.</value>
        public int ElementsProcessed => -1;
    }
}
