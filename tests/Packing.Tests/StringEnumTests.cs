/*
 * Defines a two-value Shift on StringEnum and checks its parsing and conversion rules. Plain Parse
 * ignores case. Passing true makes matching exact: TryParse then gives null and Parse throws with
 * the shown message. Values convert to their string and compare equal to a parsed instance.
 */
using System;
using StockManagementApi.lib;
using Xunit;

namespace Packing.Tests
{
    public class Shift : StringEnum<Shift>
    {
        /// <summary>
        /// Parse returns these very instances, as the Assert.Same checks show.
        /// </summary>
        public static readonly Shift Day = New("Day");
        public static readonly Shift Night = New("Night");
    }

    public class StringEnumTests
    {
        [Fact]
        public void ParseAndTryParseFollowTheirCaseRules()
        {
            Assert.Same(Shift.Night, Shift.Parse("night"));
            Assert.Same(Shift.Day, Shift.TryParse("Day", true));
            Assert.Null(Shift.TryParse("day", true));
            Assert.Null(Shift.TryParse(null));
            Assert.Equal("'day' is not a valid Shift", Assert.Throws<InvalidOperationException>(() => Shift.Parse("day", true)).Message);
            Assert.Equal("null is not a valid Shift", Assert.Throws<InvalidOperationException>(() => Shift.Parse(null)).Message);
        }

        [Fact]
        public void ValuesCompareAndConvertAsTheirStrings()
        {
            // Implicit conversion gives the value's string.
            string day = Shift.Day;
            Assert.Equal("Day", day);
            Assert.True(Shift.Day == Shift.Parse("DAY"));
            Assert.True(Shift.Day != Shift.Night);
            // Comparing a value with null is false rather than throwing.
            Assert.False(Shift.Day == null);
            Assert.True(Shift.Day.Equals("Day"));
        }
    }
}
