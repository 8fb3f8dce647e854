/*
 * Describes the columns and primary key of a Firebird table by querying the rdb$ system tables
 * with SQL text built in code. GetColumns first collects the table's primary-key column names
 * through GetPrimaryKeyColumns, then runs one query over rdb$relation_fields joined to field,
 * character set, collation and type rows, and hands the reader and key list to t. CreateColumnInfo
 * reads one row of that query by its column aliases and turns the FIELD_TYPE text into a numeric
 * type code with MapFirebirdTypeToDbType. Table names are embedded as quoted literals after
 * EscapeLiteral doubles their quotes.
 */
using System;
using System.Text;
using EvdeFen.Sql;
namespace SuiteCrmConnector {
internal class FirebirdSchemaProvider : SchemaProviderBase {
#region Constructors
public FirebirdSchemaProvider(IDataConnection connection) : base(connection) {}
#endregion
#region Overrides
/// <summary>
/// Invokes getColumns on a table.
/// </summary>
/// <param name="catalog">The catalog to use when reading the data.</param>
/// <param name="schema">The schema to use when reading the data.</param>
/// <param name="tableName">The name of the table to extract.</param>
/// <returns>The column descriptions for the requested table.</returns>
public override ColumnInfo[] GetColumns( string catalog, string schema, string tableName ) {
g();
string message = "Invoking getColumns({0}, {1}, {2})";
this.o( StringUtil.oQ( message, new string[] { catalog, schema, tableName } ), LogCategory.u );
// The key list is read before the column query so it can be passed to t along with the reader.
// Only tableName filters either query; catalog and schema play no part in the SQL.
StringList<string> pkColumns = GetPrimaryKeyColumns( catalog, schema, tableName );
JsonBuilder sql = new JsonBuilder();
sql.mf( @"SELECT " );
sql.mf( @"  null AS TABLE_CATALOG, " );
sql.mf( @"  null AS TABLE_SCHEMA, " );
sql.mf( @"  rfr.rdb$relation_name AS TABLE_NAME, " );
sql.mf( @"  rfr.rdb$field_name AS COLUMN_NAME, " );
// Several aliases are fixed nulls, and IS_READONLY below is the constant 0, so CreateColumnInfo's
// test for 1 makes every column writable.
sql.mf( @"  null AS COLUMN_DATA_TYPE, " );
sql.mf( @"  fld.rdb$field_sub_type AS COLUMN_SUB_TYPE, " );
sql.mf( @"  CAST(fld.rdb$field_length AS integer) AS COLUMN_SIZE, " );
sql.mf( @"  CAST(fld.rdb$field_precision AS integer) AS NUMERIC_PRECISION, " );
sql.mf( @"  CAST(fld.rdb$field_scale AS integer) AS NUMERIC_SCALE, " );
sql.mf( @"  CAST(fld.rdb$character_length AS integer) AS CHARACTER_MAX_LENGTH, " );
sql.mf( @"  CAST(fld.rdb$field_length AS integer) AS CHARACTER_OCTET_LENGTH, " );
sql.mf( @"  rfr.rdb$field_position AS ORDINAL_POSITION, " );
sql.mf( @"  null AS DOMAIN_CATALOG, " );
sql.mf( @"  null AS DOMAIN_SCHEMA, " );
sql.mf( @"  rfr.rdb$field_source AS DOMAIN_NAME, " );
sql.mf( @"  null AS SYSTEM_DATA_TYPE, " );
sql.mf( @"  rfr.rdb$default_source AS COLUMN_DEFAULT, " );
sql.mf( @"  fld.rdb$computed_source AS COMPUTED_SOURCE, " );
sql.mf( @"  fld.rdb$dimensions AS COLUMN_ARRAY, " );
// The domain's null flag from rdb$fields takes precedence over the column's own flag; when both
// are null the alias is null.
sql.mf( @"  coalesce(fld.rdb$null_flag, rfr.rdb$null_flag) AS COLUMN_NULLABLE, " );
sql.mf( @"  0 AS IS_READONLY, " );
// Turns the numeric type code into the name that CreateColumnInfo reads as FIELD_TYPE. Codes 7, 8
// and 16 are split by sub type, so code 8 with sub type 2 yields 'DECIMAL'. A sub type outside 0
// to 2 leaves the inner CASE null.
sql.mf( @"  CASE fld.RDB$FIELD_TYPE " );
sql.mf( @"    WHEN 7 THEN " );
sql.mf( @"      CASE fld.RDB$FIELD_SUB_TYPE " );
sql.mf( @"        WHEN 0 THEN 'SMALLINT' " );
sql.mf( @"        WHEN 1 THEN 'NUMERIC' " );
sql.mf( @"        WHEN 2 THEN 'DECIMAL' " );
sql.mf( @"      END " );
sql.mf( @"    WHEN 8 THEN " );
sql.mf( @"      CASE fld.RDB$FIELD_SUB_TYPE " );
sql.mf( @"        WHEN 0 THEN 'INTEGER' " );
sql.mf( @"        WHEN 1 THEN 'NUMERIC' " );
sql.mf( @"        WHEN 2 THEN 'DECIMAL' " );
sql.mf( @"      END " );
sql.mf( @"    WHEN 9 THEN 'QUAD' " );
sql.mf( @"    WHEN 10 THEN 'FLOAT' " );
sql.mf( @"    WHEN 12 THEN 'DATE' " );
sql.mf( @"    WHEN 13 THEN 'TIME' " );
sql.mf( @"    WHEN 14 THEN 'CHAR' " );
sql.mf( @"    WHEN 16 THEN " );
sql.mf( @"      CASE fld.RDB$FIELD_SUB_TYPE " );
sql.mf( @"        WHEN 0 THEN 'BIGINT' " );
sql.mf( @"        WHEN 1 THEN 'NUMERIC' " );
sql.mf( @"        WHEN 2 THEN 'DECIMAL' " );
sql.mf( @"      END " );
sql.mf( @"    WHEN 27 THEN 'DOUBLE' " );
sql.mf( @"    WHEN 35 THEN 'TIMESTAMP' " );
sql.mf( @"    WHEN 37 THEN 'VARCHAR' " );
sql.mf( @"    WHEN 40 THEN 'CSTRING' " );
sql.mf( @"    WHEN 45 THEN 'BLOB_ID' " );
// A code 261 column with sub type 1 yields 'BLOB SUB_TYPE 1'; an unlisted code such as 99 falls to
// the ELSE and yields 'RDB$FIELD_TYPE: 99?'.
sql.mf( @"    WHEN 261 THEN 'BLOB SUB_TYPE ' || fld.RDB$FIELD_SUB_TYPE " );
sql.mf( @"    ELSE 'RDB$FIELD_TYPE: ' || fld.RDB$FIELD_TYPE || '?' " );
sql.mf( @"  END FIELD_TYPE, " );
sql.mf( @"  null AS CHARACTER_SET_CATALOG, " );
sql.mf( @"  null AS CHARACTER_SET_SCHEMA, " );
sql.mf( @"  cs.rdb$character_set_name AS CHARACTER_SET_NAME, " );
sql.mf( @"  null AS COLLATION_CATALOG, " );
sql.mf( @"  null AS COLLATION_SCHEMA, " );
sql.mf( @"  coll.rdb$collation_name AS COLLATION_NAME, " );
sql.mf( @"  rfr.rdb$description AS DESCRIPTION, " );
sql.mf( @"  rfr.rdb$identity_type AS IDENTITY_TYPE " );
sql.mf( @"FROM rdb$relation_fields rfr " );
sql.mf( @"  LEFT JOIN rdb$fields fld ON rfr.rdb$field_source = fld.rdb$field_name " );
sql.mf( @"  LEFT JOIN rdb$character_sets cs ON cs.rdb$character_set_id = fld.rdb$character_set_id " );
sql.mf( @"  LEFT JOIN rdb$collations coll ON (coll.rdb$collation_id = fld.rdb$collation_id AND coll.rdb$character_set_id = fld.rdb$character_set_id) " );
sql.mf( @"  LEFT JOIN rdb$types rt ON (rt.RDB$TYPE  = fld.rdb$field_type) " );
// The table name is placed inside quotes after escaping, so a table named a'b appears as 'a''b'
// and its quote cannot end the literal early.
sql.mf( @"WHERE rt.rdb$field_name = 'RDB$FIELD_TYPE                 ' AND rfr.rdb$relation_name = '" ).mf( EscapeLiteral( tableName ) ).mf( @"'" );
// No parameter collection is given because every value is already inlined in the SQL text.
SchemaReader reader = this.b( sql.ToString(), ( QueryParameterCollection ) null );
ColumnInfo[] columns = t( reader, pkColumns, catalog, schema, tableName );
return columns;
}
#endregion
#region Primary keys
/// <summary>
/// Joins each index to its segments and constraint rows and keeps those belonging to the table's
/// PRIMARY KEY constraint, one row per key column.
/// </summary>
internal override StringList<string> GetPrimaryKeyColumns( string catalog, string schema, string tableName ) {
StringBuilder sql = new StringBuilder();
StringList<string> pkColumns = new StringList<string>();
sql.Append( @"SELECT sg.rdb$field_name AS field_name FROM rdb$indices ix " );
sql.Append( @"LEFT JOIN rdb$index_segments sg ON ix.rdb$index_name = sg.rdb$index_name " );
sql.Append( @"LEFT JOIN rdb$relation_constraints rc ON rc.rdb$index_name = ix.rdb$index_name " );
sql.Append( @"WHERE rc.rdb$constraint_type = 'PRIMARY KEY' AND rc.rdb$relation_name = '" ).Append( EscapeLiteral( tableName ) ).Append( "'" );
SchemaReader reader = this.b( sql.ToString(), ( QueryParameterCollection ) null );
// A composite key adds one entry per segment; a table without a primary key returns an empty list.
while( reader.k() )
pkColumns.Add( StringUtil.on( reader.C( "FIELD_NAME" ) ) );
return pkColumns;
}
/// <summary>
/// Doubles each single quote so the value can sit inside a quoted SQL literal; null stays null.
/// </summary>
private static string EscapeLiteral( string value ) {
return value == null ? null : value.Replace( "'", "''" );
}
#endregion
#region Column info
/// <summary>
/// Builds one ColumnInfo from the current row. Primary-key status comes from the list GetColumns
/// gathered earlier, matched on the column name exactly as read.
/// </summary>
protected internal override ColumnInfo CreateColumnInfo( SchemaReader reader, StringList<string> pkList, string catalogColName, string schemaColName, string tableColName ) {
string catalogName = StringUtil.on( reader.r( "TABLE_CATALOG", catalogColName ) );
string schemaName = StringUtil.on( reader.r( "TABLE_SCHEMA", schemaColName ) );
string tableName = StringUtil.on( reader.r( "TABLE_NAME", tableColName ) );
string colName = StringUtil.on( reader.C( "COLUMN_NAME" ) );
string fbDataType = StringUtil.on( reader.C( "FIELD_TYPE" ) );
int dataType = MapFirebirdTypeToDbType( fbDataType );
// Only an IDENTITY_TYPE of 1 marks the column as auto-incrementing.
bool isAutoInc = reader.U( "IDENTITY_TYPE" ) == 1;
int colSize = reader.J( "COLUMN_SIZE", 2000 );
string foo = "true";
// Holds alternating entries, a label followed by its value: the Firebird type name and the fixed
// text "true".
StringList<string> attrList = new StringList<string>();
attrList.Add( "SystemDataType" );
attrList.Add( fbDataType );
attrList.Add( "isSearchable" );
attrList.Add( foo );
if( dataType == 3 )
colSize = 1;
// A COLUMN_NULLABLE of 1 makes the column non-nullable; any other value is passed as nullable.
ColumnInfo columnInfo = new ColumnInfo( reader.U( "ORDINAL_POSITION" ), catalogName, schemaName, tableName, colName, dataType, 0, colSize,
reader.J( "NUMERIC_PRECISION", 0 ), reader.J( "NUMERIC_SCALE", 0 ), false, true, false, reader.U( "COLUMN_NULLABLE" ) != 1,
reader.U( "IS_READONLY" ) == 1, pkList.Contains( colName ), isAutoInc, StringUtil.on( reader.C( "DESCRIPTION" ) ), null, attrList );
return columnInfo;
}
protected internal override string GetProviderName() {
string providerName = "FireBird";
return providerName;
}
/// <summary>
/// All three arguments are ignored; a new empty SchemaTableImpl is returned on each call.
/// </summary>
protected internal override SchemaTable CreateSchemaTable( string text, string readOnlyPrefix, LookupTable<string, string> keyInfo ) {
SchemaTable schemaTable = new SchemaTableImpl();
return schemaTable;
}
#endregion
#region Type mapping
/// <summary>
/// The first test that matches decides the code, so the order of the branches matters. VARCHAR,
/// CHAR and CSTRING all map to 16, and so does any name that no test matches, such as the ELSE text
/// from the column query.
/// </summary>
protected internal override int MapFirebirdTypeToDbType( string typeName ) {
int dbType;
if( StringUtil.NN( typeName, "SMALLINT", true ) )
dbType = 10;
else if( StringUtil.lp( "INTEGER", typeName ) )
dbType = 11;
else if( StringUtil.lp( "BIGINT", typeName ) )
dbType = 12;
else if( StringUtil.NN( typeName, "NUMERIC", true ) )
dbType = 21;
else if( StringUtil.lp( "DECIMAL", typeName ) )
dbType = 7;
else if( StringUtil.lp( "FLOAT", typeName ) )
dbType = 15;
else if( StringUtil.lp( "DOUBLE", typeName ) )
dbType = 8;
else if( StringUtil.lp( "DATE", typeName ) )
dbType = 5;
else if( StringUtil.lp( "TIME", typeName ) )
dbType = 17;
else if( StringUtil.lp( "TIMESTAMP", typeName ) )
dbType = 6;
else if( StringUtil.NN( typeName, "VARCHAR", true ) )
dbType = 16;
else if( StringUtil.NN( typeName, "CHAR", true ) )
dbType = 16;
else if( StringUtil.NN( typeName, "CSTRING", true ) )
dbType = 16;
else if( StringUtil.lp( "BLOB_ID", typeName ) )
dbType = 1;
else if( StringUtil.NN( typeName, "BLOB SUB_TYPE ", true ) )
dbType = 1;
else dbType = 16;
return dbType;
}
#endregion
#region  [Static] Methods
/// <summary>
/// Returns false before looking for the marker text whenever sk holds for the connection string.
/// </summary>
public static bool IsFirebirdConnection( string connectionString ) {
bool isFirebird = !( StringUtil.sk( connectionString ) ) && StringUtil.lN( connectionString, "System.Data.Odbc:FireBird" );
return isFirebird;
}
#endregion
} ;
/// <summary>
/// Holds two integers set by the constructor; both fields stay writable within the assembly.
/// </summary>
internal class IntPair {
internal int FirstValue;
internal int SecondValue;
internal IntPair( int firstValue, int secondValue ) {
FirstValue = firstValue;
SecondValue = secondValue;
}
}
} ;
