/*
 * Checks ExtendedConvert, which chooses a conversion from the value's runtime type and the target
 * type, honours a given culture, passes through values that already have the target type, and
 * reports failures as ConversionException or as a false TryConvert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Syrilix.Common;
using Xunit;

namespace BackEnd.Tests.Common
{
    public class ConversionTests
    {
        /// <summary>
        /// Each row holds input, target type and expected result; an empty string becomes
        /// DateTime.MinValue and null stays null.
        /// </summary>
        public static IEnumerable<object[]> Conversions => new[]
        {
            new object[] { "3.5", typeof(double), 3.5 },
            new object[] { 42, typeof(string), "42" },
            new object[] { "Friday", typeof(DayOfWeek), DayOfWeek.Friday },
            new object[] { "01:30:00", typeof(TimeSpan), TimeSpan.FromMinutes(90) },
            new object[] { "", typeof(DateTime), DateTime.MinValue },
            new object[] { "2024-02-29T13:45:00", typeof(DateTime), new DateTime(2024, 2, 29, 13, 45, 0) },
            new object[] { "3f2504e0-4f89-11d3-9a0c-0305e82c3301", typeof(Guid), new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301") },
            new object[] { null, typeof(string), null },
        };

        [Theory]
        [MemberData(nameof(Conversions))]
        public void ConvertPicksTheConverterForSourceAndTarget(object input, Type type, object expected)
        {
            Assert.Equal(expected, ExtendedConvert.Convert(input, type));
        }

        [Fact]
        public void ConvertUsesTheGivenCultureForNumbers()
        {
            // German culture uses a comma as the decimal separator, in both directions.
            Assert.Equal("1,5", ExtendedConvert.Convert<string>(1.5, new CultureInfo("de-DE")));
            Assert.Equal(2.25, ExtendedConvert.Convert<double>("2,25", new CultureInfo("de-DE")));
        }

        [Fact]
        public void ConvertPassesAnInstanceOfTheTargetTypeThrough()
        {
            var list = new List<int> { 1 };

            // A List<int> already implements IEnumerable, so the same instance comes back
            // unconverted.
            Assert.Same(list, ExtendedConvert.Convert(list, typeof(IEnumerable)));
        }

        /// <summary>
        /// 99999999999 is above int.MaxValue, so it fails by overflow rather than format;
        /// lower-case friday fails, so enum names are matched by case.
        /// </summary>
        [Theory]
        [InlineData("abc", typeof(int))]
        [InlineData("friday", typeof(DayOfWeek))]
        [InlineData("99999999999", typeof(int))]
        [InlineData("not a date", typeof(DateTime))]
        public void FailedConversionsBecomeConversionExceptions(string input, Type type)
        {
            Assert.Throws<ConversionException>(() => ExtendedConvert.Convert(input, type));

            Assert.False(ExtendedConvert.TryConvert(input, type, out object output));
            // On failure TryConvert hands back the input itself as its output.
            Assert.Same(input, output);
        }
    }
}
