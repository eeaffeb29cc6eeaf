/*
 * Checks that XmlTimeSpanParser turns one, two or three colon-separated fields into a TimeSpan,
 * reading them as seconds, minutes:seconds or hours:minutes:seconds.
 */
using GALRARIX.FileImport.Xml.Utilities;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test.Utilities
{
    [TestFixture]
    public class XmlTimeSpanParserTests
    {
        #region XmlTimeSpan Tests
        /// <summary>
        /// For "1:1:1", 1×3600 + 1×60 + 1 = 3661 seconds; "1:0" is read as one minute, 60 seconds,
        /// and "08:05:13" shows leading zeros are accepted.
        /// </summary>
        [TestCase("1:1:1", 3661)]
        [TestCase("1:1:2", 3662)]
        [TestCase("2", 2)]
        [TestCase("1:0", 60)]
        [TestCase("99", 99)]
        [TestCase("1:0:0", 3600)]
        [TestCase("08:05:13", (8*3600+5*60+13))]
        public void Parse(string input, double secondsExpected)
        {
            var timeSpanParser = new XmlTimeSpanParser();
            var output = timeSpanParser.Parse(input);
            Assert.AreEqual(secondsExpected, output.TotalSeconds);
        }
        #endregion
    }
}
