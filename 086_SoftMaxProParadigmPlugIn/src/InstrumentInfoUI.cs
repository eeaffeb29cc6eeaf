/*
 * Fills an instrument information window with the cartridges in the top and bottom keepers and,
 * when the reader supports filter slides, the six excitation and six emission filters. It then
 * routes button clicks to the view model and reader model for drawer, firmware update, lock and
 * alignment actions. The constructor takes the view model and disables the device buttons for
 * simulated readers or readers without StakMax support. It then fills fixed sets of six buttons
 * and labels per keeper and slide, and only afterwards sets the DataContext. Each slot button
 * keeps its cartridge or filter in Tag, and the click handlers read it back from there. Longer
 * handlers bracket their work with EnDisableDialog(false) and EnDisableDialog(true), so the window
 * is disabled with a wait cursor while the call runs.
 */
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using SoftMaxPro.DynamicHelp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Interaction logic for InstrumentInfoUI.xaml
    /// </summary>
    public partial class InstrumentInfoUI : CustomizableWindow
    {
        /// <summary>
        /// Set only by the parameterized constructor; the parameterless one leaves it null, and
        /// every handler that touches the reader reads it.
        /// </summary>
        private readonly SoftMaxPro.ParadigmPlugIn.UserInterface.ParadigmInfoViewModel mViewModel;
        /// <summary>
        /// Static, so one command instance is shared by every window of this type.
        /// </summary>
        public static RoutedCommand DialogHelp = new RoutedCommand();

        /// <summary>
        /// Chains to the parameterless constructor first so InitializeComponent has created the
        /// named controls before they are disabled or filled.
        /// </summary>
        public InstrumentInfoUI(SoftMaxPro.ParadigmPlugIn.UserInterface.ParadigmInfoViewModel viewModel)
            : this()
        {
            mViewModel = viewModel;

            // Either condition alone disables all five device buttons: firmware, PIC, alignment
            // wizard and both StakMax lock buttons.
            if (mViewModel.ReaderModel.IsSimulated || !mViewModel.SupportsStakMax)
            {
                btnFWUpdate.IsEnabled = false;
                btnPICUpdate.IsEnabled = false;
                buttonAligmentWizard.IsEnabled = false;
                buttonStakMaxUnlock.IsEnabled = false;
                buttonStakMaxLock.IsEnabled = false;
            }


            // Cartridges are listed whether or not filter slides are supported.
            AddCartridges();

            // Without filter slide support, both slide panels are collapsed through the view model
            // instead of being filled.
            if (mViewModel.SupportsFilterSlides)
                ShowFilters();
            else
            {
                mViewModel.EmissionSlideVisible = Visibility.Collapsed;
                mViewModel.ExcitationSlideVisible = Visibility.Collapsed;
            }

            // Both drawer buttons get the same 16x16 image; the three-argument GetImage overload
            // uses the pack path exactly as given.
            this.btnUpperDrawer.Content = GetImage("/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png", 16, 16);
            this.btnLowerDrawer.Content = GetImage("/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png", 16, 16);

            // Assigned last, after the view model's visibility and slide properties have been
            // written.
            DataContext = mViewModel;
        }


        /// <summary>
        /// Fills excitation before emission; it runs from the constructor and again from both slide
        /// button handlers to refresh the display.
        /// </summary>
        private void ShowFilters()
        {
            ShowExcitationFilters();
            ShowEmissionFilters();
        }

        private void ShowEmissionFilters()
        {
            // Placeholder for every slot when the carrier is empty; its ApplyTo of None makes
            // SetFilterButtonContent disable the button with a not-installed tooltip.
            MeasFilter defaultFilter = new MeasFilter("", 0, null, FilterMeasureTech.None, FilterType.Emission);

            // Called with false, false here, while the excitation method passes true, true.
            FilterCarrier f = mViewModel.ReaderModel.GetFilterCarrier(false, false);
            mViewModel.EmissionSlideVisible = Visibility.Visible;

            // An empty carrier gives the placeholder to all six bottom buttons; otherwise slots 0
            // to 5 are read by index.
            SetFilterButtonContent(btnxBottom1, lblxBottomName1, lblxBottomSerial1, lblBottomMode1, f.Count < 1 ? defaultFilter : f[0]);
            SetFilterButtonContent(btnxBottom2, lblxBottomName2, lblxBottomSerial2, lblBottomMode2, f.Count < 1 ? defaultFilter : f[1]);
            SetFilterButtonContent(btnxBottom3, lblxBottomName3, lblxBottomSerial3, lblBottomMode3, f.Count < 1 ? defaultFilter : f[2]);
            SetFilterButtonContent(btnxBottom4, lblxBottomName4, lblxBottomSerial4, lblBottomMode4, f.Count < 1 ? defaultFilter : f[3]);
            SetFilterButtonContent(btnxBottom5, lblxBottomName5, lblxBottomSerial5, lblBottomMode5, f.Count < 1 ? defaultFilter : f[4]);
            SetFilterButtonContent(btnxBottom6, lblxBottomName6, lblxBottomSerial6, lblBottomMode6, f.Count < 1 ? defaultFilter : f[5]);
            // The slide id label takes this text through the view model binding.
            mViewModel.InsertedEmissionSlide = "Em";
        }

        private void ShowExcitationFilters()
        {
            MeasFilter defaultFilter = new MeasFilter("", 0, null, FilterMeasureTech.None, FilterType.Excitation);

            // Same pattern as the emission method, but with true, true and the btnxTop and lblTop
            // controls.
            FilterCarrier f = mViewModel.ReaderModel.GetFilterCarrier(true, true);
            mViewModel.ExcitationSlideVisible = Visibility.Visible;

            SetFilterButtonContent(btnxTop1, lblxTopName1, lblxTopSerial1, lblTopMode1, f.Count < 1 ? defaultFilter : f[0]);
            SetFilterButtonContent(btnxTop2, lblxTopName2, lblxTopSerial2, lblTopMode2, f.Count < 1 ? defaultFilter : f[1]);
            SetFilterButtonContent(btnxTop3, lblxTopName3, lblxTopSerial3, lblTopMode3, f.Count < 1 ? defaultFilter : f[2]);
            SetFilterButtonContent(btnxTop4, lblxTopName4, lblxTopSerial4, lblTopMode4, f.Count < 1 ? defaultFilter : f[3]);
            SetFilterButtonContent(btnxTop5, lblxTopName5, lblxTopSerial5, lblTopMode5, f.Count < 1 ? defaultFilter : f[4]);
            SetFilterButtonContent(btnxTop6, lblxTopName6, lblxTopSerial6, lblTopMode6, f.Count < 1 ? defaultFilter : f[5]);
            mViewModel.InsertedExcitationSlide = "Ex";
        }

        /// <summary>
        /// Shows the wavelength in the name label, the bandwidth in the serial label and the
        /// technique abbreviations in the mode label, then stores the filter in Tag for
        /// btnFilter_Click.
        /// </summary>
        private void SetFilterButtonContent(Button btn, Label lblName, Label lblSerial, Label lblMode, MeasFilter filter)
        {
            // The button background is coloured from the filter's wavelength.
            btn.Background = GetBrush(filter);
            lblName.Content = filter == null ? "-" : filter.Wavelength.ToString();
            lblSerial.Content = filter == null ? "-" : filter.BandWidth.ToString();
            lblMode.Content = filter == null ? "-" : GetMode(filter.ApplyTo);
            btn.Tag = filter;
            btn.Content = null;
            btn.IsEnabled = true;

            // There are three outcomes. No technique disables the button. A filter the device does
            // not support gets the Unsupported icon and stays enabled. Any other filter stays
            // enabled with no content.
            if (filter.ApplyTo == FilterMeasureTech.None)
            {
                btn.Content = null;
                btn.ToolTip = "Filter not installed";
                btn.IsEnabled = false;
            }
            else if (!filter.IsSupported)
            {
                var imagePlaceholder = new BitmapImage(new Uri("/SoftMaxPro.ParadigmPlugIn;component/Resources/Unsupported.ico", UriKind.RelativeOrAbsolute));
                var image = new Image();
                image.Source = imagePlaceholder;
                btn.Content = image;
                btn.ToolTip = global::SoftMaxPro.ParadigmPlugIn.Properties.Resources.FilterNotSupportedByDevice;
            }

            // This tooltip replaces whatever tooltip the branches above set, so only their content
            // and enabled state survive.
            var toolTip = string.Empty;
            toolTip += string.Format("Wavelength: {0}\r\n", filter.Wavelength);
            toolTip += string.Format("Bandwidth: {0}\r\n", filter.BandWidth);
            toolTip += string.Format("Technique: {0}\r\n", filter.ApplyTo);
            string tmp = filter.Installed ? "Installed" : global::SoftMaxPro.ParadigmPlugIn.Properties.Resources.FilterNotInstalled;
            // Support is checked before installation: an unsupported filter always shows the
            // not-supported text, and a supported one shows Installed or the not-installed text.
            toolTip += string.Format("Comment: {0}", filter.IsSupported ? tmp : global::SoftMaxPro.ParadigmPlugIn.Properties.Resources.FilterNotSupportedByDevice);
            btn.ToolTip = toolTip;
        }

        /// <summary>
        /// Builds a slash-separated list of technique abbreviations from the flag bits, always in
        /// the order ABS, LUM, FP, TRF, FL; for example Absorbance plus Fluorescence gives
        /// "ABS/FL".
        /// </summary>
        private string GetMode(FilterMeasureTech filterMeasureTech)
        {
            string result = "";
            // The separator argument is empty only while the result is still empty, so the text
            // never starts with a slash.
            if ((filterMeasureTech & FilterMeasureTech.Absorbance) != 0) result += string.Format("{1}{0}", "ABS", result.Length == 0 ? "" : "/");
            if ((filterMeasureTech & FilterMeasureTech.Luminescence) != 0) result += string.Format("{1}{0}", "LUM", result.Length == 0 ? "" : "/");
            if ((filterMeasureTech & FilterMeasureTech.Polarization) != 0) result += string.Format("{1}{0}", "FP", result.Length == 0 ? "" : "/");
            if ((filterMeasureTech & FilterMeasureTech.TimeResolved) != 0) result += string.Format("{1}{0}", "TRF", result.Length == 0 ? "" : "/");
            if ((filterMeasureTech & FilterMeasureTech.Fluorescence) != 0) result += string.Format("{1}{0}", "FL", result.Length == 0 ? "" : "/");
            // When no flag matches, as with None, the result is "-".
            return result.Length == 0 ? "-" : result;
        }

        /// <summary>
        /// For a null filter it reuses the background of btnBottom1, a cartridge button; otherwise
        /// it builds a solid brush from the wavelength.
        /// </summary>
        private Brush GetBrush(MeasFilter filter)
        {
            Brush b = this.btnBottom1.Background;
            if (filter != null) b = new SolidColorBrush(SliderConfigurator.WavelengthToColorConverter.GetColorForWavelength(filter.Wavelength));
            return b;
        }

        /// <summary>
        /// Opens a fixed help topic id with no owner passed; the help command and the F1 key both
        /// come here.
        /// </summary>
        private static void NavigateToTopicIdInHelpFile()
        {
            string tmpTopicId = "61011";
            global::SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, tmpTopicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// Tests the keyboard state rather than e.Key, so any key-down while F1 is held opens the
        /// topic.
        /// </summary>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        /// Rebuilds both keeper displays. It collects the six top and six bottom controls into
        /// index-aligned lists, resets every slot, then writes each cartridge into every slot it
        /// occupies. Runs from the constructor and after a drawer reports Open in button3_Click or
        /// button4_Click.
        /// </summary>
        private void AddCartridges()
        {
            var topButtons = new List<Button>
            {
            btnTop1,
            btnTop2,
            btnTop3,
            btnTop4,
            btnTop5,
            btnTop6
            };
            var topNames = new List<Label>
            {
            lblTopName1,
            lblTopName2,
            lblTopName3,
            lblTopName4,
            lblTopName5,
            lblTopName6
            };
            var topSerials = new List<Label>
            {
            lblTopSerial1,
            lblTopSerial2,
            lblTopSerial3,
            lblTopSerial4,
            lblTopSerial5,
            lblTopSerial6,
            };
            var topEeproms = new List<Label>
            {
            lblTopEEPROM1,
            lblTopEEPROM2,
            lblTopEEPROM3,
            lblTopEEPROM4,
            lblTopEEPROM5,
            lblTopEEPROM6,
            };
            // Clearing
            for (int j = 0; j < 6; j++)
            {
                // Passing null makes SetContent show the empty icon and dashes and clears the Tag.
                SetContent(topButtons[j], topNames[j], topSerials[j], null, topEeproms[j]);
            }
            // Add current cartridges
            for (int i = 0; i < 6; i++)
            {
                // The keeper is queried by slot index, and the same lookup is repeated inside the
                // loop below.
                if (mViewModel.ReaderModel.GetTopKeeperCartridge(i) == null) continue; //no cartridge in the slot i 

                // A cartridge found at slot i fills slots i through i + SlotsNeeded - 1; for
                // example, SlotsNeeded 2 at slot 3 writes slots 3 and 4, and both Tags hold the
                // same cartridge.
                for (int k = i; k < mViewModel.ReaderModel.GetTopKeeperCartridge(i).SlotsNeeded + i; k++)
                {
                    // Built-in cartridges are hidden only on the top keeper; the bottom loop has
                    // no such check.
                    if (mViewModel.ReaderModel.GetTopKeeperCartridge(i).IsBuiltIn)
                    {
                        // Hidden rather than Collapsed, so the slot keeps its layout space.
                        topButtons[k].Visibility = topNames[k].Visibility = topSerials[k].Visibility = topEeproms[k].Visibility = Visibility.Hidden;
                    }
                    // Content and Tag are still written for hidden slots.
                    SetContent(topButtons[k], topNames[k], topSerials[k], mViewModel.ReaderModel.GetTopKeeperCartridge(i), topEeproms[k]);
                }
            }

            // The bottom keeper mirrors the top lists, using the btnBottom and lblBottom controls.
            var bottomButtons = new List<Button>
            {
            btnBottom1,
            btnBottom2,
            btnBottom3,
            btnBottom4,
            btnBottom5,
            btnBottom6
            };
            var bottomNames = new List<Label>
            {
            lblBottomName1,
            lblBottomName2,
            lblBottomName3,
            lblBottomName4,
            lblBottomName5,
            lblBottomName6
            };
            var bottomSerials = new List<Label>
            {
            lblBottomSerial1,
            lblBottomSerial2,
            lblBottomSerial3,
            lblBottomSerial4,
            lblBottomSerial5,
            lblBottomSerial6,
            };
            var bottomEeproms = new List<Label>
            {
            lblBottomEEPROM1,
            lblBottomEEPROM2,
            lblBottomEEPROM3,
            lblBottomEEPROM4,
            lblBottomEEPROM5,
            lblBottomEEPROM6,
            };
            // Clearing
            for (int j = 0; j < 6; j++)
                SetContent(bottomButtons[j], bottomNames[j], bottomSerials[j], null, bottomEeproms[j]);

            // Add current cartridges
            for (int i = 0; i < 6; i++)
            {
                if (mViewModel.ReaderModel.GetBottomKeeperCartridge(i) == null) continue; //no cartridge in the slot i 
                // Uses the same slot spanning as the top keeper, without the built-in hiding.
                for (int k = i; k < mViewModel.ReaderModel.GetBottomKeeperCartridge(i).SlotsNeeded + i; k++)
                    SetContent(bottomButtons[k], bottomNames[k], bottomSerials[k], mViewModel.ReaderModel.GetBottomKeeperCartridge(i), bottomEeproms[k]);
            }
        }

        /// <summary>
        /// Fills one cartridge slot's button and three labels, and stores the cartridge or null in
        /// Tag for btnBottom1_Click.
        /// </summary>
        private void SetContent(Button btn, Label lblName, Label lblSerial, Cartridge cartridge, Label lblEeprom)
        {
            // The key from Cartridge.GetImageKey goes through the one-argument GetImage, which
            // appends ".png" when the key has no dot.
            btn.Content = GetImage(cartridge == null ? "empty.ico" : Cartridge.GetImageKey(cartridge, "Icon"));
            lblName.Content = cartridge == null ? "-" : cartridge.Alias;
            lblSerial.Content = cartridge == null ? "-" : cartridge.SerialNr;
            // The EEPROM version is looked up by a key built from alias and serial number; alias X
            // with serial 12 gives "Cartridge:X s/n:12".
            lblEeprom.Content = cartridge == null ? "-" : mViewModel.GetEepromVersionFromFile(string.Format("Cartridge:{0} s/n:{1}", cartridge.Alias, cartridge.SerialNr), "");
            // A version of "0" is shown as "-", the same as an empty slot.
            lblEeprom.Content = ((string)lblEeprom.Content) == "0" ? "-" : lblEeprom.Content;
            btn.Tag = cartridge;
        }

        /// <summary>
        /// Turns a file name into a pack path in the plug-in's Resources folder and loads it at
        /// 32x32. "empty.ico" is used as given, while a name with no dot gets ".png" appended.
        /// </summary>
        private Image GetImage(string name)
        {
            string picUri = name.Contains(".") ? "/SoftMaxPro.ParadigmPlugIn;component/Resources/" + name
                                               : "/SoftMaxPro.ParadigmPlugIn;component/Resources/" + name + ".png";
            return GetImage(picUri, 32, 32);
        }

        /// <summary>
        /// Wraps a BitmapImage in an Image of the requested size; note the parameter order is
        /// height, then width.
        /// </summary>
        private Image GetImage(string name, int height, int width)
        {
            var image = new Image();
            image.Width = width;
            image.Height = height;
            var imagePlaceholder = new BitmapImage();
            imagePlaceholder.BeginInit();
            // Only a failure while building the Uri is caught, and it switches the source to
            // none.ico; load errors raised at EndInit are not caught here.
            try
            {
                imagePlaceholder.UriSource = new Uri(name, UriKind.RelativeOrAbsolute);
            }
            catch
            {
                imagePlaceholder.UriSource = new Uri("/SoftMaxPro.ParadigmPlugIn;component/Resources/none.ico", UriKind.RelativeOrAbsolute);
            }
            // EndInit has to follow BeginInit and the UriSource assignment before the bitmap
            // loads.
            imagePlaceholder.EndInit();
            image.Source = imagePlaceholder;
            return image;
        }

        /// <summary>
        /// Held around the drawer and slide refresh work in the click handlers.
        /// </summary>
        private readonly object mReaderLock = new object();

        /// <summary>
        /// Only loads the XAML layout; the parameterized constructor calls it before touching any
        /// named control.
        /// </summary>
        public InstrumentInfoUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns early when the slot button has no filter in its Tag.
        /// </summary>
        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag == null) return; //no filter in the slot
            MeasFilter c = btn.Tag as MeasFilter;
        }

        /// <summary>
        /// Re-reads both filter carriers and then makes lbExSlideID re-read its bound content.
        /// Exceptions are swallowed, and the finally block always re-enables the window.
        /// </summary>
        private void btnExcitation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EnDisableDialog(false);
                lock (mReaderLock)
                {
                    Cursor = Cursors.Wait;
                    ShowFilters();
                    Cursor = Cursors.Arrow;
                    // UpdateTarget pulls the current view model value into the label.
                    lbExSlideID.GetBindingExpression(ContentControl.ContentProperty).UpdateTarget();
                }
            }
            catch
            {
            }
            finally
            {
                EnDisableDialog(true);
            }
        }

        /// <summary>
        /// Same as btnExcitation_Click, but refreshes lbEmSlideID.
        /// </summary>
        private void btnEmission_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EnDisableDialog(false);


                lock (mReaderLock)
                {
                    Cursor = Cursors.Wait;
                    ShowFilters();
                    Cursor = Cursors.Arrow;
                    lbEmSlideID.GetBindingExpression(ContentControl.ContentProperty).UpdateTarget();
                }
            }
            catch
            {
            }
            finally
            {
                EnDisableDialog(true);
            }
        }

        /// <summary>
        /// Calls the view model with true and then the reader model's upper drawer method, and
        /// refreshes the excitation slide label afterwards.
        /// </summary>
        private void btnUpperDrawer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EnDisableDialog(false);
                lock (mReaderLock)
                {
                    Cursor = Cursors.Wait;
                    mViewModel.OpenCloseDrawer(true);
                    mViewModel.ReaderModel.OpenCloseUpperDrawer();
                    Cursor = Cursors.Arrow;
                    lbExSlideID.GetBindingExpression(ContentControl.ContentProperty).UpdateTarget();
                }
            }
            catch
            {
            }
            finally
            {
                EnDisableDialog(true);
            }
        }

        /// <summary>
        /// Lower drawer counterpart: passes false to the view model, calls the lower drawer method
        /// and refreshes lbEmSlideID.
        /// </summary>
        private void btnLowerDrawer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EnDisableDialog(false);
                lock (mReaderLock)
                {
                    Cursor = Cursors.Wait;
                    mViewModel.OpenCloseDrawer(false);
                    mViewModel.ReaderModel.OpenCloseLowerDrawer();
                    Cursor = Cursors.Arrow;
                    lbEmSlideID.GetBindingExpression(ContentControl.ContentProperty).UpdateTarget();
                }
            }
            catch
            {
            }
            finally
            {
                EnDisableDialog(true);
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Starts an instrument firmware update with "dnl"; the window is re-enabled as soon as
        /// StartUpdate returns.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            EnDisableDialog(false);
            mViewModel.StartUpdate(Apex.Remoting.FWTypes.Instrument, "dnl");
            EnDisableDialog(true);
        }

        /// <summary>
        /// Same bracket as the firmware button, for a PIC update with "HEX".
        /// </summary>
        private void btnPICUpdate_Click(object sender, RoutedEventArgs e)
        {
            EnDisableDialog(false);
            mViewModel.StartUpdate(Apex.Remoting.FWTypes.PIC, "HEX");
            EnDisableDialog(true);
        }

        /// <summary>
        /// Opens the settings dialog; CustomizableWindow_KeyUp also calls it, with null arguments.
        /// </summary>
        private void button1_Click_1(object sender, RoutedEventArgs e)
        {
            mViewModel.ShowSettingsDialog();
        }

        /// <summary>
        /// After the lock call, button2 is enabled only if the view model still reports the
        /// transport as unlocked.
        /// </summary>
        private void button2_Click_1(object sender, RoutedEventArgs e)
        {
            mViewModel.LockInstrument();
            button2.IsEnabled = mViewModel.IsTranportUnLocked;
        }

        /// <summary>
        /// Disabling the whole window blocks input; the cursor shows wait while disabled and arrow
        /// once re-enabled.
        /// </summary>
        private void EnDisableDialog(bool state)
        {
            this.IsEnabled = state;
            if (state == true)
                this.Cursor = Cursors.Arrow;
            else
                this.Cursor = Cursors.Wait;
        }

        /// <summary>
        /// Opens the details dialog for the clicked cartridge slot and returns early for an empty
        /// slot.
        /// </summary>
        private void btnBottom1_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag == null) return; //no cartridge in the slot i 
            Cartridge c = btn.Tag as Cartridge;
            // Writes the cartridge name and channel count to trace output.
            Trace.WriteLine(string.Format("Cartridge: {0}, {1}", ((Cartridge)btn.Tag).Name, ((Cartridge)btn.Tag).NrOfChannels));



            // Here the lookup key is the cartridge Name, unlike SetContent's alias and serial key;
            // a "0" result is shown as "N/A".
            string version = mViewModel.GetEepromVersionFromFile(c.Name, "");
            var cartridgeInfoUI = new SoftMaxPro.ParadigmPlugIn.UserInterface.CartridgeInfo(new SoftMaxPro.ParadigmPlugIn.UserInterface.CartridgeInfoViewModel(c) { EEPROMVersion = version == "0" ? "N/A" : version });
            // Owned by the application's main window and centred on it; ShowDialog blocks this
            // handler until the dialog closes.
            cartridgeInfoUI.Owner = global::System.Windows.Application.Current.MainWindow;
            cartridgeInfoUI.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            cartridgeInfoUI.ShowDialog();
        }

        /// <summary>
        /// Takes the lock before disabling the window, calls OpenCloseDrawer(true) and reloads the
        /// cartridges only if the upper drawer then reports Open.
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                lock (mReaderLock)
                {
                    EnDisableDialog(false);
                    Cursor = Cursors.Wait;
                    mViewModel.OpenCloseDrawer(true);
                    if (mViewModel.UpperDrawerStatus == SoftMaxPro.ReaderInterface.DrawerStatus.Open) AddCartridges();
                }
            }
            catch
            {
            }
            finally
            {
                Cursor = Cursors.Arrow;
                EnDisableDialog(true);
            }
        }

        /// <summary>
        /// Lower drawer counterpart of button3_Click, checking LowerDrawerStatus.
        /// </summary>
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                lock (mReaderLock)
                {
                    EnDisableDialog(false);
                    Cursor = Cursors.Wait;
                    mViewModel.OpenCloseDrawer(false);
                    if (mViewModel.LowerDrawerStatus == SoftMaxPro.ReaderInterface.DrawerStatus.Open) AddCartridges();
                }
            }
            catch
            {
            }
            finally
            {
                Cursor = Cursors.Arrow;
                EnDisableDialog(true);
            }
        }

        private void CustomizableWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // Modifiers must equal exactly Ctrl+Alt+Shift, so any extra modifier prevents the
            // match.
            if (e.Key == Key.A && e.KeyboardDevice.Modifiers == (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift))
                button1_Click_1(null, null);

        }

        /// <summary>
        /// Opens the reader model's teaching wizard.
        /// </summary>
        private void StakMaxAligmentWizard(object sender, RoutedEventArgs e)
        {
            mViewModel.ReaderModel.DisplayTeachingWizard();
        }
        /// <summary>
        /// On success the lock button is disabled and the unlock button enabled; on failure both
        /// stay as they were.
        /// </summary>
        private void stakMaxLock_Click(object sender, RoutedEventArgs e)
        {
            var result = mViewModel.ReaderModel.LockMultiStackModeReader();

            if (result)
            {
                buttonStakMaxLock.IsEnabled = false;
                buttonStakMaxUnlock.IsEnabled = true;

            }
        }
        /// <summary>
        /// Mirror of stakMaxLock_Click: on success unlock is disabled and lock re-enabled.
        /// </summary>
        private void stakMaxUnlock_Click(object sender, RoutedEventArgs e)
        {

            var result = mViewModel.ReaderModel.UnlockMultiStackModeReader();
            if (result)
            {
                buttonStakMaxLock.IsEnabled = true;
                buttonStakMaxUnlock.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same bracket as the other update buttons, for a Custom update with "update".
        /// </summary>
        private void btnModuleUpdate_Click(object sender, RoutedEventArgs e)
        {
            EnDisableDialog(false);
            mViewModel.StartUpdate(Apex.Remoting.FWTypes.Custom, "update");
            EnDisableDialog(true);
        }
    }
}
