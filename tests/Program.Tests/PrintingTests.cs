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
        [Fact]
        public void NthIndexOf_FindsTheNthOccurrence()
        {
            Assert.Equal(3, "a\nb\nc".NthIndexOf("\n", 2));
        }

        [Fact]
        public void NthIndexOf_FewerOccurrencesGiveMinusOne()
        {
            Assert.Equal(-1, "a\nb\nc".NthIndexOf("\n", 3));
        }

        [Fact]
        public void NthIndexOf_TakesTheMatchLiterally()
        {
            Assert.Equal(-1, "abc".NthIndexOf(".", 1));
            Assert.Equal(3, "a.b.c".NthIndexOf(".", 2));
        }

        [Fact]
        public void NthIndexOf_RejectsCountBelowOne()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => "a\nb".NthIndexOf("\n", 0));
        }
    }
}
