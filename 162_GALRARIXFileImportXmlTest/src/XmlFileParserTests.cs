/*
 * Checks that parsing the EndPoint resource through XmlFileParser over a mocked reader yields
 * exactly one data set. Setup builds both an SmpXmlImporter and an XmlFileParser on the same
 * mocked reader, and the test calls the parser.
 */
using System;
using System.Linq;
using GALRARIX.Import.Interfaces;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class XmlFileParserTests
    {
        private SmpXmlImporter _importer;
        private XmlFileParser _target;
        private const string FilePath = "SomeFilePath";

        [SetUp]
        public void Setup()
        {
            var mockFileIo = new Mock<IFileIo>();
            mockFileIo.Setup(io => io.ReadFile(FilePath)).Returns(Properties.Resources.EndPoint);
            _importer = new SmpXmlImporter(mockFileIo.Object);
            _target = new XmlFileParser(mockFileIo.Object);
        }

        [Test]
        public void FileDescriptions_ExpectedSoftMaxProXMLFormat()
        {
            var importData = _target.ParseFile(FilePath);
            // Count walks the whole returned sequence, so every data set the parser yields is
            // counted.
            Assert.AreEqual(1, importData.Count());
        }
    }
}
