/*
 * Loads a legacy .pda protocol file into serializable document data, using a converter bound to
 * the shared Flex3Model. It then checks the reader start-read commands built for chosen indices
 * against stored baseline text files. Setup gives every test a new model, so an AirGap value set
 * in one test never reaches another. Each test follows the same order: convert the file, assert
 * the data is not null, set AirGap, then verify.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using GALRARIX.DeviceInterface;
using NUnit.Framework;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Readers;
using SoftMaxPro.ReadersFlex3;
using Flex3Model = global::SoftMaxPro.ReadersFlex3.Flex3Model;

namespace ReadersFlex3_Test
{
  /// <summary>
  ///  Purpose:  Verify that the Flex3 version 2.61 implementation consistently orders commands
  ///  between the following reading types:  
  ///  
  ///  1)  Point by Point(nonflex) vs Flexible(flex)
  ///  2)  Fluorescence Intensity vs Fluorescence Polarization(FP)
  ///  3)  Bottom Read vs Collect while reading FP
  ///  4)  Dual wavelength vs finger action
  ///  
  ///  NOTE:  Airgap is set to zero to disable airgap command output
  ///  </summary>
  [TestFixture]
  public partial class Flex3CommandBuilderTest
  {
    Flex3Model _mModel;

    [SetUp]
    public void Setup()
    {
      _mModel = new Flex3Model();
    }

    [Test]
    public void GetPlateStartReadCommands_NonFlexWithFluidicsTest()
    {
      const string inputNonFlexFile = @"TestData\Non-FlexReads\NonFlexWithFluidic.pda";

      // A failed conversion returns null instead of throwing, so the next assertion stops the test
      // before verification runs.
      SerializableDocumentData documentData = GetSerializableDocumentData(inputNonFlexFile);
      Assert.That(documentData, Is.Not.Null);

      // This is set after conversion so that the zero is in place for every verify call that
      // follows.
      _mModel.AirGap = 0;
      VerifyGetNonFlexStartReadCommands(documentData, 0, 0, @"TestData\Non-FlexReads\NonFlexWithFluidic-Plate1Commands.txt");
      // Only the second index changes from 0 to 1 compared with the call above, and it is paired
      // with the Plate2 baseline instead of Plate1.
      VerifyGetNonFlexStartReadCommands(documentData, 0, 1, @"TestData\Non-FlexReads\NonFlexWithFluidic-Plate2Commands.txt");
      // Uses the same indices as the previous call but a different verify method, checked against
      // a separate after-transfers baseline.
      VerifyGetNonFlexStartReadAfterTransfersCommands(documentData, 0, 1, @"TestData\Non-FlexReads\NonFlexWithFluidic-Plate2CommandsAfterTransfers.txt");
    }

    [Test]
    public void GetPlateStartReadCommands_FlexTest()
    {
      const string inputFlexFile = @"TestData\FlexReads\FlexTest1.pda";

      SerializableDocumentData documentData = GetSerializableDocumentData(inputFlexFile);
      Assert.That(documentData, Is.Not.Null);

      _mModel.AirGap = 0;
      VerifyGetStartFlexReadCommands(documentData, 0, 0, 0, @"TestData\FlexReads\FlexTest1-Plate5Commands.txt");
    }

    [Test]
    public void GetPlateStartReadCommands_FlexReads_CompoundPlateInformationTest()
    {
      const string compoundInformationFlexFile = @"TestData\FlexReads\Flex-Fl.pda";

      SerializableDocumentData documentData = GetSerializableDocumentData(compoundInformationFlexFile);
      Assert.That(documentData, Is.Not.Null);

      _mModel.AirGap = 0;
      // These eight calls cover every pair of the second index from 0 to 3 and the third index 0
      // or 1, each with its own baseline.
      VerifyGetStartFlexReadCommands(documentData, 0, 0, 0, @"TestData\FlexReads\FlexFl-plate1a.txt");
      VerifyGetStartFlexReadCommands(documentData, 0, 0, 1, @"TestData\FlexReads\FlexFl-plate1b.txt");
      VerifyGetStartFlexReadCommands(documentData, 0, 1, 0, @"TestData\FlexReads\FlexFl-plate2a.txt");
      VerifyGetStartFlexReadCommands(documentData, 0, 1, 1, @"TestData\FlexReads\FlexFl-plate2b.txt");
      VerifyGetStartFlexReadCommands(documentData, 0, 2, 0, @"TestData\FlexReads\FlexFl-plate3a.txt");
      VerifyGetStartFlexReadCommands(documentData, 0, 2, 1, @"TestData\FlexReads\FlexFl-plate3b.txt");
      VerifyGetStartFlexReadCommands(documentData, 0, 3, 0, @"TestData\FlexReads\FlexFl-plate4a.txt");
      VerifyGetStartFlexReadCommands(documentData, 0, 3, 1, @"TestData\FlexReads\FlexFl-plate4b.txt");
    }

    // Convert the StartRead commands to a single string, same structure as is stored in the test (baseline) file
    string CommandsToString(Collection<ReaderCommand> commands)
    {
      var builder = new StringBuilder();

      foreach (ReaderCommand command in commands)
      {
        // AppendLine ends every command with the environment newline, including the last one, so
        // an empty collection yields an empty string.
        builder.AppendLine(command.CommandString);
      }

      return builder.ToString();
    }

    SerializableDocumentData GetSerializableDocumentData(string fileName)
    {
      var fileConverter = new LegacyDataFileConverter.FileConverter();

      switch (fileConverter.Convert(fileName, _mModel))
      {
        case LegacyDataFileConverter.ConvertResult.Success:
        // A conversion that finishes with warnings still counts as usable; any other result
        // returns null.
        case LegacyDataFileConverter.ConvertResult.SuccessWithWarning:
          return fileConverter.GetSerializableDocumentData();
        default:
          return null;
      }
    }
  }
}
