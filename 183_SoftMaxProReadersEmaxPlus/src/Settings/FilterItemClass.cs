namespace SoftMaxPro.ReadersEmaxPlus.Settings {
  using System;
  using System.ComponentModel;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Media;
  using GALRARIX.SoftMaxPro.CommonWpfLibrary;
  using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
  using SoftMaxPro.ReadersEmaxPlus.Properties;
  using SoftMaxPro.ReadersEmaxPlusGui;

  /// <summary>
  /// Filter item.
  /// </summary>
  public sealed class FilterItemClass : NotifyPropertyChanged, IDataErrorInfo, IFilterItem {
    #region Fields

    /// <summary>
    /// Wavelength.
    /// </summary>
    private int mWavelength = 0;

    /// <summary>
    /// The maximum wavelength for the filter.
    /// </summary>
    private int mMaxWavelength = 750;

    /// <summary>
    /// The minimum wavelength for the filter.
    /// </summary>
    private int mMinWavelength = 400;

    #endregion

    #region Contructor

    /// <summary>
    /// Empty constructor.
    /// </summary>
    public FilterItemClass() {
    }

    /// <summary>
    /// Constructor with wavelength and index number.
    /// </summary>
    /// <param name="wavelength">Wavelength for filter.</param>
    /// <param name="index">filter index.</param>
    public FilterItemClass(int wavelength, int index)
      : this() {
      mWavelength = wavelength;
      Index = index;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the filter label text.
    /// </summary>
    public string FilterLabelText {
      get {
        // Invariant format, but the label word itself comes from localized resources.
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}:", Resources.FilterLabelText, Index);
      }
    }

    /// <summary>
    /// Gets the button filter's enabled status.
    /// </summary>
    public bool FilterButtonEnabled {
      get {
        return !IsInError;
      }
    }

    /// <summary>
    /// Gets the text to have in the adjust filter button.
    /// </summary>
    public string AdjustLampFilter {
      get {
        // Clean means the filter is already applied, so the button shows the adjusted warning
        // text; once there are pending edits it offers the Adjust action.
        if (!IsDirty) {
          return Resources.AdjustedLampFilter;
        }

        return Resources.AdjustLampFilter;
      }
    }

    /// <summary>
    /// Gets the color to use in the adjust filter button.
    /// </summary>
    public Brush ButtonFilter {
      get {
        if (IsDirty) {
          return Brushes.Red;
        }

        return Brushes.Gray;
      }
    }

    /// <summary>
    ///  Gets or sets the wavelength text for the filter.
    /// </summary>
    public string WavelengthText {
      get {
        return mWavelength.ToString("0", CultureInfo.InvariantCulture);
      }

      set {
        // Clearing the text sets the wavelength to 0, which validation accepts.
        if (string.IsNullOrEmpty(value) == true) {
          Wavelength = 0;
          return;
        }

        int newWavelength;

        // Text that does not parse leaves the old wavelength and IsInError unchanged.
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out newWavelength) == true) {
          Wavelength = newWavelength;
        }
      }
    }

    /// <summary>
    /// Gets or sets the minimum wavelength.
    /// </summary>
    public int MinimumWavelength {
      get {
        return mMinWavelength;
      }

      set {
        mMinWavelength = value;
      }
    }

    /// <summary>
    /// Gets or sets the maximum wavelength.
    /// </summary>
    public int MaximumWavelength {
      get {
        return mMaxWavelength;
      }

      set {
        mMaxWavelength = value;
      }
    }

    /// <summary>
    /// Gets or sets if the user has changed a filter setting and not applied it.
    /// </summary>
    public bool IsDirty { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the wavelength is in out of range format.
    /// </summary>
    public bool IsInError { get; set; }

    /// <summary>
    /// Gets a value indicating whether this filter is enabled.
    /// </summary>
    public static bool IsEnabled {
      get {
        return false;
      }
    }

    /// <summary>
    ///  Gets a value indicating whether gets if this filter's text is read only.
    /// </summary>
    public static bool IsReadOnly {
      get {
        return true;
      }
    }

    /// <summary>
    ///  Gets or sets filter index number.
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Gets the validation error message for the wavelength.
    /// </summary>
    public string ErrorMessage {
      get {
        return GetIntegerRangeValidationMessage(WavelengthText);
      }
    }

    /// <summary>
    /// Gets or sets wavelength value.
    /// </summary>
    public int Wavelength {
      get { return mWavelength; }

      set {
        mWavelength = value;
        // IsInError is worked out again from the new value on every set, using the current minimum
        // and maximum; changing those bounds later does not update it.
        IsInError = !string.IsNullOrEmpty(GetIntegerRangeValidationMessage(WavelengthText));
        CheckIfFilterChanged();
      }
    }

    #endregion

    #region IDataErrorInfo Members

    /// <summary>
    /// The error message.
    /// </summary>
    /// <param name="columnName">The name of the property.</param>
    /// <returns>the property error.</returns>
    public string this[string columnName] {
      get {
        return ErrorMessage;
      }
    }

    /// <summary>
    /// Gets a message that describes any validation errors.
    /// </summary>
    public string Error {
      get { return ErrorMessage; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Check if the filter was changed.
    /// </summary>
    private void CheckIfFilterChanged() {
      OnPropertyChanged("ButtonFilter");
      OnPropertyChanged("AdjustLampFilter");
      OnPropertyChanged("WavelengthText");
      OnPropertyChanged("FilterButtonEnabled");
    }

    /// <summary>
    /// Set the filter.
    /// </summary>
    /// <returns>true if the filter value is different.</returns>
    public bool SetFilter() {
      var errorMessage = GetIntegerRangeValidationMessage(WavelengthText);

      if (string.IsNullOrEmpty(errorMessage) == false) {
        MessageBox.Show(string.Format(CultureInfo.InvariantCulture, "Filter {0}: {1}", Index, errorMessage), Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        return false;
      }

      return true;
    }

    /// <summary>
    /// The string for the error.
    /// </summary>
    /// <returns>error string.</returns>
    internal string GetIntegerRangeValidationMessage(string parameter) {
      var errorMessage = string.Empty;

      if (string.IsNullOrEmpty(parameter) == false) {
        int integerValue;

        // Check is this is a number.
        if (int.TryParse(parameter, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out integerValue)) {
          // Because && binds tighter than ||, 0 is never flagged as too low but anything above the
          // maximum always is. With the defaults 400 to 750, 0 and 600 pass, while 300 and 800
          // fail.
          if (integerValue != 0 && integerValue < MinimumWavelength || integerValue > MaximumWavelength) {
            errorMessage = string.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("ValidationRangeError"), MinimumWavelength, MaximumWavelength);
          }
        } else {
          errorMessage = XamlResourceHelper.GetString("OnlyIntegers");
        }
      }

      return errorMessage;
    }
    #endregion
  }
}
