/*
 * Declares the display settings for membrane images (inversion, scaling, log, lookup table,
 * subtraction, crop rectangle and resolution name) with string serialization and ICloneable
 * copying.
 */
using System;
using System.Windows;

namespace SoftMaxPro.MembraneReadLibrary.DisplayOptions {
  /// <summary>
  /// represents all available configuration options for displayed images  
  /// </summary>
  public interface IMembraneImageDisplayOptions : ICloneable {
    bool Invert { get; set; }
    bool IsScale { get; set; }
    bool IsLog { get; set; }
    string LookupTable { get; set; }
    int SubtractValue { get; set; }
    Rect CropRect { get; set; }
    bool IsCropRectEmtpy { get; }
    string Serialize();
    string SelectedImageResolution { get; set; } 
  }
}
