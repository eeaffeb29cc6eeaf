/*
 * Tests the fixed description and extension that SmpXmlImporter reports and that it hands out a
 * parser, with file reading replaced by a Moq stub. SetUp runs before every test, so each test
 * gets its own importer and stub.
 */
using NUnit.Framework;
using Moq;
using Assert = NUnit.Framework.Assert;
using GALRARIX.FileImport.Xml.Test.Properties;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class SmpXmlImporterTests
    {
        #region Private Members

        /// <summary>
        /// Replaced before each test by Setup.
        /// </summary>
        private SmpXmlImporter _target; // object under test

        #endregion

        #region Setup/Teardown

        /// <summary>
        /// Setup the importer with a mocked file reader.
        /// </summary>
        [SetUp]
        public void Setup()
        {
            var ioMock = new Mock<IFileIo>();
            // Any path, whatever its value, returns the EndPoint resource text, so no file on disk
            // is touched.
            ioMock.Setup(io => io.ReadFile(It.IsAny<string>())).Returns(Resources.EndPoint);
            _target = new SmpXmlImporter(ioMock.Object);
        }

        #endregion

        #region Test Methods
        [Test]
        public void FileDescriptions_ExpectedSoftMaxProXMLFormat()
        {
            Assert.AreEqual("XML Format", _target.GetFileDescription());
        }

        [Test]
        public void FileExtension_Expectedxml()
        {
            Assert.AreEqual("xml", _target.GetFileExtension());
        }

        [Test]
        public void GetParser_ExpectNotNull()
        {
            Assert.IsNotNull(_target.GetParser());
        }
        #endregion
    }
}
