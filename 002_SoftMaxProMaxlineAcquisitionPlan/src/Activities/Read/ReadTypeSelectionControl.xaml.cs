/*
 * Lets the user pick a read type for the current read mode. Setting ReadModeArgument creates a
 * selector view model for that mode and uses its floating picker as the picker control's data
 * context. When the view model reports a pick, the control writes the chosen type to
 * ReadTypeArgument. Consumers read the result from that property.
 */
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    public partial class ReadTypeSelectionControl
    {
        /// <summary>
        /// Used to turn the bound read mode into the element that lists its available read types.
        /// </summary>
        private readonly ReadModeElementFactory _readModeElementFactory = new ReadModeElementFactory();


        public ReadTypeSelectionControl()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ReadModeArgumentProperty
            = DependencyProperty.Register("ReadModeArgument", typeof(ReadMode?), typeof(ReadTypeSelectionControl),
                                          new PropertyMetadata(null, OnReadModeArgumentPropertyChangedCallback));

        /// <summary>
        /// Has no change callback: the control only writes this property when a pick arrives, and
        /// nothing here reacts to it being set.
        /// </summary>
        public static readonly DependencyProperty ReadTypeArgumentProperty
            = DependencyProperty.Register("ReadTypeArgument", typeof(ReadType?), typeof(ReadTypeSelectionControl),
                                          new PropertyMetadata(null));

        private ReadTypeSelectorViewModel _viewModel;

        private static void OnReadModeArgumentPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var me = dependencyObject as ReadTypeSelectionControl;
            // Every mode change rebuilds the picker for the new mode.
            me?.Initialize();               
        }

        public ReadMode? ReadModeArgument
        {
            get
            {
                return (ReadMode?)GetValue(ReadModeArgumentProperty);
            }

            set
            {
                SetValue(ReadModeArgumentProperty, value);
            }
        }

        public ReadType? ReadTypeArgument
        {
            get
            {
                return (ReadType?)GetValue(ReadTypeArgumentProperty);
            }

            set
            {
                SetValue(ReadTypeArgumentProperty, value);
            }
        }

        private void Initialize()
        {
            // A null mode leaves the previous view model and picker in place.
            if (ReadModeArgument != null)
            {
                var readModeElement = _readModeElementFactory.CreateReadModeElement(ReadModeArgument.Value);
                _viewModel = new ReadTypeSelectorViewModel(readModeElement);
                // Subscribes before the picker is shown to the user, so a pick is not missed.
                _viewModel.ReadTypeSelectedEvent += ViewModelOnReadTypeSelectedEvent;
                FloatingElementPicker.DataContext = _viewModel.PickerVm;
            }
        }


        private void ViewModelOnReadTypeSelectedEvent(object sender, ReadType readType)
        {
            // Only this handler writes ReadTypeArgument.
            ReadTypeArgument = readType;
        }


    }
}
