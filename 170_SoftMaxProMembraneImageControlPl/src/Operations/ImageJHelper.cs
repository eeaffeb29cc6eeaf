/*
 * Finds an ImageJ copy installed in an "ImageJ" folder under the application path, and reads its
 * icon. Missing folders and files are reported as empty strings rather than exceptions, and
 * IsImageJInstalled tests for that empty string. IsImageJNotExternalViewer compares the ImageJ
 * icon with the icon of the program associated with Tif files, and treats any difference as
 * "ImageJ is not the external viewer".
 */
using SoftMaxPro.MembraneReadLibrary.Utilities;
using SoftMaxPro.Utilities;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  public static class ImageJHelper
  {
    private static readonly string IMAGEJ_EXE_NAME = "imagej.exe";
    private static readonly string IMAGEJ_DIR_NAME = "ImageJ";

    public static string GetSmpInstalledImageJPath()
    {
      // The trailing backslash lets GetSMPInstalledImageJ append the exe name directly to this
      // path.
      string imageJPath = ApplicationSettingsHelper.GetApplicationPathString + IMAGEJ_DIR_NAME + "\\";
      return (Directory.Exists(imageJPath) ? imageJPath : string.Empty);
    }

    public static bool IsImageJNotExternalViewer()
    {
      // Doing a straight comparison with pixel comparison does not work.
      // If the different ones are different, then assume it is not.
      BitmapImage imageJIcon = GetSMPInstalledImageJIcon();
      BitmapImage externalViewerIcon = ImageUtilitiy.GetBitmapForIconOfPath(ImageUtilitiy.GetFullNameOfIconForSelectedFileExtensionAssociation(FileExtension.Tif));
      // A match of the two icons is taken as a sign that ImageJ is the viewer, so this returns
      // true only when the bitmaps differ.
      return !ImageUtilitiy.AreBitmapsEqual(imageJIcon, externalViewerIcon);
    }

    public static bool IsImageJInstalled()
    {
      return !string.IsNullOrEmpty(GetSMPInstalledImageJ());
    }

    public static string GetSMPInstalledImageJ()
    {
      string imageJPath = GetSmpInstalledImageJPath() + IMAGEJ_EXE_NAME;
      // An empty string here, not null, is the "not installed" signal.
      return (File.Exists(imageJPath) ? imageJPath : string.Empty);
    }

    public static BitmapImage GetSMPInstalledImageJIcon()
    {
      // Any exception thrown while extracting or converting the icon is written to trace and
      // swallowed, and null is returned. Null is also returned when no icon comes back.
      try
      {
        Icon windowsIcon = Icon.ExtractAssociatedIcon(GetSMPInstalledImageJ());
        if (windowsIcon != null)
        {
          return ImageUtilitiy.ToBitmapImage(windowsIcon.ToBitmap());
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Error reading registry SMP: " + ex.Message);
      }

      return null;
    }
  }
}
