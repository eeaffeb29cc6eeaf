using System;
using GALRARIX.Printing;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The grid paginator splits multi-line cells at the nth line end found by NthIndexOf.
    /// </summary>
    public class PrintingTests
    {
        [Theory]
        [InlineData("a\nb\nc", "\n", 2, 3)]  // the nth occurrence
        [InlineData("a\nb\nc", "\n", 3, -1)] // fewer occurrences give -1
        [InlineData("abc", ".", 1, -1)]      // the match is taken literally
        [InlineData("a.b.c", ".", 2, 3)]
        public void NthIndexOf_FindsTheNthLiteralOccurrenceOrMinusOne(string text, string match, int n, int expected)
        {
            Assert.Equal(expected, text.NthIndexOf(match, n));
        }

        [Fact]
        public void NthIndexOf_RejectsCountBelowOne()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => "a\nb".NthIndexOf("\n", 0));
        }
    }
}
