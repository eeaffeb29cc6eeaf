using System.Linq;
using System.Windows;
using System.Windows.Media;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.WellControls.ViewModel
{
  /// <summary>
  /// Each well holds two independent options, one per half. The selection state goes to whichever
  /// side UpdatingLeft names, and each half is drawn in that option's colour or left transparent.
  /// </summary>
  public class DualSelectionWellVM : WellControlViewModel
  {
    /// <summary>
    /// First option for the well. Left filled if true, right filled if false. Top or Bottom for vertical filled
    /// </summary>
    private bool _leftOption;

    /// <summary>
    /// Second option for the well. Left filled if true, right filled if false. Top or Bottom for vertical filled
    /// </summary>
    private bool _rightOption;

    /// <summary>
    /// a marker used to show formatted data
    /// </summary>
    private bool bHasData;

    /// <summary>
    /// b/g color used when neither the left or right options are marked
    /// </summary>
    private System.Windows.Media.Color UnselectedColor = Colors.Transparent;

    /// <summary>
    /// Initializes a new instance of the <see cref="DualSelectionWellVM"/> class.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="rows">The rows.</param>
    /// <param name="columns">The columns.</param>
    public DualSelectionWellVM(int index, int rows, int columns) : base(index, rows, columns)
    {
      // Every constructor runs the same initialisation, so each well starts with the left side
      // active, the default colours, and a brush.
      InitiaizeColorsAndSelections();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DualSelectionWellVM"/> class.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="wellPlate">The well plate.</param>
    public DualSelectionWellVM(int index, IWellPlate wellPlate) : base(index, wellPlate)
    {
      InitiaizeColorsAndSelections();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DualSelectionWellVM" /> class.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="rows">The rows.</param>
    /// <param name="columns">The columns.</param>
    public DualSelectionWellVM(int row, int column, int rows, int columns) : base(row, column, rows, columns)
    {
      InitiaizeColorsAndSelections();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DualSelectionWellVM"/> class.
    /// </summary>
    /// <param name="row">The well's row index</param>
    /// <param name="column">The well's column index</param>
    /// <param name="wellPlate">The well plate.</param>
    public DualSelectionWellVM(int row, int column, IWellPlate wellPlate) : base(row, column, wellPlate)
    {
      InitiaizeColorsAndSelections();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DualSelectionWellVM" /> class.
    /// </summary>
    /// <param name="well">The well VM.</param>
    public DualSelectionWellVM(WellBase well) : base(well)
    {
      InitiaizeColorsAndSelections();
    }

    /// <summary>
    /// controls whether the left or right options are updated on the change in IsSelected
    /// </summary>
    public bool UpdatingLeft { get; set; }

    /// <summary>
    /// Gets the fill brush.
    /// </summary>
    public System.Windows.Media.Brush FillBrush
    {
      // FillBrush raises a change notification only when a different brush instance is assigned.
      // UpdateFillBrush always builds a new brush, so every rebuild notifies.
      get { return _fillBrush; }
      set
      {
        if (_fillBrush != value)
        {
          _fillBrush = value;
          OnPropertyChanged(nameof(FillBrush));
        }
      }
    }
    System.Windows.Media.Brush _fillBrush;

    /// <summary>
    /// Updates the fill brush based on the left and right options.
    /// </summary>
    private void UpdateFillBrush()
    {
      // An option that is not set draws in UnselectedColor (Transparent), so a well with neither
      // option set shows no fill.
      System.Windows.Media.Color colorL = (LeftOption == true) ? LeftColor : UnselectedColor;
      System.Windows.Media.Color colorR = (RightOption == true) ? RightColor : UnselectedColor;

      // Both stops sit at offset 0.5, so the brush splits hard at the midpoint with no blend: the
      // left half is colorL and the right half is colorR. With LeftOption true and RightOption
      // false and the default colours, the left half is Red and the right half is Transparent.
      LinearGradientBrush fillBrush = new LinearGradientBrush(
        new GradientStopCollection { new GradientStop(colorL, 0.5), new GradientStop(colorR, 0.5) },
        new Point(0.0, 0.5), new Point(1, 0.5));

      //make a horizontal linear fill brush from the left and right colors to apply to the 
      //left and right of the well, respectively. OOTB operation only contains two selections
      //so we'll leave this alone
      //we can make vertical filling by changing the linearbrush points

      //see MSDN description for LinearGradientBrush for details on how these values (locations and order of same) 
      //work to achieve the vertical/horizontal fill, allow for blending, etc.
      FillBrush = fillBrush;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the well is selected to receive the left option.
    /// </summary>
    /// <value>
    ///   <c>true</c> if selected; otherwise, <c>false</c>.
    /// </value>
    public bool LeftOption
    {
      get { return _leftOption; }
      set
      {
        if (_leftOption != value)
        {
          _leftOption = value;
          OnPropertyChanged(nameof(LeftOption));
          // The brush is rebuilt only when the value actually changes, because the equality check
          // above returns early on an unchanged value.
          UpdateFillBrush();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the well is selected to receive the right option.
    /// </summary>
    /// <value>
    ///   <c>true</c> if selected; otherwise, <c>false</c>.
    /// </value>
    public bool RightOption
    {
      get { return _rightOption; }
      set
      {
        if (_rightOption != value)
        {
          _rightOption = value;
          OnPropertyChanged(nameof(RightOption));
          UpdateFillBrush();
        }
      }
    }

    /// <summary>
    /// Gets or sets the color of the left option.
    /// </summary>
    public System.Windows.Media.Color LeftColor
    {
      get { return _leftColor; }
      set
      {
        if (_leftColor != value)
        {
          _leftColor = value;
          // Setting LeftColor only raises change notification and does not rebuild FillBrush, so
          // the well keeps its old colour until an option changes or the selection changes.
          OnPropertyChanged(nameof(LeftColor));
        }
      }
    }
    System.Windows.Media.Color _leftColor;

    /// <summary>
    /// Gets or sets the color of the right option.
    /// </summary>
    public System.Windows.Media.Color RightColor
    {
      get { return _rightColor; }
      set
      {
        if (_rightColor != value)
        {
          _rightColor = value;
          OnPropertyChanged(nameof(RightColor));
        }
      }
    }
    System.Windows.Media.Color _rightColor;

    /// <summary>
    /// Clears this instance. 
    /// </summary>
    public override void Clear()
    {
      // base.Clear runs first; if it clears the selection, OnIsSelectedChanged may already have
      // reset the active option. ClearData then resets both options and the data flag whatever the
      // result of that step.
      base.Clear();

      //in addition to the well selection, clear out the data
      ClearData();
    }

    /// <summary>
    /// Clears the well's data
    /// </summary>
    public void ClearData()
    {
      LeftOption = false;
      RightOption = false;
      // bHasData is reset here and read by HasData; within this class nothing sets it to true.
      bHasData = false;
    }

    /// <summary>
    /// Determines whether this instance has data.
    /// </summary>
    /// <returns><c>true</c> if the well is holding the required data false if not</returns>
    public bool HasData()
    {
      return bHasData;
    }

    /// <summary>
    /// Initiaizes the color of the left and right 
    /// </summary>
    private void InitiaizeColorsAndSelections()
    {
      // UpdatingLeft starts as true, so a new well sends selection changes to LeftOption until the
      // caller switches sides.
      UpdatingLeft = true;
      _leftColor = Colors.Red;
      _rightColor = Colors.Blue;

      // The colours are written to their fields so no notification is raised while the object is
      // being built, and this call gives the well a brush before any option is set.
      UpdateFillBrush();
    }

    /// <summary>
    /// Sets the color for option left for 2 option component
    /// </summary>
    /// <param name="colorL">The color l.</param>
    public void SetColorForOptionL(System.Windows.Media.Color colorL)
    {
      // This writes the backing field directly, so there is no change notification and no redraw
      // until the next UpdateFillBrush call.
      _leftColor = colorL;
    }

    /// <summary>
    /// Sets the color for option right for 2 option component
    /// </summary>
    /// <param name="colorR">The color right.</param>
    public void SetColorForOptionR(System.Windows.Media.Color colorR)
    {
      _rightColor = colorR;
    }


    /// <summary>
    /// Called when OptionLHasChanged is changed..
    /// </summary>
    /// <returns></returns>
    protected virtual void OnOptionLChanged(bool newValue)
    {
    }

    /// <summary>
    /// Called when OptionRHasChanged is changed.
    /// </summary>
    /// <returns></returns>
    protected virtual void OnOptionRChanged(bool newValue)
    {
    }


    /// <summary>
    /// Updates the left and right selections.
    /// </summary>
    /// <param name="oldIsSelected">if set to <c>true</c> [old is selected].</param>
    /// <param name="newIsSelected">if set to <c>true</c> [new is selected].</param>
    protected override void OnIsSelectedChanged(bool oldIsSelected, bool newIsSelected)
    {
      //on the change to selected, the well gets the left or the right options,
      //exclusive region of left and right have been handled by the viewer this component is in

      if (UpdatingLeft)
        LeftOption = newIsSelected;
      else
        RightOption = newIsSelected;

      // When the option already equals newIsSelected, its setter returns before redrawing, so this
      // call still rebuilds the brush, which picks up any colour set through the SetColorForOption
      // methods since the last redraw.
      UpdateFillBrush();
    }

  }
}
