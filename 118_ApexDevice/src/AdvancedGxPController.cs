/*
 * Reports the GxP lock as on exactly when a marker file exists in the template directory, checking
 * the disk again on each read.
 */
using System.IO;

namespace Apex.Device{
	public class AdvancedGxPController : IAdvancedGxPController {

        public static IAdvancedGxPController Generate()
		{
			return new AdvancedGxPController();
		}

        public bool IsLocked
        {
			get
			{
				return File.Exists(mFileName);
			}
        }

	    private string mFileName = Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + "GxPModeIsOn.txt";
	}
}
