/*
 * Wraps one acquisition plan step for display and exposes its icon, tooltip and settings summary
 * along with commands to select, edit, delete and open help. The constructor builds a half-size
 * child view model for each child step and relays their click, change and settings-closed events
 * through this item. It also subscribes to the step's settings OnChanged so the summary, error
 * state and icon are re-announced. Selection cascades downward: selecting or deselecting this item
 * does the same to every child, and deselecting also ends editing. Opening an editor through
 * EditCommand closes the other editors in the same parent-and-children group. A close request that
 * arrives shortly after opening is ignored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AcquisitionPlanLib;
using AcquisitionPlanUI.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace AcquisitionPlanUI.ViewModels
{
    [ExcludeFromCodeCoverage]
    internal sealed class AcquisitionPlanItemViewModel : NotifyPropertyChanged
    {
        private readonly IAcquisitionPlanStep mAcqPlanElement;
        private bool mIsSelected;
        private readonly AcquisitionPlanItemCollection mChildItems;
        private const double ChildrenSizeRatio = 0.5;
        private bool mIsEditing;
        private DateTime _lastClicked;
        private bool _showOptions;

        public AcquisitionPlanItemViewModel(IAcquisitionPlanStep acqPlanElement, int width, int height)
        {
            // IsEditing ignores close requests made within this span after the last open, which is
            // 200 ms unless it is changed.
            TimespanDelayForClosingEditing = new TimeSpan(0, 0, 0, 0, 200);
            mAcqPlanElement = acqPlanElement;
            Width = width;
            Height = height;
            // The circle is 30% larger than the item height, so a height of 40 gives a CircleSize
            // of 52.
            CircleSize = height * 1.3d;
            CanBeDeleted = true;
            DeleteCommand = new RelayCommand(DeleteExecute, CanDeleteExecute);
            EditCommand = new RelayCommand(EditExecute, CanItemBeClickedExecute);
            CloseEditingCommand = new RelayCommand(CloseEditingExecute, CanCloseEditingExecute);
            ItemClickedCommand = new RelayCommand(OnItemClicked);
            MoreInfoCommand = new RelayCommand(OnMoreInfoExecute, CanMoreInfoExecute);
            ShowOptionsCommand = new RelayCommand(OnShowOptions);

            mChildItems = new AcquisitionPlanItemCollection { EnforceOneSelection = false };
            if (mAcqPlanElement.GetSettings() != null)
            {
                mAcqPlanElement.GetSettings().OnChanged += OnStepSettingsChanged;
            }
            if (AcquisitionPlanStep.ChildSteps != null)
            {
                foreach (IAcquisitionPlanStep step in AcquisitionPlanStep.ChildSteps)
                {
                    // Children get half the parent's size, truncated to int, so a 100 x 45 parent
                    // gives 50 x 22 children.
                    AcquisitionPlanItemViewModel childItem = new AcquisitionPlanItemViewModel(step, (int)(width * ChildrenSizeRatio), (int)(height * ChildrenSizeRatio));
                    childItem.ItemClicked += ChildItemClicked;
                    childItem.ItemChanged += ChildItemChanged;
                    childItem.ItemSettingsClosed += OnItemSettingsClosed;
                    childItem.CanBeDeleted = false;
                    mChildItems.Add(childItem);
                }
            }
            // Each child added above already has its own BehaviorVm, which the child collection's
            // change handler reads on every Add. This item's BehaviorVm is read only once the item
            // joins a collection itself.
            BehaviorVm = new DropItemBehaviorViewModel(acqPlanElement);
        }

        private void OnStepSettingsChanged(object sender, EventArgs eventArgs)
        {
            lock (this)
            {
                OnPropertyChanged("SettingsSummary");
                OnPropertyChanged("IsInError");
                OnPropertyChanged("Icon");
                // Passes this item rather than the original sender, so a change in a child reaches
                // the parent's listeners as a change of the parent.
                OnItemChanged(this);
            }
        }

        public ImageSource Icon
        {
            get { return mAcqPlanElement.ButtonElement.Icon; }
        }

        public string Tooltip
        {
            get { return mAcqPlanElement.ButtonElement.Tooltip; }
        }

        public string StartToolTip
        {
            get { return Resources.ToolTipStartItem; }
        }

        public string EndToolTip
        {
            get { return Resources.ToolTipEndItem; }
        }

        public DropItemBehaviorViewModel BehaviorVm { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                // The early return also stops the cascade into children when the value is already
                // set.
                if (mIsSelected == value) return; //nothing changed
                mIsSelected = value;
                if (value == false)
                {
                    // Leaving the selection ends editing, subject to the closing delay in
                    // IsEditing.
                    IsEditing = false;
                }
                mChildItems.ToList().ForEach(c => c.IsSelected = value);
                OnPropertyChanged(() => IsSelected);
                // ShowOptions depends on IsSelected, so its change is raised too.
                OnPropertyChanged(() => ShowOptions);
            }
        }

        public bool ShowOptions
        {
            // True when options were requested through ShowOptionsCommand or when the item is
            // selected.
            get { return _showOptions || IsSelected; }
        }

        public bool CanBeDeleted { get; set; }

        public event EventHandler ItemDeleted;
        public event EventHandler ItemClicked;
        public event EventHandler ItemChanged;
        public event EventHandler ItemSettingsClosed;

        private void OnItemSettingsClosed(object sender, EventArgs eventArgs)
        {
            if (ItemSettingsClosed != null)
            {
                ItemSettingsClosed.Invoke(sender, new EventArgs());
            }
        }

        public IEnumerable<AcquisitionPlanItemViewModel> ChildItems
        {
            get { return mChildItems; }
        }

        public bool HasChildren
        {
            get { return mChildItems.Count > 0; }
        }

        public ICommand DeleteCommand { get; private set; }
        public ICommand EditCommand { get; private set; }
        public ICommand CloseEditingCommand { get; private set; }
        public ICommand ItemClickedCommand { get; private set; }
        public ICommand ShowOptionsCommand { get; private set; }
        public ICommand MoreInfoCommand { get; private set; }

        public bool CanDisplayMoreInfo
        {
            get
            {
                return CanMoreInfoExecute(null);
            }
        }

        public bool CanBeEdited
        {
            get { return (SettingsControl != null); }
        }

        public Control SettingsControl
        {
            get
            {
                return mAcqPlanElement.GetSettings() == null ? null : mAcqPlanElement.GetSettings().GetSettingsControl();
            }
        }

        public string Description
        {
            // Like the other settings accessors, this checks GetSettings for null.
            get
            {
                var settings = mAcqPlanElement.GetSettings();
                return settings == null ? string.Empty : settings.Summary.GetStepHelp();
            }
        }

        /// <summary>
        /// leaveOpen is compared with Equals, so passing this item or one of its children keeps
        /// that one open. Only this item and its direct children are checked; grandchildren are
        /// left as they are.
        /// </summary>
        public void CloseAllEditing(object leaveOpen)
        {
            if (!Equals(leaveOpen))
            {
                IsEditing = false;
            }
            foreach (var childStep in ChildItems)
            {
                if (!childStep.Equals(leaveOpen))
                {
                    childStep.IsEditing = false;
                }
            }
        }

        public bool IsInError
        {
            get
            {
                var settings = mAcqPlanElement.GetSettings();
                return settings != null && settings.HasError;
            }
        }

        public int ItemNumber { get; set; }

        public string SettingsSummaryHeader
        {
            get
            {
                var settings = mAcqPlanElement.GetSettings();
                return settings == null ? string.Empty : settings.Summary.Header;
            }
        }

        public string SettingsSummary
        {
            get
            {
                var settings = mAcqPlanElement.GetSettings();
                return settings == null ? string.Empty : settings.Summary.ShortSummary();
            }
        }

        public double CircleSize { get; private set; }

        public bool IsEditing
        {
            get { return mIsEditing; }
            set
            {
                if (mIsEditing == value) return; // its unchanged
                // Opening stamps the time. Closing is dropped if less than
                // TimespanDelayForClosingEditing has passed since that stamp. With the 200 ms
                // default, a close at 150 ms after opening is ignored and one at 250 ms is
                // applied.
                if (value)
                {
                    _lastClicked = DateTime.Now;
                    // Keeps this item open and closes each of its direct children.
                    CloseAllEditing(this);
                }
                else if (DateTime.Now - _lastClicked < TimespanDelayForClosingEditing) return;

                mIsEditing = value;
                OnPropertyChanged("IsEditing");
            }
        }

        internal IAcquisitionPlanStep AcquisitionPlanStep
        {
            get { return mAcqPlanElement; }
        }

        public TimeSpan TimespanDelayForClosingEditing { get; set; }

        private bool CanDeleteExecute(object param)
        {
            return true;
        }

        private void DeleteExecute(object param)
        {
            OnItemDeleted(this);
        }

        private bool CanItemBeClickedExecute(object param)
        {
            return true;
        }

        private void EditExecute(object param)
        {
            OnItemClicked(this);
            var mouseEventArgse = param as MouseButtonEventArgs;
            // A MouseButtonEventArgs with ClickCount below 2 only selects the item. A double
            // click, or a parameter of any other kind including null, toggles editing.
            if (mouseEventArgse != null && mouseEventArgse.ClickCount < 2)
            {
                return; //do not handle a single click
            }
            IsEditing = !IsEditing;
        }

        private bool CanCloseEditingExecute(object param)
        {
            return IsEditing;
        }

        private void CloseEditingExecute(object param)
        {
            IsEditing = false;
            // Listeners are told only when the step's settings report that a change requires a
            // reload.
            if (ItemSettingsClosed != null && AcquisitionPlanStep.GetSettings().ChangesRequiresReload)
            {
                ItemSettingsClosed(this, new EventArgs());
            }
        }

        private void OnItemDeleted(object sender)
        {
            if (ItemDeleted != null)
            {
                ItemDeleted.Invoke(sender, new EventArgs());
            }
        }

        private void OnItemClicked(object sender)
        {
            // Selection happens first, so ItemClicked handlers see IsSelected already true and,
            // for a parent, all of its children selected.
            IsSelected = true;

            if (ItemClicked != null)
            {
                ItemClicked.Invoke(sender, new EventArgs());
            }
        }

        private void OnItemChanged(object sender)
        {
            if (ItemChanged != null)
            {
                ItemChanged.Invoke(sender, new EventArgs());
            }
        }

        private void OnMoreInfoExecute(object o)
        {
            mAcqPlanElement.GetSettings().Summary.OpenExternalHelp();
        }

        private bool CanMoreInfoExecute(object obj)
        {
            var settings = mAcqPlanElement.GetSettings();
            return settings != null && settings.Summary.CanOpenExternalHelp();
        }

        private void OnShowOptions(object o)
        {
            bool result = false;
            // Accepts a bool or a string. The value true, or text that Boolean.TryParse reads as
            // true such as "True", shows options. Null, any other type, or unparsable text means
            // false.
            var @bool = o as bool?;
            var s = o as string;
            if (@bool != null) result = (bool)@bool;
            else if (s != null) Boolean.TryParse(s, out result);

            if (_showOptions == result) return;
            _showOptions = result;
            OnPropertyChanged(() => ShowOptions);
        }

        /// <summary>
        /// The clicked child becomes the sender of ItemClicked. Then every editor in this group
        /// except the clicked child's is closed.
        /// </summary>
        private void ChildItemClicked(object sender, EventArgs eventArgs)
        {
            OnItemClicked(sender);
            CloseAllEditing(sender);
        }

        private void ChildItemChanged(object sender, EventArgs e)
        {
            OnStepSettingsChanged(sender, e);
        }
    }
}
