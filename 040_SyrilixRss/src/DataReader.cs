/*
 * Presents a list of RssItem objects through the data reader interface, with column metadata taken
 * from the connection's schema DataTable. The constructor wraps that table in a DataTableReader
 * once and caches its schema table. Field count, names, types and ordinals are then looked up in
 * the cache by ColumnOrdinal or ColumnName. Row values come from the item at CurrentPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Rss.RSS;
using System.Data;

namespace Syrilix.Rss
{
  public class DataReader : BaseDataReader, IEnumerable<object>
  {
    private readonly IList<RssItem> _list;
    private readonly DataConnection _connection;
    private DataTable _schemaTable;

    public DataReader(IList<RssItem> list, DataConnection connection)
    {
      _list = list;
      _connection = connection;
      // Fills the schema cache when the reader is built, so later metadata calls reuse it.
      // GetSchemaTable is sealed, so this constructor call cannot reach an override.
      GetSchemaTable();
    }
    
    #region Options/Properties

    public override int ItemCount
    {
      get { return _list.Count; }
    }

    public override bool HasRows
    {
      get { return _list.Count > 0; }
    }

    public IList<RssItem> List
    {
      get { return _list; }
    }

    #endregion Options/Properties

    #region IBDataReader members

    public override int FieldCount
    {
      get { 
        // Each row of the schema table describes one column, so its row count is the field count.
        var table = GetSchemaTable();
        return table.Rows.Count; 
      }
    }

    public sealed override DataTable GetSchemaTable()
    {
      if (_schemaTable == null)
      {
        var schemaReader = new DataTableReader(_connection.GetSchemaDataTable());
        _schemaTable = schemaReader.GetSchemaTable();
      }
      return _schemaTable;
    }

    public override string GetDataTypeName(int ordinal)
    {
      return GetFieldType(ordinal).Name;
    }

    public override IEnumerator GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    public override System.Type GetFieldType(int ordinal)
    {
      // Yields null when no schema row carries this ordinal.
      return GetSchemaTable().AsEnumerable().Where(row => row.Field<int>("ColumnOrdinal") == ordinal).Select(
        row => row.Field<System.Type>("DataType")).FirstOrDefault();
    }

    public override string GetName(int ordinal)
    {
      return GetSchemaTable().AsEnumerable().Where(row => row.Field<int>("ColumnOrdinal") == ordinal).Select(
        row => row.Field<string>("ColumnName")).FirstOrDefault();
    }

    public override int GetOrdinal(string name)
    {
      // Throws IndexOutOfRangeException for an unknown name.
      int? ordinal = GetSchemaTable().AsEnumerable().Where(row => row.Field<string>("ColumnName") == name).Select(
        row => (int?)row.Field<int>("ColumnOrdinal")).FirstOrDefault();
      // The lookup projects to int? so that a missing name gives null and stays distinct from a
      // real ordinal of 0.
      if (ordinal == null)
        throw new IndexOutOfRangeException(name);
      return ordinal.Value;
    }

    public override object GetValue(int ordinal)
    {
      return _list[CurrentPosition][ordinal];
    }

    public override int GetValues(object[] values)
    {
      ErrorHandling.CheckForNull("values", values);

      RssItem currentItem = _list[CurrentPosition];
      // Fills the whole caller array and returns its length, not the item's field count. For
      // example, a 5-slot array with a 3-field item gets DBNull at indices 3 and 4, and 5 is
      // returned.
      for (int i = 0; i < values.Length; i++)
      {
        if (i >= currentItem.FieldCount)
        {
          values[i] = DBNull.Value;
          continue;
        }
        object value = currentItem[i];
        if (value == DBNull.Value)
        {
          values[i] = value;
          continue;
        }
        values[i] = value;
      }
      return values.Length;
    }

    public override object this[string name]
    {
      get { return _list[CurrentPosition][name]; }
    }

    #endregion IBDataReader members

    #region IEnumerable<object> members

    /// <summary>
    /// Enumerates the RssItem objects directly, independent of CurrentPosition, just like the
    /// non-generic enumerator.
    /// </summary>
    IEnumerator<object> IEnumerable<object>.GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    #endregion IEnumerable<object> members
  }
}
