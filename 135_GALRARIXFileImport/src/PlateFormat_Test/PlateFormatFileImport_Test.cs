/*
 * Checks that a new PlateFormatFileImport reports its feature id, name, file extension and
 * description from the resource strings, and hands out a PlateFormatFileParser.
 */
using NUnit.Framework;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.PlateFormat;
using GALRARIX.FileImport.PlateFormat.Properties;
using GALRARIX.Import.FileBased.Interfaces;
using Moq;

namespace GALRARIX.FileImport.PlateFormat_Test
{
	[TestFixture]
	public class PlateFormatFileImport_Test
	{
		[Test]
		public void TestEntitlementIdAndOtherConstants()
		{
			var testee = new PlateFormatFileImport();
			Assert.That (testee.GetFeatureId (), Is.EqualTo (9));
			Assert.That (testee.GetFeatureName (), Is.EqualTo (Resources.PlateFormatFileImport_FeatureName_txt));
			Assert.That (testee.GetFileExtension (), Is.EqualTo (Resources.PlateFormatFileImport_FileExtension_txt));
			Assert.That (testee.GetFileDescription (), Is.EqualTo (Resources.PlateFormatFileImport_FileDescription_txt_));
			// InstanceOf also passes for a subclass of PlateFormatFileParser, so this checks the
			// type family, not the exact type.
			Assert.That (testee.GetParser (), Is.InstanceOf (typeof (PlateFormatFileParser)));
		}
	}
}
