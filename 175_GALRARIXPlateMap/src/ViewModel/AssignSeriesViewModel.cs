namespace GALRARIX.PlateMap.ViewModel
{
    using GALRARIX.PlateMapModel;
    using GALRARIX.PlateMap.Properties;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using System.Collections.ObjectModel;
    using System;
    using System.Windows.Media.Imaging;
    using System.Globalization;

    /// <summary>
    /// This class provides the model for serires assignment dialog logic.
    /// </summary>
    public class AssignSeriesViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Group view model. 
        /// </summary>
        private GroupViewModel mGroupViewModel = null;

        /// <summary>
        ///  Initial x direction. 
        /// </summary>
        private int mInitialXDirectionValue;

        /// <summary>
        ///  Initial y direction. 
        /// </summary>
        private int mInitialYDirectionValue;

        /// <summary>
        /// Flag - is Sample decriptor 1 included.
        /// </summary>
        private bool mIsSampleDescriptor1Included;

        /// <summary>
        /// Flag - is Sampel descriptor 2 included. 
        /// </summary>
        private bool mIsSampleDescriptor2Included;

        /// <summary>
        /// Assign series direction. 
        /// </summary>
        private AssignSeriesDirection mDirection;

        /// <summary>
        /// X direction. 
        /// </summary>
        private int mXDirections;

        /// <summary>
        /// Y direction.
        /// </summary>
        private int mYDirections;

        /// <summary>
        /// Replicate image.
        /// </summary>
        private BitmapImage mReplicatesImage;

        /// <summary>
        /// Plate Size
        /// </summary>
        private int mPlateSize;

        /// <summary>
        /// Operations List.
        /// </summary>
        private Collection<string> mOperationsList = new Collection<string>();

        /// <summary>
        /// Initializes a new instance of the AssignSeriesViewModel class.
        /// </summary>
        /// <param name="initialXDirection">Initial x direction</param>
        /// <param name="initialYDirection">Initial y direction</param>
        public AssignSeriesViewModel(int initialXDirection, int initialYDirection)
        {
            // The list is filled before the directions are set so that SetSelectedGroupViewModel
            // can look up the Divide entry by index; the constructor itself never reads it.
            this.PopulateOperationsListFromResources();

            // Setting through the properties rebuilds the replicates image, but PlateSize is still
            // zero here, so the whole-plate image cannot be picked until PlateSize is assigned and
            // a direction is set again.
            this.mInitialXDirectionValue = this.XDirections = initialXDirection;
            // The initial values become upper bounds: a stored sample direction larger than these
            // is ignored in SetSelectedGroupViewModel.
            this.mInitialYDirectionValue = this.YDirections = initialYDirection;
        }

        /// <summary>
        /// Gets the group view model. 
        /// </summary>
        public GroupViewModel GroupViewModel
        {
            get
            {
                return this.mGroupViewModel;
            }
        }

        /// <summary>
        /// Gets initial x direction values. 
        /// </summary>
        public int InitialXDirectionValue
        {
            get
            {
                return this.mInitialXDirectionValue;
            }
        }

        /// <summary>
        /// Gets initial y direction values. 
        /// </summary>
        public int InitialYDirectionValue
        {
            get
            {
                return this.mInitialYDirectionValue;
            }
        }

        /// <summary>
        ///  Gets or sets series sample name. 
        /// </summary>
        public string SeriesSampleName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether is Sample decriptor 1 enabled
        /// </summary>
        public bool IsSampleDescriptor1Enabled
        {
            get
            {
                // Throws until SetSelectedGroupViewModel has supplied a group, so bindings must
                // not read this before then.
                return this.mGroupViewModel.IsSampleDescriptor1Enabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is Sampel descriptor 2 enable
        /// </summary>
        public bool IsSampleDescriptor2Enabled
        {
            get
            {
                return this.mGroupViewModel.IsSampleDescriptor2Enabled;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is sample decriptor 1 included. 
        /// </summary>
        public bool IsSampleDesciptor1Included
        {
            get
            {
                // An included flag is only reported while the group has that descriptor enabled,
                // so a stale true behind a disabled descriptor stays hidden without being cleared.
                return this.IsSampleDescriptor1Enabled && this.mIsSampleDescriptor1Included;
            }

            set
            {
                this.mIsSampleDescriptor1Included = value;
                this.OnPropertyChanged("IsSampleDesciptor1Included");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is sample decriptor 2 included. 
        /// </summary>
        public bool IsSampleDesciptor2Included
        {
            get
            {
                return this.IsSampleDescriptor2Enabled && this.mIsSampleDescriptor2Included;
            }

            set
            {
                this.mIsSampleDescriptor2Included = value;
                this.OnPropertyChanged("IsSampleDesciptor2Included");
            }
        }

        /// <summary>
        /// Gets Descriptor 1 name, which is the same with descriptor 1 from group view model.
        /// </summary>
        public string Description1Name
        {
            get
            {
                return this.mGroupViewModel.Description1ForAssignmentPane;
            }
        }

        /// <summary>
        /// Gets Descriptor 2 name, which is the same with descriptor 2 from group view model.
        /// </summary>
        public string Description2Name
        {
            get
            {
                return this.mGroupViewModel.Description2;
            }
        }

        /// <summary>
        /// Gets or sets sample descriptor 1 starting value. 
        /// </summary>
        public string Descriptor1StartingValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets sample descriptor 1 step by value. 
        /// </summary>
        public string Descriptor1StepByValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets sample descriptor 1 step by operator. 
        /// </summary>
        public string Descriptor1StepByOperator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets sample descriptor 1 units. 
        /// </summary>
        public string Descriptor1Units
        {
            get
            {
                // The "None" unit text from resources is shown as blank, so the dialog never shows
                // the word as a unit.
                if (this.mGroupViewModel.Units1 == Resources.None)
                {
                    return string.Empty;
                }
                else
                {
                    return this.mGroupViewModel.Units1;
                }
            }
        }

        /// <summary>
        /// Gets or sets sample descriptor 2 starting value. 
        /// </summary>
        public string Descriptor2StartingValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets sample descriptor 2 step by value. 
        /// </summary>
        public string Descriptor2StepByValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets sample descriptor 2 step by operator. 
        /// </summary>
        public string Descriptor2StepByOperator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets  sample descriptor 2 units.
        /// </summary>
        public string Descriptor2Units
        {
            get
            {
                if (this.mGroupViewModel.Units2 == Resources.None)
                {
                    return string.Empty;
                }
                else
                {
                    return this.mGroupViewModel.Units2;
                }
            }
        }

        /// <summary>
        /// Gets or sets x direction. 
        /// </summary>
        public int XDirections
        {
            get
            {
                return this.mXDirections;
            }

            set
            {
                this.mXDirections = value;
                this.OnPropertyChanged("XDirections");
                // Every change to X regenerates the preview image, which can be null when no
                // branch in GetReplicatesImage matches.
                this.ReplicatesImage = this.GetReplicatesImage();
            }
        }

        /// <summary>
        /// Gets or sets y direction.
        /// </summary>
        public int YDirections
        {
            get
            {
                return this.mYDirections;
            }

            set
            {
                this.mYDirections = value;
                this.OnPropertyChanged("YDirections");
                this.ReplicatesImage = this.GetReplicatesImage();
            }
        }

        /// <summary>
        /// Gets or sets assign series direction. 
        /// </summary>
        public AssignSeriesDirection Direction
        {
            get
            {
                return this.mDirection;
            }

            set
            {
                this.mDirection = value;
                this.OnPropertyChanged("Direction");

                // A vertical series keeps the full selected width as replicates and steps one row
                // at a time; for example 8 by 3 selected gives X 8 and Y 1.
                if (this.mDirection == AssignSeriesDirection.Top || this.mDirection == AssignSeriesDirection.Bottom)
                {
                    this.XDirections = this.mInitialXDirectionValue;
                    this.YDirections = 1;
                }
                else if (this.mDirection == AssignSeriesDirection.Left || this.mDirection == AssignSeriesDirection.Right)
                {
                    this.XDirections = 1;
                    this.YDirections = this.mInitialYDirectionValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Reversae series is enabled. 
        /// </summary>
        public bool IsReverseSeriesEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets operations list. 
        /// </summary>
        public Collection<string> OperationsList
        {
            get
            {
                return this.mOperationsList;
            }
        }

        /// <summary>
        /// Gets or sets replicates image.
        /// </summary>
        public BitmapImage ReplicatesImage
        {
            get
            {
                return this.mReplicatesImage;
            }

            set
            {
                this.mReplicatesImage = value;
                this.OnPropertyChanged("ReplicatesImage");
            }
        }

        /// <summary>
        /// Gets or sets plate size.
        /// </summary>
        public int PlateSize
        {
            get
            {
                return this.mPlateSize;
            }

            set
            {
                this.mPlateSize = value;
            }
        }

        /// <summary>
        /// This method to populate the operation list from the common library resources.
        /// </summary>
        private void PopulateOperationsListFromResources()
        {
            // The order here is the order shown in the operator list; lookups below find entries
            // by text, not by position.
            this.mOperationsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.Multiply);
            this.mOperationsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.Divide);
            this.mOperationsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.Addition);
            this.mOperationsList.Add(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.Subtraction);
        }

        /// <summary>
        /// Set group view model for series assignment.
        /// </summary>
        /// <param name="selectedGroupViewModel">Selected group view model</param>
        public void SetSelectedGroupViewModel(GroupViewModel selectedGroupViewModel)
        {
            // The group must not be null; every step below dereferences it.
            this.mGroupViewModel = selectedGroupViewModel;

            // For a group whose sample text is "BL", the name is generated from the last sample in
            // the group, which requires the group to hold at least one sample; otherwise the
            // sample text is used as is.
            this.SeriesSampleName = this.mGroupViewModel.SampleText != null && this.mGroupViewModel.SampleText.Equals("BL")
               ? SampleNameGenerator.GenerateName(this.mGroupViewModel.Samples[this.mGroupViewModel.Samples.Count - 1].Name) : this.mGroupViewModel.SampleText;
            // Backing fields are written directly so no change notification is raised while the
            // dialog is being filled.
            this.mIsSampleDescriptor1Included = selectedGroupViewModel.IsSampleDescriptor1Enabled;
            // Defaults are a start of 1 stepped by dividing by 2, for example 1, 0.5, 0.25; they
            // are replaced below when the selected sample already carries values.
            this.Descriptor1StartingValue = "1";
            this.Descriptor1StepByValue = "2";
            this.Descriptor1StepByOperator = this.OperationsList[this.OperationsList.IndexOf(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.Divide)];

            this.mIsSampleDescriptor2Included = false;
            this.Descriptor2StartingValue = "1";
            this.Descriptor2StepByValue = "2";
            this.Descriptor2StepByOperator = this.OperationsList[this.OperationsList.IndexOf(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.Divide)];

            // Setting the direction overwrites X and Y with the full selection size or 1, so the
            // default is right when the selection is wider than tall, otherwise down.
            this.Direction = this.XDirections > this.YDirections ? AssignSeriesDirection.Right : AssignSeriesDirection.Top;
            this.IsReverseSeriesEnabled = false;

            if (this.mGroupViewModel.SelectedSample != null)
            {
                bool isDescriptor1Available = !string.IsNullOrEmpty(this.mGroupViewModel.SelectedSample.Description1Value);
                bool isDescriptor2Available = !string.IsNullOrEmpty(this.mGroupViewModel.SelectedSample.Description2Value);

                if (isDescriptor1Available)
                {
                    this.Descriptor1StartingValue = TemplatePlateViewModel.GetFormatedWellData(this.mGroupViewModel.Group.Description1Format, this.mGroupViewModel.SelectedSample.Description1Value);
                    this.Descriptor1StepByValue = this.mGroupViewModel.SelectedSample.Description1StepByValue.ToString(CultureInfo.CurrentCulture);
                    this.Descriptor1StepByOperator = AssignSeriesMathOperatorValueGenerator.ConvertMathOperatorsToString(this.mGroupViewModel.SelectedSample.Description1Operator);
                }

                if (isDescriptor2Available)
                {
                    // Descriptor 2 is only marked included when the selected sample already has a
                    // value for it.
                    this.mIsSampleDescriptor2Included = true;
                    this.Descriptor2StartingValue = TemplatePlateViewModel.GetFormatedWellData(this.mGroupViewModel.Group.Description2Format, this.mGroupViewModel.SelectedSample.Description2Value);
                    this.Descriptor2StepByValue = this.mGroupViewModel.SelectedSample.Description2StepByValue.ToString(CultureInfo.CurrentCulture);
                    this.Descriptor2StepByOperator = AssignSeriesMathOperatorValueGenerator.ConvertMathOperatorsToString(this.mGroupViewModel.SelectedSample.Description2Operator);
                }

                // Stored series settings are only reapplied when both stored directions are
                // non-zero; zero in either means none were saved.
                if (this.mGroupViewModel.SelectedSample.InitialXDirection != 0 && this.mGroupViewModel.SelectedSample.InitialYDirection != 0)
                {
                    // Direction must be set before X and Y, because its setter resets them.
                    this.Direction = this.mGroupViewModel.SelectedSample.SeriesDirection;
                    this.IsReverseSeriesEnabled = this.mGroupViewModel.SelectedSample.ReverseSeriesEnabled;

                    // A stored count larger than the current selection is dropped, leaving the
                    // value the direction setter chose.
                    if (this.mGroupViewModel.SelectedSample.InitialXDirection <= this.mInitialXDirectionValue)
                    {
                        this.XDirections = this.mGroupViewModel.SelectedSample.InitialXDirection;
                    }

                    if (this.mGroupViewModel.SelectedSample.InitialYDirection <= this.mInitialYDirectionValue)
                    {
                        this.YDirections = this.mGroupViewModel.SelectedSample.InitialYDirection;
                    }
                }
            }
        }

        /// <summary>
        /// Based on x ,y direction to set replicate image
        /// </summary>
        /// <returns>The image based on x,y direction</returns>
        private BitmapImage GetReplicatesImage()
        {
            BitmapImage replicatesImage = null;

            // The whole-plate check comes first, so a selection covering the plate shows that
            // image even when one side is 1.
            if (this.XDirections * this.YDirections == this.PlateSize)
            {
                replicatesImage = new BitmapImage(new Uri("/GALRARIX.PlateMap;component/Resources/allPlate.png", UriKind.RelativeOrAbsolute));
            }
            else if (this.XDirections == this.YDirections && this.XDirections == 1)
            {
                replicatesImage = new BitmapImage(new Uri("/GALRARIX.PlateMap;component/Resources/x=y&x=1.png", UriKind.RelativeOrAbsolute));
            }
            else if (this.XDirections == 1)
            {
                replicatesImage = new BitmapImage(new Uri("/GALRARIX.PlateMap;component/Resources/X=1.png", UriKind.RelativeOrAbsolute));
            }
            else if (this.YDirections == 1)
            {
                replicatesImage = new BitmapImage(new Uri("/GALRARIX.PlateMap;component/Resources/y=1.png", UriKind.RelativeOrAbsolute));
            }
            else if (this.XDirections == this.YDirections && this.XDirections > 1)
            {
                replicatesImage = new BitmapImage(new Uri("/GALRARIX.PlateMap;component/Resources/x=y&x)1.png", UriKind.RelativeOrAbsolute));
            }
            else if (this.XDirections > this.YDirections && this.XDirections > 1)
            {
                replicatesImage = new BitmapImage(new Uri("/GALRARIX.PlateMap;component/Resources/x)y&x)1.png", UriKind.RelativeOrAbsolute));
            }
            else if (this.YDirections > this.XDirections && this.YDirections > 1)
            {
                replicatesImage = new BitmapImage(new Uri("/GALRARIX.PlateMap;component/Resources/x(y&y)1.png", UriKind.RelativeOrAbsolute));
            }

            return replicatesImage;
        }
    }
}
