/*
 * Tests TimePointMetaDataXml, which reads the KineticSettings block of an InstrumentSettings
 * element and reports run time and kinetic interval in seconds. The cases show the duration
 * formats accepted: a bare number is seconds, one colon means minutes:seconds and two colons mean
 * hours:minutes:seconds. Unparsable text is rejected during construction.
 */
using System;
using GALRARIX.FileImport.Xml.MetaData;
using GALRARIX.Import.Interfaces;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test.Metadata
{
    [TestFixture]
    class TimePointMetaDataXmlTests
    {
        const String Example = @"<InstrumentSettings>   
        <KineticSettings>
          <RunTime>10:00</RunTime>
          <KineticInterval>0:36</KineticInterval>
          <Reads>17</Reads>
        </KineticSettings>       
      </InstrumentSettings>";

        const String ExampleWithHours = @"<InstrumentSettings>   
        <KineticSettings>
          <RunTime>1:10:00</RunTime>
          <KineticInterval>17</KineticInterval>
          <Reads>17</Reads>
        </KineticSettings>       
      </InstrumentSettings>";

        const String BadExample = @"<InstrumentSettings>   
        <KineticSettings>
          <RunTime>Cheese</RunTime>
          <KineticInterval>17</KineticInterval>
          <Reads>17</Reads>
        </KineticSettings>       
      </InstrumentSettings>";

        [Test]
        public void GetRunTimeInSeconds_ExampleWith10Colon00_Expect600()
        {
            var target = new TimePointMetaDataXml(System.Xml.Linq.XElement.Parse(Example));

            // 10:00 is 10 minutes, so 10 × 60 = 600 seconds.
            Assert.AreEqual(600,target.GetRunTimeInSeconds());
        }

        [Test]
        public void GetRunTimeInSeconds_ExampleWith1Colon10Colon00_Expect4200()
        {
            var target = new TimePointMetaDataXml(System.Xml.Linq.XElement.Parse(ExampleWithHours));

            // 1:10:00 gives 1 × 3600 + 10 × 60 = 4200 seconds.
            Assert.AreEqual(4200, target.GetRunTimeInSeconds());
        }

        [Test]
        public void GetTimeIntervalInSeconds_ExampleWithOnly17_Expect17()
        {
            var target = new TimePointMetaDataXml(System.Xml.Linq.XElement.Parse(ExampleWithHours));

            // A value without a colon is taken as seconds, so 17 stays 17.
            Assert.AreEqual(17, target.GetTimeIntervalInSeconds());
        }

        [Test]
        public void GetRunTimeInSeconds_ExampleWith36_Expect36()
        {
            var target = new TimePointMetaDataXml(System.Xml.Linq.XElement.Parse(Example));

            // The interval 0:36 is 0 minutes and 36 seconds, which is 36 seconds.
            Assert.AreEqual(36, target.GetTimeIntervalInSeconds());
        }

        [Test]
        [ExpectedException(typeof(ImportException))]
        public void Constructor_UsingCorruptedExample_ExpectImportException()
        {
            // The RunTime text 'Cheese' cannot be parsed, and the constructor itself throws
            // ImportException, so parsing happens before any getter is called.
            new TimePointMetaDataXml(System.Xml.Linq.XElement.Parse(BadExample));
        }
    }
}
