using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Salar.Bois;

namespace Syrilix.Data.Synchronization.Base
{
	/// <summary>
	/// <para>Serializes and deserializes Rows from and to stream. It uses the Salar.Binary-Object Indexed Serializer
	/// to serialize the table (install via Nuget-Console "Install-Package Salar.Bois"), this is more performant than
	/// the BinaryFormatter.</para> 
	///
	/// <para>The serializer itself does not support primary keys. To avoid that they are lost this serialiser
	/// removes the primary keys while saving, restoring them after the deserializing again. In addidion we
	/// do not allow null values for primary keys in this case, which has to be reverted. The primary key columns
	/// are indepent and decoupled from the table, store them by their name will resolve this problem (but may 
	/// occure when we allow renaming of primary key columns this might be not true anymore! </para>
	///
	/// <para>In addition the serializer does not handle object columns, so we need to append our own object serialization,
	/// using the binary formatter again. But we do the same as for the primary keys now: we change the column type
	/// to string and store the object information as extended property (the column's type cannot be stored as we do
	/// not allow external types). In addition we have to restore the conversion in the deserialized table afterwards
	/// again, to avoid changing the behaviour of this Serializer.</para>
	///
	/// <para>(usage of BinaryFormatter is just for object-heredity, but we do not integrate additional libraries,
	/// we should be fine)</para>
	/// </summary>
	internal class BinaryObjectIndexedSerializer : IDataTableSerializer
	{
		private const string PRIMARY_KEY_PROPERTY_NAME = "L2CC_PrimaryKey";
		private const string PRIMARY_KEY_SEPARATOR = ";";
		private const string ORIGINAL_TYPE_EXTENDED_PROPERTY = "OriginalType";

		private readonly BoisSerializer _boisSerializer = new BoisSerializer();

		public void Serialize(Stream stream, DataTable table)
		{
			SavePrimaryKey(table);
			SaveObjectColumns(table);
			_boisSerializer.Serialize(table, stream);
			RestoreObjectColumns(table);
			RestorePrimaryKey(table);
		}

		public DataTable Deserialize(Stream stream)
		{
			var result = _boisSerializer.Deserialize<DataTable>(stream);
			RestorePrimaryKey(result);
			RestoreObjectColumns(result);
			return result;
		}

		public bool CanHandle(Stream stream)
		{
			//Always fine, because we can ignore the stream content
			return true;
		}

		private static void RestorePrimaryKey(DataTable table)
		{
			var columnNameOfKey = table.ExtendedProperties[PRIMARY_KEY_PROPERTY_NAME].ToString()
				.Split(new[]{PRIMARY_KEY_SEPARATOR}, StringSplitOptions.RemoveEmptyEntries);
			var primaryColumns = new List<DataColumn>();
			foreach (DataColumn column in table.Columns)
			{
				if (columnNameOfKey.Contains(column.ColumnName))
				{
					primaryColumns.Add(column);
				}
			}

			table.PrimaryKey = primaryColumns.ToArray();
		}

		private static void SavePrimaryKey(DataTable table)
		{
			var primaryKeyColumns = new List<string>();
			foreach (DataColumn column in table.PrimaryKey)
			{
				primaryKeyColumns.Add(column.ColumnName);
				//else deserialize will fail
				column.AllowDBNull = true;
			}

			table.ExtendedProperties[PRIMARY_KEY_PROPERTY_NAME] = string.Join(PRIMARY_KEY_SEPARATOR, primaryKeyColumns.ToArray());
			table.PrimaryKey = new DataColumn[] { };
		}

		private static void RestoreObjectColumns(DataTable table)
		{
			PostDeserializeColumns(table);
		}

		private static void PostDeserializeColumns(DataTable table)
		{
			var columns = table.Columns.Cast<DataColumn>().ToList();
			foreach (var column in columns)
			{
				var originalColumnType = column.ExtendedProperties[ORIGINAL_TYPE_EXTENDED_PROPERTY] as string;
				if (!string.IsNullOrEmpty(originalColumnType))
				{
					var type = Type.GetType(originalColumnType);
					table.ChangeColumnType<string>(column, type, DeserializeFromBase64).ExtendedProperties.Remove(ORIGINAL_TYPE_EXTENDED_PROPERTY);
				}
			}
		}

		private static void SaveObjectColumns(DataTable table)
		{
			PreserializeColumns<object>(table);
		}

		private static void PreserializeColumns<T>(DataTable table)
		{
			var columns = table.Columns.Cast<DataColumn>().ToList();
			foreach (var column in columns)
			{
				if (column.DataType == typeof(T))
				{
					table.ChangeColumnType<T, string>(column, SerializeToBase64)
						.ExtendedProperties.Add(ORIGINAL_TYPE_EXTENDED_PROPERTY, typeof(T).FullName);
				}
			}
		}

		private static object DeserializeFromBase64(string base64Encoded)
		{
			var binaryFormatter = new BinaryFormatter();
			using (var stream = new MemoryStream(Convert.FromBase64String(base64Encoded)))
			{
				return binaryFormatter.Deserialize(stream);
			}
		}

		private static string SerializeToBase64<T>(T instance)
		{
			var binaryFormatter = new BinaryFormatter();
			using (var stream = new MemoryStream())
			{
				binaryFormatter.Serialize(stream, instance);
				return Convert.ToBase64String(stream.ToArray());
			}
		}
	}
}
