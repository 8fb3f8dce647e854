/*
 * Builds the BSON bytes of an aggregate command whose pipeline holds one $sql stage carrying the
 * statement's SQL text. BuildCommandBytes writes the aggregate marker, the pipeline, the cursor
 * document, the base writer's common fields, the extra fields and an optional read preference, in
 * that order, then closes the document. WriteSqlStage renders the statement with the bridge's
 * identifier options.
 */
namespace MongoSqlBridge
{
	using EvdeFen.Sql;

	internal sealed class AggregateRequestBuilder : ExtraFieldWriter
	{
		public AggregateRequestBuilder(IDataConnection connection, CommandContext context, ScriptWriter writer) : base(connection, context, writer)
		{
		}
		protected internal override byte[] BuildCommandBytes()
		{
			BsonWriter writer = new BsonWriter(null);
			writer.StartDocument();
			// BSON type codes: 16 is int32, 2 is string, 3 is embedded document and 4 is array.
			writer.StartElement("aggregate", 16);
			writer.WriteValue((object)1);
			writer.EndElement();
			WritePipeline(writer);
			// The cursor document is written even when it is empty, so a batch size of 0 or less
			// gives {} with no batchSize field.
			WriteCursor(writer, QueryOptions.BatchSize);
			base.WriteCommonFields(writer);
			WriteExtraFields(writer);
			byte[] bytes;
			// Read preference goes in only when a mode is set, and its tags are written with it.
			if (!StringHelper.IsNullOrEmpty(QueryOptions.ReadPreferenceMode))
			{
				ExtraFieldWriter.WriteReadPreference(writer, QueryOptions.ReadPreferenceMode, QueryOptions.ReadPreferenceTags);
			}
			writer.EndDocument();
			bytes = writer.ToArray();
			return bytes;
		}
		private void WriteCursor(BsonWriter writer, int batchSize)
		{
			writer.StartElement("cursor", 3);
			if (batchSize > 0)
			{
				writer.StartElement("batchSize", 16);
				writer.WriteValue((object)batchSize);
				writer.EndElement();
			}
			writer.EndElement();
		}
		private void WritePipeline(BsonWriter writer)
		{
			writer.StartElement("pipeline", 4);
			this.WriteSqlStage(0, writer);
			writer.EndElement();
		}
		private void WriteSqlStage(int index, BsonWriter writer)
		{
			// BSON array elements are keyed by their decimal index, so the single stage is stored
			// under "0".
			writer.StartElement(string.Concat(index), 3);
			writer.StartElement("$sql", 3);
			writer.StartElement("statement", 2);
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			builder.SetBuildOptions(BsonDataAccess.IdentifierOptions);
			writer.WriteValue((object)builder.Build(Statement));
			writer.EndElement();
			writer.StartElement("format", 2);
			writer.WriteValue((object)"jdbc");
			writer.EndElement();
			writer.StartElement("formatVersion", 16);
			writer.WriteValue((object)1);
			writer.EndElement();
			writer.StartElement("dialect", 2);
			writer.WriteValue((object)"mongosql");
			writer.EndElement();
			writer.EndElement();
			writer.EndElement();
		}
	}
}
