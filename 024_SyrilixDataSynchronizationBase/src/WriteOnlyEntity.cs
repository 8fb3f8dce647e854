using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
  /// <summary>
  ///   Instances of this class represent entities that can only be written. In addition to that, the
  ///   schema of those entities is determined separately. <br />
  ///   Those entities can only be used in the context of metabase filtered by the solution's filter.
  /// </summary>
  /// <remarks>
  ///   In order for this class to work, the following constraints must be met:<br />
  ///   - The columns that need to be read from the you need to be declared as a primary key.<br />
  ///   - The column names must be in the following format.<br />
  ///   - - Primary Key: [Right|Left]Key[Column index]<br />
  ///   - - Primary Key: [right|left_][column name without any prefix]
  /// </remarks>
  internal class WriteOnlyEntity : IDataEntity, IProgressIndicator
  {
    private readonly IDataEntity _entity;
    private readonly IDataEntity _metabaseEntity;
    private readonly bool _isLeftEntity;

    public WriteOnlyEntity(IDataEntity entity, IDataEntity metabaseEntity, bool isLeftEntity)
    {
      _entity = entity;
      _metabaseEntity = metabaseEntity;
      _isLeftEntity = isLeftEntity;
    }

    public string DisplayName
    {
      get { return _entity.DisplayName; }
    }

    public EntityDirection Direction
    {
      get { return _entity.Direction; }
    }

    public string ConnectionString
    {
      get { return _entity.ConnectionString; }
    }

    public IEnumerable<string> MandatoryColumns
    {
      get { return _entity.MandatoryColumns; }
    }

    public int ElementsProcessed
    {
      get { return _entity.ElementsProcessed; }
    }

    /// <summary>
    /// Reads at most one row from the wrapped entity, only so that the table gets its columns and
    /// primary key; the rows themselves come from the metabase.
    /// </summary>
    public void Read(DataTable table, int count)
    {
      _entity.Read(table, 1); // Will only be used to use the table definition
      table.Rows.Clear(); // But we are nice and clean up the possibly already read row

      var metabaseTable = new DataTable();
      _metabaseEntity.ReadAll(metabaseTable);

      // The mapping goes from target column name to metabase column name and depends on which side
      // this entity is.
      var mapping = GetMetabaseMapping(metabaseTable, table, _isLeftEntity);
      foreach (DataRow metabaseRow in metabaseTable.Rows)
      {
        var newRow = table.NewRow();
        FillRow(mapping, metabaseRow, newRow);

        table.Rows.Add(newRow);
        // The count check runs after the add, so a count of 0 or less never matches and every
        // metabase row is copied.
        if (table.Rows.Count == count) break;
      }

      // If for some reason, the write only entity never fills any rows, we need to initialize the write only definition manually.
      table.SetWriteOnly();

      // Marks the copied rows as unchanged, so they look as if they were read and not newly added.
      table.AcceptChanges();
    }

    /// <summary>
    /// Mapped columns that the target table lacks are skipped. A null into a non-nullable column is
    /// replaced, first by the column default and then by the type default.
    /// </summary>
    private static void FillRow(IDictionary<string, string> mapping, DataRow metabaseRow, DataRow newRow)
    {
      foreach (var kvp in mapping)
      {
        if (!newRow.Table.Columns.Contains(kvp.Key)) continue;

        var targetColumn = newRow.Table.Columns[kvp.Key];

        var metabaseValue = metabaseRow[kvp.Value];
        // Target table column is does not allow null values, so we need to make sure it won't take null values
        if (!targetColumn.AllowDBNull)
          if (metabaseValue == null || metabaseValue == DBNull.Value)
          {
            var targetType = targetColumn.DataType;
            metabaseValue = targetColumn.DefaultValue;
            if (metabaseValue == null || metabaseValue == DBNull.Value)
              metabaseValue = GetDefaultValue(targetType);
          }

        newRow[kvp.Key] = metabaseValue;
      }
    }

    /// <summary>
    /// Strings become empty and DateTime becomes MinValue instead of null. Every other type falls
    /// back to its type default.
    /// </summary>
    private static object GetDefaultValue(Type type)
    {
      if (type == typeof(String)) return String.Empty;
      if (type == typeof(DateTime)) return DateTime.MinValue;
      return type.GetDefaultValue();
    }

    /// <summary>
    /// Key columns map by position. For example, "LeftKey1" on the left side maps to the second
    /// primary-key column. The other side's columns keep their name once the "right_" prefix is
    /// removed.
    /// </summary>
    private Dictionary<string, string> GetMetabaseMapping(DataTable metabaseTable, DataTable entityTable, bool isLeftEntity)
    {
      string side = _isLeftEntity ? "LeftKey" : "RightKey";

      var mapping = new Dictionary<string, string>();
      foreach (DataColumn metabaseColumn in metabaseTable.Columns.Cast<DataColumn>())
      {
        string metabaseColumnName = metabaseColumn.ColumnName;

        // These bookkeeping columns of the metabase have no matching column in the entity.
        if (metabaseColumnName == "Metabase_ID" || metabaseColumnName == "SilentOperation") continue;

        if (IsKeyField(isLeftEntity, metabaseColumnName))
        {
          string indexAsString = metabaseColumnName.Replace(side, "");
          int index;

          // A non-numeric suffix after the side prefix is an error, not a skip.
          if (!Int32.TryParse(indexAsString, out index))
            throw ErrorHandling.CreateException("The primary-key index '{0}' parsed from key field '{1}' in the metabase could not be converted to a number!", indexAsString, metabaseColumnName);

          var primaryKey = entityTable.PrimaryKey;
          // An index past the end of the entity's primary key is skipped rather than rejected.
          if (index > primaryKey.Length - 1) continue;

          string primaryKeyColumnName = primaryKey[index].ColumnName;
          mapping.Add(primaryKeyColumnName,metabaseColumnName);
          continue;
        }

        if (IsEntityField(isLeftEntity, metabaseColumnName))
        {
          string entityColumnName = Regex.Replace(metabaseColumnName, @"^right_", "");
          // The first mapping for a column wins, so an earlier key mapping is not overwritten.
          if (!mapping.ContainsKey(entityColumnName)) 
            mapping.Add(entityColumnName, metabaseColumnName);
        }
      }
      return mapping;
    }

    private static bool IsEntityField(bool isLeftEntity, string columnName)
    {
      // On the left side this keeps columns without the "right_" prefix, and on the right side
      // only those with it. Key columns are excluded on both sides.
      return columnName.StartsWith(@"right_") != isLeftEntity // Right Entity and Field is right / Left Entity and Field is left
        && !columnName.StartsWith(@"RightKey")
        && !columnName.StartsWith(@"LeftKey");
    }

    private static bool IsKeyField(bool isLeftEntity, string columnName)
    {
      return columnName.StartsWith(@"RightKey") && !isLeftEntity // Right Entity and Field is right-key
        || columnName.StartsWith(@"LeftKey") && isLeftEntity; // Left Entity and Field is left-key
    }

    public IEntityStatistics Write(DataTable table)
    {
      return _entity.Write(table);
    }

    public void TestConnection()
    {
      _entity.TestConnection();
    }
  }
}
