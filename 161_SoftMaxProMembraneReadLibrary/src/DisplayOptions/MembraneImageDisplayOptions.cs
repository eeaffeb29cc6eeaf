using System;
using System.IO;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

namespace SoftMaxPro.MembraneReadLibrary.DisplayOptions
{
  /// <summary>
  /// configure all image manipulations required for the membran images
  /// </summary>
  public class MembraneImageDisplayOptions : IMembraneImageDisplayOptions
  {
    /// <summary>
    /// Creates a new instance of the membran display options by using the
    /// internal xml-parser. 
    /// Serialization and deserialization is handled by this library.
    /// </summary>
    /// <param name="serializedParameters">The current serialized parameters. If the parameter are null or empty, a new instance of the membran display options will be returned.</param>
    public static IMembraneImageDisplayOptions Generate(string serializedParameters)
    {
      // Null or empty input gives the defaults, and no XML is parsed.
      if (string.IsNullOrEmpty(serializedParameters))
      {
        return Generate();
      }

      try
      {
        // If the XML root is a different type, the as cast gives null and null is returned.
        return GetXmlSerializer().Deserialize(new StringReader(serializedParameters)) as MembraneImageDisplayOptions;
      }
      catch (InvalidOperationException)
      {
        // XML that cannot be read falls back to the defaults instead of throwing.
        return new MembraneImageDisplayOptions();
      }
    }

    public static IMembraneImageDisplayOptions Generate()
    {
      return new MembraneImageDisplayOptions();
    }

    private MembraneImageDisplayOptions()
    {
      this.Invert = false;
      // By default images are scaled and log-transformed, with a "Low" resolution and no crop.
      this.IsScale = true;
      this.IsLog = true;
      this.LookupTable = string.Empty;
      this.SubtractValue = 0;
      // A zero-size rect at the origin, so IsCropRectEmtpy starts out true.
      this.CropRect = new Rect(new Size(0, 0));
      SelectedImageResolution = "Low";
    }

    #region IMembranImageDisplayOptions Members

    /// <summary>
    /// inverts all pixel of the image
    /// </summary>
    public bool Invert
    {
      get;
      set;
    }

    /// <summary>
    /// states if the well data will be scaled to 0 ... 65535 for each frame
    /// </summary>
    public bool IsScale
    {
      get;
      set;
    }

    /// <summary>
    /// states if the well data will be a log() value
    /// </summary>
    public bool IsLog
    {
      get;
      set;
    }

    /// <summary>
    /// the path and filename to a look-up table file
    /// </summary>
    public string LookupTable
    {
      get;
      set;
    }

    /// <summary>
    /// a value that will be subtracted from all pixels of the frame
    /// </summary>
    public int SubtractValue
    {
      get;
      set;
    }

    /// <summary>
    /// an empty rect, the image won't be cropped. A rect with an area greater then 0, the selected
    /// region will be cropped from the image.
    /// </summary>
    public Rect CropRect
    {
      get;
      set;
    }

    /// <summary>
    /// True if the crop area is not set or empty
    /// </summary>
    public bool IsCropRectEmtpy
    {
      get
      {
        // Written as !(area > 0) so that a zero or NaN area counts as empty.
        return !(CropRect.Width * CropRect.Height > 0);
      }
    }

    public string SelectedImageResolution
    {
      get;
      set;
    }

    #endregion

    public override string ToString()
    {
      return this.Serialize();
    }

    /// <summary>
    /// Get the current configuration as a xml-string
    /// </summary>
    /// <returns>An xml-string, that represents the current configuration</returns>
    public string Serialize()
    {
      var xmlSerializer = GetXmlSerializer();
      StringWriter sw = new StringWriter();
      using (XmlWriter xw = XmlWriter.Create(sw, new XmlWriterSettings {Indent = false}))
      {
        xmlSerializer.Serialize(xw, this);
        // The string is read inside the using block, before the writer is disposed and flushed.
        return sw.ToString();
      }
    }

    private static XmlSerializer GetXmlSerializer()
    {
      // A new serializer is built on every call.
      return new XmlSerializer(typeof(MembraneImageDisplayOptions));
    }

    #region Implementation of ICloneable

    public object Clone()
    {
        // A deep copy made by an XML round trip; properties that are not serialized are reset to
        // their defaults.
        return MembraneImageDisplayOptions.Generate(this.Serialize());
    }

    #endregion
  }
}
