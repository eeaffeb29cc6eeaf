using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.PlateLibrary.MicroplateEditorUI
{
    /// <summary>
    /// Interaction logic for MicroplateEditor.xaml
    /// </summary>
	
    public sealed partial class MicroplateEditor : CustomizableWindow, IMicroplateEditor
    {
        // Commands
        public static RoutedCommand PlateEditorHelp = new RoutedCommand();
		
        /// <summary>
        /// Shared with the XAML bindings through DataContext; every limit pushed to the validators
        /// is read from this view model.
        /// </summary>
        readonly MicroplateEditorViewModel mViewModel;
        /// <summary>
        /// Read by callers through DeletePlate after the window closes; Save resets it to false and
        /// only the Delete path sets it true.
        /// </summary>
        bool mDeletePlate;
#if false // the XAML markup compiler declares these named elements itself (MicroplateEditor.g.cs)
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal TextBox mPlateName;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal GenericNameValidator mNameValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DoubleNumericWithoutPlusMinusTextBox mLeft;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DoubleRangeValidationRule mLeftEdgeToLeftWellCenterValidator;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DoubleNumericWithoutPlusMinusTextBox mSpaceX;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DoubleRangeValidationRule mHorizontalCenterToCenterValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]		 
        internal DoubleNumericWithoutPlusMinusTextBox mTop;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleRangeValidationRule mTopEdgeToTopLeftWellCenterValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleNumericWithoutPlusMinusTextBox mSpaceY;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DoubleRangeValidationRule mVerticalCenterToCenterValidator;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Image WellImage;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleNumericWithoutPlusMinusTextBox mDiameter;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleRangeValidationRule mWellDiameterValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleNumericWithoutPlusMinusTextBox mBottomThickness;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleRangeValidationRule mWellBottomThicknessValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal IntegerTextBox mVolume;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal IntegerRangeValidationRule mWellVolumeValidator;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DoubleNumericWithoutPlusMinusTextBox mWellDepth;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DoubleRangeValidationRule mWellDepthValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]      
		internal DoubleNumericWithoutPlusMinusTextBox mPlateHeight;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleRangeValidationRule mPlateHeightValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleNumericWithoutPlusMinusTextBox mPlateHeightWithLid;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleRangeValidationRule mPlateHeightWithLidValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleNumericWithoutPlusMinusTextBox mPlateLength;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleRangeValidationRule mPlateLengthValidator;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]        
		internal DoubleNumericWithoutPlusMinusTextBox mPlateWidth;        
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DoubleRangeValidationRule mPlateWidthValidator;
#endif
        /// <summary>
        /// Builds the editor for one plate and parents it to the main window when an application is
        /// running.
        /// </summary>
        public MicroplateEditor(MicroplateEditorViewModel viewModel)
        {
            mViewModel = viewModel;
            // DataContext is set before InitializeComponent so the bindings resolve against the
            // view model as soon as they are created.
            DataContext = mViewModel;
            InitializeComponent();
					
			// These limits are set once here, after InitializeComponent has created the validator;
			// the other validators get their limits only from SetValidatorMinMaxValue on each text
			// change.
			mPlateHeightValidator.MinimumValue = viewModel.MinimumPlateHeight.ToString(System.Globalization.CultureInfo.CurrentCulture);
            mPlateHeightValidator.MaximumValue = viewModel.MaximumPlateHeight.ToString(System.Globalization.CultureInfo.CurrentCulture);
			
            // DoesNameExist always returns false, so the name rule never rejects a name as a
            // duplicate; duplicates are caught in SaveButtonClick instead.
            mNameValidator.IsNameAlreadyExist = DoesNameExist;
            mNameValidator.OriginalName = string.Empty;
            // int.MaxValue leaves the name length effectively unbounded.
            mNameValidator.MaximumCharacters = int.MaxValue;

            if (Application.Current != null)
            {
                Owner = Application.Current.MainWindow;
            }

            Loaded += MicroplateEditorLoaded;
        }

        /// <summary>
        /// Runs after the controls exist, so the forced assignments reach live bindings and show
        /// errors before any typing.
        /// </summary>
        void MicroplateEditorLoaded(object sender, RoutedEventArgs e)
        {
            ForceValidation();
        }

        /// <summary>
        /// Reassigns each box's own text (or empty when null) so the bindings and their rules are
        /// evaluated again. Plate name, bottom thickness and the two plate heights are not touched
        /// here.
        /// </summary>
        void ForceValidation()
        {
            if (mLeft != null)
            {
                mLeft.Text = mLeft.Text ?? "";
            }
            if (mTop != null)
            {
                mTop.Text = mTop.Text ?? "";
            }
            if (mSpaceX != null)
            {
                mSpaceX.Text = mSpaceX.Text ?? "";
            }
            if (mSpaceY != null)
            {
                mSpaceY.Text = mSpaceY.Text ?? "";
            }
            if (mDiameter != null)
            {
                mDiameter.Text = mDiameter.Text ?? "";
            }
            if (mWellDepth != null)
            {
                mWellDepth.Text = mWellDepth.Text ?? "";
            }
            if (mPlateLength != null)
            {
                mPlateLength.Text = mPlateLength.Text ?? "";
            }
            if (mPlateWidth != null)
            {
                mPlateWidth.Text = mPlateWidth.Text ?? "";
            }
            if (mVolume != null)
            {
                mVolume.Text = mVolume.Text ?? "";
            }
        }

        /// <summary>
        /// Copies the current view model limits into the validators; the limits can depend on other
        /// fields, so this runs on every text change before the save state is recomputed.
        /// </summary>
        void SetValidatorMinMaxValue()
        {
            if (mLeftEdgeToLeftWellCenterValidator != null)
            {
                mLeftEdgeToLeftWellCenterValidator.MaximumValue = mViewModel.MaximumLeft;
            }
            if (mTopEdgeToTopLeftWellCenterValidator != null)
            {
                mTopEdgeToTopLeftWellCenterValidator.MaximumValue = mViewModel.MaximumTop;
            }
            if (mHorizontalCenterToCenterValidator != null)
            {
                mHorizontalCenterToCenterValidator.MaximumValue = mViewModel.MaximumDistanceBetweenWellsX;
            }
            if (mVerticalCenterToCenterValidator != null)
            {
                mVerticalCenterToCenterValidator.MaximumValue = mViewModel.MaximumDistanceBetweenWellsY;
            }
            if (mWellDiameterValidator != null)
            {
                mWellDiameterValidator.MaximumValue = mViewModel.MaximumDiameter;
            }
            if (mWellVolumeValidator != null)
            {
                mWellVolumeValidator.MaximumValue = mViewModel.MaximumVolume;
            }
            if (mPlateHeightWithLidValidator != null)
            {
                mPlateHeightWithLidValidator.MinimumValue = mViewModel.MinimumPlateHeightWithLid;
            }
            if (mWellDepthValidator != null)
            {
                mWellDepthValidator.MaximumValue = mViewModel.MaximumWellDepth;
            }
        }

        /// <summary>
        /// Used by the name validator; it never reports an existing name.
        /// </summary>
        public bool DoesNameExist(string name)
        {
            return false;
        }

        /// <summary>
        /// Asks first only when a plate with this name already exists in the current reader group;
        /// otherwise it marks the plate for deletion with no prompt. DialogResult is left unset, so
        /// the caller has to read DeletePlate.
        /// </summary>
        void DeleteButtonClick(object sender, RoutedEventArgs e)
        {
			if(PlateLibrary.GetOptimizedMicroplate(mPlateName.Text, mViewModel.MicroPlateGroup) != null)
            {
                MessageBoxResult messageBoxResult = MessageBox.Show(string.Format(Properties.Resources.DeleteExisitingPlate,mPlateName.Text), Properties.Resources.Information, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                // Any answer but Yes keeps the window open and leaves the flag as it was.
                if (messageBoxResult != MessageBoxResult.Yes) return;
            }

            mDeletePlate = true;
            Close();
        }

        /// <summary>
        /// Order matters: field checks run first, then a same-name plate in this group prompts for
        /// overwrite with Yes as default, then a same-name plate in another group is refused.
        /// </summary>
        void SaveButtonClick(object sender, RoutedEventArgs e)
        {
            if (!CanSaveExecute()) return;

			if(PlateLibrary.GetOptimizedMicroplate(mPlateName.Text, mViewModel.MicroPlateGroup) != null)
			{
				MessageBoxResult messageBoxResult = MessageBox.Show(Properties.Resources.PlateAlreadyExistsOverwriteIt, Properties.Resources.Information, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
				if (messageBoxResult != MessageBoxResult.Yes) return;            
			}
			else if(PlateLibrary.IsPlateWithNameAlreadyInLibrary(mPlateName.Text)) 
			{
				MessageBox.Show(Properties.Resources.PlateAlreadyExistsEnterUniqueNameToSaveThePlate, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			
            // Settings are saved only after every check above has passed.
            mViewModel.SaveSettings();
            mDeletePlate = false;
            DialogResult = true;
            Close();
        }

        void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
		
		/// <summary>
		/// Fails on any field error and on a name that is empty or only whitespace, e.g. "   ".
		/// </summary>
		bool CanSaveExecute()
        {
            if (GetHasErrorForAllControls() || string.IsNullOrEmpty(mPlateName.Text) || string.IsNullOrEmpty(mPlateName.Text.Trim()))
            {
                return false;
            }
            return true;
        }
		
		/// <summary>
		/// Builds a new serializer and loads the library again on every access, so each lookup sees
		/// the stored state at that moment.
		/// </summary>
		static MicroplateLibrary PlateLibrary
		{
			get
			{
				PlateLibrarySerializer plateLibrarySerializer = new PlateLibrarySerializer();
				return plateLibrarySerializer.LoadPlateLibrary();
			}
		}
		
		/// <summary>
		/// Revalidates first so the error flags are current. Plate height is checked even while
		/// disabled, so the later enabled-only check adds nothing to the result.
		/// </summary>
		bool GetHasErrorForAllControls()
        {
            ForceValidation();
            if (mLeft != null && Validation.GetHasError(mLeft) ||
                mSpaceX != null && Validation.GetHasError(mSpaceX) ||
                mTop != null && Validation.GetHasError(mTop) ||
                mSpaceY != null && Validation.GetHasError(mSpaceY) ||
                mDiameter != null && Validation.GetHasError(mDiameter) ||
                mPlateHeight != null && Validation.GetHasError(mPlateHeight) ||
                mBottomThickness != null && Validation.GetHasError(mBottomThickness) || mPlateHeightWithLid != null && (Validation.GetHasError(mPlateHeightWithLid)))
            {
                return true;
            }

            if (mViewModel.IsEditPlateHeightEnabled)
            {
                if (mPlateHeight != null && Validation.GetHasError(mPlateHeight))
                {
                    return true;
                }
            }

            if (mViewModel.IsEditPlateLengthEnabled)
            {
                if (mPlateLength != null && Validation.GetHasError(mPlateLength))
                {
                    return true;
                }
            }

            if (mViewModel.IsEditPlateWidthEnabled)
            {
                if (mPlateWidth != null && Validation.GetHasError(mPlateWidth))
                {
                    return true;
                }
            }

            // Volume errors count only while the well depth row is visible and its box exists.
            if (mViewModel.IsWellDepthVisible && mWellDepth != null)
            {
                if (Validation.GetHasError(mWellDepth) ||
                    Validation.GetHasError(mVolume))
                {
                    return true;
                }
            }
			
			return false;
        }
        
		/// <summary>
		/// Limits are refreshed before CanSaveExecute so save enablement is judged against the
		/// current ranges.
		/// </summary>
		void TextboxTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SetValidatorMinMaxValue();
            mViewModel.IsSaveButtonEnabled = CanSaveExecute();
        }
		
		void PlateEditorHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        static void NavigateToTopicIdInHelpFile()
        {
            string helpTopicFileName = Properties.Resources.MicroplateEditorHelpTopicId;
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicFileName);
        }
        public bool DeletePlate
        {
            get
            {
                return mDeletePlate;
            }
        }
    }
}
