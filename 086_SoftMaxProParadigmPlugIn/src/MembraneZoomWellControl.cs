using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Media.Imaging;
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.MembraneReadLibrary.Utilities;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ParadigmPlugIn
{
	/// <summary>
	/// The control has no UI of its own; its only action opens the well's image in the program
	/// registered for that file type.
	/// </summary>
	class MembraneZoomWellControl : IZoomWellControlVer1
	{
		private const string c_controlID = "ParadigmPlugIn.MembraneZoomWellControl";
		/// <summary>
		/// The extension without a leading dot picks the default icon for TIFF files.
		/// </summary>
		private const string c_imageExt = "tif";
		
		public void Dispose()
		{
		}

		public bool IsUserControl
		{
			get { return false; }
		}

		public bool IsWindow
		{
			get { return false; }
		}

		/// <summary>
		/// No settings, so no UI.
		/// </summary>
		/// <param name="zoomWellControlSettings"></param>
		/// <returns></returns>
		public IDisposable GetWellControlUI(IZoomWellControlSettings zoomWellControlSettings)
		{
			return null;
		}

		/// <summary>
		/// no settings, so return nothing
		/// </summary>
		public string GetSerializedSettings { get { return String.Empty; } }

		/// <summary>
		/// no settings, so return nothing
		/// </summary>
		public string ControlUniqueID { get { return String.Empty;} }

		/// <summary>
		/// True makes the host call CustomActionExecute instead of asking for a control UI.
		/// </summary>
		public bool IsCustomAction { get { return true; }}

		public void CustomActionExecute(IZoomControlCustomActionSettings actionSettingsSettings)
		{
			// A null argument is ignored.
			if(actionSettingsSettings == null) return;
			try
			{
				// Process.Start opens the image in the shell's default program. A missing file, a
				// missing association or a bad path is logged, and nothing is shown to the user.
				System.Diagnostics.Process.Start(MembraneDataFolderUtility.GetImagePath(actionSettingsSettings.GetPlateInfo()));
			} 
			catch(FileNotFoundException e)
			{
				LoggerHelper.Debug(e.Message, false);
			}
			catch (InvalidOperationException e)
			{
				LoggerHelper.Debug(e.Message, false);
			}
			catch (Win32Exception e)
			{
				LoggerHelper.Debug(e.Message, false);
			}
		}

		public BitmapImage SmallBitmap()
		{
			try
			{
				// A null icon and a failed icon load both end in a null return, so callers must
				// allow for no icon.
				var imageFile = ImageUtilitiy.GetFileExtensionDefaulBitmap(c_imageExt);
				if (imageFile != null)
				{
					return imageFile;
				}
			}
			catch (Exception e)
			{
				LoggerHelper.Debug("Bitmap creation failed: " + e, false);
			}
			return null;
		}

		/// <summary>
		/// Description text of the CustomActionText or GetWellControlUI button
		/// </summary>
		public string Description { get { return Resources.OpenImageTooltip; } }

		/// <summary>
		/// A Unique identifier for this instance of the IZoomWellControl, independent of place or time.
		/// Use this if the UI of the control can be customized by future versions of this plug-in.
		/// <remarks>If the OperationID is processType specific, be sure to include a indicator of readerType </remarks>
		/// </summary>
		public string OperationID { get { return c_controlID; } }

		/// <summary>
		/// Name of the plate trait in SoftMax Pro
		/// </summary>
		public string Name { get { return Resources.MembraneDataViewOperationName; } }
	}
}
