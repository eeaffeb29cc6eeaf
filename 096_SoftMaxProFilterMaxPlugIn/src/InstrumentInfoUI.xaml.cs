using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Apex.Device.Filters;
using Apex.Remoting;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.FilterMaxPlugIn.Properties;
using SoftMaxPro.FilterMaxPlugIn.UserInterface;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.SliderConfigurator;

namespace SoftMaxPro.FilterMaxPlugIn
{
	/// <summary>
	/// Interaction logic for InstrumentInfoUI.xaml
	/// </summary>
	public partial class InstrumentInfoUI : CustomizableWindow
	{
		private FilterMaxInfoViewModel mViewModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="InstrumentInfoUI"/> class.
		/// </summary>
		public InstrumentInfoUI()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InstrumentInfoUI"/> class.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		public InstrumentInfoUI(FilterMaxInfoViewModel viewModel) : this()
		{
			mViewModel = viewModel;
			DataContext = mViewModel;

			// A simulated reader cannot take firmware, so both update buttons stay disabled.
			// EnDisableDialog never re-enables them, because it only toggles the window.
			if (mViewModel.Reader.IsSimulated)
			{
				btnFWUpdate.IsEnabled = false;
				btnPICUpdate.IsEnabled = false;
			}

			// The filters must be shown after DataContext and mViewModel are set, because they
			// read from the reader.
			ShowFilters();

			// Add Open / Close Drawer
			btnUpperDrawer.Content = GetImage("/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png", 16, 16);
			btnLowerDrawer.Content = GetImage("/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png", 16, 16);

			// This gives the initial arrow cursor and puts focus on Close.
			EnDisableDialog(true);
		}

		/// <summary>
		/// Display help dialog for window
		/// </summary>
		private static void NavigateToTopicIdInHelpFile()
		{
			const string topicId = "61011";
			// No WinForms control is passed, only the topic ID.
			SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
		}


		/// <summary>
		/// Handle help button click from window title bar 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e) { NavigateToTopicIdInHelpFile(); }

		/// <summary>
		/// On F1 display help for this window
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e) { if (IsF1KeyDown(e.KeyboardDevice)) { NavigateToTopicIdInHelpFile(); } }

		/// <summary>
		/// Determines if the F1 key is down on the provided key board
		/// </summary>
		/// <param name="keyboardDevice">The key board device.</param>
		/// <returns><c>true</c> if [is F1 key down] [the specified key board device]; otherwise, <c>false</c>.</returns>
		private static bool IsF1KeyDown(KeyboardDevice keyboardDevice) { return keyboardDevice.IsKeyDown(Key.F1); }

		/// <summary>
		/// Help button
		/// </summary>
		public static RoutedCommand DialogHelp = new RoutedCommand();

		/// <summary>
		/// Update Filters
		/// </summary>
		private void ShowFilters()
		{
			ShowExcitationFilters();
			ShowEmissionFilters();

		}

		/// <summary>
		/// Fill in Emission Filter Info
		/// </summary>
		private void ShowEmissionFilters()
		{
			FilterCarrier installedFilters = mViewModel.Reader.FilterMax.GetEmissionFilters();
			if (installedFilters.Count == 0)
			{
				// Same placeholder as for the excitation drawer, but typed as emission.
				MeasFilter empty = new MeasFilter("", 0, null, FilterMeasureTech.None, FilterType.Emission);
				SetContent(btnBottom1, lblBottomName1, lblBottomSerial1, lblBottomMode1, empty);
				SetContent(btnBottom2, lblBottomName2, lblBottomSerial2, lblBottomMode2, empty);
				SetContent(btnBottom3, lblBottomName3, lblBottomSerial3, lblBottomMode3, empty);
				SetContent(btnBottom4, lblBottomName4, lblBottomSerial4, lblBottomMode4, empty);
				SetContent(btnBottom5, lblBottomName5, lblBottomSerial5, lblBottomMode5, empty);
				SetContent(btnBottom6, lblBottomName6, lblBottomSerial6, lblBottomMode6, empty);
			}
			else
			{
				SetContent(btnBottom1, lblBottomName1, lblBottomSerial1, lblBottomMode1, installedFilters[0]);
				SetContent(btnBottom2, lblBottomName2, lblBottomSerial2, lblBottomMode2, installedFilters[1]);
				SetContent(btnBottom3, lblBottomName3, lblBottomSerial3, lblBottomMode3, installedFilters[2]);
				SetContent(btnBottom4, lblBottomName4, lblBottomSerial4, lblBottomMode4, installedFilters[3]);
				SetContent(btnBottom5, lblBottomName5, lblBottomSerial5, lblBottomMode5, installedFilters[4]);
				SetContent(btnBottom6, lblBottomName6, lblBottomSerial6, lblBottomMode6, installedFilters[5]);
			}
		}

