/*
 * Shows a group section and keeps its group table grid and clipboard copy tied to whichever
 * GroupSection is the data context. On each data context change the control unbinds the grid and
 * the clipboard handler of the old section, then binds the new one; IsDataGridLoadNeeded, true
 * from the constructor, decides whether the grid is bound. When the section raises its clipboard
 * event, the header row and every data record are written into a WinForms DataGridView and copied
 * from there. Dispose detaches handlers and disposes the grid, leaving mGroupTable null, so
 * DeselectAllDataGridColumns assumes Dispose has not run.
 */
namespace SoftMaxProApp
{
    using Infragistics.Windows.DataPresenter;
    using GALRARIX.ExceptionLogging;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
    using SoftMaxPro.ApplicationController;
    using SoftMaxPro.Logger;
    using SoftMaxPro.Utilities;
    using SoftMaxPro.ViewController;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for GroupSectionUserControl.xaml
    /// </summary>
    public sealed partial class GroupSectionUserControl : UserControl
    {
        #region [  class fields  ]
        /// <summary>
        /// Section currently in the data context; also the source from which the old clipboard
        /// handler is removed on the next data context change.
        /// </summary>
        private SoftMaxPro.ViewController.GroupSection mGroupSectionVM;
        #endregion [  class fields  ]

        #region [  Constructors  ]

        public GroupSectionUserControl()
        {
            this.IsDataGridLoadNeeded = true;
            this.InitializeComponent();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.GroupSectionUserControl_DataContextChanged);
        }

        #endregion [  Constructors  ]

        #region [  event handlers  ]

        private void mGroupColumn_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only width changes after a non-empty previous size count as a column resize; the
            // first sizing from 0 x 0 to, say, 200 x 30 is skipped, as is any change that also
            // alters height.
            if (e.PreviousSize != new Size(0d, 0d) && e.WidthChanged && !e.HeightChanged)
            {
                if (this.mGroupSectionVM != null)
                {
                    this.mGroupSectionVM.ColumnSizeModified();
                }
            }
        }

        /// <summary>
        /// Must be set before the data context changes to take effect; when false, a new section
        /// still gets its clipboard handler but the grid keeps no table bound.
        /// </summary>
        public bool IsDataGridLoadNeeded { get; set; }

        private void GroupSectionUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SoftMaxPro.ViewController.GroupSection oldSection = e.OldValue as SoftMaxPro.ViewController.GroupSection;
            SoftMaxPro.ViewController.GroupSection newSection = e.NewValue as SoftMaxPro.ViewController.GroupSection;

            // The handler is removed through mGroupSectionVM, which still holds the previous
            // section at this point, so it must not be reassigned before this block.
            if (oldSection != null)
            {
                this.mGroupTable.DataContext = null;

                this.mGroupSectionVM.ClipboardEventHandler -= this.CopySelectedColumnsToClipBoard;
            }

            this.mGroupSectionVM = newSection;

            if (this.mGroupSectionVM != null)
            {
                if (this.IsDataGridLoadNeeded)
                {
                    this.mGroupTable.DataContext = this.mGroupSectionVM.GroupTableViewModel;
                }

                this.mGroupSectionVM.ClipboardEventHandler += this.CopySelectedColumnsToClipBoard;
            }
        }

        void mGroupTable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e != null && e.MouseDevice != null)
            {
                IInputElement mouseOverControl = e.MouseDevice.DirectlyOver;

                // Only a double click directly on a header label or a text block starts a column
                // rename; other parts of the grid do nothing.
                if (mouseOverControl != null && (mouseOverControl is LabelPresenter || mouseOverControl is TextBlock))
                {
                    SMPCommands.RenameColumn.Execute(null, this);
                }
            }
        }

        /// <summary>
        /// Called when controller has to copy table contents to clipboard.
        /// The table is built in a WinForms data grid and passed to the clipboard service
        /// </summary>
        private void CopySelectedColumnsToClipBoard()
        {
            // The copy runs only for one selected section that is this control's own section;
            // otherwise nothing is copied.
            if (!ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            ISection currentSection = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection;

            if (currentSection != null && currentSection == this.mGroupSectionVM)
            {
                System.Windows.Forms.DataGridView dataGridView = new System.Windows.Forms.DataGridView();

                string[] mHeaderRow = this.mGroupSectionVM.GroupTableViewModel.GetHeaderRow();

                // One column per header entry, so each data row must have the same width as the
                // header row.
                dataGridView.ColumnCount = mHeaderRow.Length;

                dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;

                // Header text is excluded by the copy mode, so the header is added as the first
                // ordinary row to be copied with the data.
                dataGridView.Rows.Add(mHeaderRow);

                foreach (RecordVM rvm in this.mGroupSectionVM.GroupTableViewModel.DataRecords)
                {
                    dataGridView.Rows.Add(this.mGroupSectionVM.GroupTableViewModel.GetDataRow(rvm));
                }

                // Selecting every cell makes GetClipboardContent return the whole table.
                dataGridView.SelectAll();

                System.Windows.Forms.DataObject dataObject = dataGridView.GetClipboardContent();

                // The warning appears only when content exists and setting the clipboard fails.
                if (dataObject != null && !(new ClipboardService()).TrySetClipboard(new WinformDataObjectWrapper(dataObject), true))
                {
                    MessageBox.Show(Properties.Resources.ClipboardCopyFailed, ApplicationSettingsHelper.GetSmpApplicationName(), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        #endregion [  event handlers  ]

        public void Dispose()
        {
            if (this.mGroupSectionVM != null)
            {
                this.mGroupSectionVM.ClipboardEventHandler -= this.CopySelectedColumnsToClipBoard;
                this.mGroupSectionVM = null;
            }

            // The grid is cleared and disposed after the section handler is removed; the field is
            // then null and the grid cannot be used again.
            this.mGroupTable.DataContext = null;
            this.mGroupTable.Theme = null;
            this.mGroupTable.MouseDoubleClick -= new MouseButtonEventHandler(mGroupTable_MouseDoubleClick);

            this.mGroupTable.Dispose();
            this.mGroupTable = null;

            this.DataContextChanged -= new DependencyPropertyChangedEventHandler(this.GroupSectionUserControl_DataContextChanged);
        }

        public void DeselectAllDataGridColumns()
        {            
            this.mGroupTable.DeselectAllDataGridColumns();
        }
    }
}
