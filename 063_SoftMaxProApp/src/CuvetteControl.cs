/*
 * Shows one cuvette as two panels, a data panel and a reference panel, each holding a single
 * CuvetteControlItem bound to the view model's WellVM or RefWellVM. The constructor binds both
 * panels to the view model, builds both items, and listens for property changes, so that a
 * "WellType" change rebuilds only the well item and a "RefWellType" change rebuilds only the
 * reference item. ShowRefData chooses which panel is visible, a mouse-down becomes a selection
 * call on the view model, and Dispose removes the listener and tears down both items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.PlateControl;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for CuvetteControl.xaml
    /// </summary>
    public partial class CuvetteControl : UserControl
    {
        #region Private Fields

        private readonly CuvetteViewModel mViewModel;

        private CuvetteControlItem mWellControl;
        private CuvetteControlItem mRefWellControl;

        #endregion

        #region Constructors

        public CuvetteControl(CuvetteViewModel viewModel)
        {
            InitializeComponent();

            mViewModel = viewModel;
            DataContext = viewModel;
            mDataControl.DataContext = viewModel;
            mRefControl.DataContext = viewModel;

            mRefControl.mRefLabel.Content = Properties.Resources.Ref;

            // Dispose removes this handler again; while it is attached, the view model holds a
            // reference to this control.
            mViewModel.PropertyChanged += viewModel_PropertyChanged;

            CreateWellControl();
            CreateRefWellControl();
        }

        #endregion

        #region Internal Properties

        internal int ViewModelId
        {
            get { return mViewModel.ID; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The view model's well data is reset first, so the rebuilt items bind to the WellVM and
        /// RefWellVM it produces afterwards.
        /// </summary>
        internal void ResetWellControl()
        {
            // Reset the Well Data in view model.
            mViewModel.ResetWellData();

            // Create the Well and RefWell Control with new set of ItemType.
            CreateWellControl();
            CreateRefWellControl();
        }

        private void CreateWellControl()
        {
            // Clearing before adding keeps exactly one item in the host panel, however many times
            // the well type changes.
            mDataControl.mWell.Children.Clear();
            mWellControl = new CuvetteControlItem { DataContext = mViewModel.WellVM };
            mDataControl.mWell.Children.Add(mWellControl);
        }

        private void CreateRefWellControl()
        {
            mRefControl.mWell.Children.Clear();
            mRefWellControl = new CuvetteControlItem { DataContext = mViewModel.RefWellVM };
            mRefControl.mWell.Children.Add(mRefWellControl);
        }

        void viewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WellType")
            {
                CreateWellControl();
            }
            else if (e.PropertyName == "RefWellType")
            {
                CreateRefWellControl();
            }
        }

        #endregion

        #region Events

        private void CuvetteControl_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops enclosing elements from also handling this click as
            // it bubbles up.
            e.Handled = true;
            // This is an equality test, so Ctrl held together with another modifier, such as
            // Ctrl+Shift, counts as not held.
            bool isControlDown = Keyboard.Modifiers == ModifierKeys.Control;

            // Worked cases: a plain left click gives selected true and clear true, so this cuvette
            // becomes the only one selected; a right click always clears; a Ctrl-click on a
            // cuvette that is already selected gives selected false and clear false, so only this
            // cuvette is deselected.
            bool clearExistingSelections = e.ChangedButton == MouseButton.Right || !(isControlDown && mViewModel.IsSelected);
            bool selected = !isControlDown;

            var vm = (sender as CuvetteControl).Tag as CuvetteViewModel;

            vm.SetCuvetteSelection(selected, clearExistingSelections);
            Focus();
        }

        private void CuvetteControl_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        internal void ShowRefData(bool isRefViewOn)
        {
            if (isRefViewOn)
            {
                // Hidden, rather than Collapsed, keeps the layout space of both panels, so
                // switching views does not resize the cuvette.
                mDataControl.Visibility = Visibility.Hidden;
                mRefControl.Visibility = Visibility.Visible;
            }
            else
            {
                mDataControl.Visibility = Visibility.Visible;
                mRefControl.Visibility = Visibility.Hidden;
            }
        }

        public void Dispose()
        {
            mViewModel.PropertyChanged -= viewModel_PropertyChanged;

            if (mWellControl != null)
            {
                mWellControl.Dispose();
            }

            if (mRefWellControl != null)
            {
                mRefWellControl.Dispose();
            }

            if (mDataControl != null)
            {
                mDataControl.mWell.Children.Clear();
            }

            if (mRefControl != null)
            {
                mRefControl.mWell.Children.Clear();
            }

            mDataControl = null;
            mRefControl = null;

            mWellControl = null;
            mRefWellControl = null;
        }

        #endregion
    }
}
