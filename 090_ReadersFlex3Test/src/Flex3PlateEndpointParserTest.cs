/*
 * Feeds reader response text, read from test data files or written inline, to
 * Flex3PlateEndpointParser and checks what its constructor leaves behind: ColumnIndex, ParsedData
 * and Checksum. ParsedData is indexed by wavelength, then row key, then column key, and each entry
 * holds a Value and a Time. The checksum tests use small inputs that differ in one feature at a
 * time, so each one shows which part of the text decides between NotAvailable, Fail and Pass.
 */
using System.Collections.ObjectModel;
using System.IO;
using NUnit.Framework;
using SoftMaxPro.Readers;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersFlex3;

namespace ReadersFlex3_Test
{
  [TestFixture]
  public class Flex3PlateEndpointParserTest
  {
    [SetUp]
    public void Setup()
    {
    }

    [Test]
    public void Test_ParseColumn3Data()
    {
      string inputData = File.OpenText(@"TestData/FlexFluoDataColumn31Wavelength4Rows.txt").ReadToEnd();
      int startColumn = 3;
      int endColumn = 6;
      // The last two constructor arguments are the same in every test except the two-wavelength
      // one, where only the large number changes.
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 25473770, 12);
      Collection<WavelengthData> wavelengths = parser.ParsedData;

      // The file named for column 3 gives ColumnIndex 2, and the column 4 file in the next test
      // gives 3, one less than the column in each file name.
      Assert.That(parser.ColumnIndex, Is.EqualTo(2));

      // A single wavelength named "485" is expected. The row keys asserted below run from 3 to 6,
      // the same span as startColumn to endColumn, with one column key per row.
      Assert.That(wavelengths.Count, Is.EqualTo(1));
      Assert.That(wavelengths[0].WavelengthName, Is.EqualTo("485"));

      //Test Row count
      Assert.That(parser.ParsedData[0].Keys.Count, Is.EqualTo(4));

      //Test column count
      Assert.That(parser.ParsedData[0][3].Keys.Count, Is.EqualTo(1));

      //Test values at (3,2) is captured from column index 2, later also assure that other rows have been read.
      Assert.That(wavelengths[0][3][2].Value, Is.EqualTo(0.0508));

      //Test Time
      Assert.That(wavelengths[0][3][2].Time, Is.EqualTo(10.9596));

      //Test values at row 4, Column 2
      Assert.That(wavelengths[0][4][2].Value, Is.EqualTo(0.0446));

      //Test time
      Assert.That(wavelengths[0][4][2].Time, Is.EqualTo(11.1184));

      //Test values 6,2
      Assert.That(wavelengths[0][5][2].Value, Is.EqualTo(0.0456));
      // Row 6 closes the four-row span; its Time is not asserted.
      Assert.That(wavelengths[0][6][2].Value, Is.EqualTo(0.0468));
    }

    [Test]
    public void Test_ParseColumn4Data()
    {
      //ColumnIndex = 3 , data parsed at column location 3
      string inputData = File.OpenText(@"TestData/FlexFluoDataColumn41Wavelength4Rows.txt").ReadToEnd();
      int startColumn = 3;
      int endColumn = 6;
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 25473770, 12);
      Collection<WavelengthData> wavelengths = parser.ParsedData;

      // The values and times are the same as in the column 3 test, but they sit under column key 3
      // instead of 2.
      Assert.That(parser.ColumnIndex, Is.EqualTo(3));

      Assert.That(wavelengths.Count, Is.EqualTo(1));
      Assert.That(wavelengths[0].WavelengthName, Is.EqualTo("485"));

      //Test Row count
      Assert.That(parser.ParsedData[0].Keys.Count, Is.EqualTo(4));

      //Test column count
      Assert.That(parser.ParsedData[0][3].Keys.Count, Is.EqualTo(1));

      //Test values at (3,3) is captured from column index 3, later also assure that other rows have been read.
      Assert.That(wavelengths[0][3][3].Value, Is.EqualTo(0.0508));

      //Test Time
      Assert.That(wavelengths[0][3][3].Time, Is.EqualTo(10.9596));

      //Test values at row 4, Column 3
      Assert.That(wavelengths[0][4][3].Value, Is.EqualTo(0.0446));

      //Test time
      Assert.That(wavelengths[0][4][3].Time, Is.EqualTo(11.1184));

