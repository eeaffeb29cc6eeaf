/*
 * Presents one Group model as a tree leaf and as the source for the sample assignment pane. Name,
 * descriptors, units and color read and write the model directly and raise property-change
 * notices, while Samples is an observable copy of the model's samples that is rebuilt whenever the
 * model raises SamplesUpdated. Assigning a fixed sample or a series passes the current text and
 * descriptor values into the model and remembers the last sample assigned, which SetSample then
 * uses to propose the next name. A series of more than 384 wells runs on a BackgroundWorker, and
 * once a worker exists, sample refreshes are marshalled to the dispatcher of the thread that built
 * this object.
 */
namespace GALRARIX.PlateMap.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows.Media;

    using GALRARIX.CommonComponents.PlateUtility;
    using GALRARIX.PlateMap.Properties;
    using GALRARIX.PlateMapModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;

    public class GroupViewModel : GroupTreeItemViewModel
    {
        /// <summary>
        /// The wrapped model; almost every property here reads or writes it, and Dispose detaches
        /// from its SamplesUpdated event.
        /// </summary>
        private Group mGroupModel;

        private Sample mSelectedSample;

        private ObservableCollection<Sample> mGroupSamplesObservableCollection;

        private string mSampleText;

        /// <summary>
        /// Sample most recently assigned through this object; SetSample passes it to the name
        /// generator, and OnSamplesUpdated clears it once the model no longer holds it.
        /// </summary>
        private Sample mlastAssignedSample;

        /// <summary>
        /// Counts replicates assigned over this object's whole life and is never reset; only the
        /// background progress figure reads it.
        /// </summary>
        private int replicatesCount;

        /// <summary>
        /// Carries the series parameters from AssignSeriesSample to the DoWork handler, which
        /// receives no argument; it is cleared when the worker completes.
        /// </summary>
        private AssignSeriesParameters testAssignSeriesParameters;

        /// <summary>
        /// Stays non-null after the first background series, and from then on every SamplesUpdated
        /// refresh goes through the dispatcher.
        /// </summary>
        private BackgroundWorker mBackgroundWorker;

        /// <summary>
        /// Token returned by OverrideCursor.Instance.Wait, kept so the completion handler can pass
        /// it to StopWait.
        /// </summary>
        private object mWaitCursorToken;

        /// <summary>
        /// Set by the field initializer, so it holds the thread that constructed this object; it is
        /// used to find that thread's dispatcher and to gate the wait-cursor handling.
        /// </summary>
        private Thread mainCallingThread = Thread.CurrentThread;

        /// <summary>
        /// Static, so every group shares it: the selected-well count of the most recent series
        /// assignment from any instance.
        /// </summary>
        public static int AssignedWellCount { get; set; }

        /// <summary>
        /// Static and shared: false while a background series runs, and set true by the completion
        /// handler only when that handler's thread check passes.
        /// </summary>
        public static bool BackgroundWorkerCompleted { get; set; }

        private Collection<string> mUnitsList = new Collection<string>();

        /// <summary>
        /// Subscribes to the model first, so later sample changes reach this object; the units list
        /// is filled once here.
        /// </summary>
        public GroupViewModel(Group group)
        {
            this.mGroupModel = group;
            this.mGroupModel.SamplesUpdated += new EventHandler(this.OnSamplesUpdated);
            // A copy rather than the model's own list, so it follows the model only through
            // OnSamplesUpdated.
            this.mGroupSamplesObservableCollection = new ObservableCollection<Sample>(this.mGroupModel.Samples);
            this.IsGroupType = false;
            this.PopulateUnitsListFromResources();
        }

        /// <summary>
        /// Rebuilds Samples by clearing and re-adding the model's samples, then drops
        /// mlastAssignedSample if the model no longer contains it. Once a background worker has
        /// existed, the rebuild runs synchronously through Invoke on the constructing thread's
        /// dispatcher, since the model may raise this from the worker thread; if that thread has no
        /// dispatcher, nothing is rebuilt.
        /// </summary>
        private void OnSamplesUpdated(object sender, EventArgs e)
        {
            if (this.mBackgroundWorker != null)
            {
                var dispatcherObject = System.Windows.Threading.Dispatcher.FromThread(this.mainCallingThread);
                if (dispatcherObject != null)
                {
                    dispatcherObject.Invoke(
                                          new Action(
                                                     () =>
                                                     {
                                                         this.mGroupSamplesObservableCollection.Clear();

                                                         foreach (var sample in this.mGroupModel.Samples)
                                                         {
                                                             this.mGroupSamplesObservableCollection.Add(sample);
                                                         }

                                                         if (!this.mGroupModel.Samples.Contains(this.mlastAssignedSample))
                                                         {
                                                             this.mlastAssignedSample = null;
                                                         }
                                                     }));
                }
            }
            else
            {
                this.mGroupSamplesObservableCollection.Clear();

                foreach (var sample in this.mGroupModel.Samples)
                {
                    this.mGroupSamplesObservableCollection.Add(sample);
                }

                if (!this.mGroupModel.Samples.Contains(this.mlastAssignedSample))
                {
                    this.mlastAssignedSample = null;
                }
            }
        }

        public Group Group
        {
            get
            {
                return this.mGroupModel;
            }
        }

        public override string Name
        {
            get
            {
                return this.mGroupModel.Name;
            }
            set
            {
                // The value is trimmed before storing, so "  Std  " is saved as "Std"; a null
                // value throws here.
                this.mGroupModel.Name = value.Trim();
                this.OnPropertyChanged("Name");
            }
        }

        public ObservableCollection<Sample> Samples
        {
            get
            {
                return this.mGroupSamplesObservableCollection;
            }
        }

        public Sample SelectedSample
        {
            get
            {
                return this.mSelectedSample;
            }
            set
            {
                this.mSelectedSample = value;

                // Both descriptor values are formatted with the group's formats through
                // TemplatePlateViewModel.GetFormatedWellData; a null sample leaves the previous
                // values in place, but all three notices are still raised.
                if (this.mSelectedSample != null)
                {
                    this.Description1Value = TemplatePlateViewModel.GetFormatedWellData(this.SelectedSample.Group.Description1Format, this.SelectedSample.Description1Value);
                    this.Description2Value = TemplatePlateViewModel.GetFormatedWellData(this.SelectedSample.Group.Description2Format, this.SelectedSample.Description2Value);
                }

                this.OnPropertyChanged("Description1Value");
                this.OnPropertyChanged("Description2Value");
                this.OnPropertyChanged("SelectedSample");
            }
        }

        public string SampleText
        {
            get
            {
                return this.mSampleText;
            }
            set
            {
                // Null or empty input is ignored and the previous text kept; other input loses
                // trailing whitespace only, so "S01  " becomes "S01" and "  " becomes an empty
                // string.
                if (!string.IsNullOrEmpty(value))
                {
                    this.mSampleText = value.TrimEnd();
                    this.OnPropertyChanged("SampleText");
                }
            }
        }

        public bool IsSampleDescriptor1Enabled
        {
            get
            {
                return this.mGroupModel.IsDescription1Enabled;
            }
            set
            {
                this.mGroupModel.IsDescription1Enabled = value;
                this.OnPropertyChanged("IsSampleDescriptor1Enabled");
            }
        }

        public bool IsSampleDescriptor2Enabled
        {
            get
            {
                return this.mGroupModel.IsDescription2Enabled;
            }
            set
            {
                this.mGroupModel.IsDescription2Enabled = value;
                this.OnPropertyChanged("IsSampleDescriptor2Enabled");
            }
        }

        public string Description1
        {
            get
            {
                return this.mGroupModel.Description1.Name;
            }
            set
            {
                this.mGroupModel.Description1.Name = value.Trim();
                // Lets the model refresh its description column for the new name, then notifies
                // both this property and the assignment-pane copy that reads it.
                this.mGroupModel.UpdateDescription1Column();
                this.OnPropertyChanged("Description1");
                this.OnPropertyChanged("Description1ForAssignmentPane");
            }
        }

        public string Description1ForAssignmentPane
        {
            get
            {
                    return this.Description1;    
            }
        }

        public string Description2
        {
            get
            {
                // The model may have no second descriptor; the getter guards against this but the
                // setter below does not, so setting needs a descriptor to exist.
                if (this.mGroupModel.Description2 == null)
                {
                    return string.Empty;
                }

                return this.mGroupModel.Description2.Name;
            }
            set
            {
                this.mGroupModel.Description2.Name = value.Trim();
                this.mGroupModel.UpdateDescription2Column();
                this.OnPropertyChanged("Description2");
            }
        }

        public string Units1
        {
            get
            {
                // Falls back to the localized None text when there is no descriptor or its unit is
                // null or empty; Units2 does the same for descriptor 2.
                if (this.mGroupModel.Description1 == null || string.IsNullOrEmpty(this.mGroupModel.Description1.Unit))
                {
                    return Resources.None;
                }
                         
                return this.mGroupModel.Description1.Unit;
            }
            set
            {
                this.mGroupModel.Description1.Unit = value.Trim();
                this.mGroupModel.UpdateDescription1Column();
                this.OnPropertyChanged("Units1");
                this.OnPropertyChanged("Units1ForAssignmentPane");
            }
        }

        public string Units1ForAssignmentPane
        {
            get
            {
                // Empty when descriptor 1 is switched off or its unit shows as None, so the pane
                // shows no unit text in either case.
                if (this.IsSampleDescriptor1Enabled == false || this.Units1 == Resources.None)
                {
                    return string.Empty;
                }

                return this.Units1;
            }
        }

        public string Units2ForAssignmentPane
        {
            get
            {
                if (this.IsSampleDescriptor2Enabled == false || this.Units2 == Resources.None)
                {
                    return string.Empty;
                }

                return this.Units2;
            }
        }

        public string Units2
        {
            get
            {
                if (this.mGroupModel.Description2 == null || string.IsNullOrEmpty(this.mGroupModel.Description2.Unit))
                {
                    return Resources.None;
                }

                return this.mGroupModel.Description2.Unit;
            }
            set
            {
                this.mGroupModel.Description2.Unit = value.Trim();
                this.mGroupModel.UpdateDescription2Column();
                this.OnPropertyChanged("Units2");
                this.OnPropertyChanged("Units2ForAssignmentPane");
            }
        }

        /// <summary>
        /// Fixed list built once in the constructor by PopulateUnitsListFromResources.
        /// </summary>
        public Collection<string> UnitsList
        {
            get
            {
                return this.mUnitsList;
            }
        }

        public Collection<SampleDescription> DescriptorsList
        {
            get
            {
                // A new collection on every read, holding descriptor 1 then descriptor 2, each
                // only if enabled, so it has zero, one or two entries.
                Collection<SampleDescription> descriptorCollection = new Collection<SampleDescription>();

                if (this.IsSampleDescriptor1Enabled == true)
                {
                    descriptorCollection.Add(this.mGroupModel.Description1);
                }

                if (this.IsSampleDescriptor2Enabled == true)
                {
                    descriptorCollection.Add(this.mGroupModel.Description2);
                }

                return descriptorCollection;
            }
        }

        public SolidColorBrush ColorBrush
        {
            get
            {
                // Each read returns a new brush; setting copies only the brush's Color into the
                // model.
                return new SolidColorBrush(this.mGroupModel.Color);
            }
            set
            {
                this.mGroupModel.Color = value.Color;
                this.OnPropertyChanged("ColorBrush");
            }
        }

        /// <summary>
        /// Plain values with no change notice of their own; SelectedSample fills them and
        /// AssignFixedSample copies them onto the assigned sample.
        /// </summary>
        public string Description1Value { get; set; }

        public string Description2Value { get; set; }
        
        // This function should delete this group
        public void Delete()
        {
            (this.ParentNode as GroupTypeViewModel).DeleteGroup(this);
        }

        // This function should return the group that will be selected after deleting this group
        public GroupViewModel GetNextGroupToBeSelected()
        {
            // ParentNode must be a GroupTypeViewModel; the sibling choice is made there.
            return (this.ParentNode as GroupTypeViewModel).GetNextGroupToBeSelected(this);
        }

        // It will update the groups attribute to the one in group view model
        public void Update(GroupViewModel editedGroupViewModel)
        {
            // Copies the edited group's settings into this model, then raises a notice for every
            // bound property, because the copy bypasses the individual setters.
            Group.CopyGroupSettings(editedGroupViewModel.Group, false);

            this.OnPropertyChanged("ColorBrush");
            this.OnPropertyChanged("Description1");
            this.OnPropertyChanged("Description1ForAssignmentPane");
            this.OnPropertyChanged("Description2");
            this.OnPropertyChanged("IsSampleDescriptor1Enabled");
            this.OnPropertyChanged("IsSampleDescriptor2Enabled");
            this.OnPropertyChanged("Name");
            this.OnPropertyChanged("SampleText");
            this.OnPropertyChanged("Description1Value");
            this.OnPropertyChanged("Description2Value");
            this.OnPropertyChanged("SelectedSample");
            this.OnPropertyChanged("Units1");
            this.OnPropertyChanged("Units1ForAssignmentPane");
            this.OnPropertyChanged("Units2");
            this.OnPropertyChanged("Units2ForAssignmentPane");
        }

        public virtual void AssignGroupBlank(TemplatePlate templatePlate, RowColumnCollection rowColumnCollection)
        {
            // Delegates straight to the model; nothing is remembered for naming.
            this.mGroupModel.AssignGroupBlank(templatePlate, rowColumnCollection);
        }

        public virtual void AssignFixedSample(TemplatePlate templatePlate, RowColumnCollection selectedWells)
        {
            // Asks the model for the sample named by SampleText and stamps the current descriptor
            // values on it before placing it in the selected wells.
            Sample sample = this.mGroupModel.GetSample(this.SampleText);
            sample.Description1Value = this.Description1Value;
            sample.Description2Value = this.Description2Value;

            this.mGroupModel.AssignSample(sample, templatePlate, selectedWells);

            // Remembered so that the next SetSample proposes a name that follows this one.
            this.mlastAssignedSample = sample;
        }

        public void AssignSeriesSample(TemplatePlate templatePlate, RowColumnCollection selectedWells, AssignSeriesViewModel assignSeriesViewModel)
        {
            // Descriptor texts are parsed with the current culture, so "1,5" reads as 1.5 under a
            // comma-decimal culture; text that isn't a number throws FormatException, and a null
            // text gives 0.
            AssignSeriesParameters assignSeriesParameters = new AssignSeriesParameters
            {
                InitialSampleText = assignSeriesViewModel.SeriesSampleName,
                TemplatePlate = templatePlate,
                SelectedWells = selectedWells,

                // Descriptor1
                IsSampleDescription1Included = assignSeriesViewModel.IsSampleDesciptor1Included,
                Description1StartingValue = Convert.ToDouble(assignSeriesViewModel.Descriptor1StartingValue, CultureInfo.CurrentCulture),
                Description1StepByValue = Convert.ToDouble(assignSeriesViewModel.Descriptor1StepByValue, CultureInfo.CurrentCulture),
                Description1StepByOperator = AssignSeriesMathOperatorValueGenerator.ConvertStringToMathOperators(assignSeriesViewModel.Descriptor1StepByOperator),

                // Descriptor2
                IsSampleDescription2Included = assignSeriesViewModel.IsSampleDesciptor2Included,
                Description2StartingValue = Convert.ToDouble(assignSeriesViewModel.Descriptor2StartingValue, CultureInfo.CurrentCulture),
                Description2StepByValue = Convert.ToDouble(assignSeriesViewModel.Descriptor2StepByValue, CultureInfo.CurrentCulture),
                Description2StepByOperator = AssignSeriesMathOperatorValueGenerator.ConvertStringToMathOperators(assignSeriesViewModel.Descriptor2StepByOperator),
                XDirection = assignSeriesViewModel.XDirections,
                YDirection = assignSeriesViewModel.YDirections,
                Direction = assignSeriesViewModel.Direction,
                IsReverseDirection = assignSeriesViewModel.IsReverseSeriesEnabled
            };

            // Recorded on every call, whichever path runs below.
            GroupViewModel.AssignedWellCount = assignSeriesParameters.SelectedWells.Count;
            // Up to 384 wells, such as a full 384-well selection, the series is assigned on this
            // thread; larger selections go to a background worker.
            if (assignSeriesParameters.SelectedWells.Count <= 384)
            {
                Sample sample = this.AssignSeriesSample(assignSeriesParameters);
                if (sample != null)
                {
                    this.mlastAssignedSample = sample;
                }
            }
            else
            {
                // The field keeps the worker after the block, so Dispose can detach its handlers
                // and OnSamplesUpdated switches to the dispatcher path.
                using (var bw = this.mBackgroundWorker = new BackgroundWorker())
                {
                    GroupViewModel.BackgroundWorkerCompleted = false;
                    // DoWork reads the parameters from this field, so the local is no longer
                    // needed.
                    this.testAssignSeriesParameters = assignSeriesParameters;
                    assignSeriesParameters = null;
                    this.mBackgroundWorker.WorkerReportsProgress = true;
                    this.mBackgroundWorker.WorkerSupportsCancellation = true;
                    this.mBackgroundWorker.DoWork += new DoWorkEventHandler(this.BackgroundWorkerDoWork);
                    this.mBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.BackgroundWorkerProgressChanged);
                    this.mBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorkerRunWorkerCompleted);
                    // Returns at once, so this method ends before the series is assigned and
                    // before the completed flag turns true.
                    this.mBackgroundWorker.RunWorkerAsync();
                }
            }
        }

        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            using (var backgroundWorker = sender as BackgroundWorker)
            {
                // Worked once before any assignment, as replicates counted so far over selected
                // wells times 100: on a first run replicatesCount is 0, so 0 is reported. The
                // report raises ProgressChanged, which starts the wait cursor.
                var progress = ((float)this.replicatesCount / this.testAssignSeriesParameters.SelectedWells.Count) * 100;
                if (backgroundWorker != null)
                {
                    backgroundWorker.ReportProgress((int)progress);
                }

                // Runs on the worker thread; model events raised meanwhile reach OnSamplesUpdated,
                // which marshals the refresh to the dispatcher.
                var sample = this.AssignSeriesSample(this.testAssignSeriesParameters);
                if (sample != null)
                {
                    this.mlastAssignedSample = sample;
                }
            }
        }
        
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The cursor is stopped and completion marked only when the constructing thread is
            // neither in the WaitSleepJoin state nor a background thread; otherwise the token and
            // the static flag stay as they are.
            if (this.mainCallingThread.ThreadState != ThreadState.WaitSleepJoin && !this.mainCallingThread.IsBackground)
            {
                OverrideCursor.Instance.StopWait(this.mWaitCursorToken);
                this.mWaitCursorToken = null;
                GroupViewModel.BackgroundWorkerCompleted = true;
            }

            // Cleared in every case once the worker finishes.
            this.testAssignSeriesParameters = null;     
        }

        private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.mainCallingThread.ThreadState != ThreadState.WaitSleepJoin && !this.mainCallingThread.IsBackground)
            {
                // Each progress report takes a new token; DoWork reports once per run.
                this.mWaitCursorToken = OverrideCursor.Instance.Wait();
            }
        }

        /// <summary>
        /// Assigns one sample for each set of replicate wells from ReplicateFactory, naming them in
        /// sequence from the initial text, and returns the last one, or null when there are no
        /// replicates. InitialSampleText must not be null, since it is trimmed below.
        /// </summary>
        public virtual Sample AssignSeriesSample(AssignSeriesParameters assignSeriesParameters)
        {
            Sample lastAssignedSample = null;
            Sample sampleToAssign = null;
            string seriesSampleName = assignSeriesParameters.InitialSampleText;
            // GetNextDescriptorValue is called once per replicate and only when that descriptor is
            // included, so the generator of a descriptor that is left out is never advanced.
            AssignSeriesMathOperatorValueGenerator descriptor1Generator = new AssignSeriesMathOperatorValueGenerator(
                                                                                                                     assignSeriesParameters.Description1StartingValue, 
                                                                                                                     assignSeriesParameters.Description1StepByValue, 
                                                                                                                     assignSeriesParameters.Description1StepByOperator);
            AssignSeriesMathOperatorValueGenerator descriptor2Generator = new AssignSeriesMathOperatorValueGenerator(
                                                                                                                     assignSeriesParameters.Description2StartingValue, 
                                                                                                                     assignSeriesParameters.Description2StepByValue, 
                                                                                                                     assignSeriesParameters.Description2StepByOperator);

            ReplicateFactory replicateFactory = new ReplicateFactory();
            Collection<RowColumnCollection> seriesReplicates = replicateFactory.GetReplicates(assignSeriesParameters);

            // A blank or whitespace-only name such as "   " falls back to "01"; any other name
            // keeps its surrounding spaces.
            if (string.IsNullOrEmpty(seriesSampleName.Trim()))
            {
                seriesSampleName = "01";
            }

            // Adjusted once with the replicate count before the loop, then advanced by
            // GenerateName after each replicate.
            seriesSampleName = SampleNameGenerator.FormatInitialSampleTextBasedOnLastReplicate(seriesSampleName, seriesReplicates.Count);

            foreach (var selectedWells in seriesReplicates)
            {
                // Counted before the assignment; this running total feeds only the progress
                // figure.
                this.replicatesCount++;
                sampleToAssign = this.mGroupModel.GetSample(seriesSampleName);

                if (assignSeriesParameters.IsSampleDescription1Included)
                {
                    sampleToAssign.Description1Value = descriptor1Generator.GetNextDescriptorValue();
                    sampleToAssign.Description1StepByValue = assignSeriesParameters.Description1StepByValue;
                    sampleToAssign.Description1Operator = assignSeriesParameters.Description1StepByOperator;
                }

                if (assignSeriesParameters.IsSampleDescription2Included)
                {
                    sampleToAssign.Description2Value = descriptor2Generator.GetNextDescriptorValue();
                    sampleToAssign.Description2StepByValue = assignSeriesParameters.Description2StepByValue;
                    sampleToAssign.Description2Operator = assignSeriesParameters.Description2StepByOperator;
                }

                // The direction settings are stored on every sample, whichever descriptors are
                // included.
                sampleToAssign.SeriesDirection = assignSeriesParameters.Direction;
                sampleToAssign.ReverseSeriesEnabled = assignSeriesParameters.IsReverseDirection;
                sampleToAssign.InitialXDirection = assignSeriesParameters.XDirection;
                sampleToAssign.InitialYDirection = assignSeriesParameters.YDirection;
                this.mGroupModel.AssignSample(sampleToAssign, assignSeriesParameters.TemplatePlate, selectedWells);

                lastAssignedSample = sampleToAssign;
                seriesSampleName = SampleNameGenerator.GenerateName(seriesSampleName);
            }

            return lastAssignedSample;
        }

        /// <summary>
        /// Proposes the next sample name from the plate's samples, the selected wells, this group
        /// and the last assigned sample, then selects the matching entry in Samples when there is
        /// one.
        /// </summary>
        public virtual void SetSample(Dictionary<Sample, RowColumnCollection> plateSamples, RowColumnCollection selectedWells)
        {
            string sampleName = SampleNameGenerator.GetNextName(plateSamples, selectedWells, this.mGroupModel, this.mlastAssignedSample);

            // The setter ignores an empty proposal, so in that case the check and lookup below use
            // the text left from before.
            this.SampleText = sampleName;

            if (!string.IsNullOrEmpty(this.SampleText))
            {
                // Exact, case-sensitive match; SingleOrDefault gives null when nothing matches and
                // throws InvalidOperationException if two samples share the name.
                Sample sample = this.mGroupSamplesObservableCollection.SingleOrDefault(sampl => sampl.Name.Equals(this.SampleText));

                if (sample != null)
                {
                    this.SelectedSample = sample;
                }
            }
        }

        /// <summary>
        /// Left empty, so no child collection is watched for this node.
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
        }

        /// <summary>
        /// Fills the units in a fixed order with None first, so None is the first choice offered.
        /// </summary>
        private void PopulateUnitsListFromResources()
        {
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.None);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.mg);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.ug);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.ng);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.pg);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.fg);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.mM);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.uM);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.nM);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.pM);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.fM);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.aM);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.mgMl);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.ugMl);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.ngMl);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.pgMl);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.fgMl);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.unitsPerMl);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.UnitsWell);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.UnitsPeruL);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.cellsPerMl);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.cellsPerWell);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.ml);
            this.mUnitsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.uL);
        }

        public override void Dispose()
        {
            // Removing a newly created delegate works because delegates to the same method and
            // target compare equal; this drops the model's reference to this object.
            this.mGroupModel.SamplesUpdated -= new EventHandler(this.OnSamplesUpdated);
            // Worker handlers exist only if a background series has run.
            if (this.mBackgroundWorker != null)
            {
                this.mBackgroundWorker.DoWork -= new DoWorkEventHandler(this.BackgroundWorkerDoWork);
                this.mBackgroundWorker.ProgressChanged -= new ProgressChangedEventHandler(this.BackgroundWorkerProgressChanged);
                this.mBackgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.BackgroundWorkerRunWorkerCompleted);
            }

            base.Dispose();
        }
    }
}
