using System;
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Base class for Notes editor used in experiment based applications to configure movable controls like textboxes,
    /// layout images etc.
    /// </summary>
    public class NotesEditorViewModel : MovableObjectContainerViewModel
    {
        #region Private instance variables

        /// <summary>
        /// This starts as true until a click elsewhere clears it.
        /// </summary>
        bool mIsNoteSectionClicked = true;
        bool mIsShowFormulas;
        #endregion Private instance variables

        #region Constructor
        /// <summary>
        /// Public constructor
        /// </summary>
        public NotesEditorViewModel()
        {
        }
        #endregion Constructor

        #region Public instance methods

        /// <summary>
        /// Flag to check if 'Add Section Image' option needs to be enables or disabled based on an experiment settings or some other configurations. False by default.
        /// </summary>
        public bool IsAddSectionImageOptionAvailable { get; set; }

        /// <summary>
        /// Returns if presently a notes panel is clicked.
        /// </summary>
        public bool NoteSectionClicked{
            get
            {
                return mIsNoteSectionClicked;
            }
            set
            {
                mIsNoteSectionClicked = value;
                OnPropertyChanged("NoteSectionClicked");
            }
        }

        /// <summary>
        /// Image to be displayed on the button.
        /// </summary>
        public object ShowHideImage
        {
            get
            {
                if (IsShowFormulas)
                {
                    // This path ends with a trailing space, unlike the show path.
                    return "/SoftMaxProApp;component/Resources/NoteImages/hide_formula.png ";
                }
                else
                    return "/SoftMaxProApp;component/Resources/NoteImages/show_formulas.png";
            }
        }

        /// <summary>
        /// Tool tip to be displayed for the Show/Hide formulas toggle button.
        /// </summary>
        public string ShowHideString
        {
            get
            {
                if (IsShowFormulas)
                {
                    return Properties.Resources.HideFormulaString;
                }
                else
                    return Properties.Resources.ShowFormulaString;
            }
        }

        /// <summary>
        /// Flag to indicate that controls must reset their x/y after controls have been loaded
        /// </summary>
        public bool RecalculatePositionsOnLoad { get; set; }

        /// <summary>
        /// Flag to Show and Hide formulas in this note.
        /// </summary>
        public bool IsShowFormulas
        {
            get
            {
                return mIsShowFormulas;
            }
            set
            {
                // Only this editor's bindings are notified. Each formula panel switches its own
                // display through MovableFormulaViewModel.ShowFormula.
                mIsShowFormulas = value;
                OnPropertyChanged("IsShowFormulas");
                OnPropertyChanged("ShowHideString");
                OnPropertyChanged("ShowHideImage");
            }
        }

        /// <summary>
        /// Enable/Disable MovableControlsViewModel.
        /// </summary>
        /// <param name="isEnable"></param>
        public void EnableOrDisableMovableControlViewModel(bool isEnable)
        {
            foreach (var movableControl in MovableControls)
            {
                movableControl.IsEnabled = isEnable;
            }
        }

        ///<summary>
        /// Checks the content type identified by an instance of contentControlInfo and returns the corresponding 
        /// UI control. Child classes override this method to create the content type according to the need.
        /// </summary>
        /// <param name="contentControlInfo"></param>
        public override MovableControlViewModel GetChild(ContentControlInfo contentControlInfo)
        {
            MovableControlViewModel movableControl = null;
            try
            {
                // The stored name must be a type name that Type.GetType can resolve, such as
                // MovableFormulaViewModel.TypeString. Anything else falls through to the base
                // handling.
                if (Type.GetType(contentControlInfo.Name) == typeof(MovableFormulaViewModel))
                {
                    movableControl = CreateMovableFormula(contentControlInfo);
                }
                else if (Type.GetType(contentControlInfo.Name) == typeof(MovableSectionImageViewModel))
                {
                    movableControl = CreateMovableSectionImage(contentControlInfo);
                }
                else
                    movableControl = base.GetChild(contentControlInfo);
            }
            catch (NotSupportedException)
            {
                // An unsupported content type gives no control, and the caller receives null.
                return movableControl;
            }
            return movableControl;
        }

        #endregion Public instance methods

        #region Private methods
        private static MovableControlViewModel  CreateMovableSectionImage(ContentControlInfo contentControlInfo)
        {
 	        MovableSectionImageViewModel movableSectionImageViewModel = new MovableSectionImageViewModel();
            movableSectionImageViewModel.SetContentInfo(contentControlInfo);
            return movableSectionImageViewModel;
        }

        private static MovableFormulaViewModel CreateMovableFormula(ContentControlInfo contentControlInfo)
        {
            // New formula panels always start with formulas hidden, whatever the editor's current
            // setting is.
            var formulaViewModel = new MovableFormulaViewModel(false);
            formulaViewModel.SetContentInfo(contentControlInfo);

            return formulaViewModel;
        }
        #endregion Private methods
    }
}
