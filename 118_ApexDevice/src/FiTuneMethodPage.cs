/*
 * Provides a wizard page for editing the scan settings of a tunable-wavelength fluorescence
 * detection method: excitation and emission ranges, the wavelength increment, a reading height and
 * an advanced parameter list. The caller assigns DetectionMethod, which forces the fluorescence
 * type and seeds fixed default ranges, plus Instrument and MethodLayout. UpdateUI then runs on
 * every display and copies limits and values from the method into the spin boxes. Each user edit
 * is pushed into the method and the boxes are re-read from it, with the implicitChange flag
 * stopping re-entrant ValueChanged handling. OnCanChange writes everything back and validates it
 * before the wizard moves on.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Nordanix.Controls;
using Nordanix.ResourceReader;
using Nordanix.Utilities;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

#endregion

namespace Apex.Device
{
    public class FiTuneMethodPage : WizardPage
    {
        private IContainer components;
        private ToolTip toolTip1;
        private GroupBox grpParameters;
        private Label lbStartExcitation;
        private NumericUpDown numStartExcitation;
        /// <summary>
        /// Method being edited, set only through DetectionMethod; most members cast it to
        /// ITunableWL to reach the wavelength parameters.
        /// </summary>
        private IDetectMethod _meth;
        private Cursor _cursor = Cursors.Default;
        private Label lbEndExcitation;
        private NumericUpDown numEndExcitation;
        private Brush _bx = new SolidBrush(Color.FromArgb(120, Color.Green.R, Color.Green.G, Color.Green.B));
        private NumericUpDown numStartEmission;
        private Label lbStartEmission;
        private NumericUpDown numEndEmission;
        private Label lbEndEmission;
        private MethodParameterList methodParameterList1;
        private Label lbEstimTime;
        private Label lbEstTimeText;
        private DripDropContainer dripDropContainer1;
        private DripDropPanel dripDropPanel1;
        private Label lbDescription;
        private Label lbIncrement;
        private NumericUpDown numIncrement;
        private Label lbReadHeightMM;
        private Label lbReadHeight;
        private NumericUpDown numReadHeight;
        /// <summary>
        /// Starts at 8.0; the constructor replaces it with the parsed instrument setting, and
        /// UpdateUI copies it into numReadHeight unless the flash case hides the reading height.
        /// </summary>
        private double _defReadHeight = 8.0;
        private Label lblNonLum;
        private Label lblBandwidthText;
        /// <summary>
        /// True while UpdateMethodParameter runs, so ValueChanged events raised by its own writes
        /// to the boxes (through UpdateNumericBoxes) are ignored instead of recursing.
        /// </summary>
        private bool implicitChange;

        public FiTuneMethodPage()
        {
            InitializeComponent();

            // Localization runs first, so the estimated-time caption set on the next line replaces
            // whatever text the localizer assigned.
            Resources.Text.LocalizeControl(this, toolTip1);
            lbEstTimeText.Text = Resources.Text.GetText("RunProtocolEstimatedTime");

            // The advanced panel starts collapsed; the Expanded and Collapsed handlers swap its
            // caption.
            dripDropPanel1.Collapse();

            //Try to get default value from instrument settings
            double defReadHeight = _defReadHeight;
            // The setting is read with "2.50" as fallback, so 8.0 applies only when the stored
            // value fails to parse as a double under the invariant culture.
            if (Double.TryParse(AppSetting.All.Instrument["DefaultReadingHeightTuneCart", "2.50"].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out defReadHeight))
            {
                _defReadHeight = defReadHeight;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        protected override void OnPageDisplayed(EventArgs e)
        {
            // Skipped in the designer because UpdateUI needs a method and an instrument.
            if (DesignMode)
                return;

            // Runs on every display, so the boxes are re-read from the method each time the page
            // is shown.
            UpdateUI();

            base.OnPageDisplayed(e);
        }

        /// <summary>
        /// OnCanChange
        /// Save values from page to Meth
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override bool OnCanChange(PageChangeEventArgs e)
        {
            // CanFocus is false when the group's parent is hidden or disabled; navigation is then
            // allowed without saving or validating anything.
            if ( !numEndEmission.Parent.CanFocus )
                return true;

            // UpdateDetectionMethod runs in both directions, so values are written even when going
            // back, but only a forward move is blocked by a failed save.
            if ( !UpdateDetectionMethod() && !e.GoingBack )
                return false;

            return base.OnCanChange( e );
        }

        /// <summary>
        /// Visible state for Label lblNonLum
        /// </summary>
        public bool IsNonLumMethod
        {
            // Only shows or hides the label; its text is filled in by UpdateMethodParameter.
            get { return lblNonLum.Visible; }
            set { lblNonLum.Visible = value; }
        }

        /// <summary>
        /// Designer layout; the reading-height range and value set here are replaced at runtime by
        /// UpdateUI, and the wavelength ranges by SetNumBox.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.grpParameters = new System.Windows.Forms.GroupBox();
            this.lblNonLum = new System.Windows.Forms.Label();
            this.numIncrement = new System.Windows.Forms.NumericUpDown();
            this.lbIncrement = new System.Windows.Forms.Label();
            this.numStartEmission = new System.Windows.Forms.NumericUpDown();
            this.lbStartEmission = new System.Windows.Forms.Label();
            this.numEndEmission = new System.Windows.Forms.NumericUpDown();
            this.lbEndEmission = new System.Windows.Forms.Label();
            this.lbEndExcitation = new System.Windows.Forms.Label();
            this.numEndExcitation = new System.Windows.Forms.NumericUpDown();
            this.numStartExcitation = new System.Windows.Forms.NumericUpDown();
            this.lbStartExcitation = new System.Windows.Forms.Label();
            this.lbEstimTime = new System.Windows.Forms.Label();
            this.lbEstTimeText = new System.Windows.Forms.Label();
            this.dripDropContainer1 = new Nordanix.Controls.DripDropContainer();
            this.dripDropPanel1 = new Nordanix.Controls.DripDropPanel();
            this.lbReadHeightMM = new System.Windows.Forms.Label();
            this.lbReadHeight = new System.Windows.Forms.Label();
            this.numReadHeight = new System.Windows.Forms.NumericUpDown();
            this.methodParameterList1 = new Apex.Extensibility.Device.MethodParameterList();
            this.lbDescription = new System.Windows.Forms.Label();
            this.lblBandwidthText = new System.Windows.Forms.Label();
            this.grpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartEmission)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEndEmission)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEndExcitation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartExcitation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dripDropContainer1)).BeginInit();
            this.dripDropContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dripDropPanel1)).BeginInit();
            this.dripDropPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numReadHeight)).BeginInit();
            this.SuspendLayout();
            //
            // toolTip1
            //
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 200;
            //
            // grpParameters
            //
            this.grpParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpParameters.Controls.Add(this.lblBandwidthText);
            this.grpParameters.Controls.Add(this.lblNonLum);
            this.grpParameters.Controls.Add(this.numIncrement);
            this.grpParameters.Controls.Add(this.lbIncrement);
            this.grpParameters.Controls.Add(this.numStartEmission);
            this.grpParameters.Controls.Add(this.lbStartEmission);
            this.grpParameters.Controls.Add(this.numEndEmission);
            this.grpParameters.Controls.Add(this.lbEndEmission);
            this.grpParameters.Controls.Add(this.lbEndExcitation);
            this.grpParameters.Controls.Add(this.numEndExcitation);
            this.grpParameters.Controls.Add(this.numStartExcitation);
            this.grpParameters.Controls.Add(this.lbStartExcitation);
            this.grpParameters.Location = new System.Drawing.Point(12, 72);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(619, 161);
            this.grpParameters.TabIndex = 32;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "Scan Options";
            //
            // lblNonLum
            //
            this.lblNonLum.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNonLum.Location = new System.Drawing.Point(44, 131);
            this.lblNonLum.Name = "lblNonLum";
            this.lblNonLum.Size = new System.Drawing.Size(554, 20);
            this.lblNonLum.TabIndex = 66;
            this.lblNonLum.Text = "The minimum Start Emission wavelength must be {0} nm above the Start Excitation wavelength.";
            //
            // numIncrement
            //
            this.numIncrement.Location = new System.Drawing.Point(550, 78);
            this.numIncrement.Name = "numIncrement";
            this.numIncrement.Size = new System.Drawing.Size(48, 21);
            this.numIncrement.TabIndex = 65;
            this.numIncrement.ValueChanged += new System.EventHandler(this.numMethodParam_ValueChanged);
            //
            // lbIncrement
            //
            this.lbIncrement.AutoSize = true;
            this.lbIncrement.Location = new System.Drawing.Point(496, 53);
            this.lbIncrement.Name = "lbIncrement";
            this.lbIncrement.Size = new System.Drawing.Size(117, 13);
            this.lbIncrement.TabIndex = 64;
            this.lbIncrement.Text = "Wavelength Increment";
            //
            // numStartEmission
            //
            this.numStartEmission.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numStartEmission.Location = new System.Drawing.Point(428, 51);
            this.numStartEmission.Maximum = new decimal(new int[] {
            850,
            0,
            0,
            0});
            this.numStartEmission.Minimum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.numStartEmission.Name = "numStartEmission";
            this.numStartEmission.Size = new System.Drawing.Size(49, 21);
            this.numStartEmission.TabIndex = 55;
            this.numStartEmission.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numStartEmission.Value = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.numStartEmission.ValueChanged += new System.EventHandler(this.numMethodParam_ValueChanged);
            //
            // lbStartEmission
            //
            this.lbStartEmission.BackColor = System.Drawing.SystemColors.Control;
            this.lbStartEmission.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbStartEmission.Location = new System.Drawing.Point(282, 49);
            this.lbStartEmission.Name = "lbStartEmission";
            this.lbStartEmission.Size = new System.Drawing.Size(140, 21);
            this.lbStartEmission.TabIndex = 54;
            this.lbStartEmission.Text = "Start Emission Wavelength";
            this.lbStartEmission.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // numEndEmission
            //
            this.numEndEmission.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numEndEmission.Location = new System.Drawing.Point(428, 78);
            this.numEndEmission.Maximum = new decimal(new int[] {
            850,
            0,
            0,
            0});
            this.numEndEmission.Minimum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.numEndEmission.Name = "numEndEmission";
            this.numEndEmission.Size = new System.Drawing.Size(49, 21);
            this.numEndEmission.TabIndex = 56;
            this.numEndEmission.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numEndEmission.Value = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.numEndEmission.ValueChanged += new System.EventHandler(this.numMethodParam_ValueChanged);
            //
            // lbEndEmission
            //
            this.lbEndEmission.BackColor = System.Drawing.SystemColors.Control;
            this.lbEndEmission.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbEndEmission.Location = new System.Drawing.Point(283, 76);
            this.lbEndEmission.Name = "lbEndEmission";
            this.lbEndEmission.Size = new System.Drawing.Size(144, 21);
            this.lbEndEmission.TabIndex = 57;
            this.lbEndEmission.Text = "End Emission Wavelenght";
            this.lbEndEmission.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lbEndExcitation
            //
            this.lbEndExcitation.BackColor = System.Drawing.SystemColors.Control;
            this.lbEndExcitation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbEndExcitation.Location = new System.Drawing.Point(42, 76);
            this.lbEndExcitation.Name = "lbEndExcitation";
            this.lbEndExcitation.Size = new System.Drawing.Size(159, 21);
            this.lbEndExcitation.TabIndex = 30;
            this.lbEndExcitation.Text = "End Excitation Wavelength";
            this.lbEndExcitation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // numEndExcitation
            //
            this.numEndExcitation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numEndExcitation.Location = new System.Drawing.Point(207, 78);
            this.numEndExcitation.Maximum = new decimal(new int[] {
            800,
            0,
            0,
            0});
            this.numEndExcitation.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numEndExcitation.Name = "numEndExcitation";
            this.numEndExcitation.Size = new System.Drawing.Size(49, 21);
            this.numEndExcitation.TabIndex = 6;
            this.numEndExcitation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numEndExcitation.Value = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numEndExcitation.ValueChanged += new System.EventHandler(this.numMethodParam_ValueChanged);
            //
            // numStartExcitation
            //
            this.numStartExcitation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numStartExcitation.Location = new System.Drawing.Point(207, 51);
            this.numStartExcitation.Maximum = new decimal(new int[] {
            800,
            0,
            0,
            0});
            this.numStartExcitation.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numStartExcitation.Name = "numStartExcitation";
            this.numStartExcitation.Size = new System.Drawing.Size(49, 21);
            this.numStartExcitation.TabIndex = 5;
            this.numStartExcitation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numStartExcitation.Value = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numStartExcitation.ValueChanged += new System.EventHandler(this.numMethodParam_ValueChanged);
            //
            // lbStartExcitation
            //
            this.lbStartExcitation.BackColor = System.Drawing.SystemColors.Control;
            this.lbStartExcitation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbStartExcitation.Location = new System.Drawing.Point(41, 49);
            this.lbStartExcitation.Name = "lbStartExcitation";
            this.lbStartExcitation.Size = new System.Drawing.Size(160, 21);
            this.lbStartExcitation.TabIndex = 3;
            this.lbStartExcitation.Text = "Start Excitation Wavelength";
            this.lbStartExcitation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lbEstimTime
            //
            this.lbEstimTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbEstimTime.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lbEstimTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbEstimTime.Location = new System.Drawing.Point(440, 47);
            this.lbEstimTime.Name = "lbEstimTime";
            this.lbEstimTime.Size = new System.Drawing.Size(170, 22);
            this.lbEstimTime.TabIndex = 34;
            this.lbEstimTime.Text = "00:00:00";
            this.lbEstimTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // lbEstTimeText
            //
            this.lbEstTimeText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbEstTimeText.BackColor = System.Drawing.SystemColors.Control;
            this.lbEstTimeText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbEstTimeText.Location = new System.Drawing.Point(297, 47);
            this.lbEstTimeText.Name = "lbEstTimeText";
            this.lbEstTimeText.Size = new System.Drawing.Size(137, 22);
            this.lbEstTimeText.TabIndex = 35;
            this.lbEstTimeText.Text = "EstTimeText";
            this.lbEstTimeText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // dripDropContainer1
            //
            this.dripDropContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dripDropContainer1.Controls.Add(this.dripDropPanel1);
            this.dripDropContainer1.Location = new System.Drawing.Point(12, 241);
            this.dripDropContainer1.Name = "dripDropContainer1";
            this.dripDropContainer1.Size = new System.Drawing.Size(619, 100);
            this.dripDropContainer1.TabIndex = 36;
            this.dripDropContainer1.Text = "dripDropContainer1";
            //
            // dripDropPanel1
            //
            this.dripDropPanel1.Controls.Add(this.lbReadHeightMM);
            this.dripDropPanel1.Controls.Add(this.lbReadHeight);
            this.dripDropPanel1.Controls.Add(this.numReadHeight);
            this.dripDropPanel1.Controls.Add(this.methodParameterList1);
            this.dripDropPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dripDropPanel1.ExpandedSize = 100;
            this.dripDropPanel1.Location = new System.Drawing.Point(0, 0);
            this.dripDropPanel1.Name = "dripDropPanel1";
            this.dripDropPanel1.Size = new System.Drawing.Size(619, 100);
            this.dripDropPanel1.TabIndex = 0;
            this.dripDropPanel1.Text = "Click here to see advanced parameters";
            this.dripDropPanel1.Expanded += new System.EventHandler(this.dripDropPanel1_Expanded);
            this.dripDropPanel1.Collapsed += new System.EventHandler(this.dripDropPanel1_Collapsed);
            //
            // lbReadHeightMM
            //
            this.lbReadHeightMM.Location = new System.Drawing.Point(170, 24);
            this.lbReadHeightMM.Name = "lbReadHeightMM";
            this.lbReadHeightMM.Size = new System.Drawing.Size(146, 21);
            this.lbReadHeightMM.TabIndex = 42;
            this.lbReadHeightMM.Text = "mm above Plate";
            this.lbReadHeightMM.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lbReadHeight
            //
            this.lbReadHeight.Location = new System.Drawing.Point(0, 24);
            this.lbReadHeight.Name = "lbReadHeight";
            this.lbReadHeight.Size = new System.Drawing.Size(100, 21);
            this.lbReadHeight.TabIndex = 41;
            this.lbReadHeight.Text = "Reading Height";
            this.lbReadHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // numReadHeight
            //
            this.numReadHeight.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numReadHeight.Location = new System.Drawing.Point(115, 24);
            this.numReadHeight.Maximum = new decimal(new int[] {
            13,
            0,
            0,
            0});
            this.numReadHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numReadHeight.Name = "numReadHeight";
            this.numReadHeight.Size = new System.Drawing.Size(49, 21);
            this.numReadHeight.TabIndex = 40;
            this.numReadHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numReadHeight.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            //
            // methodParameterList1
            //
            this.methodParameterList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.methodParameterList1.DateCreatedVisible = false;
            this.methodParameterList1.EditMode = Apex.Extensibility.Device.ParameterListEditModes.ShowProtocolEditable;
            this.methodParameterList1.Location = new System.Drawing.Point(0, 48);
            this.methodParameterList1.MethodName = "";
            this.methodParameterList1.MethodNameReadOnly = false;
            this.methodParameterList1.MethodNameVisible = false;
            this.methodParameterList1.Name = "methodParameterList1";
            this.methodParameterList1.ParameterLineYSpacing = 27;
            this.methodParameterList1.Size = new System.Drawing.Size(619, 52);
            this.methodParameterList1.TabIndex = 0;
            this.methodParameterList1.UpdateMode = Apex.Extensibility.Device.ParameterListUpdateModes.AlwaysUpdate;
            this.methodParameterList1.ParameterChanged += new Apex.Extensibility.Device.ListParameterChangedHandler(this.methodParameterList1_ParameterChanged);
            //
            // lbDescription
            //
            this.lbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDescription.Location = new System.Drawing.Point(12, 7);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(598, 40);
            this.lbDescription.TabIndex = 37;
            this.lbDescription.Text = "Specify the wavelength range and other parameters for the optimization. Click Nex" +
    "t to continue";
            //
            // lblBandwidthText
            //
            this.lblBandwidthText.AutoSize = true;
            this.lblBandwidthText.Location = new System.Drawing.Point(44, 109);
            this.lblBandwidthText.Name = "lblBandwidthText";
            this.lblBandwidthText.Size = new System.Drawing.Size(422, 13);
            this.lblBandwidthText.TabIndex = 67;
            this.lblBandwidthText.Text = "This scan uses bandwidths of 15nm and 25nm for excitation and emission respective" +
    "ly.";
            //
            // FiTuneMethodPage
            //
            this.ClientSize = new System.Drawing.Size(639, 353);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.dripDropContainer1);
            this.Controls.Add(this.lbEstTimeText);
            this.Controls.Add(this.lbEstimTime);
            this.Controls.Add(this.grpParameters);
            this.Name = "FiTuneMethodPage";
            this.Text = "ReadSettings";
            this.grpParameters.ResumeLayout(false);
            this.grpParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartEmission)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEndEmission)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEndExcitation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartExcitation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dripDropContainer1)).EndInit();
            this.dripDropContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dripDropPanel1)).EndInit();
            this.dripDropPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numReadHeight)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Initializes all Variables that are necessairy 
        /// </summary>
        private void UpdateUI()
        {
            // Runs first so the boxes hold method values and the parameter list exists before the
            // reading height is placed and the time is estimated.
            InitializeMethodParameters();

            try
            {
                // The wider range must be set before Value, because NumericUpDown throws
                // ArgumentOutOfRangeException for a value outside Minimum..Maximum; for example,
                // 2.50 fits 0..25.
                numReadHeight.DecimalPlaces = 2;
                numReadHeight.Minimum = 0;
                numReadHeight.Maximum = 25;
                // For a FluoroLmb instrument running FITuneFlash, the reading height is forced to
                // 0 and its controls are hidden, so UpdateDetectionMethod later stores 0 in the
                // layout.
                if (Instrument != null && _meth != null && Instrument is FluoroLmb && _meth.MeasTech == MeasureTech.FITuneFlash)
                {
                    this.numReadHeight.Value = 0;
                    this.numReadHeight.Visible = false;
                    this.lbReadHeight.Visible = false;
                    this.lbReadHeightMM.Visible = false;
                }
                else
                {
                    // A stored height outside 0..25 throws here, and the empty catch then skips
                    // InitializeUIControls.
                    numReadHeight.Value = (decimal)_defReadHeight;
                }
                
                InitializeUIControls();
            }
            catch
            {
            }
        }

        private void InitializeMethodParameters()
        {
            // A null method passes the cast and returns; a non-null method that is not ITunableWL
            // throws InvalidCastException.
            ITunableWL ifi = (ITunableWL) _meth;

            if (ifi == null)
                return;

            UpdateNumericBoxes(ifi);

            // The spectral technique edits only the emission range, matching DetectionMethod,
            // which seeds only emission values for it.
            if (_meth.MeasTech == MeasureTech.Fluorescence_Spectral)
            {
                numEndExcitation.Visible = false;
                numStartExcitation.Visible = false;
                lbStartExcitation.Visible = false;
                lbEndExcitation.Visible = false;
            }

            // Builds the advanced parameter editors inside the collapsible panel from the method's
            // own parameter set.
            methodParameterList1.CreateAndInitializeFields((IDetectMethod) ifi, true);

            // Must follow CreateAndInitializeFields because it measures the controls that call
            // creates.
            SetNewComboPosition();

            // With an instrument present, editing is enabled only while it is connected; without
            // one both areas keep their designer state.
            if (Instrument != null)
                methodParameterList1.Enabled = grpParameters.Enabled = Instrument.Connected;
        }

        /// <summary>
        /// Aligns the reading-height row with the generated list: the label takes the largest Left
        /// among labels, and the box takes the largest Left among other controls but at least 220.
        /// For example, labels at 0 and 3 and an editor at 180 give lbReadHeight.Left 3 and
        /// numReadHeight.Left 220, and the unit label sits 6 px right of the box.
        /// </summary>
        private void SetNewComboPosition()
        {
            try
            {
                int maxBottom = 0;
                int maxLeft = 0;
                int minLeft = 220;

                foreach (Control c in dripDropPanel1.Controls)
                {
                    if (c == methodParameterList1)
                    {
                        // Looks only at the first child container of the list; if there is none,
                        // the exception is swallowed and the positions stay as they were.
                        foreach (Control c1 in c.Controls[0].Controls)
                        {
                            // Compares the exact short type name, so controls derived from Label
                            // are counted as editors.
                            if (c1.GetType().Name == "Label")
                            {
                                if (maxLeft < c1.Left)
                                    maxLeft = c1.Left;
                            }
                            else
                            {
                                if (minLeft < c1.Left)
                                    minLeft = c1.Left;
                                if (maxBottom < c1.Bottom)
                                    maxBottom = c1.Bottom;
                            }
                        }
                    }
                }
                lbReadHeight.Left = maxLeft;
                numReadHeight.Left = minLeft;
                lbReadHeightMM.Left = numReadHeight.Right + 6;
            }
            catch
            {
            }
        }

        public IDetectMethod DetectionMethod
        {
            get { return _meth; }
            set
            {
                // A null assignment is ignored and the previous method stays in place.
                if (value == null)
                    return;

                _meth = value;

                if (_meth.MeasType != MeasureTypes.Fluorescence)
                    _meth.MeasType = MeasureTypes.Fluorescence;
                
                ITunableWL ifi = _meth as ITunableWL;

                // Every assignment overwrites the method's ranges with fixed defaults chosen by
                // technique, e.g. FITuneEmissionNg gets excitation 360–410 and emission 570–640 in
                // 5 nm steps.
                if (_meth.MeasTech == MeasureTech.FITuneEmissionNg)
                {
                    ifi.EmissionIncrement.Value = 5;
                    ifi.ExcitationIncrement.Value = 5;
                    ifi.StartExcitation.Value = 360;
                    ifi.EndExcitation.Value = 410;
                    ifi.StartEmission.Value = 570;
                    ifi.EndEmission.Value = 640;
                }
                else if (_meth.MeasTech != MeasureTech.Fluorescence_Spectral)
                {
                    ifi.EmissionIncrement.Value = 5;
                    ifi.ExcitationIncrement.Value = 5;
                    ifi.StartExcitation.Value = 460;
                    ifi.EndExcitation.Value = 700;
                    ifi.StartEmission.Value = 490;
                    ifi.EndEmission.Value = 700;
                }
                else
                {
                    // The spectral case leaves the excitation range untouched and uses 10 nm
                    // increments.
                    ifi.EmissionIncrement.Value = 10;
                    ifi.ExcitationIncrement.Value = 10;
                    ifi.StartEmission.Value = 450;
                    ifi.EndEmission.Value = 650;
                }
            }
        }

        /// <summary>
        /// Used for the stored reading height and, in UpdateEstimTime, its measurement direction;
        /// read without null checks in both places.
        /// </summary>
        public ILayout MethodLayout { get; set; }
        /// <summary>
        /// Supplies the connection state, the FluoroLmb check and the instrument passed to the time
        /// estimate.
        /// </summary>
        public FluoroNG Instrument { get; set; }

        /// <summary>
        /// Initializes page form instrumental limit values
        /// </summary>
        private void UpdateNumericBoxes(ITunableWL ifi)
        {
            if (ifi == null)
                return;

            SetNumBox(ifi.StartExcitation, numStartExcitation);
            SetNumBox(ifi.EndExcitation, numEndExcitation);
            SetNumBox(ifi.StartEmission, numStartEmission);
            SetNumBox(ifi.EndEmission, numEndEmission);

            // The increment box shows only EmissionIncrement, with a fixed maximum of 20 and the
            // parameter's own minimum.
            SetNumBox(Convert.ToDouble(ifi.EmissionIncrement.Value), ifi.EmissionIncrement.Min, 20, numIncrement);
        }

        /// <summary>
        /// Save parameter from page to method
        /// </summary>
        /// <returns></returns>
        private bool UpdateDetectionMethod()
        {
            // Copies the five boxes into the method, then validates the advanced list and stores
            // it only if every control is valid. An exception is shown in a message box and
            // returns false; the reading height reaches the layout only on success.
            ITunableWL ifi = (ITunableWL) _meth;

            try
            {
                ifi.StartExcitation.Value = numStartExcitation.Value;
                ifi.EndExcitation.Value = numEndExcitation.Value;
                ifi.StartEmission.Value = numStartEmission.Value;
                ifi.EndEmission.Value = numEndEmission.Value;
                ifi.EmissionIncrement.Value = numIncrement.Value;

                if (methodParameterList1.ValidateAllControls())
                {
                    methodParameterList1.StoreAllValuesToParameters();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }

            MethodLayout.StartingReadingHeight = (double) numReadHeight.Value;
            return true;
        }

        private void SetStartExcitation(decimal val)
        {
            SetMethodParameter(_meth.Parameters[0], val);
        }

        private void SetEndExcitation(decimal val)
        {
            SetMethodParameter(_meth.Parameters[0], val);
        }

        private void SetStartEmission(decimal val)
        {
            SetMethodParameter(_meth.Parameters[0], val);
        }

        private void SetEndEmission(decimal val)
        {
            SetMethodParameter(_meth.Parameters[0], val);
        }

        /// <summary>
        /// Get limit values from Instrument
        /// </summary>
        /// <param name="para"></param>
        /// <param name="numBox"></param>
        private void SetNumBox(MethodParameter para, NumericUpDown numBox)
        {
            SetNumBox(Convert.ToDouble(para.Value), para.Min, para.Max, numBox);
        }

        /// <summary>
        /// Maximum, Minimum and Value are each set in their own try, so a failure in one still lets
        /// the others apply.
        /// </summary>
        private void SetNumBox(double val, double min, double max, NumericUpDown numBox)
        {
            try
            {
                numBox.Maximum = (decimal) max;
            }
            catch
            {
            }

            try
            {
                numBox.Minimum = (decimal) min;
            }
            catch
            {
            }

            try
            {
                SetValue(numBox, (decimal) val);
            }
            catch
            {
            }

            // Limits of 0 and 0 make the box read-only.
            numBox.ReadOnly = (max == 0 && min == 0);
        }

        /// <summary>
        /// Limit parameter value to min and max and set them in Method
        /// </summary>
        /// <param name="para"></param>
        /// <param name="val"></param>
        private void SetMethodParameter(MethodParameter para, decimal val)
        {
            try
            {
                // Clamps to the parameter range, otherwise rounds to six places: with range
                // 360..800, 900 becomes 800 and 455.1234567 becomes 455.123457.
                if ( para.Min > (double) val )
                    para.Value = para.Min;
                else if ( para.Max < (double) val )
                    para.Value = para.Max;
                else
                    para.Value = Math.Round( (double) val, 6 );
            }
            catch ( Exception ex )
            {
                Trace.WriteLine(
                    string.Format("Error setting value: Parameter: {0} - {1}, Value: {2}, Msg: {3}", para.Name,
                                  para.ToString(), val, ex.Message));
            }
        }

        /// <summary>
        /// Update time for optimization in UI
        /// </summary>
        private void UpdateEstimTime()
        {
            try
            {
                Trace.WriteLine("UpdateEstimTime()");

                // Sets the direction on the shared layout itself, so the change stays after the
                // estimate.
                MethodLayout.MeasurementDirection = ProcModes.Flash;
                MethodController mc = new MethodController((DetectMethodBase)_meth , MethodLayout, Instrument, null);
                // Truncates the controller's estimate to whole seconds before formatting it.
                lbEstimTime.Text = new TimeFormatter().GetKineticTimeFromSeconds((int)(mc.RealEstimTime));

                string showText = AppSetting.All.Instrument["SpectralOptimizerShowEstimatedTime", false].ToString();
                // Unless the setting text equals "True" exactly, both time labels are hidden;
                // nothing in this page shows them again.
                if (showText != bool.TrueString.ToString())
                {
                    lbEstTimeText.Visible = false;
                    lbEstimTime.Visible = false;
                }
            }
            catch ( Exception ex )
            {
                Trace.WriteLine("MethodPage::UpdateEstimTime: " + ex.Message);
                // On any failure the time shows a placeholder built from the localized template.
                lbEstimTime.Text = string.Format(PropertieClass.GetText("FiTuneMethodPage_ScanOptions_Estimated"), "??:??:??");
            }
        }

        private decimal SetNumStartExcitation
        {
            get { return numStartExcitation.Value; }
            set { SetValue(numStartExcitation, value); }
        }

        private decimal SetNumEndExcitation
        {
            get { return numEndExcitation.Value; }
            set { SetValue(numEndExcitation, value); }
        }

        private decimal SetNumStartEmission
        {
            get { return numEndEmission.Value; }
            set { SetValue(numEndEmission, value); }
        }

        private decimal SetNumEndEmission
        {
            get { return numEndEmission.Value; }
            set { SetValue(numEndEmission, value); }
        }

        /// <summary>
        /// Set numericbox value to min or max on error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        private void SetValue(NumericUpDown sender, decimal value)
        {
            decimal val = value;

            // Clamps instead of throwing: with range 360..800, 900 shows 800 and 300 shows 360.
            if ( sender.Minimum > val )
                sender.Value = sender.Minimum;
            else if (sender.Maximum < val)
                sender.Value = sender.Maximum;
            else
            {
                sender.Value = val;
                return;
            }
        }

        /// <summary>
        /// Update visible and enable props in UI
        /// </summary>
        private void InitializeUIControls()
        {
            // Boxes are refreshed first so the estimate uses the current method values, then the
            // options are enabled.
            SetScanModeAndUpdateNumericBoxes();
            UpdateEstimTime();
            EnableOptions();
        }

        private void SetScanModeAndUpdateNumericBoxes()
        {
            try
            {
                ITunableWL ifi = (ITunableWL)_meth;

                UpdateNumericBoxes(ifi);
            }
            catch ( Exception ex )
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void EnableOptions()
        {
            // Always enables every range control; there is no path here that disables them.
            SetEnableState(true);
        }

        private void SetEnableState(bool state)
        {
            numStartEmission.Enabled = state;
            numStartExcitation.Enabled = state;
            numEndEmission.Enabled = state;
            numEndExcitation.Enabled = state;
            lbStartExcitation.Enabled = state;
            lbEndExcitation.Enabled = state;
            lbStartEmission.Enabled = state;
            lbEndEmission.Enabled = state;
            lbIncrement.Enabled = state;
            numIncrement.Enabled = state;
        }

        /// <summary>
        /// Do this on value changed for all numctls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numMethodParam_ValueChanged(object sender, EventArgs e)
        {
            // Ignores events raised while UpdateMethodParameter is rewriting the boxes.
            if (!implicitChange)
            {
                UpdateMethodParameter((NumericUpDown)sender);
            }
        }

        /// <summary>
        /// Update method for ctl that changed
        /// </summary>
        /// <param name="control"></param>
        private void UpdateMethodParameter(NumericUpDown control)
        {
            try
            {
                Trace.WriteLine("UpdateMethodParameter for " + control.Name);
                // Set before any box write, and cleared in finally even on the early return or an
                // exception.
                implicitChange = true;
                ITunableWL ifi = _meth as ITunableWL;

                if (ifi == null)
                    return;

                //Set values depending on ctl
                switch (control.Name)
                {
                    case "numStartExcitation":
                        ifi.StartExcitation.Value = numStartExcitation.Value;
                        break;
                    case "numEndExcitation":
                        ifi.EndExcitation.Value = numEndExcitation.Value;
                        break;
                    case "numStartEmission":
                        ifi.StartEmission.Value = numStartEmission.Value;
                        break;
                    case "numEndEmission":
                        ifi.EndEmission.Value = numEndEmission.Value;
                        break;
                    case "numIncrement":
                        ifi.EmissionIncrement.Value = numIncrement.Value;
                        break;
                }

                // The bandwidth note appears only for FITunableFlashBasedMethodLmb methods and is
                // blanked for others.
                bool showBandwidthText = (ifi is FITunableFlashBasedMethodLmb);
                if (showBandwidthText)
                {
                    lblBandwidthText.Text = PropertieClass.GetText("FiTuneMethodPage_BandwidthText");
                }
                else
                {
                    lblBandwidthText.Text = string.Empty;
                }

                // Fills the method's minimum spread into the localized template shown by
                // lblNonLum.
                lblNonLum.Text = String.Format(PropertieClass.GetText("FiTuneMethodPage_MimimumSpreadText"), NaturalNumberFormatter.ToString(ifi.MinimumSpread));

                // Re-reads the boxes so they show whatever values and limits the method now
                // reports after the write.
                UpdateNumericBoxes(ifi);
                UpdateEstimTime();
            }
            catch
            {
            }
            finally
            {
                implicitChange = false;
            }
        }

        private void dripDropPanel1_Collapsed(object sender, EventArgs e)
        {
            // The collapsed and expanded captions come from localized text.
            dripDropPanel1.Text = PropertieClass.GetText("FiTuneMethodPageClick_here_to_see_advanced");
        }

        private void dripDropPanel1_Expanded(object sender, EventArgs e)
        {
            dripDropPanel1.Text = PropertieClass.GetText("FiTuneMethodPageAdvanced_parameters");
        }

        private void methodParameterList1_ParameterChanged(object sender, MethodParameter par)
        {
            // Changes in the advanced list only refresh the estimate; they are stored in the
            // method later by UpdateDetectionMethod.
            UpdateEstimTime();
        }
    }
}
