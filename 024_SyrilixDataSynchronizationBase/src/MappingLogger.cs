/*
 * Writes the column mapping between two tables to the log at trace level as a padded text table,
 * after a warning when the mapping is empty. Rows come in three groups: table1 columns with an
 * explicit partner, then table1's unmapped writable columns alone, then table2's unmapped writable
 * columns alone. Each row shows name[type] on its side or sides plus a mapping type text derived
 * from MappingDefinition.GetMappingType. Read-only unmapped columns are left out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
  internal static class MappingLogger
  {
    private const int PADDING = 40;

    public static void DumpToLog(this MappingDefinition mapping, DataTable table1, DataTable table2)
    {
      LoggingLevel logLevel = LoggingLevel.Trace;

      if (mapping.IsEmpty)
      {
        Logger.Write(LoggingLevel.Warn, "No mappings have been defined!");
      }

      Logger.Write(logLevel, "The following field mapping will be used for synchronization:");

      // Each header cell is padded to 40 characters, and the underline lines match the full header
      // width.
      string headline = table1.TableName.PadRight(PADDING) + table2.TableName.PadRight(PADDING) + "Mapping Type".PadRight(PADDING);
      Logger.Write(logLevel, string.Empty);
      Logger.Write(logLevel, headline);
      Logger.Write(logLevel, new string('_', headline.Length));
      Logger.Write(logLevel, string.Empty);

      // Unmapped table1 columns are gathered first so that they print after all mapped pairs.
      List<DataColumn> automappedColumns = new List<DataColumn>();

      foreach (DataColumn column1 in table1.Columns)
      {
        if (mapping.IsMapped(column1))
        {
          DataColumn column2 = mapping.GetMappedColumn(column1);
          string mappingTypeString = GetMappingType(mapping, column1, column2);
          PrintMapping(logLevel, column1, column2, mappingTypeString);
        }
        else
        {
          if (!column1.ReadOnly)
            automappedColumns.Add(column1);
        }
      }

      foreach (DataColumn column1 in automappedColumns)
      {
        // An unmapped column is passed as both columns when asking for its mapping type.
        string mappingTypeString = GetMappingType(mapping, column1, column1);
        PrintMapping(logLevel, column1, null, mappingTypeString);
      }

      foreach (DataColumn column2 in table2.Columns)
      {
        if (!mapping.IsMapped(column2) && !column2.ReadOnly)
        {
          string mappingTypeString = GetMappingType(mapping, column2, column2);
          PrintMapping(logLevel, null, column2, mappingTypeString);
        }
      }

      Logger.Write(logLevel, new string('_', headline.Length));
      Logger.Write(logLevel, string.Empty);
    }

    private static void PrintMapping(LoggingLevel logLevel, DataColumn sourceColumn, DataColumn targetColumn, string mappingType)
    {
      string sourceText = FormatColumn(sourceColumn);
      string targetText = FormatColumn(targetColumn);
      Logger.Write(logLevel, "{0} <-> {1} ({2})", sourceText.PadRight(35), targetText.PadRight(PADDING), mappingType);
    }

    private static string FormatColumn(DataColumn column)
    {
      if (column == null)
      {
        return string.Empty;
      }

      // For example, a column Id of type int is shown as Id[Int32].
      return column.ColumnName + "[" + column.DataType.Name + "]";
    }

    private static string GetMappingType(MappingDefinition mapping, DataColumn column1, DataColumn column2)
    {
      MappingType type = mapping.GetMappingType(column1, column2);

      switch (type)
      {
        case MappingType.ManuallyUnmapped:
          return "manually unmapped";
        case MappingType.NotMapped:
          return "not mapped";
        case MappingType.ManuallyMapped:
          return "manually mapped";
        case MappingType.AutomaticallyMapped:
          return "automapped";
        default:
          // Any MappingType value not listed above is shown with this fallback text.
          return "unknown mapping type";
      }
    }
  }
}
