/*
 * Checks that Color reads every accepted hexadecimal form and round-trips through ToString. It
 * also checks that colours compare by their four components, that only components that change are
 * announced, and that malformed strings are refused without changing the colour.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Haplous.Tests
{
    public class ColorTests
    {
        /// <summary>
        /// Three or four digits double each digit and six or eight take pairs; the extra leading
        /// digit or pair is alpha, which otherwise defaults to 255. So f80 gives red ff, green 88
        /// (136) and blue 0, and 80ff8801 gives alpha 128.
        /// </summary>
        [Theory]
        [InlineData("f80", 255, 255, 136, 0)]
        [InlineData("#f80", 255, 255, 136, 0)]
        [InlineData("8f80", 136, 255, 136, 0)]
        [InlineData("#8f80", 136, 255, 136, 0)]
        [InlineData("ff8801", 255, 255, 136, 1)]
        [InlineData("#ff8801", 255, 255, 136, 1)]
        [InlineData("80ff8801", 128, 255, 136, 1)]
        [InlineData("#80ff8801", 128, 255, 136, 1)]
        public void EveryAcceptedFormIsReadAndReadBackFromToString(string value, int alpha, int red, int green, int blue)
        {
            var color = new Color(value);

            Assert.Equal(new[] { alpha, red, green, blue }, new int[] { color.Alpha, color.Red, color.Green, color.Blue });
            Assert.Equal(color, new Color(color.ToString()));
        }

        [Fact]
        public void EqualityFollowsTheComponentsAndOnlyChangedComponentsAreAnnounced()
        {
            var color = new Color("#fff");
            var other = new Color(255, 255, 255, 255);
            Assert.True(color == other);
            Assert.Equal(color.GetHashCode(), other.GetHashCode());
            var notices = new List<string>();
            color.PropertyChanged += (s, e) => notices.Add(e.PropertyName);

            color.Set("#80ff0000");

            Assert.True(color != other);
            // Going from ffffffff to 80ff0000 leaves red unchanged, so only the three changed
            // components are announced, in this order.
            Assert.Equal(new[] { "Blue", "Green", "Alpha" }, notices);
        }

        [Fact]
        public void StringsOfABadLengthOrDigitAreRefusedAndLeaveTheColourAsItWas()
        {
            var color = new Color("#123456");

            Assert.Throws<ArgumentOutOfRangeException>(() => color.Set("#1"));
            Assert.Throws<ArgumentOutOfRangeException>(() => color.Set("12345"));
            var exception = Assert.Throws<ArgumentOutOfRangeException>(() => color.Set("#12zz56"));
            Assert.Contains("rrGGbb", exception.Message);
            Assert.Throws<ArgumentOutOfRangeException>(() => color.Set("#12g"));
            // The four refused strings left the colour as it was set; ToString writes alpha first,
            // in lower case.
            Assert.Equal("#ff123456", color.ToString());
        }
    }
}
