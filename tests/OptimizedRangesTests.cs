/*
 * Checks that OptimizedRanges merges overlapping and touching ranges when enumerated, rejects a
 * reversed range, lists the gaps inside a window and detects intersections. Ranges builds a set
 * from a flat list of borders, and Text renders any enumeration as "start..end" pairs so each
 * expectation is a single string.
 */
using System;
using System.Collections;
using System.Linq;
using SpeechMagic.InterActive.Internal;
using Xunit;

namespace SpeechMagic.InterActive.Internal.Tests
{
    public class OptimizedRangesTests
    {
        /// <summary>
        /// Borders are read as consecutive start and end pairs.
        /// </summary>
        static OptimizedRanges Ranges(params int[] aBorders)
        {
            OptimizedRanges ranges = new OptimizedRanges();
            for (int i = 0; i < aBorders.Length; i += 2)
            {
                ranges.AddRange(aBorders[i], aBorders[i + 1]);
            }
            return ranges;
        }

        static string Text(IEnumerable ranges)
        {
            return string.Join(" ", ranges.Cast<OptimizedRanges.Range>().Select(r => r.Start + ".." + r.End));
        }

        [Fact]
        public void OverlappingAndTouchingRangesEnumerateMerged()
        {
            // Ranges are added out of order and include an overlapping pair (0..4, 2..6), a
            // touching one (6..9) and a nested one (3..5), and all of them collapse into 0..9.
            // Enumerating twice gives the same result. -5..-3 and -2..3 stay separate because they
            // are one apart.
            OptimizedRanges ranges = Ranges(12, 15, 0, 4, 2, 6, 6, 9, 3, 5);
            Assert.Equal("0..9 12..15", Text(ranges));
            Assert.Equal("0..9 12..15", Text(ranges));
            Assert.Equal("-5..-3 -2..3", Text(Ranges(-5, -3, -2, 3)));
        }

        [Fact]
        public void ReversedRangeThrowsOnEnumeration()
        {
            // AddRange accepts 5..2; the exception appears only when Text forces enumeration.
            Assert.Throws<ApplicationException>(() => Text(Ranges(5, 2)));
        }

        [Fact]
        public void GetWhiteSpacesGivesTheGapsInTheWindow()
        {
            // Gaps are clipped to the window: ranges beyond it (12..15) are ignored, a range
            // starting before it (-2..3) leaves 3..10, a range covering it leaves nothing, and an
            // empty set gives the whole window.
            Assert.Equal("0..2 4..6 8..10", Text(Ranges(2, 4, 6, 8).GetWhiteSpaces(0, 10)));
            Assert.Equal("3..10", Text(Ranges(0, 3).GetWhiteSpaces(1, 10)));
            Assert.Equal("0..8", Text(Ranges(8, 12).GetWhiteSpaces(0, 10)));
            Assert.Equal("0..2 4..10", Text(Ranges(2, 4, 12, 15).GetWhiteSpaces(0, 10)));
            Assert.Equal("", Text(Ranges(0, 11).GetWhiteSpaces(1, 10)));
            Assert.Equal("0..10", Text(Ranges().GetWhiteSpaces(0, 10)));
            Assert.Equal("3..10", Text(Ranges(-2, 3).GetWhiteSpaces(0, 10)));
        }

        [Fact]
        public void HasIntersectionsCountsTouchesOnlyWhenAsked()
        {
            // Touching ranges such as 0..5 and 5..8 count as intersecting only when true is
            // passed, while overlapping and nested ranges count either way.
            Assert.True(Ranges(0, 5, 5, 8).HasIntersections(true));
            Assert.False(Ranges(0, 5, 5, 8).HasIntersections(false));
            Assert.True(Ranges(0, 5, 3, 8).HasIntersections(false));
            Assert.True(Ranges(0, 10, 2, 4).HasIntersections(false));
            Assert.False(Ranges(0, 4, 6, 8).HasIntersections(true));
        }
    }
}