		/// <summary>
		/// Fill in excitation filter info
		/// </summary>
		private void ShowExcitationFilters()
		{
			FilterCarrier installedFilters = mViewModel.Reader.FilterMax.GetExcitationFilters();
			if (installedFilters.Count == 0)
			{
				// An empty carrier still fills all six rows. A placeholder with ApplyTo Cal makes
				// SetContent disable each button and mark it not installed.
				MeasFilter empty = new MeasFilter("", 0, null, FilterMeasureTech.None, FilterType.Excitation);
				SetContent(btnTop1, lblTopName1, lblTopSerial1, lblTopMode1, empty);
				SetContent(btnTop2, lblTopName2, lblTopSerial2, lblTopMode2, empty);
				SetContent(btnTop3, lblTopName3, lblTopSerial3, lblTopMode3, empty);
				SetContent(btnTop4, lblTopName4, lblTopSerial4, lblTopMode4, empty);
				SetContent(btnTop5, lblTopName5, lblTopSerial5, lblTopMode5, empty);
				SetContent(btnTop6, lblTopName6, lblTopSerial6, lblTopMode6, empty);
			}
			else
			{
				SetContent(btnTop1, lblTopName1, lblTopSerial1, lblTopMode1, installedFilters[0]);
				SetContent(btnTop2, lblTopName2, lblTopSerial2, lblTopMode2, installedFilters[1]);
				SetContent(btnTop3, lblTopName3, lblTopSerial3, lblTopMode3, installedFilters[2]);
				SetContent(btnTop4, lblTopName4, lblTopSerial4, lblTopMode4, installedFilters[3]);
				SetContent(btnTop5, lblTopName5, lblTopSerial5, lblTopMode5, installedFilters[4]);
				SetContent(btnTop6, lblTopName6, lblTopSerial6, lblTopMode6, installedFilters[5]);
			}
		}

		/// <summary>
		/// Update content in controls
		/// </summary>
		/// <param name="btn"></param>
		/// <param name="lblName"></param>
		/// <param name="lblSerial"></param>
		/// <param name="lblMode"></param>
		/// <param name="filter"></param>
		private void SetContent(Button btn, Label lblName, Label lblSerial, Label lblMode, MeasFilter filter)
		{
			btn.Background = GetBrush(filter);
			lblName.Content = filter == null ? "-" : filter.Name;
			lblSerial.Content = filter == null ? "-" : filter.BandWidth.ToString();
			lblMode.Content = filter == null ? "-" : GetMode(filter.ApplyTo);
			btn.Tag = filter;
			btn.Content = null;
			btn.IsEnabled = true;

			// Not Installed
			if (filter.ApplyTo == FilterMeasureTech.None)
			{
				btn.Content = null;
				btn.ToolTip = "Filter not installed";
				btn.IsEnabled = false;
			}
			// Installed, but not supported
			else if (!filter.IsSupported)
			{
				// The unsupported icon is loaded from a pack URI each time. The button keeps the
				// image as its content.
				var icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SoftMaxPro.FilterMaxPlugIn;component/Resources/Unsupported.ico", UriKind.RelativeOrAbsolute));
				Image img = new Image();
				img.Source = icon; // this sets the icon as image inside your image context
				btn.Content = img;
				btn.ToolTip = Properties.Resources.FilterNotSupportedByDevice;
			}

			string tmp = string.Format("Wavelength: {0}\r\n", filter.Wavelength);
			tmp += string.Format("Bandwidth: {0}\r\n", filter.BandWidth);
			tmp += string.Format("Technique: {0}\r\n", filter.ApplyTo);
			// The Comment line shows the not-supported text in preference to the installed state.
			string tmp2 = filter.Installed ? "Installed" : Properties.Resources.FilterNotInstalled;
			tmp += string.Format("Comment: {0}", filter.IsSupported ? tmp2 : Properties.Resources.FilterNotSupportedByDevice);
			// This composite tooltip replaces whatever tooltip the branches above set. The
			// not-installed and not-supported states reach the user through the Comment line
			// instead.
			btn.ToolTip = tmp;
		}

