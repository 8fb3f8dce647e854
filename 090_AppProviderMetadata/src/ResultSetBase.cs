/*
 * Shares state and helpers for result sets that read from an already dispatched BatchExecutor.
 * BuildMetaInfo turns the SELECT column list into dense, ordered column metadata matched against
 * the context's columns. ConvertValue turns a raw string into a value for a type code, and
 * CheckTimeout enforces the absolute deadline.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    internal abstract class ResultSetBase
    {
        protected internal MetaInfo[] MetaInfos;
        protected internal SqlContext Context;
        protected internal BatchExecutor Cursor;
        protected internal SqlQueryStatement Statement;
        protected internal bool IsClosed;
        /// <summary>
        /// Absolute deadline in Clock time; zero or negative means none.
        /// </summary>
        protected internal long Timeout;

        private static ValueConverter Converter = new ValueConverter();

        protected internal ResultSetBase(long timeout, BatchExecutor cursor, SqlContext context, SqlQueryStatement statement)
        {
            this.Context = context;
            this.Statement = statement;
            this.Cursor = cursor;
            this.IsClosed = false;
            this.Timeout = timeout;
            this.MetaInfos = BuildMetaInfo(statement, context);
        }

        /// <summary>
        /// Ordinals come from the running result size, so they stay dense even when a column
        /// matches nothing or several times. Example: "SELECT a, *" over context columns [a, b]
        /// gives a at 0, then a and b from the wildcard at 1 and 2.
        /// </summary>
        public static MetaInfo[] BuildMetaInfo(SqlStatement statement, SqlContext context)
        {
            bool hasWildcard = false;
            SqlTable wildcardTable = null;
            ItemList<MetaInfo> result = new ItemList<MetaInfo>();
            SqlCollection<SqlColumn> columns = statement.GetColumns();

            for(int i = 0; i < columns.Size(); i++)
            {
                SqlColumn column = columns.Get(i);
                SqlTable table = column.GetTable();

                if(table == null)
                {
                    table = statement.GetTable();
                }

                // A wildcard ends the loop: columns listed after it are ignored, and those before
                // it stay ahead of the expanded ones.
                if(column is SqlWildcardColumn)
                {
                    hasWildcard = true;
                    wildcardTable = table;
                    break;
                }

                if(column is SqlGeneralColumn)
                {
                    string columnName = column.GetColumnName();

                    // Named columns are matched against every context column: no match adds
                    // nothing, and each match adds one entry.
                    for(int j = 0; j < context.GetColumnCount(); j++)
                    {
                        if(ConnectionStringParser.IsEqual(columnName, context.GetColumnName(j)))
                        {
                            result.Add(MetaInfo.CreateFrom(result.Size(), table.GetName(), table.GetAlias(), column.GetColumnName(), column.GetAlias(), context.GetColumnInfo(j)));
                        }
                    }
                }
                else
                {
                    // Other column kinds take the context column at the same position i, so their
                    // place in the select list must line up with the context.
                    result.Add(MetaInfo.CreateFrom(result.Size(), table.GetName(), table.GetAlias(), column.GetColumnName(), column.GetAlias(), context.GetColumnInfo(i)));
                }
            }

            if(hasWildcard)
            {
                for(int j = 0; j < context.GetColumnCount(); j++)
                {
                    ColumnInfo info = context.GetColumnInfo(j);
                    // Wildcard entries use the context's table name, the wildcard table's alias,
                    // and the column name as both name and alias.
                    result.Add(MetaInfo.CreateFrom(result.Size(), info.GetTableName(), wildcardTable.GetAlias(), info.GetColumnName(), info.GetColumnName(), info));
                }
            }

            return result.ToArray();
        }

        public static object ConvertValue(int dataType, string value)
        {
            object result;
            try
            {
                // Codes 3, 8 and 11 go through the boolean, double and int converters with false,
                // 0 and 0 as defaults. Codes 5, 6 and 17 go through the date-time converter, and
                // any other code returns the string unchanged.
                switch(dataType)
                {
                    case 3:
                        result = Converter.GetValueAsBoolean(value, false);
                        break;
                    case 8:
                        result = Converter.GetValueAsDouble(value, 0d);
                        break;
                    case 11:
                        result = Converter.GetValueAsInt(value, 0);
                        break;
                    case 5:
                    case 6:
                    case 17:
                        result = Converter.GetValueAsMIRORELDateTime(value, null);
                        break;
                    default:
                        result = value;
                        break;
                }
            }
            catch(Exception exception)
            {
                throw exception;
            }
            return result;
        }

        /// <summary>
        /// Closes nothing itself, whereas CachedResultSetBase.CheckTimeout closes the cursor and
        /// disconnects first.
        /// </summary>
        protected internal void CheckTimeout()
        {
            if(this.Timeout > 0 && Clock.GetCurrentTime() > this.Timeout)
            {
                throw new RedisTimeoutException("The Query timeout has been reached. Please specify a larger value for QueryTimeout and try again.");
            }
        }
    }
}
