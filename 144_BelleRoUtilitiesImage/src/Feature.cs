using System.Collections.Generic;
using System.Windows.Media;
using BelleRo.Utilities.BaseTypes;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.Image
{
  /// <summary>
  /// Feature made of pixel runs that is rendered using one color. 
  /// </summary>
  public class Feature : IMemoryConsumer
  {
    public Color Color
    {
      get
      {
        return _color;
      }
      // Any assignment, even of the same color, marks the feature for repainting.
      set
      {
        _color = value;
        ShouldBePainted = true;
      }
    }

    /// <summary>
    /// The list is held by reference, so later changes by the caller show up here and in
    /// AdjustPosition.
    /// </summary>
    public IList<PixelRun> RunList { get; private set; }

    // 4 byte integer for storing color
    const long _ColorSize = sizeof(int);

    // Two integers for coordinates and two integers for size
    const long _RunSize = sizeof(int) + sizeof(int) + sizeof(int) + sizeof(int);  


    /// <summary>
    /// Move feature's pixel co-ordinates by <paramref name="deltaX"/> for the x-position and by <paramref name="deltaY"/>
    /// for the y co-ordinate.    
    /// </summary>    
    public void AdjustPosition(int deltaX, int deltaY)
    {
      foreach (PixelRun run in RunList)
      {
        run.AdjustPosition(deltaX, deltaY);
      }
    }

    internal bool ShouldBePainted
    {
      get;
      set;
    }

    public Feature(Color color, IList<PixelRun> runList)
    {
      _color = color;
      RunList = runList;
      ShouldBePainted = false;
    }

    public long MemoryConsumptionInBytes
    {
      get 
      {
        // Estimate only: 4 bytes for the color plus 16 per run; e.g. 10 runs give 4 + 160 = 164
        // bytes.
        return _ColorSize + RunList.Count * _RunSize;
      }
    }

    Color _color;
  }
}
