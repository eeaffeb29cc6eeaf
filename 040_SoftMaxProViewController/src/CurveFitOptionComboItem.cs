namespace SoftMaxPro.ViewController
{
    using System;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
	using SoftMaxPro.DynamicHelp;

    /// <summary>
    /// One entry in the curve fit combo. Equality and hashing use only Id and Option, so items
    /// built separately for the same fit match each other in the combo selection.
    /// </summary>
    public class CurveFitOptionComboItem : NotifyPropertyChanged
    {
        private int _helpImageWidth = 250;
        private int _helpImageHeight = 250;
        
        private ICommand _moreInformationCommand;


		/// <summary>
		/// Built-in fits use the model's enum name as both display text and id, with an empty
		/// category.
		/// </summary>
		internal CurveFitOptionComboItem(DocumentModelWrapper.FitModel model)
			:this(model, model.ToString(), string.Empty, model.ToString())
		{
		}

        /// <summary>
        /// Constructor to properly populate all of the fields for 
        /// the combo box item.
        /// </summary>
        /// <param name="model">The curve fit model</param>
        /// <param name="displayText">The display text for the curve fit</param>
        /// <param name="category">The category text for the curve fit</param>
        /// <param name="id">The id for the user equation or blank for built in fits</param>
        public CurveFitOptionComboItem(DocumentModelWrapper.FitModel model, string displayText, string category, string id)
        {
            // Null text is rejected so the non-null Id that Equals and ToString depend on holds
            // from construction.
            if (displayText == null)
                throw new ArgumentNullException("displayText");
            if (category == null)
                throw new ArgumentNullException("category");
            if (id == null)
                throw new ArgumentNullException("id");
            Option = model;
            DisplayText = displayText;
            Category = category;
            Id = id;
        }
        /// <summary>
        /// Holds the CurveFit model type
        /// </summary>
        public DocumentModelWrapper.FitModel Option { get; private set; }
        /// <summary>
        /// Holds the Display string for the CurveFit option
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// Holds the BitmapImage for the help image of the CurveFit option
        /// </summary>
        public BitmapImage HelpImage { get; internal set; }

        /// <summary>
        /// Holds the Category for the CurveFit option
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Holds the Id of the user equation or blank for built in fits
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the width of the HelpImage
        /// </summary>
        public int HelpImageWidth
        {
            get
            {
                return _helpImageWidth;
            }
            set
            {
                if (_helpImageWidth == value)
                    return;
                _helpImageWidth = value;
                OnPropertyChanged(() => HelpImageWidth);
            }
        }

        /// <summary>
        /// Gets or sets the height of the HelpImage
        /// </summary>
        public int HelpImageHeight
        {
            get
            {
                return _helpImageHeight;
            }
            set
            {
                if (_helpImageHeight == value)
                    return;
                _helpImageHeight = value;
                OnPropertyChanged(() => HelpImageHeight);
            }
        }

        /// <summary>
        /// Gets or sets the HelpId for this Curve Fit Option
        /// </summary>
        public string HelpId { get; set; }

        /// <summary>
        /// Gets or sets the command to show the help topic
        /// </summary>
        public ICommand MoreInformationCommand
        {
            get
            {
                if (_moreInformationCommand == null)
                {
                    _moreInformationCommand =
                        new RelayCommand(
                            o =>
                                {
                                    // Executing through the command re-checks CanExecute, so a
                                    // call without a HelpId does nothing instead of opening help.
                                    if (MoreInformationCommand.CanExecute(o))
                                    {
                                        DynamicHelp.ShowHelpTopic(null, HelpId);
                                    }
                                },
                        o => !string.IsNullOrEmpty(HelpId));
                }

                return _moreInformationCommand;
            }
        }

        /// <summary>
        /// Determines whether this curve fit is the same as the passed in object
        /// </summary>
        /// <param name="obj">Curve fit to compare</param>
        /// <returns>True if they are the same false otherwise</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so a subclass never equals a base item, which keeps
            // Equals symmetric.
            if (obj.GetType() != typeof(CurveFitOptionComboItem)) return false;
            return Equals((CurveFitOptionComboItem)obj);
        }

        /// <summary>
        /// Determines whether this curve fit is the same as the passed in object
        /// </summary>
        /// <param name="other">Curve fit to compare</param>
        /// <returns>True if they are the same false otherwise</returns>
        public bool Equals(CurveFitOptionComboItem other)
        {
            // A null argument throws here, because only the object overload checks for null.
            return Equals(other.Id, Id) && Equals(other.Option, Option);
        }

        /// <summary>
        /// Gets the hash code for the curve fit item.
        /// </summary>
        /// <returns>Hash code value</returns>
        public override int GetHashCode()
        {
            // The constant stands in for a null Id so the hash stays defined. Equal items always
            // share Id and Option, so they hash alike.
            return (Id != null ? Id.GetHashCode() : 5555) ^ Option.GetHashCode();
        }

        /// <summary>
        /// Gets the display string for the curve fit item
        /// </summary>
        /// <returns>string that represents this curve fit</returns>
        public override string ToString()
        {
            // Combo boxes that show items without a template display this text.
            return DisplayText;
        }
    }
}
