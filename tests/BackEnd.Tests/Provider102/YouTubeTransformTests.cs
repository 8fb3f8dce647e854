using System.Collections.Generic;
using System.Linq;
using cg190q;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider102
{
    /// <summary>The YouTube provider's (102) row transforms and its DISTINCT / GROUP BY normalization, on their own.</summary>
    public class YouTubeTransformTests
    {
        [Fact]
        public void ARepeatedHeaderNameTakesANumberNoOtherColumnHas()
        {
            HeaderRowPreprocessor header = new HeaderRowPreprocessor();
            header.Xg(new OperationContext(new NamedValueRow()));
            NamedValueRow row = new NamedValueRow();
            row.pV(new AVo { "id1", "id", "id" });

            header.Xr(row);

            Assert.Equal(new object[] { 1, 2, 3 }, new[] { "id1", "id", "id2" }.Select(n => row.Oy().v(n)));
        }

        [Fact]
        public void TheNextPageKeyReplacesOnlyTheValueOfItsParameter()
        {
            NamedValueRow settings = new NamedValueRow();
            settings.mK("UrlParam", "pageToken");
            settings.mK("url", "https://host/v?a=1&pageToken=p1&maxResults=50");
            OperationContext context = new OperationContext(settings);
            List<string> next = new List<string>();
            context.Put("pageprovider", new Pages(next));
            KeyPagingPreprocessor paging = new KeyPagingPreprocessor();
            paging.Xg(context);
            NamedValueRow row = new NamedValueRow();
            row.mK("Id", "p2");

            paging.Xr(row);
            paging.Xe(context);

            Assert.Equal(new[] { "https://host/v?a=1&pageToken=p2&maxResults=50" }, next);
        }

        [Fact]
        public void DistinctAndGroupByStayWhenAKeyIsRepeatedAndAnotherMissing()
        {
            SqlSelectStatement distinct = (SqlSelectStatement)SqlParser.Parse("SELECT DISTINCT A, A FROM T").GetStatement();
            SqlSelectStatement grouped = (SqlSelectStatement)SqlParser.Parse("SELECT A FROM T GROUP BY A, A").GetStatement();

            new RedundantDistinctRemover(new Keys()).Visit(distinct);
            new RedundantDistinctRemover(new Keys()).Visit(grouped);

            Assert.True(distinct.IsDistinct());
            Assert.Equal(2, grouped.GetGroupBy().Size());
        }

        private sealed class Pages : IPageProvider
        {
            private readonly List<string> urls;

            public Pages(List<string> urls)
            {
                this.urls = urls;
            }

            public void Sh(string nextUrl)
            {
                urls.Add(nextUrl);
            }
        }

        /// <summary>Table T with the two key columns A and B and the column C.</summary>
        private sealed class Keys : IDataMetadata
        {
            public ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table)
            {
                return new[] { "A", "B", "C" }.Select(n => new ColumnInfo(0, null, null, "T", n, 16, 255, 0, 0, false, false, false, true, false, n != "C", false, null, null, new List<string>())).ToArray();
            }

            public TableInfo[] GetTableMetadata(string catalog, string schema, string table) { return new TableInfo[0]; }
            public TableInfo[] GetViewMetadata(string catalog, string schema, string table) { return new TableInfo[0]; }
            public SpParameterInfo[] GetProcedureParameterMetadata(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
            public string GetDefaultCatalog() { return null; }
            public string GetDefaultSchema() { return null; }
        }
    }
}
