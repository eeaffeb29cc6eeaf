/*
 * Abstract Windows Forms window that the graph types derive from. It holds the raw measurement
 * data, the well selection and a GraphUtils built from both, and leaves the two drawing methods to
 * subclasses. Subclasses call InitializeComponent to size the form and build its File menu. The
 * Protocol property supplies the plate layout that CheckMeasure, CheckRowColumn and GraphMainTitle
 * read. While it is null, both checks accept every position and the title gets no position label.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Printing;

using Nordanix.Controls;
using Nordanix.ResourceReader;
using Apex.Extensibility.Interfaces;
using Apex.LabwareLib;
using Apex.Extensibility.Data;
using Apex.LabwareLib.Graph;

namespace Apex.LabwareLib.Graph
{
    /// <summary>
    /// Basisclass for all Graph Classes
    /// </summary>
    public abstract class GraphBase : MasterForm
    {
        protected int _subset;
        protected RawDataContainer _rawData;
        protected IProtocol _curProt = null;
        protected WellParameter _well;
        protected GraphUtils gu;
        protected int subset;
        protected MenuItem mPrint;

        protected bool _showMenu = false;
        protected System.Windows.Forms.PrintPreviewDialog dlgPrintPreview;

        #region Constructor
        /// <summary>
        /// gu is built only once here, from the objects passed in, so assigning RawData or
        /// WellParameter later does not change what gu reads, including the SelectionType used by
        /// GraphMainTitle.
        /// </summary>
        public GraphBase(RawDataContainer rawData, WellParameter well)
            : base()
        {
            _rawData = rawData;
            _well = well;
            this.gu = new GraphUtils(rawData, well);
            subset = 0;
            this.ShowInTaskbar = false;
        }

         #endregion
        #region abstract
        public abstract bool DrawAutoGraphic(WellParameter wellparameter);
        public abstract object DrawOptimizingGraphic(WellParameter wellparameter);

        #endregion

        #region public

        /// <summary>
        /// Only the Ctrl+Shift+Alt+D combination sets _showMenu; every other key leaves it
        /// unchanged.
        /// </summary>
        public void canvas_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == System.Windows.Forms.Keys.D) && (e.Shift) && (e.Alt) && (e.Control))
            {
                Trace.WriteLine("Diagnostic code keys down");
                _showMenu = true;
            }
        }

        #endregion

        #region protected
        /// <summary>
        /// Open and Save are added but hidden, and only Close gets a click handler. That handler
        /// sets DialogResult, which ends a form shown with ShowDialog. The client size matches
        /// fSize.
        /// </summary>
        protected void InitializeComponent(Form f)
        {
            this.SuspendLayout();
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(744, 447);
            this.Name = "Graphic2D";
            this.Text = PropertieClass.GetText("GraphicViewName");
            this.ResumeLayout(false);

            MainMenu mainMenu1 = new System.Windows.Forms.MainMenu();
            MenuItem mFile = new System.Windows.Forms.MenuItem();
            MenuItem mOpen = new System.Windows.Forms.MenuItem();
            MenuItem mSave = new System.Windows.Forms.MenuItem();
            mPrint = new System.Windows.Forms.MenuItem();
            MenuItem menuSeperatorFileClose = new System.Windows.Forms.MenuItem();
            MenuItem mClose = new System.Windows.Forms.MenuItem();


            mFile.Text = PropertieClass.GetText("File");
            mOpen.Text = PropertieClass.GetText("Open");
            mSave.Text = PropertieClass.GetText("Save");
            mPrint.Text = PropertieClass.GetText("Print");
            menuSeperatorFileClose.Text = "-";
            mClose.Text = PropertieClass.GetText("Close");

            mOpen.Visible = false;
            mSave.Visible = false;

            mFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { mOpen, mSave, mPrint, menuSeperatorFileClose, mClose });
            mainMenu1.MenuItems.Add(mFile);
            this.Menu = mainMenu1;
           

            mClose.Click += new System.EventHandler(this.mClose_Click);

            this.dlgPrintPreview = new PrintPreviewDialog();
        }

        protected bool PrintGraph(object graphView)
        {
            return true;
        }

        /// <summary>
        /// Checks a position against layout 0 of the protocol: a y above Rows or an x above Cols is
        /// rejected before MeasureWell is asked, and with no protocol every position counts as
        /// measured.
        /// </summary>
        protected bool CheckMeasure(int y, int x)
        {
            if (_curProt == null) return true;
            if (y > _curProt.GetLayout[0].Rows) return false;
            if (x > _curProt.GetLayout[0].Cols) return false;
            return _curProt.GetLayout[0].MeasureWell(y, x);
        }

        /// <summary>
        /// Accepts y and x only inside the inclusive MinRow..MaxRow and MinCol..MaxCol bounds of
        /// layout 0; for example, with MinRow 2 and MaxRow 5, y values 2 and 5 pass while 1 and 6
        /// fail.
        /// </summary>
        protected bool CheckRowColumn(int y, int x)
        {
            if (_curProt == null) return true;
            if (y < _curProt.GetLayout[0].MinRow) return false;
            if (y > _curProt.GetLayout[0].MaxRow) return false;
            if (x < _curProt.GetLayout[0].MinCol) return false;
            if (x > _curProt.GetLayout[0].MaxCol) return false;
            return true;
        }
        #endregion
        #region private

        private void mClose_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        #endregion
        #region public property

        public String GraphMainTitle
        {
            get
            {
                // The localized title is looked up by the selection type's enum name. A label is
                // appended only when a protocol is set: the well label for a single well, the row
                // label of Start_Y when the selection spans X at one Y, or Start_X as a number
                // when it spans Y at one X.
                ProcModes ps = gu.SelectionType;
                String title = Nordanix.ResourceReader.Resources.Text.GetText(ps.ToString());

                if (_curProt != null)
                {
                    if (ps == ProcModes.W2L1C1R1) title += " " + _curProt.GetLayout[0].WellLabel(_well.Well.Start_Y, _well.Well.Start_X);
                    if (ps == ProcModes.W2L1C0R1) title += " " + _curProt.GetLayout[0].RowLabel(_well.Well.Start_Y);
                    if (ps == ProcModes.W2L1C1R0) title += " " + _well.Well.Start_X.ToString();
                }
                return title;
            }
        }

        public RawDataContainer RawData
        {
            get
            {
                return _rawData;
            }
            set
            {
                _rawData = value;
            }
        }

        public IProtocol Protocol
        {
            get
            {
                return _curProt;
            }
            set
            {
                _curProt = value;
            }
        }

        public WellParameter WellParameter
        {
            get
            {
                return _well;
            }
            set
            {
                _well = value;
            }
        }

        protected Point fLocation
        {
            get
            {
                return new Point(0, 0);
            }
        }

        protected DockStyle fDockStyle
        {
            get
            {
                return DockStyle.Fill;
            }
        }

        protected Size fSize
        {
            get
            {
                return new System.Drawing.Size(744, 447);
            }
        }
        #endregion

        private void mPrint_Click(object sender, EventArgs e)
        {
        }
    }
}
