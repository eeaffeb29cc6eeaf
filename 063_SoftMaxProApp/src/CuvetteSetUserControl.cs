/*
 * Shows one CuvetteControl for each cuvette view model of the CuvetteSetSection controller bound
 * as DataContext, and keeps that item list in step with the controller's CuvetteSet. On a
 * DataContext change the old controller's handler is detached and its controls are disposed, then
 * controls for the new controller are built in index order. Later "CuvetteSet" property changes
 * add, insert or remove controls by comparing counts and IDs. Position i in the items list is
 * expected to match CuvetteSet[i], and arrow-key selection, insertion and deletion by index all
 * rely on that. The control also handles zoom on double click, the reference-data toggle and
 * teardown in Dispose.
 */
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for CuvetteSetUserControl.xaml
    /// </summary>
    public partial class CuvetteSetUserControl : UserControl
    {
        #region Private Member Variables

        SoftMaxPro.ViewController.CuvetteSetSection mControllerCuvetteSetSection;
        /// <summary>
        /// Scratch field that AddCuvetteControl, InsertCuvetteControl and the KeyDown handler all
        /// overwrite, so it only holds whichever view model was touched last.
        /// </summary>
        CuvetteViewModel viewModel;
        /// <summary>
        /// Last state passed to ShowRefView, so cuvette controls are only updated when the state
        /// actually flips.
        /// </summary>
        private bool mIsRefViewOn = false;

        #endregion

        #region Constructor and Destructor

        public CuvetteSetUserControl()
        {
            InitializeComponent();
            MouseDoubleClick += OnMouseDoubleClick;

            // Dereferences mCuvetteSetControl.ContextMenu without a null check, so it must run
            // after InitializeComponent has created the menu from the XAML.
            AddCuvetteControlContextMenu();

            DataContextChanged += CuvetteSetUserControl_DataContextChanged;
        }

        private void CuvetteSetUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Teardown happens only when the previous DataContext was a cuvette set section and
            // one is still held. Its controls are disposed and its PropertyChanged handler is
            // detached so the old controller no longer drives this view.
            if ((e.OldValue is SoftMaxPro.ViewController.CuvetteSetSection) && mControllerCuvetteSetSection != null)
            {
                RemoveAllCuvetteControls();
                mControllerCuvetteSetSection.PropertyChanged -= mControllerCuvetteSetSection_PropertyChanged;
                mControllerCuvetteSetSection = null;
            }
            // Any other kind of new value leaves the list empty and the controller field null.
            SoftMaxPro.ViewController.CuvetteSetSection controllerCuvetteSetSection = e.NewValue as SoftMaxPro.ViewController.CuvetteSetSection;

            if (controllerCuvetteSetSection != null)
            {
                mControllerCuvetteSetSection = controllerCuvetteSetSection;

                // Subscribing before the controls are built means a CuvetteSet change raised after
                // this point is also reflected.
                mControllerCuvetteSetSection.PropertyChanged += mControllerCuvetteSetSection_PropertyChanged;
                InitializeCuvetteSetSection();
                mPlateReadLegend.DataContext = mControllerCuvetteSetSection.ReadInfoLegend;
                mPlateReductionSettingsLegend.DataContext = mControllerCuvetteSetSection.DisplayLegend;
            }
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The controller decides whether zoom is allowed; ShowZoomedGraphWindow then returns
            // early when no wells are selected.
            if (mControllerCuvetteSetSection.IsZoomEnabled())
            {
                ShowZoomedGraphWindow(mControllerCuvetteSetSection.SelectedCuvetteWellVMs);
            }
        }

        private void InitializeCuvetteSetSection()
        {
            mCuvetteSetControl.Items.Clear();
            // Builds controls for indices 0 to NumberOfCuvettes-1 in order, so item i corresponds
            // to CuvetteSet[i].
            for (int i = 0; i < mControllerCuvetteSetSection.NumberOfCuvettes; i++)
            {
                AddCuvetteControl(i);
            }
        }

        // this resets all the cuvette control's wellViewModels to resize the Dilutions array
        public void ResetCuvetteSetViewModels()
        {
            // The foreach cast assumes every item is a CuvetteControl.
            foreach (CuvetteControl oneCuvetteControlObject in mCuvetteSetControl.Items)
            {
                oneCuvetteControlObject.ResetWellControl();
            }
        }

        private void mControllerCuvetteSetSection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the "CuvetteSet" property triggers a resync; all other property names are
            // ignored.
            if (e.PropertyName == "CuvetteSet")
            {
                CuvetteSetChanged();
            }
        }

        private void CuvetteSetChanged()
        {
            // Handles a count change of one cuvette at a time, and equal counts do nothing.
            // Example: with 4 controls and 5 view models whose first 4 IDs match, a control for
            // CuvetteSet[4] is appended. If the IDs differ at index 2, a control for CuvetteSet[2]
            // is inserted at position 2.
            int localCount = mCuvetteSetControl.Items.Count;
            int count = mControllerCuvetteSetSection.CuvetteSet.Count;

            if (localCount < count)
            {
                int newIndex;

                if (FindNewCuvettePosition(out newIndex))
                {
                    AddCuvetteControl(count - 1);
                }
                else
                {
                    InsertCuvetteControl(newIndex);
                }
            }
            else if (localCount > count)
            {
                RemoveDeletedCuvetteControls();
            }
        }

        /// <summary>
        /// Returns true when every existing control matches the view model at the same index by ID,
        /// meaning the new cuvette is at the end. Otherwise it returns false with newIndex at the
        /// first mismatch. It is only called when CuvetteSet is longer than Items, so
        /// CuvetteSet[newIndex] stays in range.
        /// </summary>
        private bool FindNewCuvettePosition(out int newIndex)
        {
            newIndex = 0;

            // Walk the length of the shorter to find the difference
            // The only problem would be if the new CuvetteSet had a different well in
            // the middle of the list of CuvetteSet
            while (newIndex < mCuvetteSetControl.Items.Count)
            {
                // If we found a spot where the two don't have the same Id, found difference
                if (((CuvetteControl)mCuvetteSetControl.Items[newIndex]).ViewModelId != mControllerCuvetteSetSection.CuvetteSet[newIndex].ID)
                {
                    return false;
                }
                ++newIndex;
            }

            return true;
        }

        private void AddCuvetteControl(int viewModelIndex)
        {
            viewModel = mControllerCuvetteSetSection.CuvetteSet[viewModelIndex];

            CuvetteControl cuvetteControl = new CuvetteControl(viewModel);
            cuvetteControl.KeyDown += cuvetteControl_KeyDown;

            mCuvetteSetControl.Items.Add(cuvetteControl);
            // Moves keyboard focus to the new control so that arrow keys are routed through its
            // KeyDown handler.
            Keyboard.Focus(cuvetteControl);
        }

        private void cuvetteControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Navigation starts from the first selected index, and nothing happens when no cuvette
            // is selected. Up and Down step by three, Left and Right by one. Example: from index
            // 4, Up gives 1, Down gives 7, Left gives 3 and Right gives 5. Any other key returns
            // without marking the event handled.
            if (mControllerCuvetteSetSection.SelectedCuvetteIndices.Count > 0)
            {
                int currentIndex = mControllerCuvetteSetSection.SelectedCuvetteIndices[0];
                int nextIndex = -1;
                switch (e.Key)
                {
                    case Key.Up:
                        nextIndex = currentIndex - 3;
                        break;
                    case Key.Down:
                        nextIndex = currentIndex + 3;
                        break;
                    case Key.Left:
                        nextIndex = currentIndex - 1;
                        break;
                    case Key.Right:
                        nextIndex = currentIndex + 1;
                        break;
                    default:
                        return;
                }
                // For a target in range, the selection moves there and focus goes to the item at
                // the same index, which relies on Items order matching CuvetteSet.
                if (nextIndex >= 0 && nextIndex < mControllerCuvetteSetSection.CuvetteSet.Count)
                {
                    viewModel = mControllerCuvetteSetSection.CuvetteSet[nextIndex];
                    mControllerCuvetteSetSection.ClearAllSelections();
                    viewModel.IsSelected = true;
                    (mCuvetteSetControl.Items[nextIndex] as CuvetteControl).Focus();
                }
                else
                {
                    // At the edge the key is marked handled so it stops routing further up the
                    // element tree.
                    e.Handled = true;
                }
            }
        }

        private void InsertCuvetteControl(int viewModelIndex)
        {
            viewModel = mControllerCuvetteSetSection.CuvetteSet[viewModelIndex];

            CuvetteControl cuvetteControl = new CuvetteControl(viewModel);
            cuvetteControl.KeyDown += cuvetteControl_KeyDown;

            // viewModelIndex must not exceed Items.Count for the insert to succeed.
            mCuvetteSetControl.Items.Insert(viewModelIndex, cuvetteControl);
            Keyboard.Focus(cuvetteControl);
        }

        private void RemoveAllCuvetteControls()
        {
            // Each control is unhooked from the shared KeyDown handler and disposed before the
            // list is cleared.
            foreach (object cuvetteItem in mCuvetteSetControl.Items)
            {
                CuvetteControl cuvetteControl = cuvetteItem as CuvetteControl;
                if (cuvetteControl != null)
                {
                    cuvetteControl.KeyDown -= cuvetteControl_KeyDown;
                    cuvetteControl.Dispose();
                }
            }
            mCuvetteSetControl.Items.Clear();
        }

        private void RemoveDeletedCuvetteControls()
        {
            // Walks DeletedCuvettes from the end, so when the indices are ascending, removing a
            // higher index first keeps the lower ones valid. Example: for [1, 3], index 3 is
            // removed before 1.
            for (int i = mControllerCuvetteSetSection.DeletedCuvettes.Count - 1; i >= 0; --i)
            {
                int index = mControllerCuvetteSetSection.DeletedCuvettes[i];

                (mCuvetteSetControl.Items[index] as CuvetteControl).KeyDown -= cuvetteControl_KeyDown;
                (mCuvetteSetControl.Items[index] as CuvetteControl).Dispose();

                mCuvetteSetControl.Items.RemoveAt(index);
            }
        }

        private void CuvetteSetUserControl_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the click handled so it stops bubbling, and clears every selection for a
            // mouse-down that reaches this handler.
            e.Handled = true;
            mControllerCuvetteSetSection.ClearAllSelections();
        }

        /// <summary>
        /// Shows the zoomed graph window for the selected wells.
        /// </summary>
        public void ShowZoomedGraphWindow(System.Collections.ObjectModel.Collection<GALRARIX.PlateControl.WellControls.ViewModel.WellControlViewModel> selectedWellList)
        {
            //No wells are selected so there is no need to zoomed in on them
            if (selectedWellList.Count <= 0)
            {
                return;
            }
            ZoomedGraphWindow zoomedGraphWindow = new ZoomedGraphWindow(mControllerCuvetteSetSection);

            // ShowDialog blocks until the window closes. Only after that is the window disposed
            // and the controller told the zoom window is closed.
            zoomedGraphWindow.ShowDialog();
            zoomedGraphWindow.Dispose();

            mControllerCuvetteSetSection.CloseZoomWellWindow();
        }

        #endregion

        #region Properties

        #endregion

        #region Private Methods

        #endregion

        #region methods

        internal void ShowRefView(bool isCtrlShiftOn)
        {
            // Repeating the same state is a no-op; a change is pushed to every cuvette control.
            if (mIsRefViewOn != isCtrlShiftOn)
            {
                mIsRefViewOn = isCtrlShiftOn;

                foreach (CuvetteControl cuvetteControl in mCuvetteSetControl.Items)
                {
                    cuvetteControl.ShowRefData(mIsRefViewOn);
                }
            }
        }

        private void mContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Refreshes the controller's menu state each time the menu opens, so its items reflect
            // the current selection.
            mControllerCuvetteSetSection.RefreshContextMenu();
        }
        private void AddCuvetteControlContextMenu()
        {
            mCuvetteSetControl.ContextMenu.HasDropShadow = true;
            mCuvetteSetControl.ContextMenu.Opened += mContextMenu_Opened;
        }

        public void Dispose()
        {
            MouseDoubleClick -= OnMouseDoubleClick;
            DataContextChanged -= CuvetteSetUserControl_DataContextChanged;

            if (mControllerCuvetteSetSection != null)
            {
                // Clears the controller's back-reference to this UI and detaches the property
                // handler so the controller stops calling into a disposed view.
                mControllerCuvetteSetSection.PlateOrCuvetteSetUI = null;
                mControllerCuvetteSetSection.PropertyChanged -= mControllerCuvetteSetSection_PropertyChanged;
            }
            if (mCuvetteSetControl.ContextMenu != null)
            {
                mCuvetteSetControl.ContextMenu.Opened -= mContextMenu_Opened;
            }
            // The Opened handler is removed first, then the menu is dropped.
            mCuvetteSetControl.ContextMenu = null;

            foreach (CuvetteControl control in mCuvetteSetControl.Items)
            {
                control.Dispose();
            }
            mCuvetteSetControl.Items.Clear();
        }

        #endregion
    }
}
