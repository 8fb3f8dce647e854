/*
 * Generates Couchbase query text from parsed SQL on top of CouchbaseQueryBuilder by supplying the
 * provider-specific pieces. These are quoted keyspaces from schema metadata, UNNEST subqueries for
 * child arrays, and key and value expressions resolved through the alias map. Translate reports
 * any union other than UNION ALL before the base translation runs, and GetQueryText refuses
 * statements that are not queries. CreateBuilder hands out a new global CouchbaseQueryBuilder
 * around a clone that shares this builder's inner builder and metadata and has its options copied.
 */
namespace Couchbase.Provider
{
    using EvdeFen.Sql;

    internal class CouchbaseSqlBuilder : CouchbaseQueryBuilder
    {
        public CouchbaseSqlBuilder(SqlBuilder builder, KeyedDictionary<string, TableInfo2> tables, SchemaCache schema)
            : base(builder, tables, schema)
        {
        }

        protected internal override bool AllowsUnconditionalJoin()
        {
            return true;
        }

        public override void Translate(SqlQueryStatement statement)
        {
            if (statement is SqlSelectUnionStatement)
            {
                var union = (SqlSelectUnionStatement)statement;
                if (union.GetUnionType() != UnionType.UNION_ALL)
                {
                    ReportIssue("Only UNION ALL is supported when querying without enhanced SQL", union);
                }
            }
            base.Translate(statement);
        }

        /// <summary>
        /// Dataverse "travel", scope "inventory" and collection "airline" give
        /// "`travel`.`inventory`.`airline`"; with no scope the result is "`travel`.`airline`".
        /// </summary>
        protected internal override string GetQuotedKeyspace(string name)
        {
            var dataverse = Metadata.GetDataverse(name);
            var scope = Metadata.GetScope(name);
            var collection = Metadata.GetCollection(name);
            var keyspace = CouchbaseContext.Quote(dataverse);
            if (!StringUtils.IsNullOrEmpty(scope))
            {
                keyspace = keyspace + "." + CouchbaseContext.Quote(scope);
            }
            keyspace = keyspace + "." + CouchbaseContext.Quote(collection);
            return keyspace;
        }

        /// <summary>
        /// Each child row gets an id made of the parent id, '$' and its 1-based row number, such as
        /// "doc1$2". The path is appended unquoted after the parent alias, so it must already be a
        /// valid path expression.
        /// </summary>
        protected internal override string BuildArrayJoin(string alias, string path, string parentAlias, bool useMetaId, bool scalarValues)
        {
            var builder = new PathBuilder();
            var idColumn = CouchbaseContext.DocumentIdColumn(PathSeparator);
            string parentId;

            // Without useMetaId the parent id comes from the parent's Document id column; with it,
            // the id comes from the document key META(...).id.
            if (!useMetaId)
            {
                var parts = new string[5];
                parts[0] = "`";
                parts[1] = parentAlias;
                parts[2] = "`.`";
                parts[3] = idColumn;
                parts[4] = "`";
                parentId = string.Concat(parts);
            }
            else
            {
                parentId = "META(`" + parentAlias + "`).id";
            }
            builder.Append(" UNNEST (SELECT CONCAT(");
            builder.Append(parentId);
            builder.Append(", '").Append('$').Append("', TOSTRING(ROW_NUMBER() OVER (ORDER BY `$childRow`))) AS `");
            builder.Append(idColumn);
            builder.Append("`");
            // A scalar array exposes each element as a column named value, which
            // GetValueExpression reads, while an object array spreads its fields into columns.
            if (scalarValues)
            {
                builder.Append(", `$childRow` AS `value` FROM ");
            }
            else
            {
                builder.Append(", `$childRow`.* FROM ");
            }
            builder.Append("`").Append(parentAlias).Append("`");
            builder.Append(".").Append(path);
            builder.Append(" AS `$childRow`) AS ");
            builder.Append("`").Append(alias).Append("`");
            return builder.ToString();
        }

        /// <summary>
        /// An empty path means the root document, whose key is META(alias).id; a child path uses
        /// the id column generated for its UNNEST alias.
        /// </summary>
        protected internal override string GetKeyExpression(string name)
        {
            var path = Metadata.GetPath(name);
            string expression;
            if (StringUtils.IsNullOrEmpty(path))
            {
                expression = "META(" + CouchbaseContext.Quote(AliasMap.Get("").Alias) + ").id";
            }
            else
            {
                expression = CouchbaseContext.Quote(AliasMap.Get(path).Alias) + "." + CouchbaseContext.Quote(CouchbaseContext.DocumentIdColumn(PathSeparator));
            }
            return expression;
        }

        protected internal override string GetValueExpression(string name)
        {
            var path = Metadata.GetPath(name);
            var expression = CouchbaseContext.Quote(AliasMap.Get(path).Alias) + "." + CouchbaseContext.Quote("value");
            return expression;
        }

        /// <summary>
        /// Two parts become `a`.`b` and three become `a`.`b`.`c`; more than three throws.
        /// </summary>
        protected internal override string JoinDocumentPath(string[] parts)
        {
            if (parts.Length > 3)
            {
                var source = "Couchbase";
                var message = new string[7];
                message[0] = "Scoped user-defined function names must be of the form `dataverse";
                message[1] = DocumentMarker;
                message[2] = "function` or `dataverse";
                message[3] = DocumentMarker;
                message[4] = "scope";
                message[5] = DocumentMarker;
                message[6] = "function`";
                throw new CouchbaseException(source, string.Concat(message));
            }
            var joined = CouchbaseContext.Quote(parts[0]) + "." + CouchbaseContext.Quote(parts[1]) + (parts.Length == 3 ? "." + CouchbaseContext.Quote(parts[2]) : "");
            return joined;
        }

        public override string GetQueryText()
        {
            if (!(CurrentStatement is SqlQueryStatement))
            {
                throw new CouchbaseException("Couchbase", "Only SELECT queries are supported when using the Analytics service");
            }
            var text = base.GetQueryText();
            return text;
        }

        /// <summary>
        /// The dialect argument is not used; this delegates to the name overload with an empty
        /// name.
        /// </summary>
        public override SqlBuilder CreateBuilder(Dialect dialect)
        {
            var builder = CreateBuilder("");
            return builder;
        }

        public override SqlBuilder CreateBuilder(string name)
        {
            var queryBuilder = new global::CouchbaseQueryBuilder();
            queryBuilder.SetBuilderCore(CloneBuilder());
            SqlBuilder builder = queryBuilder;
            return builder;
        }

        protected internal void InitializeFrom(CouchbaseSqlBuilder target)
        {
            CopyOptionsTo(target);
        }

        /// <summary>
        /// The clone shares this builder's inner builder and metadata objects, and CopyOptionsTo
        /// gives it this builder's options.
        /// </summary>
        protected internal CouchbaseSqlBuilder CloneBuilder()
        {
            var clone = new CouchbaseSqlBuilder(InnerBuilder, TableMetadata, Metadata);
            InitializeFrom(clone);
            CouchbaseSqlBuilder result = clone;
            return result;
        }
    }
}
