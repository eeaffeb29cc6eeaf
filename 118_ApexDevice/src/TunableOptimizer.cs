/*
 * Runs a wavelength-tuning scan on a blank well and a sample well, then lets the user choose an
 * excitation/emission pair from the result. The constructor presets the well selections and the
 * wizard pages, and the user can adjust the wells on the two plate pages. Showing the optimization
 * page validates the selections, builds a temporary two-well layout and starts a method controller
 * whose events are marshalled to the UI thread. When the last event arrives, each grid point gets
 * (S-B)/B, or the raw sample value for luminescence, and the result is drawn on a 2D graph whose
 * peak seeds the crosshair and the custom wavelength controls. The _started and _finished flags
 * gate which pages may display, and GetMethod writes the chosen wavelengths back into the
 * controller's method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Nordanix.Controls;
using Nordanix.Utilities;
using Apex.Device.Methods;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.LabwareLib.Graph;
using SoftMaxPro.DynamicHelp;

namespace Apex.Device
{
    /// <summary>
    /// Wizard that optimizes the excitation and emission wavelengths of a tunable method.
    /// </summary>
    public class TunableOptimizer : MasterForm
    {
        /// <summary>
        /// Grid indices of the peak found by FindPeakAndSetWavelength; -1 means no position is
        /// known yet, and timer1_Tick does nothing until both are set.
        /// </summary>
        private int _px = -1;
        private int _py = -1;
        /// <summary>
        /// Last event number reported by the controller; worktimer_Tick shows it on the progress
        /// bar in COUNT mode.
        /// </summary>
        private int _eventNumber = 1;
        private MultiWizard multiWizard1;
        private WizardPage wpgPrepareLabware1;
        private WizardPage wpgOptimization;
        private Label lblPrepareLabwareHelp1;
        private LayoutView plateView1;
        private ProgressBar progressBarOptimization;
        private Label lblOptimizeInProgressHelp;
        private Label lblOptimizeProgress;
        private ILabware _lw;
        private ILayout _layout;
        private WizardPage wpgOptimizationComplete;
        Label lblOptimizationComplete;
        private Timer worktimer;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set when a labware page is entered or preset by the constructor; the optimization page
        /// cannot display until both are true.
        /// </summary>
        private bool _labwareDone1;
        private bool _labwareDone2;
        /// <summary>
        /// _started is true from the moment a run is launched; _finished is true once the final
        /// data event is processed. Together they decide which pages can display and how Cancel and
        /// Closing behave.
        /// </summary>
        private bool _finished;
        private bool _started;
        /// <summary>
        /// True when the method's filter carriers include "MONO"; it enables the raw-data menus on
        /// the graph and the Ctrl+C copy.
        /// </summary>
        private bool _monoIsUsed;
        private Label lbEstimTime;
        private Label lbTime;
        private IMethodController _mc;
        private Label lbRemaining;
        private Label lbRemainingLabel;
        /// <summary>
        /// Lid state copied from the caller's layout so that every temporary layout carries the
        /// same value.
        /// </summary>
        private bool _lidded;
        private BCGraph2D bcGraph2D;
        private GroupBox grCustom;
        private GroupBox grAuto;
        private Label label1;
        private Label lbnumCenterEx;
        private Label label3;
        private Label numCenterEm;
        private Label numCenterEx;
        /// <summary>
        /// Estimated run time in seconds; it also serves as the progress maximum in TIME mode and
        /// is decremented once per worktimer tick, so at the end it holds the estimate minus the
        /// elapsed seconds.
        /// </summary>
        private int _estimTime;
        private Timer timer1;
        private Timer timer2;
        /// <summary>
        /// Two-well layout built at run start; SafeOnDataReceived reads it to find which data well
        /// is the blank.
        /// </summary>
        private ILayout _templayout;
        private Label lbToolTip1;
        private IDetectMethod _dm;
        private ToolTip toolTip1;
        private WizardPage wpgPrepareLabware2;
        private LayoutView plateView2;
        private Label lblPrepareLabwareHelp2;
        private Label lbToolTip2;
        private NumericUpDown numCustomEx;
        private NumericUpDown numCustomEm;
        private Label lbNumCustomEx;
        private Label label7;
        private Label label5;
        private Label lbNumCenterExNM;
        private Label label9;
        private Label lbnumCustomExNm;
        private Button button1;
        private FluoroNG _instr;
        /// <summary>
        /// Re-entrancy guards: _moving is set while the crosshair drives the up-downs, and
        /// _changing is set while the up-downs drive the crosshair, so neither handler echoes back
        /// into the other.
        /// </summary>
        private bool _moving;
        private bool _changing;
        private GroupBox groupBox1;
        private Button button2;
        private Label lblNonLumi;
        private GroupBox grHelpText;
        private Label lblHoverText;
        private FiTuneMethodPage wpgMethodSettings;
        private DateTime _timeStarted;
        /// <summary>
        /// Signature used with BeginInvoke to run SafeOnDataReceived on the UI thread.
        /// </summary>
        private delegate void DataReceivedMessageHandler(RunMethodEventArgs args);
        /// <summary>
        /// Set once saturation has been seen during a run, so that timer2 is started only once per
        /// run.
        /// </summary>
        private bool _overflowFound;
        /// <summary>
        /// Enabled by the CheckForSaturationInWOWNew instrument setting; it turns on the overflow
        /// checks during and after the run.
        /// </summary>
        private bool _checkForSaturation;
        /// <summary>
        /// Holds the computed ratio (or raw luminescence) grid in the structure of the controller's
        /// data; only well [0,0] is filled.
        /// </summary>
        private RawDataContainer _rdcCalculated;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TunableOptimizer(IDetectMethod dm, ILabware lw, ILayout layout, FluoroNG instr)
        {
            _lw = lw;
            _layout = layout;
            // Captured before InitializeComponent so that CreateTempLayout, which runs further
            // down, already sees it.
            _lidded = layout.Lidded;
            _dm = dm;
            _instr = instr;

            InitializeComponent();
            // The designer creates the form without real labware, so the runtime setup below is
            // skipped.
            if (DesignMode) return;

            // Custom Initialization
            SetupPlateView(plateView1, lw.Wells_Y, lw.Wells_X);
            SetupPlateView(plateView2, lw.Wells_Y, lw.Wells_X);


            // Texts are looked up by resource key; the form's own Text is used as a key and
            // replaced by its translation.
            lblOptimizeInProgressHelp.Text = Nordanix.ResourceReader.Resources.Text.GetText( "TunableWLOptimizationInProgressPageHelp" );
            lblOptimizationComplete.Text = Nordanix.ResourceReader.Resources.Text.GetText("TunableWLOptimizationCompletePageHelp");
            lbEstimTime.Text = Nordanix.ResourceReader.Resources.Text.GetText( "RunProtocolMeasurementTime" );

            // Language
            multiWizard1.BackText = Nordanix.ResourceReader.Resources.Text.GetText( "WizardBack" );
            multiWizard1.FinishText = Nordanix.ResourceReader.Resources.Text.GetText( "WizardFinish" );
            multiWizard1.NextText = Nordanix.ResourceReader.Resources.Text.GetText( "WizardNext" );
            multiWizard1.CancelText = Nordanix.ResourceReader.Resources.Text.GetText( "WizardCancel" );
            Text = Nordanix.ResourceReader.Resources.Text.GetText( Text );

            // Presets one blank and one sample well and marks both pages done, so the optimization
            // page can be reached without visiting them. The selections must be set before
            // CreateTempLayout, which reads SelectedWells[0] from both views.
            if (_dm != null)
            {
                plateView1.Matrix.Selection[0, 0] = true;
                plateView2.Matrix.Selection[0, 1] = true;
                _labwareDone1 = true;
                _labwareDone2 = true;
                
                this.wpgMethodSettings.DetectionMethod = _dm;
                this.wpgMethodSettings.MethodLayout = CreateTempLayout();
                this.wpgMethodSettings.Instrument = _instr;

                // The wizard opens on the read-settings page, and clearing the history leaves no
                // earlier page for Back to return to.
                multiWizard1.StartPage = this.wpgMethodSettings;
                multiWizard1.ActivePage = this.wpgMethodSettings;
                multiWizard1.ClearHistory();
                this.wpgMethodSettings.IsNonLumMethod = true;
                // Luminescence is detected from the technique's name rather than the enum; for it
                // the non-luminescence hint and the help group are hidden.
                if (_dm.MeasTech.ToString().ToLower().Contains("lum"))
                {
                    lblNonLumi.Visible = false;
                    this.wpgMethodSettings.IsNonLumMethod = false;
                    this.grHelpText.Visible = false;
                }
            }

            this.InitControls2();

            // Without a connected instrument, the selections are reset to fixed default wells that
            // depend on the technique, and both plate pages are disabled. Because SkipDisabled is
            // on, the wizard then passes over them.
            if (_instr == null || !_instr.Connected)
            {
                plateView1.Matrix.Selection.Clear();
                plateView1.Matrix.Selection[5, 1] = true;
                plateView2.Matrix.Selection.Clear();

                if (_dm.MeasTech == MeasureTech.Absorbance)
                    plateView2.Matrix.Selection[4, 1] = true;
                else
                    plateView2.Matrix.Selection[5, 9] = true;

                // Techniques other than absorbance and luminescence fall back to the same
                // first-row wells that were preset above.
                if (_dm.MeasTech != MeasureTech.Absorbance && _dm.MeasTech != MeasureTech.Luminescence)
                {
                    plateView1.Matrix.Selection.Clear();
                    plateView2.Matrix.Selection.Clear();
                    plateView1.Matrix.Selection[0, 0] = true;
                    plateView2.Matrix.Selection[0, 1] = true;
                }

                this.wpgPrepareLabware2.Enabled = wpgPrepareLabware1.Enabled = false;
            }


            // Luminescence uses no blank well, so the blank-well page is removed entirely;
            // CreateTempLayout and IsLayoutOK skip the blank for the same reason.
            if (this.IsLumi)
            {
                this.multiWizard1.Pages.Remove(this.wpgPrepareLabware1);
            }

            // The setting is compared as lower-case text against "true", so any other value leaves
            // the check off.
            if (AppSetting.All.Instrument["CheckForSaturationInWOWNew", false].ToString().ToLower() == Boolean.TrueString.ToLower())
            {
                this._checkForSaturation = true;
            }
        }

        private bool IsLumi
        {
            get
            {
                return _dm.MeasTech == MeasureTech.Luminescence;
            }
        }

        /// <summary>
        /// Fixes start and end at the chosen value, so the method measures a single emission
        /// wavelength and, except for luminescence, a single excitation wavelength. It reads _mc,
        /// so it is only usable after a run has been started.
        /// </summary>
        public IDetectMethod GetMethod
        {
            get
            {
                ITunableWL m = _mc.Method as ITunableWL;

                m.StartEmission.Value = numCustomEm.Value;
                m.EndEmission.Value = numCustomEm.Value;

                if (_mc.Method.MeasTech != MeasureTech.Luminescence)
                {
                    m.StartExcitation.Value = numCustomEx.Value;
                    m.EndExcitation.Value = numCustomEx.Value;
                }
                return _mc.Method as IDetectMethod;
            }
        }

        /// <summary>
        /// Clamps the integer in the label's text to the parameter's range: with Min 230 and Max
        /// 1000, "1200" stores 1000 and "200" stores 230. Non-numeric text makes int.Parse throw.
        /// </summary>
        void SafeSetParameter( MethodParameter para, Label valueLabel )
        {
            int MinOffset = (int)para.Min;
            int MaxOffset = (int)para.Max;
            int i = int.Parse( valueLabel.Text );

            if ( i < MinOffset )
            {
                para.Value = para.Min;
                return;
            }
            if ( i > MaxOffset )
            {
                para.Value = para.Max;
                return;
            }
            para.Value = i;
        }

        /// <summary>
        /// Returns the middle standard well using integer division, so 5 standards give index 2 and
        /// 4 standards also give index 2. Returns null when the layout has no standards.
        /// </summary>
        private WellIdentifier SetMiddleStandard()
        {
            WellIdentifierCollection wellCtrl = _layout.Wells.GetWells( IdentifierCategories.Standard );
            if ( wellCtrl == null || wellCtrl.Count == 0 )
                return null;
            int pos = wellCtrl.Count / 2;
            return wellCtrl[pos];
        }
        /// <summary>
        /// Stretches the controls to fill their pages with an 8-pixel right or bottom margin; the
        /// progress bar and progress label instead use a right margin equal to their Left offset.
        /// </summary>
        void InitControls2()
        {
            lblPrepareLabwareHelp1.Width = wpgPrepareLabware1.Width - (lblPrepareLabwareHelp1.Left + 8);

            plateView1.Width = wpgPrepareLabware1.Width - (plateView1.Left + 8);
            plateView1.Height = wpgPrepareLabware1.Height - (plateView1.Top + 8);

            lblPrepareLabwareHelp2.Width = wpgPrepareLabware2.Width - (lblPrepareLabwareHelp2.Left + 8);

            plateView2.Width = wpgPrepareLabware2.Width - (plateView2.Left + 8);
            plateView2.Height = wpgPrepareLabware2.Height - (plateView2.Top + 8);

            lblOptimizationComplete.Width = wpgOptimizationComplete.Width - (lblOptimizationComplete.Left + 8);

            progressBarOptimization.Width = wpgOptimization.Width - (progressBarOptimization.Left*2);
            lblOptimizeProgress.Width = wpgOptimization.Width - (lblOptimizeProgress.Left*2);

            bcGraph2D.Width = wpgOptimizationComplete.Width - (bcGraph2D.Left + 16);
            bcGraph2D.Height = wpgOptimizationComplete.Height - (bcGraph2D.Top + 8);

            this.lbToolTip1.Width = this.lblPrepareLabwareHelp1.Width;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TunableOptimizer));
            Nordanix.Controls.PageLink pageLink1 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink2 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink3 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink4 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink5 = new Nordanix.Controls.PageLink();
            this.wpgMethodSettings = new FiTuneMethodPage();
            this.wpgPrepareLabware1 = new Nordanix.Controls.WizardPage();
            this.lbToolTip1 = new System.Windows.Forms.Label();
            this.plateView1 = new Apex.LabwareLib.Graph.LayoutView();
            this.lblPrepareLabwareHelp1 = new System.Windows.Forms.Label();
            this.wpgPrepareLabware2 = new Nordanix.Controls.WizardPage();
            this.lbToolTip2 = new System.Windows.Forms.Label();
            this.plateView2 = new Apex.LabwareLib.Graph.LayoutView();
            this.lblPrepareLabwareHelp2 = new System.Windows.Forms.Label();
            this.wpgOptimization = new Nordanix.Controls.WizardPage();
            this.lbRemaining = new System.Windows.Forms.Label();
            this.lbRemainingLabel = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbEstimTime = new System.Windows.Forms.Label();
            this.lblOptimizeProgress = new System.Windows.Forms.Label();
            this.lblOptimizeInProgressHelp = new System.Windows.Forms.Label();
            this.progressBarOptimization = new System.Windows.Forms.ProgressBar();
            this.wpgOptimizationComplete = new Nordanix.Controls.WizardPage();
            this.grHelpText = new System.Windows.Forms.GroupBox();
            this.lblHoverText = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button2 = new System.Windows.Forms.Button();
            this.grAuto = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lbNumCenterExNM = new System.Windows.Forms.Label();
            this.lbnumCenterEx = new System.Windows.Forms.Label();
            this.numCenterEx = new System.Windows.Forms.Label();
            this.numCenterEm = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.grCustom = new System.Windows.Forms.GroupBox();
            this.lblNonLumi = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.lbnumCustomExNm = new System.Windows.Forms.Label();
            this.numCustomEx = new System.Windows.Forms.NumericUpDown();
            this.numCustomEm = new System.Windows.Forms.NumericUpDown();
            this.lbNumCustomEx = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.bcGraph2D = new Apex.Extensibility.Data.BCGraph2D();
            this.lblOptimizationComplete = new System.Windows.Forms.Label();
            this.multiWizard1 = new Nordanix.Controls.MultiWizard();
            this.worktimer = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.wpgPrepareLabware1.SuspendLayout();
            this.wpgPrepareLabware2.SuspendLayout();
            this.wpgOptimization.SuspendLayout();
            this.wpgOptimizationComplete.SuspendLayout();
            this.grHelpText.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.grAuto.SuspendLayout();
            this.grCustom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCustomEx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCustomEm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).BeginInit();
            this.SuspendLayout();
            // 
            // wpgMethodSettings
            // 
            this.wpgMethodSettings.BackColor = System.Drawing.SystemColors.Control;
            this.wpgMethodSettings.DetectionMethod = null;
            this.wpgMethodSettings.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpgMethodSettings.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpgMethodSettings.Instrument = null;
            this.wpgMethodSettings.IsNonLumMethod = false;
            this.wpgMethodSettings.Location = new System.Drawing.Point(0, 0);
            this.wpgMethodSettings.MethodLayout = null;
            this.wpgMethodSettings.Name = "wpgMethodSettings";
            this.wpgMethodSettings.Text = "Read Settings";
            this.wpgMethodSettings.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler(this.wpgMethodSettings_CanDisplay);
            this.wpgMethodSettings.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpgMethodSettings_CanChange);
            // 
            // wpgPrepareLabware1
            // 
            this.wpgPrepareLabware1.BackColor = System.Drawing.SystemColors.Control;
            this.wpgPrepareLabware1.Controls.Add(this.lbToolTip1);
            this.wpgPrepareLabware1.Controls.Add(this.plateView1);
            this.wpgPrepareLabware1.Controls.Add(this.lblPrepareLabwareHelp1);
            this.wpgPrepareLabware1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpgPrepareLabware1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpgPrepareLabware1.Location = new System.Drawing.Point(0, 0);
            this.wpgPrepareLabware1.Name = "wpgPrepareLabware1";
            this.wpgPrepareLabware1.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_BlankWell");
            this.wpgPrepareLabware1.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler(this.wpgPrepareLabware_CanDisplay);
            this.wpgPrepareLabware1.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpgPrepareLabware_CanChange);
            this.wpgPrepareLabware1.Enter += new System.EventHandler(this.wpgPrepareLabware_Enter);
            // 
            // lbToolTip1
            // 
            this.lbToolTip1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbToolTip1.Location = new System.Drawing.Point(5, 40);
            this.lbToolTip1.Name = "lbToolTip1";
            this.lbToolTip1.Size = new System.Drawing.Size(1107, 13);
            this.lbToolTip1.TabIndex = 4;
            // 
            // plateView1
            // 
            this.plateView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plateView1.Location = new System.Drawing.Point(8, 56);
            this.plateView1.Name = "plateView1";
            this.plateView1.Size = new System.Drawing.Size(682, 431);
            this.plateView1.TabIndex = 2;
            // 
            // lblPrepareLabwareHelp1
            // 
            this.lblPrepareLabwareHelp1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPrepareLabwareHelp1.Location = new System.Drawing.Point(5, 8);
            this.lblPrepareLabwareHelp1.Name = "lblPrepareLabwareHelp1";
            this.lblPrepareLabwareHelp1.Size = new System.Drawing.Size(781, 40);
            this.lblPrepareLabwareHelp1.TabIndex = 1;
            this.lblPrepareLabwareHelp1.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Selectthewell") + Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Backgroundconnection");
            // 
            // wpgPrepareLabware2
            // 
            this.wpgPrepareLabware2.BackColor = System.Drawing.SystemColors.Control;
            this.wpgPrepareLabware2.Controls.Add(this.lbToolTip2);
            this.wpgPrepareLabware2.Controls.Add(this.plateView2);
            this.wpgPrepareLabware2.Controls.Add(this.lblPrepareLabwareHelp2);
            this.wpgPrepareLabware2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpgPrepareLabware2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpgPrepareLabware2.Location = new System.Drawing.Point(0, 0);
            this.wpgPrepareLabware2.Name = "wpgPrepareLabware2";
            this.wpgPrepareLabware2.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Samplewell");
            this.wpgPrepareLabware2.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler(this.wpgPrepareLabware_CanDisplay);
            this.wpgPrepareLabware2.Enter += new System.EventHandler(this.wpgPrepareLabware2_Enter);
            // 
            // lbToolTip2
            // 
            this.lbToolTip2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbToolTip2.Location = new System.Drawing.Point(5, 40);
            this.lbToolTip2.Name = "lbToolTip2";
            this.lbToolTip2.Size = new System.Drawing.Size(8417, 13);
            this.lbToolTip2.TabIndex = 5;
            // 
            // plateView2
            // 
            this.plateView2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plateView2.Location = new System.Drawing.Point(8, 56);
            this.plateView2.Name = "plateView2";
            this.plateView2.Size = new System.Drawing.Size(682, 431);
            this.plateView2.TabIndex = 3;
            // 
            // lblPrepareLabwareHelp2
            // 
            this.lblPrepareLabwareHelp2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPrepareLabwareHelp2.Location = new System.Drawing.Point(5, 8);
            this.lblPrepareLabwareHelp2.Name = "lblPrepareLabwareHelp2";
            this.lblPrepareLabwareHelp2.Size = new System.Drawing.Size(685, 40);
            this.lblPrepareLabwareHelp2.TabIndex = 2;
            this.lblPrepareLabwareHelp2.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_selectthewellclicknext") + Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Continue");
            // 
            // wpgOptimization
            // 
            this.wpgOptimization.BackColor = System.Drawing.SystemColors.Control;
            this.wpgOptimization.Controls.Add(this.lbRemaining);
            this.wpgOptimization.Controls.Add(this.lbRemainingLabel);
            this.wpgOptimization.Controls.Add(this.lbTime);
            this.wpgOptimization.Controls.Add(this.lbEstimTime);
            this.wpgOptimization.Controls.Add(this.lblOptimizeProgress);
            this.wpgOptimization.Controls.Add(this.lblOptimizeInProgressHelp);
            this.wpgOptimization.Controls.Add(this.progressBarOptimization);
            this.wpgOptimization.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpgOptimization.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpgOptimization.Location = new System.Drawing.Point(0, 0);
            this.wpgOptimization.Name = "wpgOptimization";
            this.wpgOptimization.Text = Nordanix.Controls.PropertieClass.GetText("LabwareOptimizer_Optimization_in_Progress");
            this.wpgOptimization.PageDisplaying += new System.ComponentModel.CancelEventHandler(this.wpgOptimization_PageDisplaying);
            this.wpgOptimization.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler(this.wpgOptimization_CanDisplay);
            this.wpgOptimization.Activated += new System.EventHandler(this.wpgOptimization_Activated);
            this.wpgOptimization.PageDisplayed += new System.EventHandler(delegate { pageLink4.Enabled = false; });
            // 
            // lbRemaining
            // 
            this.lbRemaining.Location = new System.Drawing.Point(192, 224);
            this.lbRemaining.Name = "lbRemaining";
            this.lbRemaining.Size = new System.Drawing.Size(80, 16);
            this.lbRemaining.TabIndex = 7;
            this.lbRemaining.Text = "00:00";
            // 
            // lbRemainingLabel
            // 
            this.lbRemainingLabel.Location = new System.Drawing.Point(32, 224);
            this.lbRemainingLabel.Name = "lbRemainingLabel";
            this.lbRemainingLabel.Size = new System.Drawing.Size(128, 16);
            this.lbRemainingLabel.TabIndex = 6;
            this.lbRemainingLabel.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_ElapsedTime");
            this.lbRemainingLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lbTime
            // 
            this.lbTime.Location = new System.Drawing.Point(192, 224);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(80, 16);
            this.lbTime.TabIndex = 5;
            this.lbTime.Text = "00:00";
            this.lbTime.Visible = false;
            // 
            // lbEstimTime
            // 
            this.lbEstimTime.Location = new System.Drawing.Point(32, 224);
            this.lbEstimTime.Name = "lbEstimTime";
            this.lbEstimTime.Size = new System.Drawing.Size(128, 16);
            this.lbEstimTime.TabIndex = 4;
            this.lbEstimTime.Text = "label1";
            this.lbEstimTime.Visible = false;
            // 
            // lblOptimizeProgress
            // 
            this.lblOptimizeProgress.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.lblOptimizeProgress.Location = new System.Drawing.Point(32, 136);
            this.lblOptimizeProgress.Name = "lblOptimizeProgress";
            this.lblOptimizeProgress.Size = new System.Drawing.Size(610, 23);
            this.lblOptimizeProgress.TabIndex = 3;
            this.lblOptimizeProgress.Text = Nordanix.Controls.PropertieClass.GetText("LabwareOptimizer_Reading_wells");
            // 
            // lblOptimizeInProgressHelp
            // 
            this.lblOptimizeInProgressHelp.Location = new System.Drawing.Point(8, 8);
            this.lblOptimizeInProgressHelp.Name = "lblOptimizeInProgressHelp";
            this.lblOptimizeInProgressHelp.Size = new System.Drawing.Size(750, 40);
            this.lblOptimizeInProgressHelp.TabIndex = 2;
            this.lblOptimizeInProgressHelp.Text = Nordanix.Controls.PropertieClass.GetText("ReadHeightOptimizerReading_height_is_currently");
            // 
            // progressBarOptimization
            // 
            this.progressBarOptimization.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.progressBarOptimization.Location = new System.Drawing.Point(32, 160);
            this.progressBarOptimization.Name = "progressBarOptimization";
            this.progressBarOptimization.Size = new System.Drawing.Size(610, 40);
            this.progressBarOptimization.Step = 1;
            this.progressBarOptimization.TabIndex = 0;
            // 
            // wpgOptimizationComplete
            // 
            this.wpgOptimizationComplete.BackColor = System.Drawing.SystemColors.Control;
            this.wpgOptimizationComplete.Controls.Add(this.grHelpText);
            this.wpgOptimizationComplete.Controls.Add(this.groupBox1);
            this.wpgOptimizationComplete.Controls.Add(this.grAuto);
            this.wpgOptimizationComplete.Controls.Add(this.label3);
            this.wpgOptimizationComplete.Controls.Add(this.grCustom);
            this.wpgOptimizationComplete.Controls.Add(this.bcGraph2D);
            this.wpgOptimizationComplete.Controls.Add(this.lblOptimizationComplete);
            this.wpgOptimizationComplete.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpgOptimizationComplete.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpgOptimizationComplete.Location = new System.Drawing.Point(0, 0);
            this.wpgOptimizationComplete.Name = "wpgOptimizationComplete";
            this.wpgOptimizationComplete.Text = Nordanix.Controls.PropertieClass.GetText("ReadingHeightOptimizationCompleteLink");
            this.wpgOptimizationComplete.PageDisplayed += new System.EventHandler(this.wpgOptimizationComplete_PageDisplayed);
            this.wpgOptimizationComplete.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler(this.wpgOptimizationComplete_CanDisplay);
            this.wpgOptimizationComplete.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpgOptimizationComplete_CanChange);
            this.wpgOptimizationComplete.Activated += new System.EventHandler(this.wpgOptimizationComplete_Activated);
            // 
            // grHelpText
            // 
            this.grHelpText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.grHelpText.Controls.Add(this.lblHoverText);
            this.grHelpText.Location = new System.Drawing.Point(11, 352);
            this.grHelpText.Name = "grHelpText";
            this.grHelpText.Size = new System.Drawing.Size(198, 102);
            this.grHelpText.TabIndex = 29;
            this.grHelpText.TabStop = false;
            this.grHelpText.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Selectionpoint");
            // 
            // lblHoverText
            // 
            this.lblHoverText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHoverText.Location = new System.Drawing.Point(3, 17);
            this.lblHoverText.Name = "lblHoverText";
            this.lblHoverText.Size = new System.Drawing.Size(192, 82);
            this.lblHoverText.TabIndex = 38;
            this.lblHoverText.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Emmustbetwentynm");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Location = new System.Drawing.Point(11, 286);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(198, 60);
            this.groupBox1.TabIndex = 28;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_changeOptimizationsetiings");
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(15, 25);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(167, 24);
            this.button2.TabIndex = 0;
            this.button2.Text = "Restart Wizard";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.RestartButtonClick);
            // 
            // grAuto
            // 
            this.grAuto.Controls.Add(this.label5);
            this.grAuto.Controls.Add(this.lbNumCenterExNM);
            this.grAuto.Controls.Add(this.lbnumCenterEx);
            this.grAuto.Controls.Add(this.numCenterEx);
            this.grAuto.Controls.Add(this.numCenterEm);
            this.grAuto.Controls.Add(this.label1);
            this.grAuto.Location = new System.Drawing.Point(11, 55);
            this.grAuto.Name = "grAuto";
            this.grAuto.Size = new System.Drawing.Size(198, 70);
            this.grAuto.TabIndex = 25;
            this.grAuto.TabStop = false;
            this.grAuto.Text = Nordanix.Controls.PropertieClass.GetText("tunableOptimizer_Wavelenght_Optimizedpeak");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(161, 46);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(21, 13);
            this.label5.TabIndex = 34;
            this.label5.Text = Nordanix.Controls.PropertieClass.GetText("AbsMethodV2_nm");
            // 
            // lbNumCenterExNM
            // 
            this.lbNumCenterExNM.AutoSize = true;
            this.lbNumCenterExNM.Location = new System.Drawing.Point(161, 26);
            this.lbNumCenterExNM.Name = "lbNumCenterExNM";
            this.lbNumCenterExNM.Size = new System.Drawing.Size(21, 13);
            this.lbNumCenterExNM.TabIndex = 33;
            this.lbNumCenterExNM.Text = Nordanix.Controls.PropertieClass.GetText("AbsMethodV2_nm");
            // 
            // lbnumCenterEx
            // 
            this.lbnumCenterEx.Location = new System.Drawing.Point(12, 26);
            this.lbnumCenterEx.Name = "lbnumCenterEx";
            this.lbnumCenterEx.Size = new System.Drawing.Size(93, 20);
            this.lbnumCenterEx.TabIndex = 26;
            this.lbnumCenterEx.Text = Nordanix.Controls.PropertieClass.GetText("Excitation");
            // 
            // numCenterEx
            // 
            this.numCenterEx.Location = new System.Drawing.Point(122, 26);
            this.numCenterEx.Name = "numCenterEx";
            this.numCenterEx.Size = new System.Drawing.Size(33, 20);
            this.numCenterEx.TabIndex = 32;
            this.numCenterEx.Text = "0";
            this.numCenterEx.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // numCenterEm
            // 
            this.numCenterEm.Location = new System.Drawing.Point(122, 46);
            this.numCenterEm.Name = "numCenterEm";
            this.numCenterEm.Size = new System.Drawing.Size(33, 20);
            this.numCenterEm.TabIndex = 29;
            this.numCenterEm.Text = "0";
            this.numCenterEm.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 20);
            this.label1.TabIndex = 25;
            this.label1.Text = Nordanix.Controls.PropertieClass.GetText("Emission");
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 391);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 20);
            this.label3.TabIndex = 27;
            // 
            // grCustom
            // 
            this.grCustom.Controls.Add(this.lblNonLumi);
            this.grCustom.Controls.Add(this.button1);
            this.grCustom.Controls.Add(this.label9);
            this.grCustom.Controls.Add(this.lbnumCustomExNm);
            this.grCustom.Controls.Add(this.numCustomEx);
            this.grCustom.Controls.Add(this.numCustomEm);
            this.grCustom.Controls.Add(this.lbNumCustomEx);
            this.grCustom.Controls.Add(this.label7);
            this.grCustom.Location = new System.Drawing.Point(11, 131);
            this.grCustom.Name = "grCustom";
            this.grCustom.Size = new System.Drawing.Size(198, 149);
            this.grCustom.TabIndex = 18;
            this.grCustom.TabStop = false;
            this.grCustom.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimzer_wavelenghtCustom");
            // 
            // lblNonLumi
            // 
            this.lblNonLumi.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNonLumi.Location = new System.Drawing.Point(10, 103);
            this.lblNonLumi.Name = "lblNonLumi";
            this.lblNonLumi.Size = new System.Drawing.Size(182, 26);
            this.lblNonLumi.TabIndex = 37;
            this.lblNonLumi.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Emmustbetwentynm");
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(15, 77);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(167, 23);
            this.button1.TabIndex = 35;
            this.button1.Text = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_ResetOptimizedPeak");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(161, 52);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(21, 13);
            this.label9.TabIndex = 36;
            this.label9.Text = Nordanix.Controls.PropertieClass.GetText("AbsMethodV2_nm");
            // 
            // lbnumCustomExNm
            // 
            this.lbnumCustomExNm.AutoSize = true;
            this.lbnumCustomExNm.Location = new System.Drawing.Point(161, 25);
            this.lbnumCustomExNm.Name = "lbnumCustomExNm";
            this.lbnumCustomExNm.Size = new System.Drawing.Size(21, 13);
            this.lbnumCustomExNm.TabIndex = 35;
            this.lbnumCustomExNm.Text = Nordanix.Controls.PropertieClass.GetText("AbsMethodV2_nm");
            // 
            // numCustomEx
            // 
            this.numCustomEx.Location = new System.Drawing.Point(111, 23);
            this.numCustomEx.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numCustomEx.Minimum = new decimal(new int[] {
            230,
            0,
            0,
            0});
            this.numCustomEx.Name = "numCustomEx";
            this.numCustomEx.Size = new System.Drawing.Size(44, 21);
            this.numCustomEx.TabIndex = 30;
            this.numCustomEx.Value = new decimal(new int[] {
            535,
            0,
            0,
            0});
            this.numCustomEx.ValueChanged += new System.EventHandler(this.numCustomEx_ValueChanged);
            // 
            // numCustomEm
            // 
            this.numCustomEm.Location = new System.Drawing.Point(111, 48);
            this.numCustomEm.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numCustomEm.Minimum = new decimal(new int[] {
            230,
            0,
            0,
            0});
            this.numCustomEm.Name = "numCustomEm";
            this.numCustomEm.Size = new System.Drawing.Size(44, 21);
            this.numCustomEm.TabIndex = 29;
            this.numCustomEm.Value = new decimal(new int[] {
            460,
            0,
            0,
            0});
            this.numCustomEm.ValueChanged += new System.EventHandler(this.numCustomEx_ValueChanged);
            // 
            // lbNumCustomEx
            // 
            this.lbNumCustomEx.Location = new System.Drawing.Point(12, 25);
            this.lbNumCustomEx.Name = "lbNumCustomEx";
            this.lbNumCustomEx.Size = new System.Drawing.Size(93, 20);
            this.lbNumCustomEx.TabIndex = 28;
            this.lbNumCustomEx.Text = Nordanix.Controls.PropertieClass.GetText("Excitation");
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(12, 50);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(93, 20);
            this.label7.TabIndex = 27;
            this.label7.Text = Nordanix.Controls.PropertieClass.GetText("Emission");
            // 
            // bcGraph2D
            // 
            this.bcGraph2D.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bcGraph2D.IsWavelengthScan = false;
            this.bcGraph2D.LegendText = "Legend: ";
            this.bcGraph2D.Location = new System.Drawing.Point(215, 61);
            this.bcGraph2D.MinimumSize = new System.Drawing.Size(12, 12);
            this.bcGraph2D.Name = "bcGraph2D";
            this.bcGraph2D.OptimumSpread = 0;
            this.bcGraph2D.SelectColor = false;
            this.bcGraph2D.SelectGradient = false;
            this.bcGraph2D.SelectionTool = Apex.Extensibility.Data.SelectionToolType.Crosshair;
            this.bcGraph2D.SelectLogScale = false;
            this.bcGraph2D.ShowCheckColor = true;
            this.bcGraph2D.ShowCheckGradient = true;
            this.bcGraph2D.ShowCheckLogScale = true;
            this.bcGraph2D.ShowMenuCopyRawData = false;
            this.bcGraph2D.ShowMenuSaveRawData = false;
            this.bcGraph2D.ShowMenuNormal = false;
            this.bcGraph2D.ShowMenuStretch = false;
            this.bcGraph2D.ShowMenuZoom = false;
            this.bcGraph2D.Size = new System.Drawing.Size(531, 393);
            this.bcGraph2D.StockShift = 50;
            this.bcGraph2D.TabIndex = 12;
            this.bcGraph2D.WellData = null;
            this.bcGraph2D.XAxisLabel = null;
            this.bcGraph2D.YAxisLabel = null;
            this.bcGraph2D.CrosshairPositionChanged += new Apex.Extensibility.Data.BCGraph2D.CrosshairPositionChangedHandler(this.bcGraph2D_CrosshairPositionChanged);
            // 
            // lblOptimizationComplete
            // 
            this.lblOptimizationComplete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOptimizationComplete.Location = new System.Drawing.Point(8, 9);
            this.lblOptimizationComplete.Name = "lblOptimizationComplete";
            this.lblOptimizationComplete.Size = new System.Drawing.Size(721, 40);
            this.lblOptimizationComplete.TabIndex = 4;
            this.lblOptimizationComplete.Text = resources.GetString("lblOptimizationComplete.Text");
            // 
            // multiWizard1
            // 
            this.multiWizard1.AccentColor = System.Drawing.SystemColors.ControlDarkDark;
            this.multiWizard1.ActiveLinkBackColor = System.Drawing.SystemColors.ControlLight;
            this.multiWizard1.ActiveLinkForeColor = System.Drawing.SystemColors.ControlText;
            this.multiWizard1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.multiWizard1.CancelVisible = true;
            this.multiWizard1.DropDownHistory = false;
            this.multiWizard1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            pageLink1.TargetPage = this.wpgMethodSettings;
            pageLink2.Caption = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_BlankWell");
            pageLink2.Tag = "BlankWell";
            pageLink2.TargetPage = this.wpgPrepareLabware1;
            pageLink3.Caption = Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Samplewell");
            pageLink3.Tag = "SampleWell";
            pageLink3.TargetPage = this.wpgPrepareLabware2;
            pageLink4.Caption = Nordanix.Controls.PropertieClass.GetText("LabwareOptimizationOptimizeLink");
            pageLink4.Tag = "Optimize";
            pageLink4.TargetPage = this.wpgOptimization;
            pageLink5.Caption = Nordanix.Controls.PropertieClass.GetText("ReadingHeightOptimizationCompleteLink");
            pageLink5.Tag = "OptimizationComplete";
            pageLink5.TargetPage = this.wpgOptimizationComplete;
            this.multiWizard1.Links.AddRange(new Nordanix.Controls.PageLink[] {
            pageLink1,
            pageLink2,
            pageLink3,
            pageLink4,
            pageLink5});
            this.multiWizard1.Location = new System.Drawing.Point(0, 0);
            this.multiWizard1.Name = "multiWizard1";
            this.multiWizard1.NextBecomesFinish = false;
            this.multiWizard1.PageFooterBackColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.PageHeaderBackColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.PageHeaderForeColor = System.Drawing.SystemColors.HighlightText;
            this.multiWizard1.Pages.AddRange(new Nordanix.Controls.WizardPage[] {
            this.wpgMethodSettings,
            this.wpgPrepareLabware1,
            this.wpgPrepareLabware2,
            this.wpgOptimization,
            this.wpgOptimizationComplete});
            this.multiWizard1.PrimaryColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.Size = new System.Drawing.Size(980, 566);
            this.multiWizard1.SkipDisabled = true;
            this.multiWizard1.StartPage = this.wpgPrepareLabware1;
            this.multiWizard1.TabIndex = 0;
            this.multiWizard1.CancelClick += new System.EventHandler(this.multiWizard1_CancelClick);
            // 
            // worktimer
            // 
            this.worktimer.Interval = 1000;
            this.worktimer.Tick += new System.EventHandler(this.worktimer_Tick);
            // 
            // timer1
            // 
            this.timer1.Interval = 250;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 100;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // TunableOptimizer
            // 
            this.ClientSize = new System.Drawing.Size(980, 572);
            this.Controls.Add(this.multiWizard1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TunableOptimizer";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TunableWLOptimizationWizard";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ReadHeightOptimizer_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TunableOptimizer_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TunableOptimizer_KeyUp);
            this.wpgPrepareLabware1.ResumeLayout(false);
            this.wpgPrepareLabware2.ResumeLayout(false);
            this.wpgOptimization.ResumeLayout(false);
            this.wpgOptimizationComplete.ResumeLayout(false);
            this.grHelpText.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.grAuto.ResumeLayout(false);
            this.grAuto.PerformLayout();
            this.grCustom.ResumeLayout(false);
            this.grCustom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCustomEx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCustomEm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Copies the labware's grid, well shape and label scheme onto the view's matrix.
        /// MultiSelect is off, so the user picks a single well by clicking.
        /// </summary>
        private void SetupPlateView( LayoutView lv, int rows, int columns )
        {
            lv.Matrix.Rows = _lw.Wells_Y;
            lv.Matrix.Columns = _lw.Wells_X;
            lv.Matrix.WellShape = _lw.WellShape == eWellShape.Square ? Nordanix.Controls.WellShape.Rectangle : Nordanix.Controls.WellShape.Ellipse;
            lv.Matrix.HeaderLabelType = _lw.LabelType;
            lv.Matrix.MultiSelect = false;
            lv.Matrix.OverrideCellHeightAndWidth = true;
            lv.Matrix.MinCellWidth = 10;
            lv.Matrix.MinCellHeight = 10;
            lv.Matrix.ShowToolTip = false;
            lv.Matrix.SelectionColor = System.Drawing.Color.Black;
            lv.Matrix.MouseMove += new MouseEventHandler(Matrix_MouseMove);
        }

        /// <summary>
        /// Adapts the event signature to the typed overload; a sender of any other type becomes
        /// null, and the typed overload's catch absorbs the resulting exception.
        /// </summary>
        private void Matrix_MouseMove(object sender, MouseEventArgs e)
        {
            Matrix_MouseMove(sender as LayoutViewBase, e);
        }

        /// <summary>
        /// Writes the selected well and the well under the pointer into the tooltip label. The
        /// label is chosen by whether the control two levels up has a "2" in its name, which
        /// matches wpgPrepareLabware2. With the numbering scheme, row 1 column 2 prints as "2.3";
        /// otherwise a row character is followed by the 1-based column.
        /// </summary>
        private void Matrix_MouseMove(LayoutViewBase sender, MouseEventArgs e)
        {
            try
            {
                Label ct = sender.Parent.Parent.Name.Contains("2") ? lbToolTip2 : lbToolTip1;
                ct.Text = "Selected Well: ";
                int row, column;
                bool outside;
                string sWell = "";

                if (sender.Selection.Count > 0)
                {
                    if (_lw.LabelType == Apex.Extensibility.Layouts.PlateLabel.NumberingScheme)
                        ct.Text += string.Format("{0}.{1}.", sender.Selection.SelectedWells[0].Row + 1, sender.Selection.SelectedWells[0].Column + 1);
                    else
                        ct.Text += string.Format("{0}{1}.", StringFormatter.ToCharacter(sender.Selection.SelectedWells[0].Row), sender.Selection.SelectedWells[0].Column + 1);
                }
                else
                    ct.Text += " N/A.";

                sWell = "";
                // PointToWell reports outside as true when the pointer is off the grid, and in
                // that case no hover part is added.
                sender.PointToWell(new System.Drawing.Point(e.X, e.Y), out row, out column, out outside); 
                if (!outside)
                {
                    if (_lw.LabelType == Apex.Extensibility.Layouts.PlateLabel.NumberingScheme)
                        sWell = string.Format("{0}.{1}", row + 1, column + 1);
                    else
                        sWell = string.Format("{0}{1}", StringFormatter.ToCharacter(row), column + 1);

                    ct.Text += " Moving over Well: " + sWell;
                }
            }
            catch { }
        }

        /// <summary>
        /// While a run is in progress, Cancel only asks the controller to stop; the form closes
        /// later through the error or completion path. Otherwise it closes immediately.
        /// </summary>
        private void multiWizard1_CancelClick( object sender, System.EventArgs e )
        {
            Trace.WriteLine( "multiWizard1_Finish" );
            if ( this._started && !this._finished )
            {
                if ( this._mc != null )
                    this._mc.Stop();

                lblOptimizeProgress.Text = "Stopping optimization. Please wait...";
            }
            else
                this.Close();
        }

        /// <summary>
        /// Moving forward from the blank page needs exactly one selected well; going back, a
        /// running scan or luminescence skips the check.
        /// </summary>
        private bool wpgPrepareLabware_CanChange(object sender, Nordanix.Controls.PageChangeEventArgs e)
        {
            if (!e.GoingBack && !_started && !IsLumi)
            {
                if ((this.plateView1.Matrix.Selection.Count > 1) || (this.plateView1.Matrix.Selection.Count < 1))
                {
                    System.Windows.Forms.MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText("ReadHeightOptimizeHelpSelectOnlyOneWell"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a layout of the labware's size containing only a blank "B" and a sample "S" at
        /// 1-based positions taken from the first selected well of each view. It throws if a view
        /// has no selection, which is why callers validate first. If both wells were the same, the
        /// sample would overwrite the blank, and IsLayoutOK rejects that case.
        /// </summary>
        private ILayout CreateTempLayout()
        {
            ILayout lay = new Layout(_lw.Wells_Y, _lw.Wells_X, 1, 0, "TuneOptimization");
            Platemap map = plateView1.Matrix.Selection;
            Platemap mapS = plateView2.Matrix.Selection;
            lay.Lidded = _lidded;
            lay.Wells.Clear();
            if (!this.IsLumi)
            {
                lay.Wells[map.SelectedWells[0].Row + 1, map.SelectedWells[0].Column + 1] = new WellIdentifier("B", 1);
            }
            lay.Wells[mapS.SelectedWells[0].Row + 1, mapS.SelectedWells[0].Column + 1] = new WellIdentifier("S", 1);
            // Recomputes the layout's bounds after the wells are placed, before the tune direction
            // and the caller's orientation are applied.
            lay.SetMinMax();
            lay.MeasurementDirection = ProcModes.Tune;
            lay.Orientation = _layout.Orientation;
            return lay;
        }
          
        private void _methodController_Error( Exception arg )
        {
            Trace.WriteLine( "ReadingHeight Optimization Failed: " + arg.Message );
            MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText( "ReadHeightOptimizationReadFailed" ), Nordanix.ResourceReader.Resources.Text.GetText( "Error" ), MessageBoxButtons.OK );
        }

        private bool wpgFinish_CanChange( object sender, Nordanix.Controls.PageChangeEventArgs e )
        {
            DialogResult = DialogResult.Yes;
            this.Close();
            return true;
        }

        /// <summary>
        /// Ticks every second. In COUNT mode the bar shows the last event number, capped at Maximum
        /// (event 15 with a maximum of 12 shows 12); in TIME mode it advances one step per second.
        /// The remaining label actually shows the time elapsed since the start.
        /// </summary>
        private void worktimer_Tick( object sender, System.EventArgs e )
        {
            if (progressBarOptimization.Tag.ToString() == "COUNT")
                progressBarOptimization.Value = (_eventNumber < progressBarOptimization.Maximum) ? 
                    _eventNumber : progressBarOptimization.Maximum;
            else
                this.progressBarOptimization.PerformStep();
            var fmt = new TimeFormatter();
            lbRemaining.Text = fmt.GetKineticTimeFromSeconds((int)DateTime.Now.Subtract(_timeStarted).TotalSeconds);
            _estimTime--;
        }

        /// <summary>
        /// Shared by both plate pages: they are hidden when there is no method and once a run has
        /// started or finished.
        /// </summary>
        private void wpgPrepareLabware_CanDisplay( object sender, Nordanix.Controls.CanDisplayEventArgs e )
        {
            if ( this._dm == null || this._started || this._finished )
            {
                e.CanDisplay = false;
                return;
            }
            e.CanDisplay = true;
        }

        private void wpgOptimizationComplete_CanDisplay(object sender, Nordanix.Controls.CanDisplayEventArgs e)
        {
            if (_finished)
            {
                e.CanDisplay = true;
                return;
            }
            e.CanDisplay = false;
        }

        private void wpgPrepareLabware_Enter( object sender, System.EventArgs e )
        {
            _labwareDone1 = true;
        }

        private void wpgPrepareLabware2_Enter( object sender, System.EventArgs e )
        {
            _labwareDone2 = true;
        }

        /// <summary>
        /// Requires both plate pages to be done and a selected sample well; outside luminescence it
        /// also requires a selected blank well that differs from the sample. When showError is
        /// true, the clash message names the sample well.
        /// </summary>
        bool IsLayoutOK( bool showError )
        {
            if ( !_labwareDone1 ) return false;
            if ( !_labwareDone2 ) return false;
            if (!IsLumi)
            {
                if (plateView1.Matrix.Selection.SelectedWells.Length == 0)
                    return false;
            }
            if (plateView2.Matrix.Selection.SelectedWells.Length == 0)
                return false;

            if (!IsLumi)
            {
                // Compares only the first selected well of each view, since the matrices allow a
                // single selection.
                if (plateView1.Matrix.Selection.SelectedWells[0].Row == plateView2.Matrix.Selection.SelectedWells[0].Row &&
                    plateView1.Matrix.Selection.SelectedWells[0].Column == plateView2.Matrix.Selection.SelectedWells[0].Column)
                {
                    if (showError)
                    {
                        MessageBox.Show(String.Format(Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Messagebox"),
                                                      plateView2.Matrix.Selection.SelectedWells[0].ToString()));
                    }
                    return false;
                }
            }
            return true;

        }

        private void wpgOptimization_CanDisplay( object sender, Nordanix.Controls.CanDisplayEventArgs e )
        {
            if (_finished || _started || !_labwareDone1 || !_labwareDone2)
            {
                e.CanDisplay = false;
                return;
            }
            e.CanDisplay = true;
        }

        private void wpgOptimizationComplete_Activated(object sender, EventArgs e)
        {
            multiWizard1.NextBecomesFinish = true;
        }

        /// <summary>
        /// Once the page is active, Back is disabled and the run counts as started.
        /// </summary>
        private void wpgOptimization_Activated( object sender, EventArgs e )
        {
            multiWizard1.BackEnabled = false;
            _started = true;
        }

        /// <summary>
        /// Before a run starts, closing just frees the controller. After that, a Cancel result
        /// prompts first: on the result page Yes/No/Cancel asks whether to save, and elsewhere
        /// OK/Cancel asks whether to quit. OK or No then becomes Cancel, Yes is kept, and Cancel
        /// keeps the form open. A Yes set by the result page's Finish skips the prompt.
        /// </summary>
        private void ReadHeightOptimizer_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            Nordanix.Utilities.FormUtil.SaveWindowPosition( this );
            if ( !_started )
            {
                if ( _mc != null && !e.Cancel )
                    _mc.FreeUnmanagedResources();
                return;
            }

            if ( DialogResult.Cancel == DialogResult )
            {
                if (multiWizard1.ActivePage == wpgOptimizationComplete)
                    DialogResult = MessageBox.Show(Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Savewavelenght"),
                        Nordanix.ResourceReader.Resources.Text.GetText("Message"), 
                        MessageBoxButtons.YesNoCancel);
                else
                    DialogResult = MessageBox.Show(Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_quitthespectral"),
                        Nordanix.ResourceReader.Resources.Text.GetText("Message"), 
                        MessageBoxButtons.OKCancel);
            }
            if ( DialogResult.OK == DialogResult || DialogResult.No == DialogResult )
            {
                DialogResult = DialogResult.Cancel;
            }
            else if ( DialogResult.Yes == DialogResult )
            {
                DialogResult = DialogResult.Yes;
            }
            else if ( DialogResult.Cancel == DialogResult )
            {
                e.Cancel = true;
            }

            // Resources are freed only when the close goes ahead, so a refused close leaves the
            // controller usable.
            if ( _mc != null && !e.Cancel )
                _mc.FreeUnmanagedResources();
        }

        /// <summary>
        /// Finishing requires the excitation to sit at least StockShift below the emission: with
        /// excitation 535 and a shift of 50, the emission must be at least 585. Otherwise an error
        /// is shown and the page stays.
        /// </summary>
        private bool wpgOptimizationComplete_CanChange( object sender, Nordanix.Controls.PageChangeEventArgs e )
        {
            if (!e.GoingBack)
            {
                if (numCustomEx.Value + bcGraph2D.StockShift > numCustomEm.Value)
                {
                    MessageBox.Show(String.Format(Nordanix.ResourceReader.Resources.Text.GetText("ExAndEmToClose"), bcGraph2D.StockShift, bcGraph2D.OptimumSpread), "Error");
                    return false;
                }

                DialogResult = DialogResult.Yes;
                this.Close();
            }
            return true;
        }

        /// <summary>
        /// Ends the run's UI state. Removing handlers with new delegate instances works because
        /// delegates compare equal by target and method.
        /// </summary>
        private void OnDone()
        {
            worktimer.Stop();
            multiWizard1.CancelEnabled = true;
            if (_mc != null)
            {
                _mc.DataReceived -= new RunMethodEventHandler(mc_DataReceived);
                _mc.Error -= new RunMethodErrorEventHandler(mc_Error);
            }
        }

        /// <summary>
        /// Cleans up first, then reports the error. "FT_IO_ERROR" becomes an instrument-not-found
        /// message, and messages containing "Command canceled" are not shown.
        /// </summary>
        private void mc_Error( object sender, RunMethodErrorEventArgs arg )
        {
            OnDone();
            if (arg.Error.Message == "FT_IO_ERROR")
            {
                MessageBox.Show(Nordanix.Controls.PropertieClass.GetText("InstrumentNotFound"), Nordanix.Controls.PropertieClass.GetText("ErrorDuringMethodRun"));
            }
            else if (!arg.Error.Message.Contains("Command canceled")) // ignore cancel messages
                _instr.ShowError(arg.Error);
            lblOptimizeProgress.Text = Nordanix.ResourceReader.Resources.Text.GetText( "TunableWLOptimizationFailed" );
            this._started = false;
            multiWizard1.BackEnabled = true;
            multiWizard1.NextEnabled = true;

            // If the stop came from detected saturation, the data path runs once with null
            // arguments so that its saturation handling executes before the form closes.
            if (_overflowFound)
            {
                _overflowFound = false;
                this.mc_DataReceived(null, null);
            }
            Close();
        }

        /// <summary>
        /// Places the raw data on the clipboard as tab-separated lines joined with CRLF; any
        /// failure puts a fixed "No Data available" text there instead.
        /// </summary>
        private void CopyData(RawDataContainer raw)
        {
            try
            {
                ArrayList data = raw.SaveToText("\t", "", 0);
                StringBuilder sb = new StringBuilder();
                foreach (string s in data)
                    sb.Append(s + "\r\n");
                Clipboard.SetData(DataFormats.Text, sb.ToString());
            }
            catch
            {
                Clipboard.SetData(DataFormats.Text, "No Data available");
            }
        }
       
        /// <summary>
        /// Controller events can arrive off the UI thread, so they are queued asynchronously with
        /// BeginInvoke instead of touching controls directly.
        /// </summary>
        void mc_DataReceived(object sender, RunMethodEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DataReceivedMessageHandler(this.SafeOnDataReceived), new object[] { args });
                return;
            }

            this.SafeOnDataReceived(args);
        }

        /// <summary>
        /// An event whose number is below EventCount is intermediate: it only records progress and
        /// may detect saturation. With EventCount 12, event 5 returns early and event 12 finishes
        /// the run. Null arguments always take the finishing path.
        /// </summary>
        void SafeOnDataReceived(RunMethodEventArgs args)
        {
            if (args != null)
                _eventNumber = args.EventNr;
            if (args != null && _mc.EventCount > args.EventNr)
            {
                if (!this._overflowFound)
                {
                    if (this._checkForSaturation)
                    {
                        // When saturation is seen mid-run, the stop is left to timer2 (100 ms
                        // later) rather than done inside this callback.
                        if (this.IsAnyDataSaturated())
                        {
                            this._overflowFound = true;
                            this.timer2.Start();
                        }
                    }
                }
                
                return;
            }

            OnDone();
            _finished = true;
            progressBarOptimization.Value = progressBarOptimization.Maximum;
            progressBarOptimization.Refresh();
            Trace.WriteLine(String.Format("Estimate Time (sec): estimated: {0}, elapsed: {1}, remaining: {2}",
                _mc.EstimTime, _mc.EstimTime - _estimTime, _estimTime));
            // The raw data is copied automatically for one fixed user domain or when the
            // AllowCopyInXYOptimizer setting is true.
            if (Environment.UserDomainName == "NETADDS" || AppSetting.All.Software["AllowCopyInXYOptimizer", false].ToString().ToLower() == Boolean.TrueString.ToLower())
            {
                this.CopyData(_mc.Data);
            }

            // Only the structure is copied; the loop below fills the values.
            _rdcCalculated = _mc.Data.CopyStructure();

            int s = 0;
            int b = 0;
            if (!this.IsLumi)
            {
                // The data wells follow the temporary layout, so the sample index is whichever of
                // 0 and 1 the blank is not.
                b = DeviceUtilities.GetBlankWellID(this._templayout);
                s = (b == 0) ? 1 : 0;
                Trace.WriteLine(String.Format("Blank is {0} Well in the Layout", (b == 0) ? "FIRST" : "SECOND"));

                // A saturated finished run shows an error and restarts the wizard instead of
                // displaying a graph.
                if (this._checkForSaturation && this.IsAnyDataSaturated())
                {
                    MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText("SaturatedValuesFound"), Nordanix.ResourceReader.Resources.Text.GetText("Error"));
                    this.multiWizard1.NextEnabled = true;
                    RestartWizard();
                    return;
                }
            }
            else
            {
                // Luminescence reads only the sample well, which is well 0.
                s = 0;
            }
            
            // Each of the three steps below has its own try, so a failure in one still lets the
            // later steps run and the wizard reach the result page.
            try
            {
                //Calc (S-B)/B
                double value1 = 0;
                double value2 = 0;
                double result = 0;

                for (int px = 0; px < _mc.Data.ValuesPerWellX; px++)
                {
                    for (int py = 0; py < _mc.Data.ValuesPerWellY; py++)
                    {
                        // Zero is stored first, so points that are skipped below stay 0 on the
                        // graph.
                        result = 0;
                        value1 = _mc.Data.CycleDataArray[0].WellArray[0, s].get(py, px);
                        // For luminescence value2 stays 0, which is not NaN, so the NaN check
                        // below only depends on the sample.
                        if (!this.IsLumi)
                            value2 = _mc.Data.CycleDataArray[0].WellArray[0, b].get(py, px);
                        _rdcCalculated.CycleDataArray[0].WellArray[0, 0].put(py, px, result);
                        if (!Double.IsNaN(value1) && !Double.IsNaN(value2))
                        {
                            if (!this.IsLumi)
                            {
                                // Points where the sample does not exceed the blank, or where the
                                // blank is not positive, are skipped; this also avoids dividing by
                                // zero.
                                if (value1 - value2 <= 0 || value2 <= 0)
                                {
                                    continue;
                                }
                                // For example, S = 300 and B = 100 give (300 - 100) / 100 = 2.0.
                                result = (value1 - value2) / value2;
                            }
                            else
                            {
                                result = value1;
                            }
                            _rdcCalculated.CycleDataArray[0].WellArray[0, 0].put(py, px, result);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Error_OnDataReceived1") + e.Message);
                Trace.WriteLine("Error: " + e.Message);
            }

            try
            {
                multiWizard1.NextEnabled = true;
                multiWizard1.NextBecomesFinish = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Error_OnDataReceived2") + e.Message);
                Trace.WriteLine("Error: " + e.Message);
            }

            try
            {
                SetGraph();
            }
            catch (Exception e)
            {
                MessageBox.Show(Nordanix.Controls.PropertieClass.GetText("TunableOptimizer_Error_OnDataReceived3") + e.Message);
                Trace.WriteLine("Error: " + e.Message);
            }

            lblOptimizeProgress.Text = Nordanix.ResourceReader.Resources.Text.GetText("TunableWLOptimizationComplete");
            // Moves to the result page without the usual page checks; it can display because
            // _finished is now true.
            multiWizard1.Traverse(wpgOptimizationComplete, false);
        }

        /// <summary>
        /// Reports true if any point of well 0, or of well 1 outside luminescence, has overflow
        /// status.
        /// </summary>
        private bool IsAnyDataSaturated()
        {
            for (int px = 0; px < _mc.Data.ValuesPerWellX; px++)
            {
                for (int py = 0; py < _mc.Data.ValuesPerWellY; py++)
                {
                    if (_mc.Data.CycleDataArray[0].WellArray[0, 0].getStatus(py, px) == WellStatus.Overflow)
                    {
                        return true;
                    }
                    if (this.IsLumi == false && _mc.Data.CycleDataArray[0].WellArray[0, 1].getStatus(py, px) == WellStatus.Overflow)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Excitation points go on the Y axis and emission points on the X axis. The excitation
        /// array may be empty (luminescence) and is guarded, but the emission array is indexed
        /// directly; WavelengthsOK requires at least 10 emission points before a run. Errors are
        /// traced only.
        /// </summary>
        private void SetGraph()
        {
            if (_rdcCalculated == null)
                return;
            try
            {
                ITunableWL m = _mc.Method as ITunableWL;
                this.SetLumiOptions();

                this.bcGraph2D.ShowPropertiesOnCrosshair = true;
                this.bcGraph2D.XAxisLabel = "Wavelength";
                this.bcGraph2D.YAxisLabel = "Ratio";
                if (_mc.Method.MeasTech.ToString().ToLower().Contains("lum"))
                    this.bcGraph2D.YAxisLabel = "RLU";
                bcGraph2D.YValues(m.ExcitationPoints, m.ExcitationPoints.Length < 1 ? 0 : m.ExcitationPoints[0], m.ExcitationPoints.Length < 1 ? 0 : m.ExcitationPoints[m.ExcitationPoints.Length - 1]);
                bcGraph2D.XValues(m.EmissionPoints, m.EmissionPoints[0], m.EmissionPoints[m.EmissionPoints.Length - 1]);
                bcGraph2D.OptimumSpread = m.OptimumSpread;
                // The method's minimum spread becomes StockShift, which
                // wpgOptimizationComplete_CanChange uses as the required gap between excitation
                // and emission.
                bcGraph2D.StockShift = m.MinimumSpread;
                bcGraph2D.ShowMenuNormal = false;
                bcGraph2D.ShowMenuZoom = false;
                bcGraph2D.ShowMenuStretch = false;
                bcGraph2D.Show_Y_Axis = true;
                bcGraph2D.Show_X_Axis = true;
                bcGraph2D.ShowXYGrid = false;

                bcGraph2D.ShowCheckColor = false;
                bcGraph2D.ShowCheckGradient = false;
                bcGraph2D.ShowCheckLogScale = true;
                bcGraph2D.SelectColor = true;
                bcGraph2D.SelectGradient = true;

                bcGraph2D.IsWavelengthScan = true;
                bcGraph2D.LegendText = "Legend (S-B)/B:";
                AppSetting.All.System["FiTuneSizeMode"] = PictureBoxSizeMode.StretchImage;
                // The up-down ranges are set from the scanned points, with excitation taken from
                // the last to the first point and emission from the first to the last, so that the
                // peak values assigned later fall inside them.
                if (m.ExcitationPoints.Length > 0)
                {
                    numCustomEx.Minimum = m.ExcitationPoints[m.ExcitationPoints.Length - 1];
                    numCustomEx.Maximum = m.ExcitationPoints[0];
                }
                numCustomEm.Minimum = m.EmissionPoints[0];
                numCustomEm.Maximum = m.EmissionPoints[m.EmissionPoints.Length - 1];

                bcGraph2D.WellData = _rdcCalculated.CycleDataArray[0].WellArray[0, 0];
                FindPeakAndSetWavelength();
            }
            catch (Exception e)
            {
                Trace.WriteLine("ReadHeightOptimizer::SetGraph: " + e.Message);
            }
        }

        /// <summary>
        /// Hides the excitation controls for luminescence, which has no excitation wavelength to
        /// choose.
        /// </summary>
        private void SetLumiOptions()
        {
            IDetectMethod m = _mc.Method as IDetectMethod;
            if ( m == null || m.MeasTech != MeasureTech.Luminescence )
                return;

            lbnumCenterEx.Visible = false;
            lbNumCenterExNM.Visible = false;
            numCenterEx.Visible = false;

            lbNumCustomEx.Visible = false;
            lbnumCustomExNm.Visible = false;
            numCustomEx.Visible = false;

        }

        /// <summary>
        /// Scans rows, then columns, for the largest value; the strict comparison keeps the first
        /// maximum found. If no value exceeds -1, the middle of each axis with more than one value
        /// is used, for example 21 X values give index 10. The position is applied by timer1 on its
        /// first tick, 250 ms later.
        /// </summary>
        private void FindPeakAndSetWavelength()
        {
            double max = -1;
            _px = -1;
            _py = -1;

            for (int py = 0; py < _rdcCalculated.ValuesPerWellY; py++)
            {
                for (int px = 0; px < _rdcCalculated.ValuesPerWellX; px++)
                {
                    if (max < _rdcCalculated.CycleDataArray[0].WellArray[0, 0].get(py, px))
                    {
                        max = _rdcCalculated.CycleDataArray[0].WellArray[0, 0].get(py, px);
                        _px = px;
                        _py = py;
                    }
                }
            }

            if (_px == -1 && bcGraph2D.GetXValues.Length > 1)
                _px = bcGraph2D.GetXValues.Length / 2;
            if (_py == -1 && bcGraph2D.GetYValues.Length > 1)
                _py = bcGraph2D.GetYValues.Length / 2;
            timer1.Start();
        }

        /// <summary>
        /// The hover text is always updated. Emission takes the crosshair's X directly, and
        /// excitation takes the rounded Y only when it lies strictly inside the up-down's range.
        /// </summary>
        void bcGraph2D_CrosshairPositionChanged( PointF center, PointF min, PointF max, bool restricedArea, string mouseHoverText )
        {
            this.lblHoverText.Text = mouseHoverText;
            if ( _moving || _changing )
                return;
            _moving = true;
            numCustomEm.Value = (decimal)center.X;
            if ( numCustomEx.Minimum < (decimal)center.Y && (decimal)center.Y < numCustomEx.Maximum )
                numCustomEx.Value = (decimal) Math.Round((double) center.Y, 0);
            toolTip1.SetToolTip( bcGraph2D, this.numCenterEx.Text );
            _moving = false;
        }

        /// <summary>
        /// Stops itself so that it runs once, stops the controller while a run is active, then
        /// completes through the null-argument data path.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            this.timer2.Stop();
            Trace.WriteLine("Stopping read because saturated values found in data");
            if (this._started && !this._finished)
            {
                if (this._mc != null)
                    this._mc.Stop();

                lblOptimizeProgress.Text = "Stopping optimization. Please wait...";
            }
            this.mc_DataReceived(null, null);
        }

        /// <summary>
        /// Stops itself so it acts once per start. It moves the crosshair to the stored peak and
        /// copies the peak wavelengths into both the custom up-downs and the peak labels. Setting
        /// the up-downs raises numCustomEx_ValueChanged, which repositions the crosshair again.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            lock (this)
            {
                timer1.Stop();
                if (_px != -1 && _py != -1)
                {
                    bool lumi = _mc.Method.MeasTech == MeasureTech.Luminescence;

                    Trace.WriteLine(String.Format("Position found Y/X: {0}/{1}, Filter: {2}/{3}",
                       _py, _px,
                       lumi ? 0 : bcGraph2D.GetYValues[_py], bcGraph2D.GetXValues[_px]));

                    // The indices are bounds-checked against the axes, since they may come from
                    // the data grid rather than the axis arrays.
                    if (_px > -1 && _px < bcGraph2D.GetXValues.Length && _py > -1 && _py < bcGraph2D.GetYValues.Length)
                        bcGraph2D.SetCrosshairPosition(bcGraph2D.GetXValues[_px], bcGraph2D.GetYValues[_py]);
                    if (!lumi)
                    {
                        numCustomEx.Value = bcGraph2D.GetYValues[_py];
                        numCenterEx.Text = numCustomEx.Value.ToString("0");
                    }
                    numCustomEm.Value = bcGraph2D.GetXValues[_px];
                    numCenterEm.Text = numCustomEm.Value.ToString("0");
                }
            }
        }

        /// <summary>
        /// Reapplies the stored peak, overwriting any custom choice.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            timer1_Tick(null, null);
        }

        /// <summary>
        /// Handles both up-downs: it moves the crosshair to (emission, excitation), truncating them
        /// to integers. The _changing flag stops the crosshair callback from writing back.
        /// </summary>
        private void numCustomEx_ValueChanged( object sender, EventArgs e )
        {
            if ( _moving || _changing )
                return;
            _changing = true;
            bcGraph2D.SetCrosshairPosition( (int)numCustomEm.Value, (int)numCustomEx.Value );
            _changing = false;
        }

        /// <summary>
        /// Once results are shown, Back is disabled and the history cleared, so the earlier pages
        /// cannot be revisited except through Restart.
        /// </summary>
        private void wpgOptimizationComplete_PageDisplayed(object sender, EventArgs e)
        {
            multiWizard1.BackEnabled = false;
            multiWizard1.ClearHistory();
            this.grHelpText.Height = this.wpgOptimizationComplete.Height - (this.grHelpText.Top + 8);
        }

        void RestartButtonClick( object sender, EventArgs e )
        {
            RestartWizard();
        }

        /// <summary>
        /// Resets the run state and progress and returns to the read-settings page. The
        /// labware-done flags and well selections are kept, so a new run can start at once.
        /// </summary>
        private void RestartWizard()
        {
            _started = false;
            _finished = false;
            progressBarOptimization.Value = progressBarOptimization.Minimum;
            _eventNumber = 1;
            multiWizard1.ClearHistory();
            multiWizard1.Traverse( wpgMethodSettings, true );
        }

        /// <summary>
        /// The settings page shares its display rules with the plate pages and also re-enables
        /// Back.
        /// </summary>
        private void wpgMethodSettings_CanDisplay( object sender, Nordanix.Controls.CanDisplayEventArgs e )
        {
            if ( this._dm == null || this._started || this._finished )
            {
                e.CanDisplay = false;
                return;
            }
            e.CanDisplay = true;
            multiWizard1.BackEnabled = true;
        }

        /// <summary>
        /// Display is cancelled by default and only allowed when a run is already going or starts
        /// successfully here. The selections, the layout and the wavelengths are checked in that
        /// order, each showing its own message.
        /// </summary>
        private void wpgOptimization_PageDisplaying( object sender, System.ComponentModel.CancelEventArgs e )
        {
            e.Cancel = true;
            if ( !_started )
            {
                if ( !this.IsLumi )
                {
                    if ( this.plateView1.Matrix.Selection.Count > 1 || this.plateView1.Matrix.Selection.Count < 1 )
                    {
                        MessageBox.Show( Nordanix.ResourceReader.Resources.Text.GetText( "SelectOnlyOneWellBlank" ) );
                        return;
                    }
                }
                if ( this.plateView2.Matrix.Selection.Count > 1 || this.plateView2.Matrix.Selection.Count < 1 )
                {
                    MessageBox.Show( Nordanix.ResourceReader.Resources.Text.GetText( "SelectOnlyOneWellControl" ) );
                    return;
                }

                if ( !IsLayoutOK( true ) )
                    return;
                if ( !WavelengthsOK( true ) )
                    return;

                try
                {
                    _started = true;
                    _overflowFound = false;
                    _templayout = CreateTempLayout();
                    // The temporary layout takes its starting reading height from the layout shown
                    // on the settings page.
                    _templayout.StartingReadingHeight = this.wpgMethodSettings.MethodLayout.StartingReadingHeight;

                    _dm.ProcessMode = ProcModes.Tune;
                    ITunableWL m = _dm as ITunableWL;

                    _monoIsUsed = _dm.FilterCarriers.Contains( "MONO" );
                    this.bcGraph2D.ShowMenuSaveRawData = _monoIsUsed;
                    this.bcGraph2D.ShowMenuCopyRawData = _monoIsUsed;
                        // The controller is created from the caller's method and the temporary
                        // layout, and the cast assumes a tunable controller.
                        _mc = _instr.GetMethodController( _dm, _templayout );
                        ((MethodControllerTunable)_mc).UseEconomRDC = true;

                        _estimTime = (int)_mc.EstimTime;
                        // AlphaScreen adds 35 seconds to the estimate.
                        _estimTime += (_dm.MeasTech == MeasureTech.AlphaScreen) ? 35 : 0;
                        _timeStarted = DateTime.Now;
                        progressBarOptimization.Minimum = 0;
                        progressBarOptimization.Tag = "COUNT";
                        // More than 9 events drive the bar by event count; fewer drive it by the
                        // estimated seconds, for example 5 events with a 120-second estimate give
                        // a maximum of 120 in TIME mode.
                        if (_mc.EventCount > 9)
                            progressBarOptimization.Maximum = _mc.EventCount;
                        else
                        {
                            progressBarOptimization.Tag = "TIME";
                            progressBarOptimization.Maximum = _estimTime;
                        }

                        var fmt = new TimeFormatter();
                        lbTime.Text = fmt.GetKineticTimeFromSeconds(0);
                        progressBarOptimization.Value = 0;
                        // Handlers are attached and the timer started before Start, so no early
                        // event is missed.
                        _mc.DataReceived += new RunMethodEventHandler(mc_DataReceived);
                        _mc.Error += new RunMethodErrorEventHandler(mc_Error);
                        worktimer.Start();

                        _mc.Start(_lw, false);
                }
                catch (Exception ex)
                {
                    this._started = false; //Allow start
                    // A "Time out" failure is recast as FT_IO_ERROR, so mc_Error reports a missing
                    // instrument; mc_Error then closes the form.
                    if (ex.Message.Contains("Time out"))
                        ex = new Exception("FT_IO_ERROR");
                    mc_Error(_mc, new RunMethodErrorEventArgs(ex)); //General error handling
                    return;
                }
                multiWizard1.NextEnabled = false;
                multiWizard1.BackEnabled = false;
                multiWizard1.CancelEnabled = true;
                lblOptimizeProgress.Text = Nordanix.ResourceReader.Resources.Text.GetText("TuneableOptimizerOptimizationStarting");
            }
            e.Cancel = false;
        }

        /// <summary>
        /// A scan needs at least 10 emission points, and outside luminescence at least 10
        /// excitation points as well; otherwise a message is shown and false returned.
        /// </summary>
        private bool WavelengthsOK( bool p )
        {
            ITunableWL m = wpgMethodSettings.DetectionMethod as ITunableWL;

            if ( wpgMethodSettings.DetectionMethod.MeasTech == MeasureTech.Luminescence )
            {
                if ( m.EmissionPoints.Length < 10 )
                {
                    MessageBox.Show( Nordanix.ResourceReader.Resources.Text.GetText( "TunableOptimizerLumiWavelengthNotOK" ) );
                    return false;
                }
            }
            else
            {
                if ( m.EmissionPoints.Length < 10 || m.ExcitationPoints.Length < 10 )
                {
                    MessageBox.Show( Nordanix.ResourceReader.Resources.Text.GetText( "TunableOptimizerWavelengthNotOK" ) );
                    return false;
                }
            }

            return true;
        }

        private void TunableOptimizer_KeyUp( object sender, KeyEventArgs e )
        {
            //Shows the help topic 36082
            if (e.KeyCode == Keys.F1)
                DynamicHelp.ShowHelpTopic(null, "36082");
        }

        /// <summary>
        /// Leaving the settings page in either direction requires valid wavelength counts.
        /// </summary>
        private bool wpgMethodSettings_CanChange( object sender, Nordanix.Controls.PageChangeEventArgs e )
        {
            return WavelengthsOK( true );
        }

        /// <summary>
        /// On the result page only: Ctrl+Alt+Shift+S asks a tunable controller to store its data to
        /// a file, and Ctrl+C copies the raw data when MONO is in use or the AllowCopyInXYOptimizer
        /// setting is true.
        /// </summary>
        private void TunableOptimizer_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.KeyCode == Keys.S && e.Control && e.Alt && e.Shift )
            {
                if (this.multiWizard1.ActivePage != wpgOptimizationComplete)
                    return;

                Trace.WriteLine("TunableOptimizer:Storing the sim data file");
                if (_mc != null && _mc is MethodControllerTunable)
                {
                    (_mc as MethodControllerTunable).StoreDataToFile();
                }
            }

            if (e.KeyCode == Keys.C && e.Control)
            {
                if (this.multiWizard1.ActivePage != wpgOptimizationComplete)
                    return;

                Trace.WriteLine("TunableOptimizer:Copy Raw Data to Clipboard");
                if (_mc != null && _mc.Data != null && _mc is MethodControllerTunable)
                {
                    if (_monoIsUsed || AppSetting.All.Software["AllowCopyInXYOptimizer", false].ToString().ToLower() == Boolean.TrueString.ToLower())
                    {
                        this.CopyData(_mc.Data);
                    }
                }
            }
        }
    }
}
