/*
 * Lets the user switch temperature control on or off and type a target temperature on the designer
 * surface. Keystrokes are filtered before they reach the text box, and each change is written into
 * the SetTemperatureWithWaitActivity behind the ModelItem. SetTemperatureDesignerMetadata
 * registers this designer and activity in the toolbox. TemperatureFromInstrument reads the
 * instrument's temperature while the instrument is idle and reports whether the target lies within
 * 0.2 of that reading.
 */
namespace GALRARIX.Workflow.SoftMaxPro.Activities.SetTemperature
{
    using System;
    using System.Activities.Presentation.Model;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using GALRARIX.Utilities;

    using Microsoft.Win32;

    using global::SoftMaxPro;
    using global::SoftMaxPro.Services;

    using Presentation;
    using Properties;

    /// <summary>
    /// Interaction logic for SetTemperatureWithWaitActivityDesigner.xaml
    /// </summary>
    public partial class SetTemperatureWithWaitActivityDesigner
    {
        #region Variables

        /// <summary>
        /// Holds the value read from the text box at load, so the On button can restore it; 0 means
        /// no value and is shown as DefaultTemperature instead.
        /// </summary>
        private double _mTargetTemperature;
        private const double DefaultTemperature = 25.0;

        #endregion Variables

        /// <summary>
        /// Titles, labels and tooltips are set from resources after InitializeComponent, because
        /// the named controls exist only after that call.
        /// </summary>
        public SetTemperatureWithWaitActivityDesigner()
        {
            this.InitializeComponent();
            SetTemperatureTitle.Text = SoftMaxPro.Properties.Resources.SetTemperatureActivity_DisplayName;
            mTemperatureLable.Content = SoftMaxPro.Properties.Resources.TemperatureColon;
            ToolTip = SoftMaxPro.Properties.Resources.SetTemperatureActivity_ToolTip;
            TemperatureChangeChkBox.ToolTip = SoftMaxPro.Properties.Resources.SetTemperatureCheckbox_ToolTip;
        }

        #region Properties