      //Test values 6,3
      Assert.That(wavelengths[0][5][3].Value, Is.EqualTo(0.0456));
      Assert.That(wavelengths[0][6][3].Value, Is.EqualTo(0.0468));
    }

    [Test]
    public void Test_ParseColumn42WavelengthsData()
    {
      //ColumnIndex = 3 , data parsed at column location 3
      string inputData = File.OpenText(@"TestData/Flex2WavelengthsData.txt").ReadToEnd();
      int startColumn = 3;
      int endColumn = 6;
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 28183273, 12);
      Collection<WavelengthData> wavelengths = parser.ParsedData;

      Assert.That(parser.ColumnIndex, Is.EqualTo(3));

      // Two wavelengths in one response come back as two entries, asserted in the order 485 then
      // 355.
      Assert.That(wavelengths.Count, Is.EqualTo(2));

      Assert.That(wavelengths[0].WavelengthName, Is.EqualTo("485"));

      //Test Row count
      Assert.That(parser.ParsedData[0].Keys.Count, Is.EqualTo(4));

      //Test column count
      Assert.That(parser.ParsedData[0][3].Keys.Count, Is.EqualTo(1));

      //Test values at (3,3) for wave lengths 485
      Assert.That(wavelengths[0][3][3].Value, Is.EqualTo(0.0508));
      Assert.That(wavelengths[0][4][3].Value, Is.EqualTo(0.0446));
      Assert.That(wavelengths[0][5][3].Value, Is.EqualTo(0.0468));
      Assert.That(wavelengths[0][6][3].Value, Is.EqualTo(0.0478));

      //Test Time
      Assert.That(wavelengths[0][3][3].Time, Is.EqualTo(33.3954));
      Assert.That(wavelengths[0][4][3].Time, Is.EqualTo(33.5454));

      // The second wavelength uses the same row and column keys as the first, with its own values
      // and later times.
      Assert.That(wavelengths[1].WavelengthName, Is.EqualTo("355"));
      Assert.That(wavelengths[1][3][3].Value, Is.EqualTo(0.0608));
      Assert.That(wavelengths[1][4][3].Value, Is.EqualTo(0.0546));
      Assert.That(wavelengths[1][5][3].Value, Is.EqualTo(0.0668));
      Assert.That(wavelengths[1][6][3].Value, Is.EqualTo(0.0768));

      Assert.That(wavelengths[1][3][3].Time, Is.EqualTo(36.7062));
      Assert.That(wavelengths[1][4][3].Time, Is.EqualTo(36.5454));
    }

    [Test]
    public void Test_CheckSumWithInsufficientData()
    {
      // Nothing follows OK, which gives NotAvailable rather than Fail.
      string inputData = "OK\r\n";
      int startColumn = 3;
      int endColumn = 6;
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 25473770, 12);
      Assert.That(parser.Checksum, Is.EqualTo(ChecksumResult.NotAvailable));
    }

    [Test]
    public void Test_CheckSum2BlankLinesPatternNotFound()
    {
      // There is a data line but no blank line and nothing after it, which still gives
      // NotAvailable.
      string inputData = "OK\r\n>\r\n25524335";
      int startColumn = 3;
      int endColumn = 6;
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 25473770, 12);
      Assert.That(parser.Checksum, Is.EqualTo(ChecksumResult.NotAvailable));
    }

    [Test]
    public void Test_CheckSumNotFound()
    {
      // The whole file has no checksum section; with columns 0 to 7 the result is NotAvailable,
      // not Fail.
      string inputData = File.OpenText(@"TestData/TestDataWithoutChecksum.txt").ReadToEnd();
      int startColumn = 0;
      int endColumn = 7;
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 25473770, 12);
      Assert.That(parser.Checksum, Is.EqualTo(ChecksumResult.NotAvailable));
    }

    [Test]
    public void Test_CheckSumIsNonNumeric()
    {
      // A blank line is present, but the line after it is not a number, which gives NotAvailable
      // rather than Fail.
      string inputData = "OK\r\n>\r\n25524335\r\n\r\nabcd\r\n";
      int startColumn = 0;
      int endColumn = 7;
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 25473770, 12);
      Assert.That(parser.Checksum, Is.EqualTo(ChecksumResult.NotAvailable));
    }

    [Test]
    public void Test_InvalidCheckSum()
    {
      // This has the same layout and arguments as the passing test below and differs only in the
      // line after the blank line (125 here, 226 there), so that value alone turns Pass into Fail.
      string inputData = "OK\r\n>\r\n12345\r\n\r\n125\r\n>\r\n";
      int startColumn = 0;
      int endColumn = 7;
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 25473770, 12);
      Assert.That(parser.Checksum, Is.EqualTo(ChecksumResult.Fail));
    }

    [Test]
    public void Test_ValidCheckSum()
    {
      string inputData = "OK\r\n>\r\n12345\r\n\r\n226\r\n>\r\n";
      int startColumn = 0;
      int endColumn = 7;
      var parser = new Flex3PlateEndpointParser(inputData, startColumn, endColumn, 25473770, 12);
      Assert.That(parser.Checksum, Is.EqualTo(ChecksumResult.Pass));
    }
  }
}
