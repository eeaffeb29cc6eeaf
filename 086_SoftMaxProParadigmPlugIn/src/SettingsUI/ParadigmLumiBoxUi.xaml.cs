/*
 * Hosts the luminescence filter or wavelength combo box for the settings pane and binds it to a
 * wavelength view model. It flags an error when the selection is not a listed emission filter and
 * the wavelength is outside the model's range. IsError is refreshed on each selection change, and
 * IsUserControlInErrorState runs the same check on demand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
	/// <summary>
	/// Interaction logic for ParadigmLumiBoxUi.xaml
	/// </summary>
	public partial class ParadigmLumiBoxUi : ISettingsUserControl, IDisposable
	{
		/// <summary>
		/// IsError Property
		/// </summary>
		public static readonly DependencyProperty IsErrorProperty = DependencyProperty.Register("IsError",
			typeof(bool),
			typeof(ParadigmLumiBoxUi),
			new FrameworkPropertyMetadata(true));

		/// <summary>
		/// Also serves as DataContext; the error check reads its EmFilters list and wavelength
		/// range.
		/// </summary>
		private ParadigmLuminescenceWavelengthViewModel mLuminescenceWavelengthViewModel;

		public ParadigmLumiBoxUi()
		{
			InitializeComponent();
		}

		/// <summary>
		/// View-model constructor to create UserControl and assign View-Model to DataContext
		/// </summary>
		public ParadigmLumiBoxUi( ParadigmLuminescenceWavelengthViewModel luminescenceWavelengthViewModel )
			: this()
		{
			mLuminescenceWavelengthViewModel = luminescenceWavelengthViewModel;
			// The chained constructor has already run InitializeComponent, so XAML bindings
			// resolve against this view model once it is assigned here.
			DataContext = mLuminescenceWavelengthViewModel;
		}

		public bool IsError
		{
			get
			{
				return (bool)GetValue(IsErrorProperty);
			}
			set
			{
				SetValue(IsErrorProperty, value);
			}
		}

		public bool IsUserControlInErrorState(out string errorString)
		{
			errorString = string.Empty;
			// errorString is always left empty; only the boolean says whether an error exists.
			return IsComboBoxInError(FilterBox);
		}

		private bool IsComboBoxInError(ComboBox cb)
		{
			// A missing or collapsed box never counts as an error.
			if ((cb == null) || (cb.Visibility == Visibility.Collapsed))
				return false;
			// A selection whose text is in EmFilters is valid whatever the wavelength; the ?.
			// passes null to Contains for no selection instead of throwing.
			if (this.mLuminescenceWavelengthViewModel.EmFilters.Contains(cb.SelectedItem?.ToString()))
				return false;
			// Otherwise the wavelength must lie in the inclusive range: with 300 to 700, 299 and
			// 701 are errors, 300 and 700 are not.
			if (this.mLuminescenceWavelengthViewModel.Wavelength < this.mLuminescenceWavelengthViewModel.MinWavelengthRange)
				return true;
			if (this.mLuminescenceWavelengthViewModel.Wavelength > this.mLuminescenceWavelengthViewModel.MaxWavelengthRange)
				return true;
			return false;
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Recomputed here so anything bound to IsError updates as the user changes the
			// selection.
			IsError = IsComboBoxInError(FilterBox);
		}

		public void Dispose()
		{
			// Only suppresses finalization; nothing is released.
			GC.SuppressFinalize(this);
		}
	}
}