        internal Visibility LableVisibility
        {
            get { return (Visibility)GetValue(LableVisibilityProperty); }
            set { SetValue(LableVisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible, which matches the On state that the Loaded handler puts the control
        /// into.
        /// </summary>
        internal static readonly DependencyProperty LableVisibilityProperty =
            DependencyProperty.Register(
            "LableVisibility",
            typeof(Visibility),
            typeof(SetTemperatureWithWaitActivityDesigner),
            new PropertyMetadata(Visibility.Visible));
        #endregion Properties

        #region Event Handlers

        /// <summary>
        /// Captures the current text first, then runs the On handler, so the designer always opens
        /// in the On state and the activity gets IsTemperatureControlOn set to true.
        /// </summary>
        private void TemperatureControl_Loaded(object sender, RoutedEventArgs e)
        {
            _mTargetTemperature = Convert.ToDouble(TemperatureValue.Text);
            OnRadioButton_Click(sender, e);
        }

        /// <summary>
        /// The two radio buttons are kept mutually exclusive by hand, and the activity is updated
        /// only when the ModelItem holds a SetTemperatureWithWaitActivity.
        /// </summary>
        private void OffRadioButton_Click(object sender, RoutedEventArgs e)
        {
            mOffButton.IsChecked = true;
            mOnButton.IsChecked = false;
            LableVisibility = Visibility.Hidden;
            var item = ModelItem.GetCurrentValue() as SetTemperatureWithWaitActivity;
            if (item != null)
            {
                item.IsTemperatureControlOn = false;
            }
        }

        private void OnRadioButton_Click(object sender, RoutedEventArgs e)
        {
            mOffButton.IsChecked = false;
            mOnButton.IsChecked = true;
            // For example, a stored 0 shows "25" (formatted for the current culture), while a
            // stored 37 shows "37".
            TemperatureValue.Text = _mTargetTemperature == 0
                                        ? DefaultTemperature.ToString(global::System.Globalization.CultureInfo.CurrentCulture)
                                        : _mTargetTemperature.ToString(global::System.Globalization.CultureInfo.CurrentCulture);
            LableVisibility = Visibility.Visible;
            var item = ModelItem.GetCurrentValue() as SetTemperatureWithWaitActivity;
            if (item != null)
            {
                item.IsTemperatureControlOn = true;
            }
        }

        /// <summary>
        /// Returns true when str contains any character outside 0-9, so a true result means the
        /// input is rejected.
        /// </summary>
        private static bool IsTextNumeric(string str)
        {
            var reg = new global::System.Text.RegularExpressions.Regex(@"[^0-9]"); //regex that matches disallowed text
            return reg.IsMatch(str);
        }

        /// <summary>
        /// Setting Handled to true drops the typed text before it reaches the box.
        /// </summary>
        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = IsTextNumeric(e.Text);
            if (sender.GetType() == typeof(TextBox))
            {
                var textBox = (TextBox)sender;
                // Once the box holds five or more characters, new input is refused unless a
                // selection will be replaced. For example, "25.50" blocks a sixth character.
                if (textBox.Text.Length > 4 && textBox.SelectionLength == 0) 
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Returns early when no service provider or activity is available. Otherwise it copies the
        /// raw text into TemperatureToSet as a string and shows the instrument's minimum and
        /// maximum in the tooltip.
        /// </summary>
        private void TemperatureValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            var appSP = GetApplicationService();
            if (appSP == null) return;
            var tooltip = string.Format(SoftMaxPro.Properties.Resources.SetTemperatureActivity_ErrorToolTip, 
                appSP.Instrument.MinimumTemperature(), 
                appSP.Instrument.MaximumTemperature());
            var item = ModelItem.GetCurrentValue() as SetTemperatureWithWaitActivity;
            if (item == null) return;
            item.TemperatureToSet = TemperatureValue.Text;
            TemperatureValue.ToolTip = tooltip;
        }

        /// <summary>
        /// Space is always suppressed, and a decimal separator key is suppressed when the text is
        /// empty or already contains a '.'.
        /// </summary>
        private void TemperatureValue_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space:
                    e.Handled = true;
                    break;
                case Key.Decimal:
                case Key.OemComma:
                case Key.OemPeriod:
                    // "25.5".Split('.') yields two parts, so a second separator is refused.
                    if (TemperatureValue.Text.Split('.').Length >= 2)
                        e.Handled = true;
                    else
                    {
                        if (string.IsNullOrEmpty(TemperatureValue.Text))
                            e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns null when the ModelItem has no current value; otherwise the provider comes from
        /// the editing context's services.
        /// </summary>
        private IApplicationServiceProvider GetApplicationService()
        {
            var instSservice = ModelItem.GetEditingContext().Services;
            var activity = ModelItem.GetCurrentValue();
            return activity == null ? null : instSservice.GetService<IApplicationServiceProvider>();
        }

        #endregion Event Handlers
    }

    /// <summary>
    /// The activity designer attribute definition
    /// </summary>
    public class SetTemperatureDesignerMetadata : IActivityDesignerMetadata
    {
        public string Category => Resources.Category_Operations;
        public string DisplayName => Resources.SetTemperatureActivity_DisplayName;
        public string Description => Resources.SetTemperatureActivity_ToolTip;
        public System.Drawing.Bitmap ToolboxBitmap { get; } = Resources.Incubator;
        /// <summary>
        /// Repeats the same tooltip resource as Description.
        /// </summary>
        public string Tooltip { get; } = Resources.SetTemperatureActivity_ToolTip;
        public bool ListInToolBox => true;
        public Type ActivityType => typeof(SetTemperatureWithWaitActivity);
        public Type DesignerType => typeof(SetTemperatureWithWaitActivityDesigner);
    }

    #region Helpers

    /// <summary>
    /// Temperature to be set for the main temperature control.
    /// </summary>
    public class TemperatureFromInstrument
    {
        /// <summary>
        /// A null instrument service is rejected at once, so the check below can use
        /// InstrumentService without testing it.
        /// </summary>
        public TemperatureFromInstrument(IInstrumentService instrumentService, double targetTemperature)
        {
            if (instrumentService == null) throw new ArgumentNullException("instrumentService");
            this.InstrumentService = instrumentService;
            this._mTargetTemperature = targetTemperature;
        }

        /// <summary>
        /// Determines is the instrument temperature is at the target
        /// </summary>
        /// <returns>
        /// True if the temperature is at the target temperature plus/minus 0.2 C.
        /// </returns>
        public bool IsInstrumentTempertureAtTarget()
        {
            double temp = 0.0;
            // The temperature is queried only while the instrument is idle; when it is busy, the
            // method returns false without reading.
            if (InstrumentService.IsIdle)
            {
                var resp = InstrumentService.GetTemperature();

                var respValues = StringFormatter.RemoveFormattingCharactersFromResponseString(resp);

                // A response with fewer than 3 parts is parsed whole, and a parse failure leaves
                // temp at 0. Note that index 2 needs at least 3 parts.
                if (respValues.Length < 3)
                {
                    double.TryParse(resp, out temp);
                }
                else
                {
                    temp = double.Parse(respValues[2], global::System.Globalization.CultureInfo.CurrentCulture);
                }
                // The window is built around the reading with decimal arithmetic. For example, a
                // reading of 37.1 gives 36.9 to 37.3, so a target of 37.0 passes and 37.4 fails.
                var up = (decimal)temp + (decimal)0.2;
                var down = (double)((decimal)temp - (decimal)0.2);
                return (_mTargetTemperature >= down && _mTargetTemperature <= (double)up);
            }

            return false;
        }

        protected IInstrumentService InstrumentService { get; set; }
        private double _mTargetTemperature { get; }
    }

    #endregion
}
