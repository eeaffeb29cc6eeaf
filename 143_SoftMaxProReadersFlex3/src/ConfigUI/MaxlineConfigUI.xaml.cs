using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using System.IO;
using System.Windows.Data;
using System.Globalization;
using Microsoft.Win32;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersFlex3.ConfigUI
{
    /// <summary>
    /// Interaction logic for MaxlineConfigUI.xaml
    /// </summary>
    public partial class MaxlineConfigUI : UserControl
    {        
        private MaxlineConfigUI()
        {
            InitializeComponent();
        }

        public MaxlineConfigUI(ReaderModel model):this()
        {
            //Show simulation check if simulation-based readers are available
            IsSimulationMode = model.IsSimulated;

            // The control binds to itself, so IsSimulationMode must be set before the bindings
            // read it, as it raises no change notification.
            DataContext = this;

            //change the radio buttons states depending on the simulation they are setup to use
            mRadioFileBased.IsChecked = model.IsFileBasedSimulation;
            // Exactly one radio is checked on open, so the filename box and Browse button start
            // enabled only for file-based simulation.
            mRadioDefault.IsChecked = !model.IsFileBasedSimulation;

            //Load previously saved filename.
            mFilename.Text = model.SimulatedDataFileName;
        }

        /// <summary>
        /// Simulation checkbox is ticked
        /// </summary>
        public bool IsSimulationMode { get; set; }
        

        /// <summary>
        /// This is called when parent dialog is closed. Store settings on settings model instance
        /// </summary>
        /// <returns>True, when commit was successful. False if dialog contained error.</returns>
        public bool Commit(ReaderModel model)
        {
            // An unset radio counts as default simulation.
            bool isFileBasedSimulation = mRadioFileBased.IsChecked.GetValueOrDefault();
            if (isFileBasedSimulation)
            {
                // Rejects a blank or missing file before anything is written, so a failed commit
                // leaves the model unchanged.
                if (string.IsNullOrEmpty(mFilename.Text.Trim()) || !File.Exists(mFilename.Text))
                {
                    return false;
                }
            }
            //else do nothing load default simulation

            model.IsFileBasedSimulation = isFileBasedSimulation;
            // The filename is stored even for default simulation, so it is offered again next time
            // the dialog opens.
            model.SimulatedDataFileName = mFilename.Text;
            model.IsSimulated = IsSimulationMode;
            return true;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var isload = false;
            var dialog = new OpenFileDialog {Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*"};
            if (!string.IsNullOrEmpty(mFilename.Text))
            {
                // Directory.GetParent throws on a malformed path and returns null for a root path;
                // either way no folder is taken and browsing starts in the fallback folder below.
                string directory = null;
                try
                {
                    directory = Directory.GetParent(mFilename.Text)?.ToString();
                }
                catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
                {
                }
                if (Directory.Exists(directory))
                {
                    dialog.InitialDirectory = directory;
                    isload = true;
                    dialog.FileName = mFilename.Text; //preselect the current file
                }
            }

            if (!isload)
            {
                // Falls back to the folder of this assembly when there is no usable previous file.
                string configDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

                dialog.InitialDirectory = configDir;                
            }

            // Show open file dialog box
            var result = dialog.ShowDialog();

            // Process open file dialog box results 
            if (result.HasValue && result.Value)
            {
                // Take over selected file name
                var filename = dialog.FileName;
                mFilename.Text = filename;
            }
        }
    }

    /// <summary>
    /// Enables the file controls only when simulation is on and the default radio is off.
    /// </summary>
    public class SimulatorCheckAndDefaultRadioConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object simulationCheck = values[0];
            object radioDefaultCheckState = values[1];

            // Casts assume both bound values are bool; an unset or null value throws here.
            if ((bool)simulationCheck && !(bool)radioDefaultCheckState)
            {
                return true;
            }
            return false;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("SimulatorCheckAndDefaultRadioConverter.ConvertBack is not supported");
        }

    }
}