		/// <summary>
		/// Mode
		/// </summary>
		/// <param name="filterMeasureTech"></param>
		/// <returns></returns>
		private string GetMode(FilterMeasureTech filterMeasureTech)
		{
			string tmp = "";
			// FilterMeasureTech.None serves as the zero value here, so each test asks whether that
			// technique bit is set. Names join with "/" in a fixed order (ABS, LUM, FP, TRF, FL),
			// whatever order the flags were combined in. For example, Abs|Fl gives "ABS/FL", and a
			// value with none of these bits gives "-".
			if ((filterMeasureTech & FilterMeasureTech.Absorbance) != FilterMeasureTech.None) tmp += string.Format("{1}{0}", "ABS", tmp.Length == 0 ? "" : "/");
			if ((filterMeasureTech & FilterMeasureTech.Luminescence) != FilterMeasureTech.None) tmp += string.Format("{1}{0}", "LUM", tmp.Length == 0 ? "" : "/");
			if ((filterMeasureTech & FilterMeasureTech.Polarization) != FilterMeasureTech.None) tmp += string.Format("{1}{0}", "FP", tmp.Length == 0 ? "" : "/");
			if ((filterMeasureTech & FilterMeasureTech.TimeResolved) != FilterMeasureTech.None) tmp += string.Format("{1}{0}", "TRF", tmp.Length == 0 ? "" : "/");
			if ((filterMeasureTech & FilterMeasureTech.Fluorescence) != FilterMeasureTech.None) tmp += string.Format("{1}{0}", "FL", tmp.Length == 0 ? "" : "/");

			return tmp.Length == 0 ? "-" : tmp;
		}

		/// <summary>
		/// Brush Color based upon wavelength
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		private System.Windows.Media.Brush GetBrush(MeasFilter filter)
		{
			// The fallback is the current background of btnBottom1, so a null filter keeps the
			// default button look.
			System.Windows.Media.Brush brush = btnBottom1.Background;
			if (filter != null)
				brush = new System.Windows.Media.SolidColorBrush(WavelengthToColorConverter.GetColorForWavelength(filter.Wavelength));
			return brush;
		}

		/// <summary>
		/// Gets the image.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="height">The height.</param>
		/// <param name="width">The width.</param>
		/// <returns></returns>
		private System.Windows.Controls.Image GetImage(string name, int height, int width)
		{
			System.Windows.Controls.Image img = new Image();
			img.Width = width;
			img.Height = height;
			System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
			// BitmapImage.UriSource must be in a BeginInit/EndInit block.
			bitmap.BeginInit();
			try
			{
				// If the URI cannot be built, a neutral icon is shown instead of failing the
				// dialog.
				bitmap.UriSource = new Uri(name, UriKind.RelativeOrAbsolute);
			}
			catch
			{
				// No need to throw an error here, just select a non-descript icon.
				bitmap.UriSource = new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/none.ico", UriKind.RelativeOrAbsolute);
			}
			bitmap.EndInit();
			img.Source = bitmap;
			return img;
		}

		#region Button Click Handler
		/// <summary>
		/// Close button pressed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }

		/// <summary>
		/// Update FW
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnFWUpdate_Click(object sender, RoutedEventArgs e)
		{
			// The whole window is disabled while StartUpdate runs and re-enabled once it returns.
			// The file type passed is "dnl" for main firmware and "HEX" for PIC.
			EnDisableDialog(false);
			mViewModel.StartUpdate(FWTypes.Instrument, "dnl");
			EnDisableDialog(true);
		}

