/*
 * Supplies table and column metadata to the SQL layer: table lists come from TableListQuery, and
 * column types come from the server's sqlgetschema and SqlGetResultSchema commands. Each schema
 * reply must report ok equal to 1. Its schema part is turned into JSON text, parsed with
 * JsonParser and applied to a TableSchema, from which BuildColumnInfos makes the column
 * descriptions.
 */
namespace MongoSqlBridge
{
	using System;
	using EvdeFen.Sql;

	internal sealed class MongoSchemaProvider : ColumnInfoProviderBase
	{
		/// <summary>
		/// Positions: 0 ok, 1 metadata.description, 2 schema.
		/// </summary>
		private static readonly ColumnSelector[] SchemaSelectors;
		private static readonly ColumnSelector[] ResultSchemaSelectors;
		public MongoSchemaProvider(Connection connection, string catalog) : base(connection, catalog)
		{
		}
		public override EvdeFen.Sql.TableInfo[] GetTables(string database)
		{
			TableListQuery query = new TableListQuery();
			query.SetCatalog(Catalog);
			query.SetDatabase(database);
			query.SetConnection(ConnectionInfo);
			EvdeFen.Sql.TableInfo[] tables = query.GetTables();
			return tables;
		}
		protected internal override EvdeFen.Sql.ColumnInfo[] GetColumns(string database, string table)
		{
			CommandFactory commands = new CommandFactory(ConnectionInfo);
			string command = "sqlgetschema";
			object[] args = new object[2];
			args[0] = database;
			args[1] = table;
			DocumentListReader reply = commands.RunCommand(command, args);
			TableSchema schema = new TableSchema(table);
			ColumnBinder.AssertEqual<object>(RowHelpers.Find(reply.GetDocuments().Get(0), SchemaSelectors[0]).Value, 1, "sqlGetSchema.ok");
			JsonParser parser = new JsonParser();
			((JsonReaderBase)parser).SetPath("");
			ColumnBinder.AssertNotNull<ResponseElement>(RowHelpers.Find(reply.GetDocuments().Get(0), SchemaSelectors[2]), "sqlGetSchema.schema");
			// The schema element is rendered as JSON text and reparsed into the tree that
			// ApplySchema reads.
			string json = RowHelpers.ToJson(RowHelpers.Find(reply.GetDocuments().Get(0), SchemaSelectors[2]), JsonSettings);
			((JsonReaderBase)parser).Parse(json);
			ColumnInfoProvider.ApplySchema(schema, parser.GetRoot());
			ItemList<EvdeFen.Sql.ColumnInfo> columns = BuildColumnInfos(schema, Catalog, database);
			EvdeFen.Sql.ColumnInfo[] result = columns.ToArray(typeof(EvdeFen.Sql.ColumnInfo));
			return result;
		}
		protected internal override EvdeFen.Sql.TableInfo[] GetTableInfos(string database)
		{
			TableListQuery query = new TableListQuery();
			query.SetCatalog(Catalog);
			query.SetDatabase(database);
			query.SetConnection(ConnectionInfo);
			EvdeFen.Sql.TableInfo[] tables = query.GetTableInfos();
			return tables;
		}
		protected internal override EvdeFen.Sql.ColumnInfo[] GetResultColumns(string database, object query)
		{
			EvdeFen.Sql.SqlStatement statement = (EvdeFen.Sql.SqlStatement)query;
			EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			builder.SetBuildOptions(BsonDataAccess.IdentifierOptions);
			CommandFactory commands = new CommandFactory(ConnectionInfo);
			string command = "SqlGetResultSchema";
			object[] args = new object[2];
			args[0] = database;
			// The statement is rendered to SQL text with the same identifier options that the $sql
			// stage uses.
			args[1] = builder.Build(statement);
			DocumentListReader reply = commands.RunCommand(command, args);
			ColumnBinder.AssertEqual<object>(RowHelpers.Find(reply.GetDocuments().Get(0), ResultSchemaSelectors[0]).Value, 1, "sqlGetResultSchema.ok");
			ColumnBinder.AssertNotNull<ResponseElement>(RowHelpers.Find(reply.GetDocuments().Get(0), ResultSchemaSelectors[1]), "schema.jsonSchema.properties");
			string json = RowHelpers.ToJson(RowHelpers.Find(reply.GetDocuments().Get(0), ResultSchemaSelectors[1]), JsonSettings);
			// Keeps the text after the first colon and before the last closing brace: if ToJson
			// gives {"properties": X}, X remains and is wrapped as {"$jsonSchema": X}.
			int index = json.IndexOf(":");
			json = StringSlicer.Substring(json, index + 1);
			index = json.LastIndexOf("}");
			json = StringSlicer.Substring(json, 0, index);
			JsonParser parser = new JsonParser();
			((JsonReaderBase)parser).SetPath("");
			((JsonReaderBase)parser).Parse(string.Concat("{\"$jsonSchema\": ", json, "}"));
			TableSchema schema = new TableSchema(statement.GetTableName());
			// Columns are declared from the statement's aliases, in order, before the schema fills
			// in their types.
			foreach (EvdeFen.Sql.SqlColumn column in statement.GetColumns())
			{
				schema.Columns.Add(new SchemaColumn(column.GetAlias(), false));
			}
			ColumnInfoProvider.ApplySchema(schema, parser.GetRoot());
			ItemList<EvdeFen.Sql.ColumnInfo> columns = BuildColumnInfos(schema, Catalog, database);
			ItemList<EvdeFen.Sql.ColumnInfo> resultColumns = new ItemList<EvdeFen.Sql.ColumnInfo>();
			IStringEnumerator<EvdeFen.Sql.ColumnInfo> enumerator = columns.Enumerate();
			try
			{
				while (enumerator.MoveNext())
				{
					EvdeFen.Sql.ColumnInfo column = enumerator.get_Current();
					// Each column is rewrapped as MetaInfo, with its table name used for both
					// table fields and its column name for both column fields.
					EvdeFen.Sql.MetaInfo meta = EvdeFen.Sql.MetaInfo.CreateFrom(column.GetOrdinal(), column.GetTableName(), column.GetTableName(), column.GetColumnName(), column.GetColumnName(), column);
					resultColumns.Add(meta);
				}
			}
			finally
			{
				// The enumerator is disposed even if building a column throws.
				if (enumerator != null)
				{
					((System.IDisposable)enumerator).Dispose();
				}
			}
			EvdeFen.Sql.ColumnInfo[] result = resultColumns.ToArray(typeof(EvdeFen.Sql.ColumnInfo));
			return result;
		}
		static MongoSchemaProvider()
		{
			string[] paths = new string[3];
			paths[0] = "ok";
			paths[1] = "metadata.description";
			paths[2] = "schema";
			string[] aliases = new string[3];
			aliases[0] = "ok";
			aliases[1] = "metadata.description";
			aliases[2] = "schema";
			SchemaSelectors = ColumnSelector.CreateMany(paths, aliases);
			paths = new string[2];
			paths[0] = "ok";
			paths[1] = "schema.jsonSchema.properties";
			aliases = new string[2];
			aliases[0] = "ok";
			aliases[1] = "schema.jsonSchema.properties";
			ResultSchemaSelectors = ColumnSelector.CreateMany(paths, aliases);
		}
	}
}
