/*
 * Parses SQL text with SqlParser and rebuilds it with SqlBuilder. The tests check the normalised
 * text each dialect writes, what the parsed statement objects report, how failures are kept on the
 * parser and how a SqlModifier rewrites a cloned statement. Rebuilding with a null dialect shows
 * the generic form. The PostgreSQL and MySQL builders add their own identifier quoting and
 * parameter forms.
 */
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.SqlEngine
{
    // The shared SQL engine's parser and builder: the providers parse the caller's SQL and send the rebuilt text.
    public class SqlParserTests
    {
        /// <summary>
        /// The rebuilt form upper-cases keywords, adds AS before aliases and writes JOIN as INNER
        /// JOIN. It turns BETWEEN into two comparisons, :: into CAST, and $1 and :id into @
        /// parameters. It wraps a negated predicate in parentheses after NOT and drops a trailing
        /// semicolon. ON CONFLICT, primary key and type names keep the case they were written in.
        /// </summary>
        [Theory]
        [InlineData("SELECT a, b AS x FROM t WHERE a = @p AND (b > 2 OR c IS NULL) ORDER BY a DESC LIMIT 10 OFFSET 5",
                    "SELECT a, b AS x FROM t WHERE a = @p AND (b > 2 OR c IS NULL) ORDER BY a DESC LIMIT 10 OFFSET 5")]
        [InlineData("select count(*) n, s.t.k from s.t join u on s.t.id = u.id group by s.t.k having count(*) > 1",
                    "SELECT count(*) AS n, s.t.k FROM s.t INNER JOIN u ON s.t.id = u.id GROUP BY s.t.k HAVING count(*) > 1")]
        [InlineData("SELECT * FROM [My Table] WHERE name LIKE 'O''Brien%' AND id NOT IN (1, 2)",
                    "SELECT * FROM [My Table] WHERE name LIKE 'O''Brien%' AND id NOT IN (1, 2)")]
        [InlineData("SELECT a FROM t WHERE b BETWEEN ? AND ? UNION ALL SELECT a FROM (SELECT a FROM v) w",
                    "SELECT a FROM t WHERE b >= ? AND b <= ? UNION ALL SELECT a FROM (SELECT a FROM v) AS w")]
        [InlineData("SELECT CASE WHEN a > 0 THEN 'p' ELSE 'n' END AS s, CAST(b AS DECIMAL(10, 2)) FROM t",
                    "SELECT CASE WHEN a > 0 THEN 'p' ELSE 'n' END AS s, CAST(b AS DECIMAL(10,2)) FROM t")]
        [InlineData("select x::text from t where n ilike $1 and not n !~ '^x' and d is not null",
                    "SELECT CAST(x AS text) FROM t WHERE n ILIKE @1 AND NOT (n !~ '^x') AND d IS NOT NULL")]
        [InlineData("with recursive x (a) as (select 1 union all select a + 1 from x where a < @n) select a from x",
                    "WITH RECURSIVE x (a) AS (SELECT 1 UNION ALL SELECT a + 1 FROM x WHERE a < @n) SELECT a FROM x")]
        [InlineData("INSERT INTO t (a, b) VALUES (@a, 'x'), (2, NULL)", "INSERT INTO t (a, b) VALUES (@a, 'x'), (2, NULL)")]
        [InlineData("UPSERT INTO t (a) SELECT b FROM u", "UPSERT INTO t (a) SELECT b FROM u")]
        [InlineData("UPDATE t SET a = a + 1, b = @b WHERE id = :id", "UPDATE t SET a = a + 1, b = @b WHERE id = @id")]
        [InlineData("insert into t (a) values (@a) on conflict (a) do nothing returning id, a*2 d;",
                    "INSERT INTO t (a) VALUES (@a) on conflict (a) do nothing RETURNING id, a * 2 AS d")]
        [InlineData("DELETE FROM s.t WHERE EXISTS (SELECT 1 FROM u WHERE u.id = t.id)",
                    "DELETE FROM s.t WHERE EXISTS (SELECT 1 FROM u WHERE u.id = t.id)")]
        [InlineData("SELECT a FROM t WHERE a NOT IN (SELECT id FROM u) AND b > ALL (SELECT x FROM v) AND NOT c LIKE 'z%'",
                    "SELECT a FROM t WHERE a NOT IN (SELECT id FROM u) AND b > ALL (SELECT x FROM v) AND NOT (c LIKE 'z%')")]
        [InlineData("EXEC proc @x = 1, @y = @p", "EXEC proc @x = 1, @y = @p")]
        [InlineData("{call proc(?, 'a')}", "CALL proc(?, 'a')")]
        [InlineData("SELECT DATEADD(minute, 5, d), EXTRACT(year FROM d), {fn UCASE(n)}, ROW_NUMBER() OVER (PARTITION BY k ORDER BY d DESC) FROM t",
                    "SELECT DATEADD(minute, 5, d), EXTRACT(year FROM d), {fn UCASE(n)}, ROW_NUMBER() OVER (PARTITION BY k ORDER BY d DESC) FROM t")]
        [InlineData("create table if not exists t (id int not null primary key, name varchar(20), primary key (id))",
                    "CREATE TABLE IF NOT EXISTS t (id int NOT NULL primary key, name varchar(20), primary key (id))")]
        public void ParseAndRebuild(string sql, string rebuilt)
        {
            SqlParser parser = SqlParser.Parse(sql);

            // A null failed-parse exception means the whole text parsed.
            Assert.Null(parser.GetFailedParseException());
            Assert.Equal(rebuilt, SqlBuilder.CreateBuilder((Dialect)null).Build(parser.GetStatement()));
        }

        [Fact]
        public void InsertWithOneRow_ColumnsCarryTheirValues()
        {
            SqlInsertStatement insert = SqlParser.Parse("INSERT INTO t (a, b) VALUES (@a, 5)").GetInsert();

            Assert.Equal("t", insert.GetTableName());
            // The first value is the parameter @a; the second evaluates to the literal 5.
            Assert.True(insert.GetColumns().Get(0).IsValueParameter());
            Assert.Equal("5", insert.GetColumns().Get(1).GetValueExpr().Evaluate().GetValueAsString(null));
        }

        [Fact]
        public void QualifiedColumns_AreLinkedToTheirFromTables()
        {
            SqlSelectStatement select = (SqlSelectStatement)SqlParser.Parse("SELECT x.a, u.b FROM s.t AS x JOIN u ON u.id = x.id LIMIT 5").GetSelect();

            // Each qualified column is linked to the table object its qualifier names: x by alias
            // for s.t, and u by name.
            Assert.Same(select.GetTables().Get(0), select.GetColumns().Get(0).GetTable());
            Assert.Same(select.GetTables().Get(1), select.GetColumns().Get(1).GetTable());
            Assert.True(select.IsJoinQuery());
            Assert.Equal(5, select.GetLimit());
            // An absent OFFSET reads as -1.
            Assert.Equal(-1, select.GetOffset());
        }

        [Fact]
        public void PostgreSQL_QuotesAndNumbersParameters()
        {
            // This dialect reads double-quoted names, with "" inside them as an escaped quote.
            SqlParser parser = SqlParser.Parse("SELECT \"Name\" FROM public.\"My\"\"T\" WHERE id = @id LIMIT @n", new PostgreSQLDialect());
            SqlBuilder builder = SqlBuilder.CreateBuilder(new PostgreSQLDialect());
            // The two format strings put each identifier in double quotes and each parameter after
            // $.
            builder.SetBuildOptions(new RebuildOptions("\"{0}\"", "${0}", true, false, true, false, false));
            builder.SetStatement(parser.GetStatement());

            Assert.Equal(StatementType.SELECT, parser.GetStatementType());
            // The unquoted id and public come back quoted too, and @id and @n become $id and $n.
            Assert.Equal("SELECT \"Name\" FROM \"public\".\"My\"\"T\" WHERE \"id\" = $id LIMIT $n", builder.Build());
        }

        [Fact]
        public void ResolvedParameters_AreWrittenAsLiterals()
        {
            SqlBuilder builder = SqlBuilder.CreateBuilder("MySQL");
            // The returned options object is the one the builder uses, so changing it here affects
            // the following Build.
            RebuildOptions options = builder.GetBuildOptions();
            options.SetResolveParameterValues(true);
            var parameters = new QueryParameterCollection();
            parameters.Add(new QueryParameter("name", "it's"));
            builder.SetParameters(parameters);

            // A resolved parameter becomes a literal with its quote doubled. @missing has no value
            // in the collection and stays a parameter, and MySQL writes names in backquotes.
            Assert.Equal("UPDATE `t` SET `v` = 'it''s' WHERE `k` = @missing",
                builder.Build(SqlParser.Parse("UPDATE t SET v = @name WHERE k = @missing").GetStatement()));
        }

        [Fact]
        public void MySQL_ReadsBackslashEscapesAndServerVariables()
        {
            // @@version is kept as a server variable, not taken as a parameter, and the \' escape
            // is read as a quote.
            SqlParser parser = SqlParser.Parse("SELECT @@version, 'it\\'s a\\\\b' FROM t", new MySQLDialect());

            // In the rebuilt MySQL text the quote is doubled, while the escaped backslash is
            // written as two backslashes again.
            Assert.Equal("SELECT @@version, 'it''s a\\\\b' FROM `t`", SqlBuilder.CreateBuilder("MySQL").Build(parser.GetStatement()));
        }

        [Theory]
        [InlineData("SELECT a FROM")]
        [InlineData("SELECT a, FROM t")]
        [InlineData("INSERT INTO t (a, b) VALUES (1)")]
        [InlineData("SELECT 'open FROM t")]
        [InlineData("UPDATE t SET a = 1 WHERE")]
        public void BadSql_KeepsTheErrorInsteadOfThrowing(string sql)
        {
            SqlParser parser = SqlParser.Parse(sql);

            // A parse failure does not throw; the parser keeps a SqlParseException, reports
            // UNKNOWN, and its statement prints the original text unchanged.
            Assert.IsType<SqlParseException>(parser.GetFailedParseException());
            Assert.Equal(StatementType.UNKNOWN, parser.GetStatementType());
            Assert.Equal(sql, parser.GetStatement().ToString());
        }

        [Fact]
        public void OtherStatements_PassThroughUnparsed()
        {
            // The semicolon inside the quoted literal does not split the text, and the trailing
            // one yields no empty third part.
            SqlParser[] parts = SqlParser.ParseAll("CREATE INDEX i ON t (a); SELECT ';' FROM t;");

            Assert.Equal(2, parts.Length);
            Assert.Null(parts[0].GetFailedParseException());
            // CREATE INDEX is not parsed but is not an error either; it is kept as text without
            // its semicolon.
            Assert.Equal(StatementType.UNKNOWN, parts[0].GetStatementType());
            Assert.Equal("CREATE INDEX i ON t (a)", parts[0].GetStatement().ToString());
            Assert.Equal(StatementType.SELECT, parts[1].GetStatementType());
        }

        // The modifier replaces nodes where they stand: here every parameter becomes $n, in order of first use.
        private sealed class Renumber : SqlModifier
        {
            /// <summary>
            /// Parameter names in the order of first use; a name's position plus one is its new
            /// number.
            /// </summary>
            private readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

            protected override SqlExpression Visit(SqlExpression expr)
            {
                SqlValueExpression v = expr as SqlValueExpression;
                // Anything else goes to the base visitor, which, as the f($2) and IN results show,
                // reaches parameters nested inside calls and lists.
                if (v == null || !v.IsParameter())
                {
                    return base.Visit(expr);
                }
                if (!names.Contains(v.GetParameterName()))
                {
                    names.Add(v.GetParameterName());
                }
                // Traced for @b, @a, @a, @b, @n: b is first, a second and n third, giving $1, $2,
                // $2, $1, $3.
                return new SqlValueExpression("$" + (names.IndexOf(v.GetParameterName()) + 1));
            }
        }

        [Fact]
        public void Modifier_ReplacesParametersInAClone()
        {
            SqlParser parser = SqlParser.Parse("SELECT @b, f(@a) FROM t WHERE x IN (@a, @b) LIMIT @n");
            // Only the clone is modified, so the original can be compared untouched.
            SqlParser copy = (SqlParser)parser.Clone();
            new Renumber().Modify(copy);
            SqlBuilder builder = SqlBuilder.CreateBuilder(new PostgreSQLDialect());

            Assert.Equal("SELECT $1, f($2) FROM t WHERE x IN ($2, $1) LIMIT $3", builder.Build(copy.GetStatement()));
            // The original still holds its named parameters, which the PostgreSQL builder writes
            // as $name.
            Assert.Equal("SELECT $b, f($a) FROM t WHERE x IN ($a, $b) LIMIT $n", builder.Build(parser.GetStatement()));
        }
    }
}
