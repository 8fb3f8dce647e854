using System;
using System.Data.CData.Excel;
using Xunit;

namespace BackEnd.Tests.Excel {
	/// <summary>
	/// Part 068's connection settings: ExcelConnectionStringBuilder reads a connection string into its typed settings
	/// (through the ADO.NET property manager) and writes back only the settings given.
	/// </summary>
	public class ExcelConnectionStringBuilderTests {
		[Fact]
		public void ReadsTypedSettingsAndWritesThemBack() {
			ExcelConnectionStringBuilder builder = new ExcelConnectionStringBuilder("Excel File='C:\\data\\a;b.xlsx';Header=false;BatchSize=5;Allow Formula=false");

			Assert.Equal("C:\\data\\a;b.xlsx", builder.ExcelFile);
			Assert.Equal("false", builder.Header);
			Assert.Equal(5, builder.BatchSize);
			Assert.False(builder.AllowFormula);
			Assert.Equal("NORTHERNVIRGINIA", builder.AWSRegion); // a default, not given

			ExcelConnectionStringBuilder copy = new ExcelConnectionStringBuilder(builder.ConnectionString);
			Assert.Equal(builder.ExcelFile, copy.ExcelFile);
			Assert.Equal(5, copy.BatchSize);
			Assert.False(copy.AllowFormula);
			Assert.DoesNotContain("aws region", builder.ConnectionString);
		}

		[Theory]
		[InlineData("excel file")]
		[InlineData("ExcelFile")]
		[InlineData("EXCEL  FILE")]
		public void FindsASettingWrittenAnyWay(string key) {
			ExcelConnectionStringBuilder builder = new ExcelConnectionStringBuilder();
			builder[key] = "book.xlsx";

			object value;
			Assert.True(builder.TryGetValue("Excel File", out value));
			Assert.Equal("book.xlsx", value);
			Assert.Equal("book.xlsx", builder.ExcelFile);
		}

		[Fact]
		public void RejectsAnUnknownSetting() {
			Assert.Throws<ArgumentException>(() => new ExcelConnectionStringBuilder("Excel File=a.xlsx;NoSuchSetting=1"));
		}
	}
}
