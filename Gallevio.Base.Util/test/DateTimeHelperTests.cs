/*
 * Checks DateTimeHelper's week arithmetic, whose weeks run Monday to Sunday, and its turning of a
 * day or hour count into a text of days (天) and hours (小时) for a working day of a given number of
 * hours.
 */
using System;
using Gallevio.Base.Util;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class DateTimeHelperTests
    {
        [Fact]
        public void GetWeek_GivesMondayToSundayOfTheWeek()
        {
            DateTime start, end;
            DateTimeHelper.GetWeek(2025, 3, out start, out end);
            // Week 1 is the Monday-to-Sunday week holding 1 January: in 2025 that runs from 30
            // December to 5 January, so week 3 is 13 to 19 January, and in 2023 week 1 starts in
            // the previous year.
            Assert.Equal(new DateTime(2025, 1, 13), start);
            Assert.Equal(new DateTime(2025, 1, 19), end);
            DateTimeHelper.GetWeek(2023, 1, out start, out end);
            Assert.Equal(new DateTime(2022, 12, 26), start);
            Assert.Equal(new DateTime(2023, 1, 1), end);
            Assert.Throws<ArgumentException>(() => DateTimeHelper.GetWeek(2025, 0, out start, out end));
        }

        [Theory]
        [InlineData("2025-01-06", "2025-01-12", 0)]
        [InlineData("2025-01-12", "2025-01-13", 1)]
        [InlineData("2025-01-06", "2025-02-03", 4)]
        public void GetWeekSpan_CountsMondayStartedWeeks(string from, string to, int weeks)
        {
            // The span counts the Mondays passed between the dates: a Monday-to-Sunday pair gives
            // 0, Sunday to the next Monday gives 1, and four weeks from one Monday to another
            // gives 4.
            Assert.Equal(weeks, DateTimeHelper.GetWeekSpan(DateTime.Parse(from), DateTime.Parse(to)));
        }

        [Theory]
        [InlineData(1.5, 24, "1天12小时")]
        [InlineData(2, 8, "2天")]
        [InlineData(0.25, 8, "2小时")]
        [InlineData(0, 8, "0")]
        public void GetDateStrByDay(double day, int ary, string expected)
        {
            // ary is the number of hours in one day: 1.5 days at 24 is 36 hours, so 1 day and 12
            // hours; 0.25 days at 8 is 2 hours. A zero day or hour part is left out, and zero
            // overall gives "0".
            Assert.Equal(expected, DateTimeHelper.GetDateStrByDay((decimal)day, ary));
        }

        [Theory]
        [InlineData(30, 8, "3天6小时")]
        [InlineData(16, 8, "2天")]
        [InlineData(5.9, 8, "5小时")]
        public void GetDateStrByHour(double hour, int ary, string expected)
        {
            // Hours are split by ary: 30 at 8 gives 3 days and 6 hours, and the fraction of 5.9 is
            // dropped to give 5 hours.
            Assert.Equal(expected, DateTimeHelper.GetDateStrByHour((decimal)hour, ary));
        }
    }
}
