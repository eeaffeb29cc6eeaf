using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using DataTable = System.Data.DataTable;

namespace BelleRo.Data.Export
{
  /// <summary>
  /// This interface defines a class that is able to export data from Field Data Viewers to PowerPoint
  /// </summary>
  [Export(typeof(IPowerPointDataExporter))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class PowerPointDataExporter : IPowerPointDataExporter
  {
    #region Private Fields
    /// <summary>
    /// Kept across exports so every slide goes into the same PowerPoint instance and presentation.
    /// </summary>
    private Microsoft.Office.Interop.PowerPoint.Application _runningInstance;
    private Presentation _presentation;
    #endregion // Private Fields

    #region IDataExporter Members
    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize()
    { }

    /// <summary>
    /// Shutdowns this instance.
    /// </summary>
    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
    public void Shutdown()
    {
      if (_runningInstance != null)
      {
        Marshal.ReleaseComObject(_runningInstance);
        // Both are released together, assuming _presentation was set whenever _runningInstance
        // was.
        Marshal.ReleaseComObject(_presentation);
      }
    }
    #endregion // IDataExporter Members

    #region Private Methods
    private Microsoft.Office.Interop.PowerPoint.Application _GetOpenPowerPointInstance()
    {
      try
      {
        if (_runningInstance == null)
        {
          _runningInstance = new Microsoft.Office.Interop.PowerPoint.Application {Visible = MsoTriState.msoTrue};
        }
      }
      catch (COMException ex)
      {
        ExceptionReporter.Reporter.HandleException(ex);
        _runningInstance = null;
      }

      return _runningInstance;
    }

    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
    private Presentation _GetPresentation()
    {
      Microsoft.Office.Interop.PowerPoint.Application app = _GetOpenPowerPointInstance();

      // If there arent any presentations, then add a new presentation
      Presentations presentations = app.Presentations;
      var presentationFound = false;
      
      //can't use .contains on this object so need to loop manually
      foreach (Object presentation in presentations)
      {
        // Reference comparison shows whether the presentation used before is still open; if the
        // user closed it a new one is added.
        if (presentation == _presentation)
        {
          presentationFound = true;
        }
      }
      
      if (presentations.Count == 0 || _presentation == null || !presentationFound)
      {
        if (_presentation != null)
        {
          Marshal.ReleaseComObject(_presentation);
        }

        // msoTrue opens the new presentation in a visible window.
        _presentation = presentations.Add(MsoTriState.msoTrue);
      }

      return _presentation;
    }

    private String _CreateBitmapFile(BitmapSource bitmap, out double aspectRatio)
    {
      // create a temp file to hold the image until powerpoint has a chance to move it into its own memory block
      string fileNamePath = Path.GetTempPath() + Guid.NewGuid() + ".png";

      //Make the picture's aspect ratio constant
      double widthPixels = bitmap.Width;
      double heightPixels = bitmap.Height;
      if (heightPixels == 0 || widthPixels == 0)
      {
        throw new ArgumentException("Invalid bitmap");
      }

      // Width over height, e.g. 800 by 400 gives 2.0; zero sizes are rejected above to avoid
      // dividing by zero.
      aspectRatio = widthPixels / heightPixels;

      FileStream stream = File.Create(fileNamePath);
      var pngEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
      BitmapFrame frame = BitmapFrame.Create(bitmap);
      pngEncoder.Frames.Add(frame);
      pngEncoder.Save(stream);
      stream.Close();
      stream.Dispose();

      return fileNamePath;
    }

    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
    public void ExportData(string slideTitle, RenderTargetBitmap bitmap)
    {
      if (bitmap == null)
      {
        throw new ArgumentNullException("bitmap");
      }

      double aspectRatio;
      var fileNamePath = _CreateBitmapFile(bitmap, out aspectRatio);
      ExportData(slideTitle, fileNamePath, aspectRatio);
    }

    #region IPowerPointDataExporter Members
    /// <summary>
    ///   This method exports the image whose path is specified in <paramref name="fileNamePath" />
    ///   to a new PowerPoint slide with the specified <paramref name="slideTitle" />.
    ///   The image file is deleted afterwards.
    /// </summary>
    /// <param name = "slideTitle">The title for the slide.</param>
    /// <param name = "fileNamePath">The path of the image file to be inserted.</param>
    /// <param name="aspectRatio">aspect ratio of the bitmap file</param>
    public void ExportData(string slideTitle, string fileNamePath, double aspectRatio)
    {
      if (String.IsNullOrEmpty(slideTitle))
      {
        throw new ArgumentNullException("slideTitle");
      }

      if (String.IsNullOrEmpty(fileNamePath))
      {
        throw new ArgumentNullException("fileNamePath");
      }

      Microsoft.Office.Interop.PowerPoint.Application pptApp = _GetOpenPowerPointInstance();
      if (pptApp == null)
      {
        throw new InvalidOperationException("Unable to open instance of PowerPoint");
      }

      pptApp.Visible = MsoTriState.msoTrue;

      Presentation presentation = _GetPresentation();
      Slide newSlide = null;
      try
      {
        newSlide = _CreateNewSlide(slideTitle, fileNamePath, aspectRatio, presentation);
      }
      catch (Exception ex)
      {
        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
        throw new DataExporterException("Error communicating with PowerPoint while exporting data", ex);
      }
      finally
      {
        if (newSlide != null)
        {
          Marshal.ReleaseComObject(newSlide);
        }

        // The temp image is removed whether or not the slide was created.
        if (File.Exists(fileNamePath))
        {
          File.Delete(fileNamePath);
        }
      }
    }
    #endregion

    private Slide _CreateNewSlide(String slideName, String bmpFileName, Double aspectRatio, _Presentation presentation)
    {
      if (String.IsNullOrEmpty(slideName) || presentation == null)
      {
        throw new ArgumentNullException(slideName);
      }

      if (String.IsNullOrEmpty(bmpFileName))
      {
        throw new ArgumentNullException(bmpFileName);
      }

      if (presentation == null)
      {
        throw new ArgumentNullException("presentation");
      }

      //Get a new slide
      int slideCount = presentation.Slides.Count;
      // Appended as the last slide; the object layout is expected to give exactly a title shape
      // and a content placeholder.
      Slide newSlide = presentation.Slides.Add(slideCount + 1, PpSlideLayout.ppLayoutObject);

      if (newSlide.Shapes.Count != 2)
      {
        throw new DataExporterException("Error in creating PowerPoint Slide");
      }

      // add a text frame for them slide name
      TextRange slideNameRange = newSlide.Shapes[1].TextFrame.TextRange;
      slideNameRange.Text = slideName;

      //Size the textframe nicely
      while (slideNameRange.BoundHeight > newSlide.Shapes[1].Height || slideNameRange.BoundWidth > newSlide.Shapes[1].Width)
      {
        // Font shrinks one point at a time until the title text fits inside the title shape.
        slideNameRange.Font.Size -= 1;
      }

      var shape = newSlide.Shapes[2];
      if (shape.Width <= 0 || shape.Height <= 0)
      {
        throw new DataExporterException("Invalid shape for inserting picture to PowerPoint slide");
      }

      // The content placeholder only sets the picture's size and position; the placeholder itself
      // is left on the slide.
      var shapeBoundRatio = shape.Width / shape.Height;

      float pictureHeight;
      float pictureWidth;

      // Set picture height and width to fit in the guid object and keep the original image aspect ratio

      // If aspect ratio of the image is smaller than the object then 
      // set picture height to the object's height and width proportional to object's original aspect ratio
      if (aspectRatio < shapeBoundRatio)
      {
        pictureWidth = (float) (shape.Height*aspectRatio);
        pictureHeight = shape.Height;
      }
      else
      {
        // else set width to the object's width and height proportional to the it's original 
        pictureHeight = (float) (shape.Width/aspectRatio);
        pictureWidth = shape.Width;
      }

      // Centred horizontally in the placeholder and aligned to its top; the file is embedded, not
      // linked, so it can be deleted afterwards.
      newSlide.Shapes.AddPicture(bmpFileName, MsoTriState.msoFalse, MsoTriState.msoTrue,
          shape.Left + (shape.Width/2) - (pictureWidth/2), shape.Top, pictureWidth, pictureHeight);

      return newSlide;
    }

    #endregion // Private Methods
  }
}
