/*
 * Serves the catalog tables sys_tables, sys_procedures, sys_functions, sys_tablecolumns and
 * sys_keycolumns by turning the connection's schema lookups into result rows. Each provider fixes
 * its output columns in DefineColumns, where static position constants serve as array slots.
 * QueryRows reads filter values, sets lookup options, calls the connection and builds one value
 * list per returned item. The metadata from GetMetaData is merged with the fixed columns by
 * ExtractColumns, and valid bits are computed once and shared by every row. When RaiseErrors
 * returns true a lookup failure is swallowed and the query goes on.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace HubSpotConnector
{
    /// <summary>
    /// Answers sys_tables queries by looking up tables for every catalog, schema and table name
    /// triple the filter yields, then turning each TableInfo into a nine-column row.
    /// </summary>
    internal sealed class TableCatalogProvider : SchemaDataAccess
    {
        public TableCatalogProvider()
            : base("sys_tables")
        {
        }

        /// <summary>
        /// Row positions: each constant is both the COLUMN slot and the position passed to the
        /// builder, and QueryRows adds values under the same constants, so all three must stay in
        /// step.
        /// </summary>
        public static readonly int CatalogNameColumn = 0;
        public static readonly int SchemaNameColumn = 1;
        public static readonly int TableNameColumn = 2;
        public static readonly int TableTypeColumn = 3;
        public static readonly int DescriptionColumn = 4;
        public static readonly int IsInsertableColumn = 5;
        public static readonly int IsUpdateableColumn = 6;
        public static readonly int IsDeletableColumn = 7;
        public static readonly int IsStandardTableColumn = 8;

        public override void DefineColumns()
        {
            // The array length must cover every position constant; a constant past the end would
            // throw IndexOutOfRangeException on its assignment.
            COLUMN = new ColumnInfo[9];
            COLUMN[CatalogNameColumn] = BuildString( CatalogNameColumn, "CatalogName", 255 );
            COLUMN[SchemaNameColumn] = BuildString( SchemaNameColumn, "SchemaName", 255 );
            COLUMN[TableNameColumn] = BuildString( TableNameColumn, "TableName", 512 );
            COLUMN[TableTypeColumn] = BuildString( TableTypeColumn, "TableType", 512 );
            COLUMN[DescriptionColumn] = BuildString( DescriptionColumn, "Description", 512 );
            COLUMN[IsInsertableColumn] = BuildBool( IsInsertableColumn, "IsInsertable" );
            COLUMN[IsUpdateableColumn] = BuildBool( IsUpdateableColumn, "IsUpdateable" );
            COLUMN[IsDeletableColumn] = BuildBool( IsDeletableColumn, "IsDeletable" );
            COLUMN[IsStandardTableColumn] = BuildBool( IsStandardTableColumn, "IsStandardTable" );
            // Runs only after every slot is filled, so the base class sees the complete COLUMN
            // array.
            base.DefineColumns();
        }

        /// <summary>
        /// Reports CustomizedSysTables as the connection option tied to this table.
        /// </summary>
        internal protected override DbOptions? GetDbOption()
        {
            return DbOptions.CustomizedSysTables;
        }

        /// <summary>
        /// Works in two passes: first one lookup per parsed name triple, collected into
        /// SchemaTables, then one row per table found.
        /// </summary>
        public override ItemList<ResultRow> QueryRows(IDataAccess access, SqlQueryStatement filter, QueryParameterCollection pms)
        {
            DataConnection connection = (DataConnection)((DataAccessSession)access).GetConnection();
            // When the connection asks for a single filter on Tables, each name filter is read as
            // one value wrapped in a one-element array; otherwise GetNameFilter may yield several
            // names for the same field.
            bool single = ColumnLookup.UseSingleFilter( connection, "Tables" );
            string[] catalog = single ? new string[] { GetStringFilterValue( filter, "CatalogName", pms ) } : GetNameFilter( filter, "CatalogName", pms );
            string[] schema = single ? new string[] { GetStringFilterValue( filter, "SchemaName", pms ) } : GetNameFilter( filter, "SchemaName", pms );
            string[] table = single ? new string[] { GetStringFilterValue( filter, "TableName", pms ) } : GetNameFilter( filter, "TableName", pms );
            // Table types are always read as a list and passed unchanged to every lookup.
            string[] types = GetStringsFilter( filter, "TableType", pms );
            TableQueryOptions sflags = new TableQueryOptions();
            // Catalog-schema expansion and sorting follow connection options that default to true;
            // the other flags are fixed for this lookup.
            sflags.ExpandCatalogSchemas = connection.GetBoolOption( DbOptions.ExpandCatalogSchemas, true );
            sflags.NativeHints = false;
            sflags.IncludeForeignCatalogs = true;
            sflags.IncludeForeignSchemas = true;
            sflags.ExpandWhiteSpace = true;
            sflags.SortTables = connection.GetBoolOption( DbOptions.SortTables, true );

            SchemaTables list = new SchemaTables();
            // ParseNameList gets catalog, schema and table in that order, and each result holds
            // them at indexes 0, 1 and 2, matching the GetTables arguments.
            ItemList<string[]> parsed = ParseNameList( catalog, schema, table );
            for( int i = 0; i < parsed.Size(); i++ )
            {
                string[] name = parsed.ItemAt( i );
                // Errors are handled per triple: when RaiseErrors returns true the failing lookup
                // adds nothing and the loop moves on; otherwise the bare throw rethrows the
                // original exception with its stack trace.
                try
                {
                    list.Add( connection.GetTables( name[0], name[1], name[2], types, sflags ) );
                }
                catch( Exception e )
                {
                    if( !RaiseErrors( access, e ) )
                    {
                        throw;
                    }
                }
            }
            // No tables from any lookup returns an empty list before metadata is read.
            if( list.Size() == 0 )
            {
                return new ItemList<ResultRow>();
            }

            ItemList<ResultRow> batch = new ItemList<ResultRow>();
            // Metadata may carry more columns than COLUMN; ExtractColumns merges both, and the
            // valid bits of the merged set are shared by every row below.
            MetaColumn[] metadata = GetMetaData( access );
            ColumnInfo[] columns = ExtractColumns( COLUMN, metadata );
            ConnectionProperties valid = GetValidBits( columns );

            for( int i = 0; i < list.Size(); i++ )
            {
                TableInfo info = list.ItemAt( i );
                // The value list is sized to the merged column count so ApplyExtraInfo has room
                // for metadata columns past the fixed nine.
                ValueList data = new ValueList( columns.Length );
                data.SetCapacity( columns.Length );
                // A table whose type AreEqual matches to VIEW changes the second argument given to
                // Fetch for the three write flags.
                bool isview = StringHelper.AreEqual( "VIEW", info.GetTableType() );
                data.Add( CatalogNameColumn, info.GetCatalogName() );
                data.Add( SchemaNameColumn, info.GetSchemaName() );
                data.Add( TableNameColumn, info.GetTableName() );
                data.Add( TableTypeColumn, info.GetTableType() );
                data.Add( DescriptionColumn, info.GetRemark() );
                // For a VIEW all three flags get "false" as the second argument; for any other
                // type IsUpdateable gets "true" while IsInsertable and IsDeletable get null.
                data.Add( IsInsertableColumn, Fetch( info.GetExtraInfo( "IsInsertable" ), isview ? "false" : null ) );
                data.Add( IsUpdateableColumn, Fetch( info.GetExtraInfo( "IsUpdateable" ), isview ? "false" : "true" ) );
                data.Add( IsDeletableColumn, Fetch( info.GetExtraInfo( "IsDeletable" ), isview ? "false" : null ) );
                // IsStandardTable is normalised to the literal "true" or "false", with false as
                // the default handed to ToBool.
                data.Add( IsStandardTableColumn, ( StringHelper.ToBool( info.GetExtraInfo( "IsStandardTable" ), false ) ? "true" : "false" ) );
                // Runs after the fixed columns are filled and uses the same metadata that built
                // the column set.
                ApplyExtraInfo( metadata, data, info );
                // Each row wraps its value list together with the shared valid bits; every
                // provider here builds its rows this way.
                ResultRow row = new RowSource( new AttributeItem( "", new MirorelIndexedItem( false, valid, data, null ) ), true );
                batch.Add( row );
            }

            return batch;
        }
    }

    /// <summary>
    /// Answers sys_procedures queries from one catalog, schema and procedure name, can merge
    /// functions into the result, and filters by procedure type and StoredProcedureType in memory.
    /// </summary>
    internal sealed class ProcedureCatalogProvider : SchemaDataAccess
    {
        public ProcedureCatalogProvider()
            : base("sys_procedures")
        {
        }

        public static readonly int CatalogNameColumn = 0;
        public static readonly int SchemaNameColumn = 1;
        public static readonly int ProcedureNameColumn = 2;
        public static readonly int DescriptionColumn = 3;
        public static readonly int ProcedureTypeColumn = 4;
        public static readonly int SpecificNameColumn = 5;
        public static readonly int IsEvdeFenProvidedColumn = 6;
        public static readonly int StoredProcedureTypeColumn = 7;
        public static readonly int IncludeFunctionsColumn = 8;

        public override void DefineColumns()
        {
            // StoredProcedureType and IncludeFunctions are also read as filter fields in
            // QueryRows.
            COLUMN = new ColumnInfo[9];
            COLUMN[CatalogNameColumn] = BuildString( CatalogNameColumn, "CatalogName", 255 );
            COLUMN[SchemaNameColumn] = BuildString( SchemaNameColumn, "SchemaName", 255 );
            COLUMN[ProcedureNameColumn] = BuildString( ProcedureNameColumn, "ProcedureName", 255 );
            COLUMN[DescriptionColumn] = BuildString( DescriptionColumn, "Description", 512 );
            COLUMN[ProcedureTypeColumn] = BuildString( ProcedureTypeColumn, "ProcedureType", 512 );
            COLUMN[SpecificNameColumn] = BuildString( SpecificNameColumn, "SpecificName", 255 );
            COLUMN[IsEvdeFenProvidedColumn] = BuildBool( IsEvdeFenProvidedColumn, "IsEvdeFenProvided" );
            COLUMN[StoredProcedureTypeColumn] = BuildString( StoredProcedureTypeColumn, "StoredProcedureType", 255 );
            COLUMN[IncludeFunctionsColumn] = BuildBool( IncludeFunctionsColumn, "IncludeFunctions", true );
            base.DefineColumns();
        }

        internal protected override DbOptions? GetDbOption()
        {
            return DbOptions.CustomizedProcedures;
        }

        public override ItemList<ResultRow> QueryRows(IDataAccess access, SqlQueryStatement filter, QueryParameterCollection pms)
        {
            DataConnection connection = (DataConnection)((DataAccessSession)access).GetConnection();
            // Unlike sys_tables, each name filter here is read as a single value, never as a list.
            string catalog = GetStringFilterValue( filter, "CatalogName", pms );
            string schema = GetStringFilterValue( filter, "SchemaName", pms );
            string procedure = GetStringFilterValue( filter, "ProcedureName", pms );
            string type = GetStringFilterValue( filter, "ProcedureType", pms );
            string evdefen_type = GetStringFilterValue( filter, "StoredProcedureType", pms );
            // IncludeFunctions is a switch read from the filter; ToBool gets false as its default,
            // so functions are merged only when the filter value turns out true.
            bool include_functions = StringHelper.ToBool( GetStringFilterValue( filter, "IncludeFunctions", pms ), false );
            ProcedureQueryOptions sflags = new ProcedureQueryOptions();
            sflags.ExpandCatalogSchemas = connection.GetBoolOption( DbOptions.ExpandCatalogSchemas, true );
            sflags.NativeHints = false;
            sflags.ExpandWhiteSpace = true;
            sflags.SortProcedures = connection.GetBoolOption( DbOptions.SortProcedures, true );
            // procs stays null when the lookup fails and RaiseErrors swallows the error, which
            // leads to an empty result unless functions fill it.
            SpInfo[] procs = null;
            try
            {
                procs = connection.GetProcedures( catalog, schema, procedure, sflags );
            }
            catch( Exception e )
            {
                if( !RaiseErrors( access, e ) )
                {
                    throw;
                }
            }
            if( include_functions )
            {
                // Functions use ProcedureSearchOptions built from the same connection options as
                // the procedure lookup.
                ProcedureSearchOptions sflags1 = new ProcedureSearchOptions();
                sflags1.ExpandCatalogSchemas = connection.GetBoolOption( DbOptions.ExpandCatalogSchemas, true );
                sflags1.NativeHints = false;
                sflags1.ExpandWhiteSpace = true;
                sflags1.SortProcedures = connection.GetBoolOption( DbOptions.SortProcedures, true );
                SpInfo[] funcs = null;
                try
                {
                    funcs = connection.GetFunctions( catalog, schema, procedure, sflags1 );
                }
                catch( Exception e )
                {
                    if( !RaiseErrors( access, e ) )
                    {
                        throw;
                    }
                }
                // Only non-empty arrays enter the combined collection; if both are null or empty,
                // procs keeps its earlier value, which may still be null or an empty array.
                TableCollection list1 = new TableCollection();
                if( procs != null && procs.Length > 0 )
                {
                    list1.Add( procs );
                }
                if( funcs != null && funcs.Length > 0 )
                {
                    list1.Add( funcs );
                }
                if( !list1.IsEmpty() )
                {
                    // Functions are added after procedures, so the combined collection is sorted
                    // before it replaces procs.
                    list1.Sort(); // resort
                    procs = list1.ToArray();
                }
            }

            // A null procs, from a swallowed error with nothing merged in, gives an empty list.
            if( procs == null )
            {
                return new ItemList<ResultRow>();
            }

            ItemList<ResultRow> batch = new ItemList<ResultRow>();
            MetaColumn[] metadata = GetMetaData( access );
            ColumnInfo[] columns = ExtractColumns( COLUMN, metadata );
            ConnectionProperties valid = GetValidBits( columns );

            // The row count can fall below procs.Length because the type checks below skip
            // entries.
            for( int i = 0; i < procs.Length; i++ )
            {
                SpInfo info = procs[i];
                ValueList data = new ValueList( columns.Length );
                data.SetCapacity( columns.Length );
                // ProcedureType is not sent to GetProcedures but matched here, and a null filter
                // value skips the check; for example, with a ProcedureType filter of X an entry
                // typed Y is dropped before any value is added.
                if( ( type != null ) && !StringHelper.AreEqual( type, info.GetProcedureType() ) )
                {
                    continue;
                }
                // StoredProcedureType is matched the same way, against the item's
                // StoredProcedureType extra info.
                if( ( evdefen_type != null ) && !StringHelper.AreEqual( evdefen_type, info.GetExtraInfo( "StoredProcedureType" ) ) )
                {
                    continue;
                }
                data.Add( CatalogNameColumn, info.GetCatalogName() );
                data.Add( SchemaNameColumn, info.GetSchemaName() );
                data.Add( ProcedureNameColumn, info.GetProcedureName() );
                data.Add( DescriptionColumn, info.GetDescription() );
                data.Add( ProcedureTypeColumn, info.GetProcedureType() );
                // With no specific name from the lookup, the procedure name fills SpecificName.
                string specific = info.GetSpecificName();
                if( specific == null )
                {
                    specific = info.GetProcedureName();
                }
                data.Add( SpecificNameColumn, specific );
                // IsEvdeFenProvided is normalised to "true" or "false", with false as the ToBool
                // default.
                bool iscdata = StringHelper.ToBool( info.GetExtraInfo( "IsEvdeFenProvided" ), false );
                data.Add( IsEvdeFenProvidedColumn, ( iscdata ? "true" : "false" ) );
                data.Add( StoredProcedureTypeColumn, info.GetExtraInfo( "StoredProcedureType" ) );
                ApplyExtraInfo( metadata, data, info );
                ResultRow row = new RowSource( new AttributeItem( "", new MirorelIndexedItem( false, valid, data, null ) ), true );
                batch.Add( row );
            }

            return batch;
        }
    }

    /// <summary>
    /// Answers sys_functions queries with one function lookup and a six-column row for each
    /// function returned.
    /// </summary>
    internal sealed class FunctionCatalogProvider : SchemaDataAccess
    {
        public FunctionCatalogProvider()
            : base("sys_functions")
        {
        }

        public static readonly int CatalogNameColumn = 0;
        public static readonly int SchemaNameColumn = 1;
        public static readonly int FunctionNameColumn = 2;
        public static readonly int DescriptionColumn = 3;
        public static readonly int FunctionTypeColumn = 4;
        public static readonly int SpecificNameColumn = 5;

        public override void DefineColumns()
        {
            COLUMN = new ColumnInfo[6];
            COLUMN[CatalogNameColumn] = BuildString( CatalogNameColumn, "CatalogName", 255 );
            COLUMN[SchemaNameColumn] = BuildString( SchemaNameColumn, "SchemaName", 255 );
            COLUMN[FunctionNameColumn] = BuildString( FunctionNameColumn, "FunctionName", 255 );
            COLUMN[DescriptionColumn] = BuildString( DescriptionColumn, "Description", 512 );
            COLUMN[FunctionTypeColumn] = BuildInt( FunctionTypeColumn, "FunctionType" );
            COLUMN[SpecificNameColumn] = BuildString( SpecificNameColumn, "SpecificName", 255 );
            base.DefineColumns();
        }

        internal protected override DbOptions? GetDbOption()
        {
            // Shares the CustomizedProcedures option with sys_procedures.
            return DbOptions.CustomizedProcedures;
        }

        public override ItemList<ResultRow> QueryRows(IDataAccess access, SqlQueryStatement filter, QueryParameterCollection pms)
        {
            DataConnection connection = (DataConnection)((DataAccessSession)access).GetConnection();
            string catalog = GetStringFilterValue( filter, "CatalogName", pms );
            string schema = GetStringFilterValue( filter, "SchemaName", pms );
            string function = GetStringFilterValue( filter, "FunctionName", pms );
            ProcedureSearchOptions sflags = new ProcedureSearchOptions();
            sflags.ExpandCatalogSchemas = connection.GetBoolOption( DbOptions.ExpandCatalogSchemas, true );
            sflags.NativeHints = false;
            sflags.ExpandWhiteSpace = true;
            sflags.SortProcedures = connection.GetBoolOption( DbOptions.SortProcedures, true );
            SpInfo[] funcs = null;
            try
            {
                // A failure swallowed by RaiseErrors leaves funcs null, and the next check then
                // returns an empty list.
                funcs = connection.GetFunctions( catalog, schema, function, sflags );
            }
            catch( Exception e )
            {
                if( !RaiseErrors( access, e ) )
                {
                    throw;
                }
            }
            if( funcs == null )
            {
                return new ItemList<ResultRow>();
            }

            ItemList<ResultRow> batch = new ItemList<ResultRow>();
            MetaColumn[] metadata = GetMetaData( access );
            ColumnInfo[] columns = ExtractColumns( COLUMN, metadata );
            ConnectionProperties valid = GetValidBits( columns );

            for( int i = 0; i < funcs.Length; i++ )
            {
                SpInfo info = funcs[i];
                ValueList data = new ValueList( columns.Length );
                data.SetCapacity( columns.Length );
                data.Add( CatalogNameColumn, info.GetCatalogName() );
                data.Add( SchemaNameColumn, info.GetSchemaName() );
                // Functions come back as SpInfo, so the function name is read through
                // GetProcedureName.
                data.Add( FunctionNameColumn, info.GetProcedureName() );
                data.Add( DescriptionColumn, info.GetDescription() );
                // FunctionType is the same constant string on every row, though the column is
                // declared as an int.
                data.Add( FunctionTypeColumn, "1" );
                // SpecificName is copied as is, with no fallback to the function name as
                // sys_procedures has.
                data.Add( SpecificNameColumn, info.GetSpecificName() );
                ApplyExtraInfo( metadata, data, info );
                ResultRow row = new RowSource( new AttributeItem( "", new MirorelIndexedItem( false, valid, data, null ) ), true );
                batch.Add( row );
            }

            return batch;
        }
    }

    /// <summary>
    /// Answers sys_tablecolumns queries: looks up columns for each parsed table name, filters
    /// pseudo and key columns, assigns ordinals and builds rows whose metadata may gain two
    /// time-check columns.
    /// </summary>
    internal sealed class ColumnCatalogProvider : SchemaDataAccess
    {
        public ColumnCatalogProvider()
            : base("sys_tablecolumns")
        {
        }

        public static readonly int CatalogNameColumn = 0;
        public static readonly int SchemaNameColumn = 1;
        public static readonly int TableNameColumn = 2;
        public static readonly int ColumnNameColumn = 3;
        public static readonly int DataTypeColumn = 4;
        public static readonly int DataTypeNameColumn = 5;
        public static readonly int LengthColumn = 6;
        public static readonly int DisplaySizeColumn = 7;
        public static readonly int NumericScaleColumn = 8;
        public static readonly int IsNullableColumn = 9;
        public static readonly int DescriptionColumn = 10;
        public static readonly int OrdinalColumn = 11;
        public static readonly int IsAutoIncrementColumn = 12;
        public static readonly int IsGeneratedColumn = 13;
        public static readonly int IsReadOnlyColumn = 14;
        public static readonly int IsKeyColumn = 15;
        public static readonly int NumericPrecisionColumn = 16;
        public static readonly int IsHiddenColumn = 17;
        public static readonly int IsArrayColumn = 18;
        public static readonly int IsPseudoColumnColumn = 19;
        public static readonly int ColumnDefaultColumn = 20;
        public static readonly int IsOdbcTypeCodeColumn = 21;

        public override void DefineColumns()
        {
            // Twenty-two slots, one for each position constant from 0 to 21.
            COLUMN = new ColumnInfo[22];
            COLUMN[CatalogNameColumn] = BuildString( CatalogNameColumn, "CatalogName", 255 );
            COLUMN[SchemaNameColumn] = BuildString( SchemaNameColumn, "SchemaName", 255 );
            COLUMN[TableNameColumn] = BuildString( TableNameColumn, "TableName", 512 );
            COLUMN[ColumnNameColumn] = BuildString( ColumnNameColumn, "ColumnName", 512 );
            COLUMN[DataTypeColumn] = BuildInt( DataTypeColumn, "DataType" );
            COLUMN[DataTypeNameColumn] = BuildString( DataTypeNameColumn, "DataTypeName", 32 );
            COLUMN[LengthColumn] = BuildInt( LengthColumn, "Length" );
            COLUMN[DisplaySizeColumn] = BuildInt( DisplaySizeColumn, "DisplaySize" );
            COLUMN[NumericScaleColumn] = BuildInt( NumericScaleColumn, "NumericScale" );
            COLUMN[IsNullableColumn] = BuildBool( IsNullableColumn, "IsNullable" );
            COLUMN[DescriptionColumn] = BuildString( DescriptionColumn, "Description", 1024 );
            COLUMN[OrdinalColumn] = BuildInt( OrdinalColumn, "Ordinal" );
            COLUMN[IsAutoIncrementColumn] = BuildBool( IsAutoIncrementColumn, "IsAutoIncrement" );
            COLUMN[IsGeneratedColumn] = BuildBool( IsGeneratedColumn, "IsGeneratedColumn" );
            COLUMN[IsReadOnlyColumn] = BuildBool( IsReadOnlyColumn, "IsReadOnly" );
            COLUMN[IsKeyColumn] = BuildBool( IsKeyColumn, "IsKey" );
            COLUMN[NumericPrecisionColumn] = BuildInt( NumericPrecisionColumn, "NumericPrecision" );
            // The position argument and the array slot are both IsHiddenColumn.
            COLUMN[IsHiddenColumn] = BuildBool( IsHiddenColumn, "IsHidden" );
            // Same as above: slot and position argument are both IsArrayColumn.
            COLUMN[IsArrayColumn] = BuildBool( IsArrayColumn, "IsArray" );
            COLUMN[IsPseudoColumnColumn] = BuildBool( IsPseudoColumnColumn, "IsPseudoColumn", true );
            COLUMN[ColumnDefaultColumn] = BuildString( ColumnDefaultColumn, "ColumnDefault", 1024 );
            COLUMN[IsOdbcTypeCodeColumn] = BuildBool( IsOdbcTypeCodeColumn, "IsOdbcTypeCode", true );
            base.DefineColumns();
        }

        internal protected override DbOptions? GetDbOption()
        {
            return DbOptions.CustomizedSysTableColumns;
        }

        public override ItemList<ResultRow> QueryRows(IDataAccess access, SqlQueryStatement filter, QueryParameterCollection pms)
        {
            DataConnection connection = (DataConnection)((DataAccessSession)access).GetConnection();
            // When SupportsNegativePrecisionScale is on, scale and precision are written even when
            // they are below zero.
            bool nobounds = connection.GetBoolOption( DbOptions.SupportsNegativePrecisionScale, false );
            // ReportTimeCheckColumn decides whether ExtendTypes adds the two time-check metadata
            // columns.
            bool wanttime = connection.GetBoolOption( DbOptions.ReportTimeCheckColumn, false );
            bool single = ColumnLookup.UseSingleFilter( connection, "Columns" );
            string[] catalog = single ? new string[] { GetStringFilterValue( filter, "CatalogName", pms ) } : GetNameFilter( filter, "CatalogName", pms );
            string[] schema = single ? new string[] { GetStringFilterValue( filter, "SchemaName", pms ) } : GetNameFilter( filter, "SchemaName", pms );
            string[] table = single ? new string[] { GetStringFilterValue( filter, "TableName", pms ) } : GetNameFilter( filter, "TableName", pms );
            // The column name is a single value passed to every lookup, even when several tables
            // are searched.
            string column = GetStringFilterValue( filter, "ColumnName", pms );
            // These three filter fields are switches with false as the ToBool default:
            // IsPseudoColumn selects pseudo columns, IsKey keeps key columns only and
            // IsOdbcTypeCode converts DataType codes.
            bool includepseudo = StringHelper.ToBool( GetStringFilterValue( filter, "IsPseudoColumn", pms ), false );
            bool iskey = StringHelper.ToBool( GetStringFilterValue( filter, "IsKey", pms ), false );
            bool useodbc = StringHelper.ToBool( GetStringFilterValue( filter, "IsOdbcTypeCode", pms ), false );

            ColumnQueryOptions sflags = new ColumnQueryOptions();
            // Unlike sys_tables, catalog-schema expansion is always on here and not read from a
            // connection option.
            sflags.ExpandCatalogSchemas = true;
            sflags.NativeHints = false;
            sflags.ExpandWhiteSpace = true;
            sflags.SortPseudoColumns = true;
            // The connection property can only switch ShowAPICallColumn on; when it is false the
            // flag keeps the default of ColumnQueryOptions.
            if( connection.GetBoolProperty( "ShowAPICallColumn", false ) )
            {
                sflags.ShowAPICallColumn = true;
            }
            // NaturalColumnOrdinal, default true, chooses between ordinals from the lookup and
            // ordinals counted here; the dictionary below is created only for counting.
            bool natural = connection.GetBoolProperty( "NaturalColumnOrdinal", true );

            PropertyGroup list = new PropertyGroup();
            ItemList<string[]> parsedtables = ParseNameList( catalog, schema, table );
            for( int i = 0; i < parsedtables.Size(); i++ )
            {
                string[] t = parsedtables.ItemAt( i );
                try
                {
                    // A failing lookup swallowed by RaiseErrors adds no columns, and the remaining
                    // tables are still searched.
                    list.Add( connection.GetColumns( t[0], t[1], t[2], column, sflags ) );
                }
                catch( Exception e )
                {
                    if( !RaiseErrors( access, e ) )
                    {
                        throw;
                    }
                }
            }
            // No columns from any table returns an empty list before the table name set or
            // metadata is read.
            if( list.Size() == 0 )
            {
                return new ItemList<ResultRow>();
            }

            // The table name set decides which pseudo columns still appear when IsPseudoColumn is
            // not requested.
            TableNameSet tablenames = connection.GetTableNameSet();
            LookupDictionary<string, int> lastordinals = null;
            if( !natural )
            {
                lastordinals = new LookupDictionary<string, int>();
            }

            ItemList<ResultRow> batch = new ItemList<ResultRow>();
            MetaColumn[] metadata = GetMetaData( access );
            // ExtendTypes must run before ExtractColumns so the column set and valid bits include
            // the time-check columns when they are enabled.
            metadata = ExtendTypes( metadata, wanttime );
            ColumnInfo[] columns = ExtractColumns( COLUMN, metadata );
            ConnectionProperties valid = GetValidBits( columns );
            // The pool manager computes DisplaySize for each row that has a size.
            PoolManager mtx = connection.GetPoolManager();
            for( int i = 0; i < list.Size(); i++ )
            {
                ColumnInfo info = ((IndexedList<ColumnInfo>)list).ItemAt( i );
                string table_name = info.GetTableName();
                string column_name = info.GetColumnName();
                bool pseudo = StringHelper.ToBool( info.GetExtraInfo( "IsPseudoColumn" ), false );
                // With IsPseudoColumn true only pseudo columns pass; otherwise ordinary columns
                // always pass, and a pseudo column passes only when the table name set contains
                // its table and column names.
                if( includepseudo )
                {
                    if( !pseudo )
                        continue;
                }
                else
                {
                    if( pseudo )
                    {
                        if( !tablenames.Contains( table_name, column_name ) )
                        {
                            continue;
                        }
                    }
                }
                // A column counts as primary when it is a key or has a non-empty reference; this
                // value drives the IsKey filter and the DisplaySize call, while the IsKey output
                // column reports GetIsKey alone.
                bool isprimary = ( info.GetIsKey() || !StringHelper.IsEmpty( info.GetReference() ) );
                if( iskey && !isprimary )
                {
                    continue;
                }
                int datatype = info.GetDataType();
                string datatypename = SchemaRegistry.Compose( info, connection.GetSettings() );
                int size = info.GetColumnSize();
                int decimals = info.GetScale();
                int ordinal = 0;
                // Counted ordinals run per table, keyed by the composed catalog, schema and table
                // name, starting at 0 in arrival order; for example, columns A and B of t1 then C
                // of t2 get 0, 1 and 0, and columns skipped by the filters above take no number.
                if( natural )
                {
                    ordinal = info.GetOrdinal();
                }
                else
                {
                    string parent = TableNameFormatter.Compose( info.GetCatalogName(), info.GetSchemaName(), info.GetTableName() );
                    if( lastordinals.ContainsKey( parent ) )
                    {
                        ordinal = lastordinals.Get( parent ) + 1;
                    }
                    else
                    {
                        ordinal = 0;
                    }
                    lastordinals.Set( parent, ordinal );
                }
                bool array = StringHelper.ToBool( info.GetExtraInfo( "IsArray" ), false );
                string defaultvalue = info.GetExtraInfo( "DefaultValue" );
                ValueList data = new ValueList( columns.Length );
                data.SetCapacity( columns.Length );
                data.Add( CatalogNameColumn, info.GetCatalogName() );
                data.Add( SchemaNameColumn, info.GetSchemaName() );
                data.Add( TableNameColumn, table_name );
                data.Add( ColumnNameColumn, column_name );
                // With IsOdbcTypeCode set, the code from GetOdbcType replaces the lookup's type
                // code; either way LT writes it as a decimal string.
                data.Add( DataTypeColumn, LT( useodbc ? GetOdbcType( datatype ) : datatype ) );
                data.Add( DataTypeNameColumn, datatypename );
                // A size of -1 or below leaves Length and DisplaySize unset rather than writing a
                // negative number.
                if( size > -1 )
                {
                    data.Add( LengthColumn, LT( size ) );
                    data.Add( DisplaySizeColumn, LT( mtx.GetDisplaySize( datatype, size, decimals, datatypename, isprimary ) ) );
                }
                // Scale is written when it is 0 or more, or at any value when negative precision
                // and scale are supported; precision below follows the same rule.
                if( ( decimals > -1 ) || nobounds )
                {
                    data.Add( NumericScaleColumn, LT( decimals ) );
                }
                data.Add( IsNullableColumn, ( info.GetIsNullable() ? "true" : "false" ) );
                data.Add( DescriptionColumn, info.GetDescription() );
                data.Add( OrdinalColumn, LT( ordinal ) );
                data.Add( IsAutoIncrementColumn, ( info.GetIsAutoIncrement() ? "true" : "false" ) );
                data.Add( IsGeneratedColumn, ( info.GetIsDbGenerated() ? "true" : "false" ) );
                data.Add( IsReadOnlyColumn, ( info.GetIsReadonly() ? "true" : "false" ) );
                data.Add( IsKeyColumn, ( info.GetIsKey() ? "true" : "false" ) );
                if( ( info.GetPrecision() > -1 ) || nobounds )
                {
                    data.Add( NumericPrecisionColumn, LT( info.GetPrecision() ) );
                }
                data.Add( IsHiddenColumn, ( info.GetIsHidden() ? "true" : "false" ) );
                data.Add( IsArrayColumn, ( array ? "true" : "false" ) );
                data.Add( IsPseudoColumnColumn, ( pseudo ? "true" : "false" ) );
                // ColumnDefault is set only when the lookup supplies DefaultValue extra info;
                // otherwise that slot is left unset.
                if( defaultvalue != null )
                {
                    data.Add( ColumnDefaultColumn, defaultvalue );
                }
                ApplyExtraInfo( metadata, data, info );
                ResultRow row = new RowSource( new AttributeItem( "", new MirorelIndexedItem( false, valid, data, null ) ), true );
                batch.Add( row );
            }

            return batch;
        }

        /// <summary>
        /// Repeats the metadata steps of QueryRows, ExtendTypes included, so the reported columns
        /// line up with the rows; here the time-check setting is read through IsOptionEnabled
        /// instead of GetBoolOption.
        /// </summary>
        public override ColumnInfo[] GetColumnInfos(IDataAccess access)
        {
            DataConnection connection = (DataConnection)((DataAccessSession)access).GetConnection();
            bool wanttime = connection.IsOptionEnabled( DbOptions.ReportTimeCheckColumn );
            MetaColumn[] metadata = GetMetaData( access );
            metadata = ExtendTypes( metadata, wanttime );
            ColumnInfo[] columns = ExtractColumns( COLUMN, metadata );
            return columns;
        }

        /// <summary>
        /// Returns the input array itself when time-check columns are off; otherwise returns a new
        /// array with IsTimeCheckColumn and CanOrderTimeCheckColumn, each marked with Redundant,
        /// appended after the existing metadata.
        /// </summary>
        private MetaColumn[] ExtendTypes(MetaColumn[] source, bool wanttime)
        {
            if( !wanttime )
            {
                return source;
            }
            ItemList<MetaColumn> list = new ItemList<MetaColumn>();
            list.AddRange( source );
            MetaColumn c1 = new MetaColumn( "IsTimeCheckColumn", "isTimeCheckColumn", "false", 3 );
            c1.SetExtraInfo( Redundant );
            list.Add( c1 );
            MetaColumn c2 = new MetaColumn( "CanOrderTimeCheckColumn", "canOrderTimeCheckColumn", "false", 3 );
            c2.SetExtraInfo( Redundant );
            list.Add( c2 );
            MetaColumn[] target = list.ToArray( typeof( MetaColumn ) );
            return target;
        }

        /// <summary>
        /// Turns an int into its decimal string by concatenating it with an empty string, so 255
        /// becomes "255" and 0 becomes "0".
        /// </summary>
        private static String LT(int integer)
        {
            string input = "" + integer;
            return input;
        }
    }

    /// <summary>
    /// Answers sys_keycolumns queries with primary-key rows and foreign-key rows for one catalog,
    /// schema and table filter, picking the kinds from the IsKey and IsForeignKey filters.
    /// </summary>
    internal sealed class KeyColumnCatalogProvider : SchemaDataAccess
    {
        public KeyColumnCatalogProvider()
            : base("sys_keycolumns")
        {
        }

        public static readonly int CatalogNameColumn = 0;
        public static readonly int SchemaNameColumn = 1;
        public static readonly int TableNameColumn = 2;
        public static readonly int ColumnNameColumn = 3;
        public static readonly int IsKeyColumn = 4;
        public static readonly int IsForeignKeyColumn = 5;
        public static readonly int PrimaryKeyNameColumn = 6;
        public static readonly int ForeignKeyNameColumn = 7;
        public static readonly int ReferencedCatalogNameColumn = 8;
        public static readonly int ReferencedSchemaNameColumn = 9;
        public static readonly int ReferencedTableNameColumn = 10;
        public static readonly int ReferencedColumnNameColumn = 11;

        public override void DefineColumns()
        {
            COLUMN = new ColumnInfo[12];
            COLUMN[CatalogNameColumn] = BuildString( CatalogNameColumn, "CatalogName", 255 );
            COLUMN[SchemaNameColumn] = BuildString( SchemaNameColumn, "SchemaName", 255 );
            COLUMN[TableNameColumn] = BuildString( TableNameColumn, "TableName", 512 );
            COLUMN[ColumnNameColumn] = BuildString( ColumnNameColumn, "ColumnName", 512 );
            COLUMN[IsKeyColumn] = BuildBool( IsKeyColumn, "IsKey" );
            COLUMN[IsForeignKeyColumn] = BuildBool( IsForeignKeyColumn, "IsForeignKey" );
            COLUMN[PrimaryKeyNameColumn] = BuildString( PrimaryKeyNameColumn, "PrimaryKeyName", 255 );
            COLUMN[ForeignKeyNameColumn] = BuildString( ForeignKeyNameColumn, "ForeignKeyName", 255 );
            COLUMN[ReferencedCatalogNameColumn] = BuildString( ReferencedCatalogNameColumn, "ReferencedCatalogName", 512 );
            COLUMN[ReferencedSchemaNameColumn] = BuildString( ReferencedSchemaNameColumn, "ReferencedSchemaName", 512 );
            COLUMN[ReferencedTableNameColumn] = BuildString( ReferencedTableNameColumn, "ReferencedTableName", 512 );
            COLUMN[ReferencedColumnNameColumn] = BuildString( ReferencedColumnNameColumn, "ReferencedColumnName", 512 );
            base.DefineColumns();
        }

        public override ItemList<ResultRow> QueryRows(IDataAccess access, SqlQueryStatement filter, QueryParameterCollection pms)
        {
            DataConnection connection = (DataConnection)((DataAccessSession)access).GetConnection();
            string catalog = GetStringFilterValue( filter, "CatalogName", pms );
            string schema = GetStringFilterValue( filter, "SchemaName", pms );
            string table = GetStringFilterValue( filter, "TableName", pms );

            ItemList<ResultRow> v = new ItemList<ResultRow>();

            // A non-empty table name that SqlUtilities treats as a temporary table returns an
            // empty list before any lookup.
            if( !StringHelper.IsEmpty( table ) && SqlUtilities.IsTempTable( table ) )
            {
                return v;
            }

            // The column criterion holds either a list of names or a single name, and it is
            // checked only on primary-key rows.
            ColumnFilter criter = GetColumnFilter( filter, "ColumnName", pms );
            string fk_filter = GetStringFilterValue( filter, "IsForeignKey", pms );
            string pk_filter = GetStringFilterValue( filter, "IsKey", pms );
            bool foreign = true;
            bool primary = true;
            // If both filters are set, each is parsed with false as the default; only IsForeignKey
            // parses foreign and turns primary off; only IsKey parses primary with true as the
            // default and turns foreign off; with neither, both kinds are returned. For example,
            // IsKey = 'true' alone yields primary-key rows only.
            if( ( fk_filter != null ) && ( pk_filter != null ) )
            {
                foreign = StringHelper.ToBool( fk_filter, false );
                primary = StringHelper.ToBool( pk_filter, false );
            }
            else if( ( fk_filter != null ) && ( pk_filter == null ) )
            {
                foreign = StringHelper.ToBool( fk_filter, false );
                primary = false;
            }
            else if( ( fk_filter == null ) && ( pk_filter != null ) )
            {
                foreign = false;
                primary = StringHelper.ToBool( pk_filter, true );
            }
            else
            {
                foreign = true;
                primary = true;
            }
            MetaColumn[] metadata = GetMetaData( access );
            ColumnInfo[] columns = ExtractColumns( COLUMN, metadata );
            ConnectionProperties valid = GetValidBits( columns );
            // Primary-key rows set IsKey true and IsForeignKey false, and leave every foreign-key
            // and referenced column null.
            if( primary )
            {
                PrimaryKeyQueryOptions restrictive = new PrimaryKeyQueryOptions();
                restrictive.ExpandCatalogSchemas = true;
                restrictive.NativeHints = false;
                restrictive.IncludeForeignSchemas = true;
                restrictive.ExpandWhiteSpace = true;
                // The whole primary-key block shares one try, so an error swallowed by RaiseErrors
                // keeps rows already added and still lets the foreign-key lookup run.
                try
                {
                    PrimaryKeyInfo[] keys = connection.GetPrimaryKeys( catalog, schema, table, restrictive );
                    if( keys != null )
                    {
                        for( int i = 0; i < keys.Length; i++ )
                        {
                            PrimaryKeyInfo key = keys[i];
                            // Names takes precedence; Name is checked only when no list is given,
                            // and with neither every key column passes.
                            if( criter.Names != null )
                            {
                                if( !StringHelper.InList( criter.Names, key.GetColumnName() ) )
                                {
                                    continue;
                                }
                            }
                            else if( ( criter.Name != null ) && !StringHelper.AreEqual( criter.Name, key.GetColumnName() ) )
                            {
                                continue;
                            }
                            ValueList data = new ValueList( columns.Length );
                            data.SetCapacity( columns.Length );
                            data.Add( CatalogNameColumn, key.GetCatalogName() );
                            data.Add( SchemaNameColumn, key.GetSchemaName() );
                            data.Add( TableNameColumn, key.GetTableName() );
                            data.Add( ColumnNameColumn, key.GetColumnName() );
                            data.Add( IsKeyColumn, "true" );
                            data.Add( IsForeignKeyColumn, "false" );
                            data.Add( PrimaryKeyNameColumn, key.GetKeyName() );
                            data.Add( ForeignKeyNameColumn, null );
                            data.Add( ReferencedCatalogNameColumn, null );
                            data.Add( ReferencedSchemaNameColumn, null );
                            data.Add( ReferencedTableNameColumn, null );
                            data.Add( ReferencedColumnNameColumn, null );
                            ApplyExtraInfo( metadata, data, key );
                            ResultRow row = new RowSource( new AttributeItem( "", new MirorelIndexedItem( false, valid, data, null ) ), true );
                            v.Add( row );
                        }
                    }
                }
                catch( Exception e )
                {
                    if( !RaiseErrors( access, e ) )
                    {
                        throw;
                    }
                }
            }

            if( foreign )
            {
                try
                {
                    // The foreign-key lookup gets catalog, schema, table and a fixed argument of
                    // 1, and its rows are not filtered by column name.
                    ForeignKeyInfo[] keys2 = connection.GetForeignKeys( catalog, schema, table, 1 );
                    // The null check sits in the loop condition, so a null result adds no rows.
                    for( int j = 0; keys2 != null && j < keys2.Length; j++ )
                    {
                        ForeignKeyInfo key2 = keys2[j];
                        ValueList data2 = new ValueList( columns.Length );
                        data2.SetCapacity( columns.Length );
                        data2.Add( CatalogNameColumn, key2.GetFkCatalogName() );
                        data2.Add( SchemaNameColumn, key2.GetFkSchemaName() );
                        data2.Add( TableNameColumn, key2.GetFkTableName() );
                        data2.Add( ColumnNameColumn, key2.GetFkColumnName() );
                        data2.Add( IsKeyColumn, "false" );
                        data2.Add( IsForeignKeyColumn, "true" );
                        data2.Add( PrimaryKeyNameColumn, key2.GetPkName() );
                        data2.Add( ForeignKeyNameColumn, key2.GetFkName() );
                        String rts = key2.GetPkCatalogName();
                        // A missing referenced catalog or schema name falls back to
                        // connection.GetCatalogName() or GetSchemaName().
                        data2.Add( ReferencedCatalogNameColumn, ( rts != null ) ? rts : connection.GetCatalogName() );
                        rts = key2.GetPkSchemaName();
                        data2.Add( ReferencedSchemaNameColumn, ( rts != null ) ? rts : connection.GetSchemaName() );
                        data2.Add( ReferencedTableNameColumn, key2.GetPkTableName() );
                        data2.Add( ReferencedColumnNameColumn, key2.GetPkColumnName() );
                        ApplyExtraInfo( metadata, data2, key2 );
                        ResultRow row2 = new RowSource( new AttributeItem( "", new MirorelIndexedItem( false, valid, data2, null ) ), true );
                        v.Add( row2 );
                    }
                }
                catch( Exception e )
                {
                    if( !RaiseErrors( access, e ) )
                    {
                        throw;
                    }
                }
            }
            // Primary-key rows come first, followed by foreign-key rows.
            return v;
        }
    }

}
