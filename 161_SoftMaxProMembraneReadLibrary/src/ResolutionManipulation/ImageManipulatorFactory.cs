using System;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    internal class ImageManipulatorFactory
    {
        internal static IImageManipulator Generate()
        {
            // Check if Windows OS Version is Windows XP
            if (System.Environment.OSVersion.Version.Major == 5 && System.Environment.OSVersion.Version.Minor == 1)
            {
                // Using Native Wpf Methods
                return new ImageManipulatorWpf();
            }

            // Using Gdi+
            return new ImageManipulatorGdiPlus();
        }
    }
}
