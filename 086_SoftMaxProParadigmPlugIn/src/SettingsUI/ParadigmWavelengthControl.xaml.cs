/*
 * Shows one filter set's excitation and emission wavelengths, up to two pairs, parsed from a text
 * label, and lets that filter set be selected. Assigning FilterLabel runs UpdateControls, which
 * splits the label on '|' and fills the four wavelength dependency properties through the two
 * parse helpers. IsSelected keeps the IsChecked property and the rdFilterSet element in step, and
 * rdFilterSet_Checked passes checking on as the FilterSelected event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmWavelengthControl.xaml
    /// </summary>
    public partial class ParadigmWavelengthControl : UserControl
    {
        /// <summary>
        /// The four wavelength properties default to null, so until FilterLabel is first assigned
        /// they hold null rather than the empty string that parsing returns for a missing value.
        /// </summary>
        public static readonly DependencyProperty Excitation1Property =
            DependencyProperty.Register("Excitation1", typeof (string), typeof (ParadigmWavelengthControl),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty Emission1Property =
            DependencyProperty.Register("Emission1", typeof (string), typeof (ParadigmWavelengthControl),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty Excitation2Property =
            DependencyProperty.Register("Excitation2", typeof (string), typeof (ParadigmWavelengthControl),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty Emission2Property =
            DependencyProperty.Register("Emission2", typeof (string), typeof (ParadigmWavelengthControl),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof (bool), typeof (ParadigmWavelengthControl),
                                        new PropertyMetadata(false));
        public static readonly DependencyProperty IsFilterSelectionVisibleProperty =
            DependencyProperty.Register("IsFilterSelectionVisible", typeof(Visibility), typeof(ParadigmWavelengthControl),
                                        new PropertyMetadata(Visibility.Visible));
        public event RoutedEventHandler FilterSelected;

        public ParadigmWavelengthControl()
        {
            IsChecked = false;
            InitializeComponent();
        }

        public string Excitation1
        {
            get { return (string) GetValue(Excitation1Property); }
            set { SetValue(Excitation1Property, value); }
        }

        public string Emission1
        {
            get { return (string) GetValue(Emission1Property); }
            set { SetValue(Emission1Property, value); }
        }

        public string Excitation2
        {
            get { return (string) GetValue(Excitation2Property); }
            set { SetValue(Excitation2Property, value); }
        }

        public string Emission2
        {
            get { return (string) GetValue(Emission2Property); }
            set { SetValue(Emission2Property, value); }
        }

        public bool IsChecked
        {
            get { return (bool) GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public Visibility IsFilterSelectionVisible
        {
            get { return (Visibility)GetValue(IsFilterSelectionVisibleProperty); }
            set { SetValue(IsFilterSelectionVisibleProperty, value); }
        }

        /// <summary>
        /// The getter reads only the IsChecked property; the setter also pushes the value to
        /// rdFilterSet, so selecting in code checks that element too.
        /// </summary>
        public bool IsSelected
        {
            get { return IsChecked; }
            set
            {
                IsChecked = value;
                rdFilterSet.IsChecked = value;
            }
        }

        /// <summary>
        /// Raises FilterSelected with this control as sender and the original routed args; the null
        /// check skips raising when nobody has subscribed.
        /// </summary>
        private void rdFilterSet_Checked(object sender, RoutedEventArgs e)
        {
            if (FilterSelected != null)
                FilterSelected(this, e);
        }

        private string mFilterLabel = string.Empty;

        /// <summary>
        /// Setting this reparses the label at once; the value must not be null, since
        /// UpdateControls calls Split on it directly.
        /// </summary>
        public string FilterLabel
        {
            get { return mFilterLabel; }
            set
            {
                mFilterLabel = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Returns the text before the first '/' with leading E, e, X and x characters removed, or
        /// empty when the item contains no "ex" in any case; e.g. "Ex485/Em535" gives "485".
        /// </summary>
        private string ParseLabelExItem(string item)
        {
            if (!item.ToLower().Contains("ex")) return string.Empty;
            var exItem = item.Split('/')[0];
            return exItem.TrimStart(new char[] {'E', 'e', 'X', 'x'});
        }

        private static string ParseLabelEmItem(string item)
        {
            // Uses the part after the first '/' when there is one, else the whole item; e.g.
            // "Ex485/Em535" gives "535", and "Em0" gives "0", which is shown as "All".
            if (!item.ToLower().Contains("em")) return string.Empty;
            var emItem = (item.Split('/').Length == 1) ? item.Split('/')[0] : item.Split('/')[1];
            var ret = emItem.TrimStart(new char[] {'E', 'e', 'M', 'm'});
            if ( ret == "0" ) ret = "All";
            return ret;
        }

        private void UpdateControls()
        {
            // With no '|' the whole label is the first pair; with one pair Excitation2 and
            // Emission2 keep their earlier values, and parts past the second are ignored.
            var labelItems = mFilterLabel.Split('|');
            Excitation1 = ParseLabelExItem(labelItems[0]);
            Emission1 = ParseLabelEmItem(labelItems[0]);
            if (labelItems.Length > 1)
            {
                Excitation2 = ParseLabelExItem(labelItems[1]);
                Emission2 = ParseLabelEmItem(labelItems[1]);
            }
            // Any label assignment makes the control visible, even if it was hidden before.
            Visibility = Visibility.Visible;
        }

        private void spEm2_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking this area checks rdFilterSet, which can then lead to FilterSelected through
            // rdFilterSet_Checked.
            rdFilterSet.IsChecked = true;
        }

    }
}
