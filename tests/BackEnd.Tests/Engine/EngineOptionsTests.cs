using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Engine
{
    // The option store and metadata classes of the shared SQL engine (the EvdeFen.Sql classes of parts 068/083).
    public class EngineOptionsTests
    {
        [Fact]
        public void DbOption_ReadsTheFirstValueSetAndKeepsItsSnapshot()
        {
            var builder = new DbOptionBuilder()
                .Config(DbOptions.SourceResolvesAliases, true)
                .Config(DbOptions.SourceResolvesAliases, false)
                .Config(DbOptions.PreferredDateFormats, new[] { "yyyy-MM-dd", "dd.MM.yyyy" });
            var option = new DbOption(builder);
            builder.Clear();

            Assert.True(option.GetSourceResolvesAliases());
            Assert.Equal(new[] { "yyyy-MM-dd", "dd.MM.yyyy" }, option.PreferredDateFormats);
            Assert.Empty(option.ServerSideFunctions);
            Assert.False(builder.GetConfigAsBoolean(DbOptions.SourceResolvesAliases, false));
        }

        [Theory]
        [InlineData("true", false)]   // only a real bool counts
        [InlineData(true, true)]
        public void DbOptionBuilder_GetConfigAsBoolean(object stored, bool expected)
        {
            var builder = new DbOptionBuilder().Config(DbOptions.HasDynamicProperty, stored);
            Assert.Equal(expected, builder.GetConfigAsBoolean(DbOptions.HasDynamicProperty, false));
        }

        [Fact]
        public void DbOptionBuilder_CopyOverwritesAndJoinsArrays()
        {
            var source = new DbOptionBuilder().Config(DbOptions.ServerSideFunctions, new[] { "a", "b" });
            var target = new DbOptionBuilder().Config(DbOptions.ServerSideFunctions, new[] { "x" });
            target.Copy(source);
            Assert.Equal("a,b", target.GetConfigAsString(DbOptions.ServerSideFunctions));
        }

        [Fact]
        public void IndexInfo_CreateFromMergesExtraInfo()
        {
            var baseInfo = new IndexInfo("c", "s", "t", "ix", "col", true, false, 0, "A", 1,
                new List<string> { "Kind", "btree", "Other:Note", "old" });
            var merged = IndexInfo.CreateFrom(baseInfo, new Hashtable { { "other:note", "new" }, { "Filter", "x>0" } });

            Assert.Equal("new", merged.GetExtraInfo("OTHER:NOTE"));
            Assert.Equal("btree", merged.GetExtraInfo("kind"));
            Assert.Equal(new[] { "Kind", "Other:Note", "Filter" }, merged.ListExtraInfoNames());
            Assert.Equal("old", baseInfo.GetExtraInfo("Other:Note"));
        }
    }
}
