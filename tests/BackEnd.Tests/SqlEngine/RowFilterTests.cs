/*
 * Feeds three fixed rows through RowFilter.Apply with parsed SELECT statements, and compares each
 * resulting row written as pipe-joined text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.SqlEngine
{
    /// <summary>
    /// The engine's row filter, which the provider parts hand the rows a service gave back: the SQL rules it applies
    /// (three-valued NULL logic, numbers written as text, DISTINCT, positions over *) and what it refuses.
    /// </summary>
    public class RowFilterTests
    {
        /// <summary>
        /// All three columns are declared as strings, yet the values in Kilos are still compared as
        /// numbers.
        /// </summary>
        private static readonly ColumnInfo[] Columns =
        {
            new ColumnInfo("Id", (int)DbType.String, 10),
            new ColumnInfo("Kilos", (int)DbType.String, 10),
            new ColumnInfo("Kind", (int)DbType.String, 10),
        };

        private static List<string> Rows(string sql)
        {
            List<object[]> rows = new List<object[]>
            {
                new object[] { "a", "66.5", "plum" },
                new object[] { "b", "301", null },
                new object[] { "c", "127.25", "plum" },
            };
            IResultSet result = RowFilter.Apply(Columns, rows, (SqlQueryStatement)SqlParser.Parse(sql).GetSelect(), -1);
            List<string> lines = new List<string>();
            while (result.Next())
            {
                string[] values = new string[result.GetColumnCount()];
                for (int i = 0; i < values.Length; i++)
                {
                    // The invariant culture keeps the dot in 66.5, and a null value becomes empty
                    // text.
                    values[i] = Convert.ToString(result.GetValue(i), CultureInfo.InvariantCulture);
                }
                lines.Add(string.Join("|", values));
            }
            return lines;
        }

        [Fact]
        public void TheStatementsRulesApplyToTheRows()
        {
            // As text, "66.5" would sort above "100"; numerically only 301 and 127.25 pass, and
            // ORDER BY 1 DESC puts c before b.
            Assert.Equal(new[] { "c", "b" }, Rows("SELECT Id FROM t WHERE Kilos > 100 ORDER BY 1 DESC"));
            Assert.Equal(new[] { "a" }, Rows("SELECT Id FROM t WHERE NOT (Kind <> 'plum') AND Kilos < 100"));
            Assert.Equal(new[] { "a|66.5|plum" }, Rows("SELECT * FROM t WHERE Id NOT IN ('b', 'c') ORDER BY 2"));
            // The NULL in the list makes NOT IN unknown for a, so no row passes.
            Assert.Empty(Rows("SELECT Id FROM t WHERE Id NOT IN ('b', NULL)"));
            // b's null Kind counts as a distinct value of its own and prints as empty.
            Assert.Equal(new[] { "plum", "" }, Rows("SELECT DISTINCT Kind FROM t"));
            Assert.Equal(new[] { "" }, Rows("SELECT DISTINCT Kind FROM t LIMIT 1 OFFSET 1"));
            // COUNT skips b's null Kind, giving 2.
            Assert.Equal(new[] { "2" }, Rows("SELECT COUNT(Kind) AS n FROM t"));
            // 301 * 2 = 602 is the largest value, sorted by the alias.
            Assert.Equal(new[] { "b|602" }, Rows("SELECT Id, Kilos * 2 AS twice FROM t ORDER BY twice DESC LIMIT 1"));
        }

        [Fact]
        public void WhatTheFilterCanNotApplyIsRefused()
        {
            Assert.Contains("[Colour] does not exist", Assert.ThrowsAny<Exception>(() => Rows("SELECT Id FROM t ORDER BY Colour")).Message);
            // SUM is refused even when the WHERE leaves no rows.
            Assert.Contains("SUM", Assert.ThrowsAny<Exception>(() => Rows("SELECT SUM(Kilos) FROM t WHERE Id = 'z'")).Message);
            Assert.Contains("GROUP BY", Assert.ThrowsAny<Exception>(() => Rows("SELECT Kind, COUNT(*) FROM t GROUP BY Kind")).Message);
        }
    }
}