		/// <summary>
		/// Update PIC
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnPICUpdate_Click(object sender, RoutedEventArgs e)
		{
			EnDisableDialog(false);
			// PIC firmware uses the "HEX" file type, whereas main firmware uses "dnl".
			mViewModel.StartUpdate(FWTypes.PIC, "HEX");
			EnDisableDialog(true);
		}

		/// <summary>
		/// Show sliders dialog. Afterwards refresh the scale min / max based upon filters
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnEditSliders_Click(object sender, RoutedEventArgs e)
		{
			// open sliders dialog
			mViewModel.Reader.FilterMax.ShowSlidersDialog();
			// Refresh instrument limits
			if (!mViewModel.Reader.IsSimulated)
				mViewModel.Reader.FilterMax.Refresh();
			// Update information
			ShowFilters();

		}

		/// <summary>
		/// Toggles the state of the dialog.
		/// </summary>
		/// <param name="state">if set to <c>true</c> [state].</param>
		private void EnDisableDialog(bool state)
		{
			// Disabling the window blocks every button, including Close, until the state is
			// restored.
			IsEnabled = state;
			if (state)
				Cursor = System.Windows.Input.Cursors.Arrow;
			else
				Cursor = System.Windows.Input.Cursors.Wait;
			// Focus returns to Close after each toggle, so keyboard input lands on the cancel
			// button.
			btnClose.Focus();
		}

		/// <summary>
		/// Show filter information
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnFilter_Click(object sender, RoutedEventArgs e)
		{
			var btn = sender as Button;
			// Tag holds the MeasFilter set by SetContent; a button without one does nothing.
			if (btn.Tag == null)
				return;
			var filter = btn.Tag as MeasFilter;
			var viewModel = new FilterInfoViewModel(filter);
			var dlg = new FilterInfo(viewModel);
			// The filter dialog is owned by the application main window rather than this dialog,
			// and is centred on it.
			dlg.Owner = Application.Current.MainWindow;
			dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			dlg.ShowDialog();
		}

		private readonly object mReaderLock = new object();

		/// <summary>
		/// Open Close Upper Drawer
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnUpperDrawer_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				EnDisableDialog(false);
				// Both drawer handlers share this lock, so their reader calls never overlap.
				lock (mReaderLock)
				{
					this.Cursor = Cursors.Wait;
					// Open close Excitation drawer
					mViewModel.OpenCloseDrawer(true);
					mViewModel.Reader.FilterMax.OpenCloseDrawerWithFilters();
					// The filter rows are reread after the move, since the drawer contents may
					// have changed.
					ShowFilters();
					this.Cursor = Cursors.Arrow;
					// The slide ID binding is OneWay, so the label is pulled again explicitly to
					// show the new value.
					lbExSlideID.GetBindingExpression(Label.ContentProperty).UpdateTarget();
				}
			}
			catch
			{
				// Silently ignore exception
			}
			finally
			{
				// This runs even when the drawer call throws, so the dialog never stays disabled
				// with a wait cursor.
				EnDisableDialog(true);
			}
		}

		/// <summary>
		/// Open Close Lower Drawer
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnLowerDrawer_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				EnDisableDialog(false);
				lock (mReaderLock)
				{
					this.Cursor = System.Windows.Input.Cursors.Wait;
					// Open close Emission drawer
					mViewModel.OpenCloseDrawer(false);
					mViewModel.Reader.FilterMax.OpenCloseDrawerWithFilters();
					ShowFilters();
					this.Cursor = System.Windows.Input.Cursors.Arrow;

					// The label is refreshed explicitly for the same reason as the upper drawer's
					// slide ID.
					lbEmSlideID.GetBindingExpression(Label.ContentProperty).UpdateTarget();

				}
			}
			catch
			{
				// Silently ignore exception
			}
			finally
			{
				// The dialog is re-enabled whether or not the drawer operation succeeded.
				EnDisableDialog(true);
			}
		}

		#endregion
	}
}
