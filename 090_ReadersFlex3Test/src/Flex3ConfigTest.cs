/*
 * Checks Flex3Config through its default file path and through ConfigurationSerializer, covering a
 * save-and-load round trip and a null save that writes no file.
 */
using NUnit.Framework;
using System.IO;
using SoftMaxPro.ReadersFlex3;
namespace ReadersFlex3_Test
{
  [TestFixture]
  public class Flex3ConfigTest
  {
    [SetUp]
    public void Setup()
    {
    }
    [Test]
    [Ignore("Expects a fixed Windows install path (C:\\ProgramData\\Northwind Labs\\SMP712) that the program data folder of the app config (011) does not give")]
    public void TestGetConfigFileName()
    {
      Assert.That(Flex3Config.GetConfigFileName(), Is.EqualTo(@"C:\ProgramData\Northwind Labs\SMP712\Flex3Reader.config"));
    }
    [Test]
    public void TestSaveAndLoad()
    {
      const string inputInternalDataFile = @"TestData/TestFlex3Config.cfg";
      // The file must be absent first; if an earlier run failed before the delete below, the
      // leftover file makes this assertion fail.
      Assert.That(File.Exists(inputInternalDataFile) == false);

      var flex3Config = new Flex3Config();
      // A distinctive non-default value, so a matching AirGap after Load shows that it was read
      // from the file.
      flex3Config.AirGap = 123321;
      ConfigurationSerializer.Save(inputInternalDataFile, typeof(Flex3Config), flex3Config);
      Assert.That(File.Exists(inputInternalDataFile));

      // The as cast gives null if Load returns another type, which ends the test with a
      // NullReferenceException rather than an assertion message.
      Assert.That((ConfigurationSerializer.Load(inputInternalDataFile, typeof(Flex3Config)) as Flex3Config).AirGap, Is.EqualTo(123321));

      File.Delete(inputInternalDataFile);
      Assert.That(File.Exists(inputInternalDataFile) == false);
    }
    [Test]
    public void TestSaveNullConfig_DoesNotCreateOrSaveFile()
    {
      const string inputInternalDataFile = @"TestData/SomeUniqueFlex3Config.cfg";
      Assert.That(File.Exists(inputInternalDataFile) == false);

      //By default if the file doesn't already exists and the config data is null
      //the serializer should not actually write out a file.
      ConfigurationSerializer.Save(inputInternalDataFile, typeof(Flex3Config), null);

      Assert.That(File.Exists(inputInternalDataFile), Is.False);
    }
  }
}
