/*
 * Shows a luminescence wavelength entry bound to a luminescence wavelength view model. The range
 * box takes its limits from that model, and IsError follows the validation state of the wavelength
 * text box as it changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using LuminescenceWavelengthViewModel = SoftMaxPro.ParadigmPlugIn.SettingsViewController.ParadigmLuminescenceWavelengthViewModel;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
	/// <summary>
	/// Interaction logic for ParadigmLumiUI.xaml
	/// </summary>
	public partial class ParadigmLumiUI : UserControl, ISettingsUserControl, IDisposable
	{
        /// <summary>
        /// Defaults to true until the first text change recomputes it.
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty =
            DependencyProperty.Register("IsError", typeof(bool), typeof(ParadigmLumiUI), new FrameworkPropertyMetadata(true));
        LuminescenceWavelengthViewModel mLuminescenceWavelengthViewModel;

		#region Constructor
        public ParadigmLumiUI()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Chains to the parameterless constructor, so InitializeComponent has created the named
		/// elements before they are used.
		/// </summary>
		public ParadigmLumiUI(LuminescenceWavelengthViewModel luminescenceWavelengthViewModel)
			: this()
		{
		    mLuminescenceWavelengthViewModel = luminescenceWavelengthViewModel;

            // Range limits are copied from the view model before the DataContext is set.
            SetWavelegnthRange();		
			DataContext = mLuminescenceWavelengthViewModel;

			//Method calls in constructor.
			//we need to keep these last in constructor,so that we dont error out when Validation load
            txtWavelengthRange.ValidateZero = true;	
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

		#endregion

        #region METHOD

        void SetWavelegnthRange()
        {
            txtWavelengthRange.MinWavelengthRange = mLuminescenceWavelengthViewModel.MinWavelengthRange;
            txtWavelengthRange.MaxWavelengthRange = mLuminescenceWavelengthViewModel.MaxWavelengthRange; 
        }

        /// <summary>
		/// Interface method. Returns true if any child validation
		/// has user input issues.
		/// </summary>
		/// <param name="errorString">out : description of the error
		/// when a child has user input issue</param>
		public bool IsUserControlInErrorState(out string errorString)
		{
			errorString = string.Empty;
			// Only textBoxWavelength's validation state decides the result; txtWavelengthRange is
			// not consulted.
			return Validation.GetHasError(textBoxWavelength);

		}

		#endregion

		#region EVENTS

		private void textBoxWavelength_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			IsError = Validation.GetHasError(textBoxWavelength);
		}

        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;
        /// <summary>
        /// Releases managed resources only when called from Dispose. The flag is set either way, so
        /// a second call does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private static void UnsubscribeEvents()
        {
        }
        #endregion
    }
}
