using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SoftMaxPro;
using SoftMaxPro.Utilities;
using SoftMaxPro.Services;
using System.Activities.Presentation;
using System.Activities.Presentation.Model;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.Presentation.Activities;
using GALRARIX.Workflow.SoftMaxPro.Properties;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.ReadPlate
{
    /// <summary>
    /// Designer view model for the <see cref="ReadPlateActivity"/>.
    /// </summary>
    public partial class ReadPlateActivityDesigner : SmpActivityDesigner
    {
        /// <summary>
        /// Holds the handler weakly, so the document's ItemsModified event does not keep this
        /// designer alive after it leaves the view.
        /// </summary>
        private readonly WeakEventReference<EventArgs> _itemModifiedWeakReferenceDelegate;

        public ReadPlateActivityDesigner()
        {
            // Created before InitializeComponent and before DataContextChanged is hooked, so the
            // handler already exists when the first data context arrives.
            _itemModifiedWeakReferenceDelegate = new WeakEventReference<EventArgs>(ItemModifiedDelegate);
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            DisplayName = SoftMaxPro.Properties.Resources.ReadActivity_DisplayName;
            ToolTip = SoftMaxPro.Properties.Resources.ReadActivity_ToolTip;
        }

        /// <summary>
        /// One entry per experiment name, in first-seen order, each holding that experiment's plate
        /// names in document order. ExperimentComboBox indices map one-to-one onto this list.
        /// </summary>
        private readonly List<Tuple<string, List<string>>> _listOfExperimentPlatesPair = new List<Tuple<string, List<string>>>();
       
        /// <summary>
        /// This method is called whenever the DataContext of the Designer changed.
        /// </summary>
        /// <param name="sender">generating event source.</param>
        /// <param name="dependencyPropertyChangedEventArgs">Information about DependencyProperty changed.</param>
        private void OnDataContextChanged( object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
        {
            var smpDocument = GetDocument();
            if( null != smpDocument )
            {
                // Subscribes on every data context change. Each change adds another subscription
                // to the document.
                smpDocument.ItemsModified += _itemModifiedWeakReferenceDelegate.Handler;
            }
            UpdatePlateList();
        }

        private void ItemModifiedDelegate( object sender, EventArgs e )
        {
            // ItemsModified may be raised off the UI thread, so the rebuild is posted to the
            // designer's dispatcher before it touches the combo boxes.
            Dispatcher.BeginInvoke(new Action(UpdatePlateList));
        }

        /// <summary>
        /// Cast the ModelItemm.GetCurrentvalue to an SMP to obtain the Document in the DocumentContainer.
        /// </summary>
        /// <returns>The Document in the SMP DocumentContainer.</returns>
        private IDocumentPublic GetDocument()
        {
            ServiceManager serviceManager = ModelItem.GetEditingContext().Services;
            // Yields a document only when the model item's value is an IDocumentContainer.
            // Otherwise it returns null.
            return !(ModelItem.GetCurrentValue() is IDocumentContainer) ? null : serviceManager.GetService<IDocumentServices>()?.Document;
        }
        /// <summary>
        /// Add plate name and experiment
        /// </summary>
        private void UpdatePlateList()
        {
            var document = GetDocument();
            
            // When there is no document, this is empty.
            IEnumerable<IPlateSectionPublic> plateSections = document?.AllSections?.OfType<IPlateSectionPublic>() ?? Enumerable.Empty<IPlateSectionPublic>(); 
            
            // Rebuilt from scratch each time, so plates that were renamed or removed drop out of
            // the lists.
            _listOfExperimentPlatesPair.Clear();
           
            foreach ( var plateSection in plateSections )
            {
                // Only plate sections whose setting type is a plate are listed. Other plate
                // sections are skipped.
                if ( !plateSection.IsSettingTypePlate() ) 
                    continue;

                var currentExperimentName = plateSection.GetExperimentName();
                var currentPlateName = plateSection.Name;

                var matchesFound = false;
                //Add plate name to correct experiment if already there.
                foreach ( var listEpp in _listOfExperimentPlatesPair.Where(listEpp => currentExperimentName == listEpp.Item1) )
                {
                    listEpp.Item2.Add(currentPlateName);
                    matchesFound = true;
                }

                if ( matchesFound ) continue;
                //No experiment found so we have to create a new one.
                _listOfExperimentPlatesPair.Add( Tuple.Create(currentExperimentName, new List<string>()) );
                // Looks the new tuple up again to add the first plate. For example, the plates A,
                // B and C in experiments X, Y and X give X:[A,C] and Y:[B].
                _listOfExperimentPlatesPair.First( listEpp => listEpp.Item1.Equals( currentExperimentName ) ).Item2.Add( currentPlateName );
            }
            //Conversion to list and obtaining the EXPERIMENT Names.
            ExperimentComboBox.ItemsSource = _listOfExperimentPlatesPair.Select(listEpp => listEpp.Item1).ToList();

            // Runs after ItemsSource is replaced, so the stored selection is applied again to the
            // new lists.
            UpdateDisplayWithNewExperimentPlateData();
        }

        /// <summary>
        /// Updates the data with the new experiment/plate ComboBoxes on our designer.
        /// </summary>
        private void UpdateDisplayWithNewExperimentPlateData()
        {
            string plateSectionName = ModelItem.Properties["SectionNameToRead"]?.ComputedValue as string;
            string experimentName = ModelItem.Properties["ExperimentNameToRead"]?.ComputedValue as string;

            // With nothing stored yet, the first experiment and its first plate are chosen. An
            // empty list leaves both boxes with no selection.
            if (plateSectionName == null && experimentName == null)
            {
                SetExperimentComboBox(0);
                SectionsComboBox.SelectedIndex = 0;
            }
            else
            {
                var indexForEppFind = _listOfExperimentPlatesPair.FindIndex(listEpp => listEpp.Item1 == experimentName);
                // When the stored experiment no longer exists, both boxes keep whatever selection
                // they had.
                if(indexForEppFind != -1)
                {
                    SetExperimentComboBox(indexForEppFind);
                    var indexForPlateFind = _listOfExperimentPlatesPair[indexForEppFind].Item2.FindIndex(plateName => plateName.Equals(plateSectionName));

                    // Is -1 when the stored plate is no longer in the experiment, which clears the
                    // plate selection.
                    SectionsComboBox.SelectedIndex = indexForPlateFind;
                }
            }

            var sectionComboUpdatedValue = SectionsComboBox.SelectedItem as string;
            // Writes back the plate that ended up selected, so a missing plate stores null. The
            // experiment name is not written here.
            ModelItem.Properties["SectionNameToRead"]?.SetValue( sectionComboUpdatedValue );
        }
        private void SetExperimentComboBox( int selectIndex )
        {
            ExperimentComboBox.SelectedIndex = selectIndex;
            // Setting SelectedIndex fires ExperimentComboBox_OnSelectionChanged, which may already
            // have set the plate list and written both names to the model.
            if( selectIndex < _listOfExperimentPlatesPair.Count && selectIndex >= 0 )
            {
                SectionsComboBox.ItemsSource = _listOfExperimentPlatesPair?[selectIndex].Item2;
            }
        }

        /// <summary>
        /// Executes the command of show plate settings of the selected plate from the <see cref="SectionsComboBox"/>.
        /// </summary>
        /// <param name="sender">generating event source.</param>
        /// <param name="e"> A RoutedEventArgs that contains the data for a routed event.</param>
        private void OnShowSettings( object sender, RoutedEventArgs e )
        {
            string sectionName = ModelItem.Properties["SectionNameToRead"]?.ComputedValue as string;
            string experimentName = ModelItem.Properties["ExperimentNameToRead"]?.ComputedValue as string;
            // Matches on both plate name and experiment name, because the same plate name can
            // occur in more than one experiment.
            var plateSection = GetDocument().AllSections.OfType<IPlateSectionPublic>().FirstOrDefault(
                (IPlateSectionPublic section) =>
                    section.Name.Equals( sectionName ) && section.GetExperimentName().Equals( experimentName ) );
            var targetCommand = plateSection?.SettingsCommand;
            // The command runs only if it exists and can execute now. Otherwise the user is told
            // why the settings cannot be opened.
            if( targetCommand != null && targetCommand.CanExecute( null ) )
            {
                targetCommand.Execute( null );
            }
            else
            {
                MessageBox.Show( "Plate settings cannot be edited. Check user permissions or if the read is in progress." );
            }
        }

        /// <summary>
        /// This method handles the selection changed event for <see cref="ExperimentComboBox"/>.
        /// </summary>
        /// <param name="sender">generating event source.</param>
        /// <param name="e"> A SelectionChangedEventArgs that contains the data for a selection changed event.</param>
        private void ExperimentComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedIndex = ExperimentComboBox.SelectedIndex;

            if (selectedIndex < _listOfExperimentPlatesPair.Count && selectedIndex >= 0)
            {
                SectionsComboBox.ItemsSource = _listOfExperimentPlatesPair?[selectedIndex].Item2;
                // Changing the experiment always resets the plate choice to the first plate of
                // that experiment.
                SectionsComboBox.SelectedIndex = 0;
            }

            var selectedSectionItem = SectionsComboBox.SelectedItem as string;
            var selectedExperimentItem = ExperimentComboBox.SelectedItem as string;

            // The plate is written before the experiment. Both names come from the current combo
            // selections and may be null.
            ModelItem.Properties["SectionNameToRead"]?.SetValue(selectedSectionItem);
            ModelItem.Properties["ExperimentNameToRead"]?.SetValue(selectedExperimentItem);
        }
    }
}
