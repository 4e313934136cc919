using System;
using Xunit;

namespace Mellavio.Tests
{
    /// <summary>Every tool date is stored and sent as (year - 1900) * 1000 + day of year.</summary>
    public class JulianDateTests
    {
        [Fact]
        public void DatesRoundTripThroughJulianAndZeroIsNoDate()
        {
            Assert.Equal(new DateTime(2024, 2, 1), 124032.ToJulianDate());
            Assert.Equal(124366, new DateTime(2024, 12, 31).ToJulian());
            Assert.Equal(new DateTime(1999, 12, 31), 99365.ToJulianDate());
            Assert.Null(0.ToJulianDate());
            Assert.Equal(0, ((DateTime?)null).ToJulian());
        }
    }
}
