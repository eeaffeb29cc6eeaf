/*
 * Presents a modal settings dialog for a Fluoro instrument: read-only device information, editable
 * excitation and emission filter slide pools, manual hardware commands, and two service pages that
 * stay hidden until a key chord adds them. The constructor copies both carrier pools from the
 * instrument configuration into working collections, and _selectedCollection points at whichever
 * one the Excitation/Emission radio buttons pick. Edits go from the tree view, whose node tags
 * hold FilterCarrier and MeasFilter objects, through the property grid's GetValue and SetValue
 * events into those objects, and btnApply's enabled state serves as the unsaved-changes flag.
 * ApplySettings, reached from Apply, OK or a Yes answer on Cancel, writes the alias and working
 * pools back to the instrument. While the manual control page is active a timer polls the current
 * temperature, and every command on that page stops the polling before it talks to the instrument.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Drawing.Design;

using Nordanix.ResourceReader;
using Nordanix.Controls;
using Nordanix.Utilities;

using Apex.Device;
using Apex.Device.Filters;
using Apex.Extensibility;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;

namespace Apex.Device
{
    /// <summary>
    /// Dialog form holding the working copies of the filter pools plus the UI state that ties tree,
    /// property grid, timer and instrument together; it is shown modally and ends through
    /// DialogResult set by OK or Cancel.
    /// </summary>
    public class MainDeviceSettings : MasterForm
    {
        // a reference to our instrument
        Fluoro _instr = null;

        // full filter carrier collection
        FilterCarrierCollection _selectedCollection = null;
        /// <summary>
        /// Working copies of the two pools; changes made in the dialog stay in these objects until
        /// ApplySettings assigns them to the instrument configuration, and _selectedCollection
        /// always refers to one of these two.
        /// </summary>
        FilterCarrierCollection _ExCollection = null;
        FilterCarrierCollection _EmCollection = null;

        // we use a property wrapper control to build the property grid
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbInstrName;
        private System.Windows.Forms.TreeView tvCarriers;
        private System.Windows.Forms.RadioButton rbEx;
        private System.Windows.Forms.RadioButton rbEm;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.ContextMenu contextMenuTree;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.TextBox tbSetTemp;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btSetTemp;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tbCurTemp;
        /// <summary>
        /// Created lazily by StartPollingTemperature and left null until the manual control page is
        /// entered with a connected instrument that has temperature control.
        /// </summary>
        protected Timer _timer;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox cbMode;
        private System.Windows.Forms.ComboBox cbIntens;
        private System.Windows.Forms.TextBox tbDur;
        private System.Windows.Forms.Button btShake;
        private System.Windows.Forms.TabPage tabSliders;
        private System.Windows.Forms.TabPage tabManControl;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.Button btnAddSlider;
        private System.Windows.Forms.Button btnRemoveSlider;
        private System.Windows.Forms.Button btnImportSliders;
        private System.Windows.Forms.Button btnExportSliders;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button bntPE;
        private System.Windows.Forms.Button bntPL;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button bntExL;
        private System.Windows.Forms.Button bntExE;
        private System.Windows.Forms.Button bntEmL;
        private System.Windows.Forms.Button bntEmE;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox chkbPltContr;
        private System.Windows.Forms.TabPage tabAdvControl;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Button btnInitTr;
        private System.Windows.Forms.RadioButton rbXTr;
        private System.Windows.Forms.RadioButton rbYTr;
        private System.Windows.Forms.RadioButton rbZTr;
        private System.Windows.Forms.RadioButton rbExTr;
        private System.Windows.Forms.RadioButton rbEmTr;
        private System.Windows.Forms.RadioButton rbLedTr;
        private System.Windows.Forms.RadioButton rbShuttTr;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.CheckBox chkbAbsMove;
        /// <summary>
        /// Transport targeted by Init, Move and the position query; updated from the Tag of the
        /// transport radio button that raised CheckedChanged.
        /// </summary>
        private FluoroTransports _curTransSelection;
        private System.Windows.Forms.TextBox tbTrCurPos;
        private System.Windows.Forms.TabPage tabEeprom;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.RadioButton rbtnStandE;
        private System.Windows.Forms.RadioButton rbtnExtE;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.RadioButton rbtnByte;
        private System.Windows.Forms.RadioButton rbtnWord;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown numericAddres;
        private System.Windows.Forms.Button btnFWUpdate;
        private System.Windows.Forms.TextBox tbPic;
        private System.Windows.Forms.TextBox tbFW;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox tbType;
        private System.Windows.Forms.TextBox tbSN;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ListBox lboxFeat;
        Nordanix.Utilities.PropertyWrapper propertyWrapper;
        /// <summary>
        /// Connection state captured in Load, so OK can warn when the instrument was connected on
        /// open but is no longer connected on close.
        /// </summary>
        private bool _wasConnect;
        private Nordanix.Controls.UserEditNumericUpDown numericValue;
        private Button btnExportSlider;
        private Button btnImportSlider;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        /// <summary>
        /// Raised by NewSlideFound; btnOK compares it before and after ApplySettings and keeps the
        /// dialog open if it changed during the apply.
        /// </summary>
        private bool _bNewSlideFound = false;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox txtAlias;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox pctHelp;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Controls the EEPROM write confirmation; it is cleared after the first confirmed write,
        /// so later writes in the same dialog go through without asking.
        /// </summary>
        private bool _showWarning = true;


        /// <summary>
        /// The argument is cast to Fluoro, so any other InstrumentBase subclass throws
        /// InvalidCastException here. Designer setup runs first because every later step touches
        /// controls it creates.
        /// </summary>
        public MainDeviceSettings(InstrumentBase ib)
        {
            InitializeComponent();

            Icon = global::Apex.Device.Properties.Resources.ApplicationIcon;
            // Designer texts are resource keys; LocalizeControl swaps them for localized strings,
            // and the loop below does the same for the context menu items, whose Text values are
            // keys too.
            Nordanix.ResourceReader.Resources.Text.LocalizeControl(this, toolTip1);
            foreach (MenuItem mi in contextMenuTree.MenuItems)
                mi.Text = Nordanix.ResourceReader.Resources.Text.GetText(mi.Text);

            // Checking rbEx raises rbExEm_CheckedChanged, but the General page is selected at this
            // point, so the handler skips UpdateTree and never reads the still-null
            // _selectedCollection.
            rbEx.Checked = true;
            _instr = (Fluoro)ib;
            // Copies are edited instead of the live pools, which is what lets Cancel or a No
            // answer discard slide changes.
            _ExCollection = ib.Config.ExCarrierPool.Copy();
            _EmCollection = ib.Config.EmCarrierPool.Copy();
            _selectedCollection = _ExCollection;

            this.KeyDown += new System.Windows.Forms.KeyEventHandler(MainDeviceSettings_KeyDown);
            KeyPreview = true;

            propertyWrapper = new PropertyWrapper();
            // The grid is created in code rather than by the designer, so its position and size on
            // the sliders page are set by hand here.
            propertyWrapper.PropGrid.Location = new System.Drawing.Point(272, 40);
            propertyWrapper.PropGrid.Size = new System.Drawing.Size(224, 224);
            propertyWrapper.PropGrid.PropertySort = PropertySort.Categorized;

            // subscribe for getValue and setValue event of the propertywrapper
            propertyWrapper.GetValue += new Nordanix.Utilities.PropertySpecEventHandler(propertyWrapper_GetValue);
            // The grid asks for and reports every value through these two events; the handlers map
            // each property, by its localized display name, to the object tagged on the selected
            // tree node.
            propertyWrapper.SetValue += new Nordanix.Utilities.PropertySpecEventHandler(propertyWrapper_SetValue);
            // add grid to tab page
            tabSliders.Controls.Add(propertyWrapper.PropGrid);

            // hide advanced controls
            tabControl.SuspendLayout();
            // The transport and EEPROM service pages are removed here; MainDeviceSettings_KeyDown
            // adds them back on Ctrl+Shift+Alt+A.
            tabControl.TabPages.Remove(tabAdvControl);
            tabControl.TabPages.Remove(tabEeprom);
            tabControl.ResumeLayout(false);
            tabControl.SelectedTab = this.tabGeneral;
        }

        /// <summary>
        /// Used to open the dialog as a filter editor only. The sliders page must be selected
        /// before rbEm is checked, because rbExEm_CheckedChanged switches to the emission pool and
        /// rebuilds the tree only while that page is selected.
        /// </summary>
        public void ShowSlidersOnly()
        {
            tabControl.SelectedTab = tabSliders;
            tabControl.TabPages.Remove(tabGeneral);
            tabControl.TabPages.Remove(tabManControl);
            this.Text = Nordanix.ResourceReader.Resources.Text.GetText("FilterSettings");
            rbEm.Checked = true;
        }

        /// <summary>
        /// Opens the sliders page, switches to the emission pool when the detected slide is an
        /// emission type, and adds a slide carrying the detected ID. Index 1 is the sliders page
        /// only while the General page is still present.
        /// </summary>
        public void NewSlideFound(FilterCarrier slide)
        {
            ChangeActivePage(1);
            if (slide.Type == FilterType.Emission)
                rbEm.Checked = true;

            AddNewSlide(slide.ID);
            _bNewSlideFound = true;
        }

        /// <summary>
        /// Ignores an index past the last page; for example, with three pages index 3 fails 2 &lt;
        /// 3 and nothing changes. tabControl1_Click is called directly because setting SelectedTab
        /// in code does not raise Click, and that handler builds the slide tree.
        /// </summary>
        private void ChangeActivePage(int index)
        {
            if (tabControl.TabPages.Count - 1 < index)
                return;

            tabControl.SelectedTab = tabControl.TabPages[index];
            tabControl1_Click(tabControl, new EventArgs());
        }

        #region ChildModules
        /// <summary>
        /// Disposes the designer container, which owns toolTip1; the lazily created _timer is not
        /// added to it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.txtAlias = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.lboxFeat = new System.Windows.Forms.ListBox();
            this.tbPic = new System.Windows.Forms.TextBox();
            this.tbFW = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.tbType = new System.Windows.Forms.TextBox();
            this.tbSN = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tbInstrName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabSliders = new System.Windows.Forms.TabPage();
            this.pctHelp = new System.Windows.Forms.PictureBox();
            this.btnImportSlider = new System.Windows.Forms.Button();
            this.btnExportSlider = new System.Windows.Forms.Button();
            this.btnImportSliders = new System.Windows.Forms.Button();
            this.btnExportSliders = new System.Windows.Forms.Button();
            this.btnRemoveSlider = new System.Windows.Forms.Button();
            this.btnAddSlider = new System.Windows.Forms.Button();
            this.rbEm = new System.Windows.Forms.RadioButton();
            this.rbEx = new System.Windows.Forms.RadioButton();
            this.tvCarriers = new System.Windows.Forms.TreeView();
            this.contextMenuTree = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.tabManControl = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkbPltContr = new System.Windows.Forms.CheckBox();
            this.bntEmL = new System.Windows.Forms.Button();
            this.bntEmE = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.bntExL = new System.Windows.Forms.Button();
            this.bntExE = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.bntPL = new System.Windows.Forms.Button();
            this.bntPE = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.btShake = new System.Windows.Forms.Button();
            this.tbDur = new System.Windows.Forms.TextBox();
            this.cbIntens = new System.Windows.Forms.ComboBox();
            this.cbMode = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.tbCurTemp = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.btSetTemp = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.tbSetTemp = new System.Windows.Forms.TextBox();
            this.tabAdvControl = new System.Windows.Forms.TabPage();
            this.chkbAbsMove = new System.Windows.Forms.CheckBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label24 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.tbTrCurPos = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.rbShuttTr = new System.Windows.Forms.RadioButton();
            this.rbLedTr = new System.Windows.Forms.RadioButton();
            this.rbEmTr = new System.Windows.Forms.RadioButton();
            this.rbExTr = new System.Windows.Forms.RadioButton();
            this.rbZTr = new System.Windows.Forms.RadioButton();
            this.rbYTr = new System.Windows.Forms.RadioButton();
            this.rbXTr = new System.Windows.Forms.RadioButton();
            this.btnInitTr = new System.Windows.Forms.Button();
            this.label20 = new System.Windows.Forms.Label();
            this.tabEeprom = new System.Windows.Forms.TabPage();
            this.numericValue = new Nordanix.Controls.UserEditNumericUpDown();
            this.btnFWUpdate = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbtnStandE = new System.Windows.Forms.RadioButton();
            this.rbtnExtE = new System.Windows.Forms.RadioButton();
            this.rbtnWord = new System.Windows.Forms.RadioButton();
            this.rbtnByte = new System.Windows.Forms.RadioButton();
            this.numericAddres = new System.Windows.Forms.NumericUpDown();
            this.label25 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.btnWrite = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabSliders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctHelp)).BeginInit();
            this.tabManControl.SuspendLayout();
            this.tabAdvControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.tabEeprom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericValue)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericAddres)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(272, 337);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 24);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabSliders);
            this.tabControl.Controls.Add(this.tabManControl);
            this.tabControl.Controls.Add(this.tabAdvControl);
            this.tabControl.Controls.Add(this.tabEeprom);
            this.tabControl.Location = new System.Drawing.Point(8, 17);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(520, 312);
            this.tabControl.TabIndex = 5;
            this.tabControl.Click += new System.EventHandler(this.tabControl1_Click);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.txtAlias);
            this.tabGeneral.Controls.Add(this.label26);
            this.tabGeneral.Controls.Add(this.lboxFeat);
            this.tabGeneral.Controls.Add(this.tbPic);
            this.tabGeneral.Controls.Add(this.tbFW);
            this.tabGeneral.Controls.Add(this.label19);
            this.tabGeneral.Controls.Add(this.label18);
            this.tabGeneral.Controls.Add(this.tbType);
            this.tabGeneral.Controls.Add(this.tbSN);
            this.tabGeneral.Controls.Add(this.label7);
            this.tabGeneral.Controls.Add(this.label6);
            this.tabGeneral.Controls.Add(this.label5);
            this.tabGeneral.Controls.Add(this.tbInstrName);
            this.tabGeneral.Controls.Add(this.label4);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(512, 286);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            // 
            // txtAlias
            // 
            this.txtAlias.Location = new System.Drawing.Point(120, 10);
            this.txtAlias.Name = "txtAlias";
            this.txtAlias.Size = new System.Drawing.Size(152, 20);
            this.txtAlias.TabIndex = 22;
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(8, 3);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(104, 32);
            this.label26.TabIndex = 21;
            this.label26.Text = "AliasName";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lboxFeat
            // 
            this.lboxFeat.IntegralHeight = false;
            this.lboxFeat.Location = new System.Drawing.Point(312, 45);
            this.lboxFeat.Name = "lboxFeat";
            this.lboxFeat.Size = new System.Drawing.Size(184, 160);
            this.lboxFeat.TabIndex = 20;
            // 
            // tbPic
            // 
            this.tbPic.Enabled = false;
            this.tbPic.Location = new System.Drawing.Point(120, 185);
            this.tbPic.Name = "tbPic";
            this.tbPic.Size = new System.Drawing.Size(152, 20);
            this.tbPic.TabIndex = 19;
            // 
            // tbFW
            // 
            this.tbFW.Enabled = false;
            this.tbFW.Location = new System.Drawing.Point(120, 150);
            this.tbFW.Name = "tbFW";
            this.tbFW.Size = new System.Drawing.Size(152, 20);
            this.tbFW.TabIndex = 18;
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(8, 178);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(104, 32);
            this.label19.TabIndex = 17;
            this.label19.Text = "PIC";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(8, 143);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(104, 32);
            this.label18.TabIndex = 16;
            this.label18.Text = "Firmware";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbType
            // 
            this.tbType.Enabled = false;
            this.tbType.Location = new System.Drawing.Point(120, 115);
            this.tbType.Name = "tbType";
            this.tbType.Size = new System.Drawing.Size(152, 20);
            this.tbType.TabIndex = 15;
            // 
            // tbSN
            // 
            this.tbSN.Enabled = false;
            this.tbSN.Location = new System.Drawing.Point(120, 80);
            this.tbSN.Name = "tbSN";
            this.tbSN.Size = new System.Drawing.Size(152, 20);
            this.tbSN.TabIndex = 14;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(312, 18);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(104, 16);
            this.label7.TabIndex = 13;
            this.label7.Text = "Features";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 108);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(104, 32);
            this.label6.TabIndex = 10;
            this.label6.Text = "InstrumentType";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 73);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(104, 32);
            this.label5.TabIndex = 11;
            this.label5.Text = "SerialNumber:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbInstrName
            // 
            this.tbInstrName.Enabled = false;
            this.tbInstrName.Location = new System.Drawing.Point(120, 45);
            this.tbInstrName.Name = "tbInstrName";
            this.tbInstrName.Size = new System.Drawing.Size(152, 20);
            this.tbInstrName.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(104, 32);
            this.label4.TabIndex = 5;
            this.label4.Text = "InstrumentName";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabSliders
            // 
            this.tabSliders.Controls.Add(this.btnImportSlider);
            this.tabSliders.Controls.Add(this.btnExportSlider);
            this.tabSliders.Controls.Add(this.btnImportSliders);
            this.tabSliders.Controls.Add(this.btnExportSliders);
            this.tabSliders.Controls.Add(this.btnRemoveSlider);
            this.tabSliders.Controls.Add(this.btnAddSlider);
            this.tabSliders.Controls.Add(this.rbEm);
            this.tabSliders.Controls.Add(this.rbEx);
            this.tabSliders.Controls.Add(this.tvCarriers);
            this.tabSliders.Location = new System.Drawing.Point(4, 22);
            this.tabSliders.Name = "tabSliders";
            this.tabSliders.Size = new System.Drawing.Size(512, 286);
            this.tabSliders.TabIndex = 2;
            this.tabSliders.Text = "FilterSliders";
            // 
            // pctHelp
            // 
            this.pctHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pctHelp.BackColor = System.Drawing.Color.Transparent;
            this.pctHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pctHelp.Image = global::Apex.Device.Properties.Resources.helpH;
            this.pctHelp.Location = new System.Drawing.Point(497, 3);
            this.pctHelp.Margin = new System.Windows.Forms.Padding(0);
            this.pctHelp.Name = "pctHelp";
            this.pctHelp.Size = new System.Drawing.Size(32, 32);
            this.pctHelp.TabIndex = 10;
            this.pctHelp.TabStop = false;
            this.pctHelp.Click += new System.EventHandler(this.pctHelp_Click);
            // 
            // btnImportSlider
            // 
            this.btnImportSlider.Location = new System.Drawing.Point(8, 160);
            this.btnImportSlider.Name = "btnImportSlider";
            this.btnImportSlider.Size = new System.Drawing.Size(92, 30);
            this.btnImportSlider.TabIndex = 9;
            this.btnImportSlider.Text = "SliderImportButton";
            this.toolTip1.SetToolTip(this.btnImportSlider, "ToolTipSliderImportButton");
            this.btnImportSlider.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // btnExportSlider
            // 
            this.btnExportSlider.Location = new System.Drawing.Point(8, 120);
            this.btnExportSlider.Name = "btnExportSlider";
            this.btnExportSlider.Size = new System.Drawing.Size(92, 30);
            this.btnExportSlider.TabIndex = 8;
            this.btnExportSlider.Text = "SliderExportButton";
            this.toolTip1.SetToolTip(this.btnExportSlider, "ToolTipSliderExportButton");
            this.btnExportSlider.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // btnImportSliders
            // 
            this.btnImportSliders.Location = new System.Drawing.Point(8, 200);
            this.btnImportSliders.Name = "btnImportSliders";
            this.btnImportSliders.Size = new System.Drawing.Size(92, 30);
            this.btnImportSliders.TabIndex = 7;
            this.btnImportSliders.Text = "SliderImportAllButton";
            this.toolTip1.SetToolTip(this.btnImportSliders, "ToolTipSliderImportAllButton");
            this.btnImportSliders.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // btnExportSliders
            // 
            this.btnExportSliders.Location = new System.Drawing.Point(8, 240);
            this.btnExportSliders.Name = "btnExportSliders";
            this.btnExportSliders.Size = new System.Drawing.Size(92, 30);
            this.btnExportSliders.TabIndex = 6;
            this.btnExportSliders.Text = "SliderExportAllButton";
            this.toolTip1.SetToolTip(this.btnExportSliders, "ToolTipSliderExportAllButton");
            this.btnExportSliders.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // btnRemoveSlider
            // 
            this.btnRemoveSlider.Location = new System.Drawing.Point(8, 80);
            this.btnRemoveSlider.Name = "btnRemoveSlider";
            this.btnRemoveSlider.Size = new System.Drawing.Size(92, 30);
            this.btnRemoveSlider.TabIndex = 5;
            this.btnRemoveSlider.Text = "SliderRemoveButton";
            this.toolTip1.SetToolTip(this.btnRemoveSlider, "ToolTipSliderRemoveButton");
            this.btnRemoveSlider.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // btnAddSlider
            // 
            this.btnAddSlider.Location = new System.Drawing.Point(8, 40);
            this.btnAddSlider.Name = "btnAddSlider";
            this.btnAddSlider.Size = new System.Drawing.Size(92, 30);
            this.btnAddSlider.TabIndex = 4;
            this.btnAddSlider.Text = "SliderAddButton";
            this.toolTip1.SetToolTip(this.btnAddSlider, "ToolTipSliderAddButton");
            this.btnAddSlider.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // rbEm
            // 
            this.rbEm.Location = new System.Drawing.Point(112, 8);
            this.rbEm.Name = "rbEm";
            this.rbEm.Size = new System.Drawing.Size(104, 24);
            this.rbEm.TabIndex = 3;
            this.rbEm.Text = "Emission";
            this.rbEm.CheckedChanged += new System.EventHandler(this.rbExEm_CheckedChanged);
            // 
            // rbEx
            // 
            this.rbEx.Location = new System.Drawing.Point(8, 8);
            this.rbEx.Name = "rbEx";
            this.rbEx.Size = new System.Drawing.Size(96, 24);
            this.rbEx.TabIndex = 2;
            this.rbEx.Text = "Excitation";
            this.rbEx.CheckedChanged += new System.EventHandler(this.rbExEm_CheckedChanged);
            // 
            // tvCarriers
            // 
            this.tvCarriers.ContextMenu = this.contextMenuTree;
            this.tvCarriers.HideSelection = false;
            this.tvCarriers.Location = new System.Drawing.Point(112, 40);
            this.tvCarriers.Name = "tvCarriers";
            this.tvCarriers.Size = new System.Drawing.Size(144, 230);
            this.tvCarriers.TabIndex = 1;
            this.tvCarriers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvCarriers_AfterSelect);
            this.tvCarriers.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvCarriers_MouseDown);
            // 
            // contextMenuTree
            // 
            this.contextMenuTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3,
            this.menuItem4,
            this.menuItem5,
            this.menuItem6});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "SliderAddButton";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "SliderRemoveButton";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "SliderExportAllButton";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.Text = "SliderImportAllButton";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "SliderExportButton";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 5;
            this.menuItem6.Text = "SliderImportButton";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // tabManControl
            // 
            this.tabManControl.Controls.Add(this.label2);
            this.tabManControl.Controls.Add(this.label1);
            this.tabManControl.Controls.Add(this.chkbPltContr);
            this.tabManControl.Controls.Add(this.bntEmL);
            this.tabManControl.Controls.Add(this.bntEmE);
            this.tabManControl.Controls.Add(this.label17);
            this.tabManControl.Controls.Add(this.bntExL);
            this.tabManControl.Controls.Add(this.bntExE);
            this.tabManControl.Controls.Add(this.label16);
            this.tabManControl.Controls.Add(this.bntPL);
            this.tabManControl.Controls.Add(this.bntPE);
            this.tabManControl.Controls.Add(this.label15);
            this.tabManControl.Controls.Add(this.btShake);
            this.tabManControl.Controls.Add(this.tbDur);
            this.tabManControl.Controls.Add(this.cbIntens);
            this.tabManControl.Controls.Add(this.cbMode);
            this.tabManControl.Controls.Add(this.label14);
            this.tabManControl.Controls.Add(this.label13);
            this.tabManControl.Controls.Add(this.label12);
            this.tabManControl.Controls.Add(this.label11);
            this.tabManControl.Controls.Add(this.tbCurTemp);
            this.tabManControl.Controls.Add(this.label10);
            this.tabManControl.Controls.Add(this.label9);
            this.tabManControl.Controls.Add(this.btSetTemp);
            this.tabManControl.Controls.Add(this.label8);
            this.tabManControl.Controls.Add(this.tbSetTemp);
            this.tabManControl.Location = new System.Drawing.Point(4, 22);
            this.tabManControl.Name = "tabManControl";
            this.tabManControl.Size = new System.Drawing.Size(512, 286);
            this.tabManControl.TabIndex = 3;
            this.tabManControl.Text = "ManualControl";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(168, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.TabIndex = 25;
            this.label2.Text = "StringDegreeCelcsius";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(168, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(26, 16);
            this.label1.TabIndex = 24;
            this.label1.Text = "StringDegreeCelcsius";
            // 
            // chkbPltContr
            // 
            this.chkbPltContr.Location = new System.Drawing.Point(296, 72);
            this.chkbPltContr.Name = "chkbPltContr";
            this.chkbPltContr.Size = new System.Drawing.Size(176, 32);
            this.chkbPltContr.TabIndex = 23;
            this.chkbPltContr.Text = "CheckPlateInsertedBeforeRead";
            this.chkbPltContr.CheckedChanged += new System.EventHandler(this.chkbPltContr_CheckedChanged);
            // 
            // bntEmL
            // 
            this.bntEmL.Location = new System.Drawing.Point(384, 224);
            this.bntEmL.Name = "bntEmL";
            this.bntEmL.Size = new System.Drawing.Size(72, 24);
            this.bntEmL.TabIndex = 22;
            this.bntEmL.Text = "Load";
            this.bntEmL.Click += new System.EventHandler(this.bntEmL_Click);
            // 
            // bntEmE
            // 
            this.bntEmE.Location = new System.Drawing.Point(296, 224);
            this.bntEmE.Name = "bntEmE";
            this.bntEmE.Size = new System.Drawing.Size(72, 24);
            this.bntEmE.TabIndex = 21;
            this.bntEmE.Text = "Eject";
            this.bntEmE.Click += new System.EventHandler(this.bntEmE_Click);
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(256, 200);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(200, 16);
            this.label17.TabIndex = 20;
            this.label17.Text = "EmissionSliderControl";
            // 
            // bntExL
            // 
            this.bntExL.Location = new System.Drawing.Point(384, 160);
            this.bntExL.Name = "bntExL";
            this.bntExL.Size = new System.Drawing.Size(72, 24);
            this.bntExL.TabIndex = 19;
            this.bntExL.Text = "Load";
            this.bntExL.Click += new System.EventHandler(this.bntExL_Click);
            // 
            // bntExE
            // 
            this.bntExE.Location = new System.Drawing.Point(296, 160);
            this.bntExE.Name = "bntExE";
            this.bntExE.Size = new System.Drawing.Size(72, 24);
            this.bntExE.TabIndex = 18;
            this.bntExE.Text = "Eject";
            this.bntExE.Click += new System.EventHandler(this.bntExE_Click);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(256, 136);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(208, 16);
            this.label16.TabIndex = 17;
            this.label16.Text = "ExcitationSliderControl";
            // 
            // bntPL
            // 
            this.bntPL.Location = new System.Drawing.Point(384, 40);
            this.bntPL.Name = "bntPL";
            this.bntPL.Size = new System.Drawing.Size(72, 24);
            this.bntPL.TabIndex = 16;
            this.bntPL.Text = "Load";
            this.bntPL.Click += new System.EventHandler(this.bntPL_Click);
            // 
            // bntPE
            // 
            this.bntPE.Location = new System.Drawing.Point(296, 40);
            this.bntPE.Name = "bntPE";
            this.bntPE.Size = new System.Drawing.Size(72, 24);
            this.bntPE.TabIndex = 15;
            this.bntPE.Text = "Eject";
            this.bntPE.Click += new System.EventHandler(this.bntPE_Click);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(256, 16);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(208, 16);
            this.label15.TabIndex = 14;
            this.label15.Text = "PlateControl";
            // 
            // btShake
            // 
            this.btShake.Location = new System.Drawing.Point(120, 224);
            this.btShake.Name = "btShake";
            this.btShake.Size = new System.Drawing.Size(88, 24);
            this.btShake.TabIndex = 13;
            this.btShake.Text = "Shake";
            this.btShake.Click += new System.EventHandler(this.btShake_Click);
            // 
            // tbDur
            // 
            this.tbDur.Location = new System.Drawing.Point(120, 192);
            this.tbDur.Name = "tbDur";
            this.tbDur.Size = new System.Drawing.Size(88, 20);
            this.tbDur.TabIndex = 12;
            // 
            // cbIntens
            // 
            this.cbIntens.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbIntens.Location = new System.Drawing.Point(120, 160);
            this.cbIntens.Name = "cbIntens";
            this.cbIntens.Size = new System.Drawing.Size(88, 21);
            this.cbIntens.TabIndex = 11;
            // 
            // cbMode
            // 
            this.cbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMode.Location = new System.Drawing.Point(120, 128);
            this.cbMode.Name = "cbMode";
            this.cbMode.Size = new System.Drawing.Size(88, 21);
            this.cbMode.TabIndex = 10;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(48, 195);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(80, 16);
            this.label14.TabIndex = 9;
            this.label14.Text = "DurationInS";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(48, 163);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(48, 16);
            this.label13.TabIndex = 8;
            this.label13.Text = "Intensity";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(48, 131);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(48, 16);
            this.label12.TabIndex = 7;
            this.label12.Text = "Mode";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 104);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(120, 16);
            this.label11.TabIndex = 6;
            this.label11.Text = "ShakeControl";
            // 
            // tbCurTemp
            // 
            this.tbCurTemp.Location = new System.Drawing.Point(120, 40);
            this.tbCurTemp.Name = "tbCurTemp";
            this.tbCurTemp.ReadOnly = true;
            this.tbCurTemp.Size = new System.Drawing.Size(45, 20);
            this.tbCurTemp.TabIndex = 5;
            this.tbCurTemp.Text = "0";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(48, 43);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(56, 16);
            this.label10.TabIndex = 4;
            this.label10.Text = "Current";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(48, 75);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(64, 16);
            this.label9.TabIndex = 3;
            this.label9.Text = "ToSet";
            // 
            // btSetTemp
            // 
            this.btSetTemp.Location = new System.Drawing.Point(191, 69);
            this.btSetTemp.Name = "btSetTemp";
            this.btSetTemp.Size = new System.Drawing.Size(46, 24);
            this.btSetTemp.TabIndex = 2;
            this.btSetTemp.Text = "Set";
            this.btSetTemp.Click += new System.EventHandler(this.btSetTemp_Click);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(120, 16);
            this.label8.TabIndex = 1;
            this.label8.Text = "TemperatureControl";
            // 
            // tbSetTemp
            // 
            this.tbSetTemp.Location = new System.Drawing.Point(120, 72);
            this.tbSetTemp.Name = "tbSetTemp";
            this.tbSetTemp.Size = new System.Drawing.Size(45, 20);
            this.tbSetTemp.TabIndex = 0;
            this.tbSetTemp.Text = "0";
            // 
            // tabAdvControl
            // 
            this.tabAdvControl.Controls.Add(this.chkbAbsMove);
            this.tabAdvControl.Controls.Add(this.numericUpDown1);
            this.tabAdvControl.Controls.Add(this.label24);
            this.tabAdvControl.Controls.Add(this.label23);
            this.tabAdvControl.Controls.Add(this.button1);
            this.tabAdvControl.Controls.Add(this.tbTrCurPos);
            this.tabAdvControl.Controls.Add(this.label21);
            this.tabAdvControl.Controls.Add(this.rbShuttTr);
            this.tabAdvControl.Controls.Add(this.rbLedTr);
            this.tabAdvControl.Controls.Add(this.rbEmTr);
            this.tabAdvControl.Controls.Add(this.rbExTr);
            this.tabAdvControl.Controls.Add(this.rbZTr);
            this.tabAdvControl.Controls.Add(this.rbYTr);
            this.tabAdvControl.Controls.Add(this.rbXTr);
            this.tabAdvControl.Controls.Add(this.btnInitTr);
            this.tabAdvControl.Controls.Add(this.label20);
            this.tabAdvControl.Location = new System.Drawing.Point(4, 22);
            this.tabAdvControl.Name = "tabAdvControl";
            this.tabAdvControl.Size = new System.Drawing.Size(512, 286);
            this.tabAdvControl.TabIndex = 4;
            this.tabAdvControl.Text = "TransportControl";
            this.tabAdvControl.Enter += new System.EventHandler(this.tabAdvControl_Enter);
            // 
            // chkbAbsMove
            // 
            this.chkbAbsMove.Location = new System.Drawing.Point(192, 168);
            this.chkbAbsMove.Name = "chkbAbsMove";
            this.chkbAbsMove.Size = new System.Drawing.Size(280, 48);
            this.chkbAbsMove.TabIndex = 17;
            this.chkbAbsMove.Text = "TransportAbsMove";
            this.chkbAbsMove.CheckedChanged += new System.EventHandler(this.chkbAbsMove_CheckedChanged);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(312, 128);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(120, 20);
            this.numericUpDown1.TabIndex = 16;
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(440, 128);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(48, 23);
            this.label24.TabIndex = 15;
            this.label24.Text = "InSteps";
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(440, 88);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(48, 23);
            this.label23.TabIndex = 14;
            this.label23.Text = "InSteps";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(192, 128);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 24);
            this.button1.TabIndex = 12;
            this.button1.Text = "Move";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tbTrCurPos
            // 
            this.tbTrCurPos.Enabled = false;
            this.tbTrCurPos.Location = new System.Drawing.Point(312, 88);
            this.tbTrCurPos.Name = "tbTrCurPos";
            this.tbTrCurPos.Size = new System.Drawing.Size(112, 20);
            this.tbTrCurPos.TabIndex = 10;
            this.tbTrCurPos.Text = "0";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(192, 88);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(112, 16);
            this.label21.TabIndex = 9;
            this.label21.Text = "CurrentPosition";
            // 
            // rbShuttTr
            // 
            this.rbShuttTr.Location = new System.Drawing.Point(48, 232);
            this.rbShuttTr.Name = "rbShuttTr";
            this.rbShuttTr.Size = new System.Drawing.Size(128, 24);
            this.rbShuttTr.TabIndex = 8;
            this.rbShuttTr.Text = "ShutterTransport";
            this.rbShuttTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbLedTr
            // 
            this.rbLedTr.Location = new System.Drawing.Point(48, 200);
            this.rbLedTr.Name = "rbLedTr";
            this.rbLedTr.Size = new System.Drawing.Size(128, 24);
            this.rbLedTr.TabIndex = 7;
            this.rbLedTr.Text = "LedTransport";
            this.rbLedTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbEmTr
            // 
            this.rbEmTr.Location = new System.Drawing.Point(48, 168);
            this.rbEmTr.Name = "rbEmTr";
            this.rbEmTr.Size = new System.Drawing.Size(128, 24);
            this.rbEmTr.TabIndex = 6;
            this.rbEmTr.Text = "EmSliderTransport";
            this.rbEmTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbExTr
            // 
            this.rbExTr.Location = new System.Drawing.Point(48, 136);
            this.rbExTr.Name = "rbExTr";
            this.rbExTr.Size = new System.Drawing.Size(128, 24);
            this.rbExTr.TabIndex = 5;
            this.rbExTr.Text = "ExSliderTransport";
            this.rbExTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbZTr
            // 
            this.rbZTr.Location = new System.Drawing.Point(48, 104);
            this.rbZTr.Name = "rbZTr";
            this.rbZTr.Size = new System.Drawing.Size(128, 24);
            this.rbZTr.TabIndex = 4;
            this.rbZTr.Text = "ZTransport";
            this.rbZTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbYTr
            // 
            this.rbYTr.Location = new System.Drawing.Point(48, 72);
            this.rbYTr.Name = "rbYTr";
            this.rbYTr.Size = new System.Drawing.Size(128, 24);
            this.rbYTr.TabIndex = 3;
            this.rbYTr.Text = "YTransport";
            this.rbYTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbXTr
            // 
            this.rbXTr.Location = new System.Drawing.Point(48, 40);
            this.rbXTr.Name = "rbXTr";
            this.rbXTr.Size = new System.Drawing.Size(128, 24);
            this.rbXTr.TabIndex = 2;
            this.rbXTr.Text = "XTransport";
            this.rbXTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // btnInitTr
            // 
            this.btnInitTr.Location = new System.Drawing.Point(192, 40);
            this.btnInitTr.Name = "btnInitTr";
            this.btnInitTr.Size = new System.Drawing.Size(75, 23);
            this.btnInitTr.TabIndex = 1;
            this.btnInitTr.Text = "Init";
            this.btnInitTr.Click += new System.EventHandler(this.btnInitTr_Click);
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(16, 16);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(160, 16);
            this.label20.TabIndex = 0;
            this.label20.Text = "TransportSelection";
            // 
            // tabEeprom
            // 
            this.tabEeprom.Controls.Add(this.numericValue);
            this.tabEeprom.Controls.Add(this.btnFWUpdate);
            this.tabEeprom.Controls.Add(this.groupBox1);
            this.tabEeprom.Controls.Add(this.rbtnWord);
            this.tabEeprom.Controls.Add(this.rbtnByte);
            this.tabEeprom.Controls.Add(this.numericAddres);
            this.tabEeprom.Controls.Add(this.label25);
            this.tabEeprom.Controls.Add(this.label22);
            this.tabEeprom.Controls.Add(this.btnWrite);
            this.tabEeprom.Controls.Add(this.btnRead);
            this.tabEeprom.Location = new System.Drawing.Point(4, 22);
            this.tabEeprom.Name = "tabEeprom";
            this.tabEeprom.Size = new System.Drawing.Size(512, 286);
            this.tabEeprom.TabIndex = 5;
            this.tabEeprom.Text = "FirmwareSettings";
            // 
            // numericValue
            // 
            this.numericValue.Location = new System.Drawing.Point(80, 112);
            this.numericValue.Name = "numericValue";
            this.numericValue.Size = new System.Drawing.Size(100, 20);
            this.numericValue.TabIndex = 14;
            // 
            // btnFWUpdate
            // 
            this.btnFWUpdate.Location = new System.Drawing.Point(16, 176);
            this.btnFWUpdate.Name = "btnFWUpdate";
            this.btnFWUpdate.Size = new System.Drawing.Size(104, 24);
            this.btnFWUpdate.TabIndex = 13;
            this.btnFWUpdate.Text = "UpdateFirmware";
            this.btnFWUpdate.Click += new System.EventHandler(this.btnFWUpdate_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbtnStandE);
            this.groupBox1.Controls.Add(this.rbtnExtE);
            this.groupBox1.Location = new System.Drawing.Point(16, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(312, 48);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "EepromType";
            // 
            // rbtnStandE
            // 
            this.rbtnStandE.Location = new System.Drawing.Point(8, 16);
            this.rbtnStandE.Name = "rbtnStandE";
            this.rbtnStandE.Size = new System.Drawing.Size(136, 24);
            this.rbtnStandE.TabIndex = 6;
            this.rbtnStandE.Text = "DeviceEeprom";
            // 
            // rbtnExtE
            // 
            this.rbtnExtE.Location = new System.Drawing.Point(160, 16);
            this.rbtnExtE.Name = "rbtnExtE";
            this.rbtnExtE.Size = new System.Drawing.Size(136, 24);
            this.rbtnExtE.TabIndex = 7;
            this.rbtnExtE.Text = "PicEeprom";
            // 
            // rbtnWord
            // 
            this.rbtnWord.Location = new System.Drawing.Point(192, 112);
            this.rbtnWord.Name = "rbtnWord";
            this.rbtnWord.Size = new System.Drawing.Size(104, 24);
            this.rbtnWord.TabIndex = 10;
            this.rbtnWord.Text = "Word";
            this.rbtnWord.CheckedChanged += new System.EventHandler(this.rbtnByteWord_CheckedChanged);
            // 
            // rbtnByte
            // 
            this.rbtnByte.Location = new System.Drawing.Point(192, 72);
            this.rbtnByte.Name = "rbtnByte";
            this.rbtnByte.Size = new System.Drawing.Size(104, 24);
            this.rbtnByte.TabIndex = 9;
            this.rbtnByte.Text = "Byte";
            this.rbtnByte.CheckedChanged += new System.EventHandler(this.rbtnByteWord_CheckedChanged);
            // 
            // numericAddres
            // 
            this.numericAddres.Location = new System.Drawing.Point(80, 72);
            this.numericAddres.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericAddres.Name = "numericAddres";
            this.numericAddres.Size = new System.Drawing.Size(100, 20);
            this.numericAddres.TabIndex = 8;
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(16, 112);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(64, 23);
            this.label25.TabIndex = 3;
            this.label25.Text = "Value";
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(16, 72);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(64, 23);
            this.label22.TabIndex = 2;
            this.label22.Text = "Address";
            // 
            // btnWrite
            // 
            this.btnWrite.Location = new System.Drawing.Point(304, 112);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(75, 23);
            this.btnWrite.TabIndex = 1;
            this.btnWrite.Text = "Write";
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // btnRead
            // 
            this.btnRead.Location = new System.Drawing.Point(304, 72);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(75, 23);
            this.btnRead.TabIndex = 0;
            this.btnRead.Text = "Read";
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(360, 337);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 24);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(448, 337);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(80, 24);
            this.btnApply.TabIndex = 7;
            this.btnApply.Text = "Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // MainDeviceSettings
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(538, 370);
            this.Controls.Add(this.pctHelp);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainDeviceSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InstrumentSettings";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainDeviceSettings_Closing);
            this.Load += new System.EventHandler(this.MainDeviceSettings_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainDeviceSettings_KeyDown);
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.tabSliders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctHelp)).EndInit();
            this.tabManControl.ResumeLayout(false);
            this.tabManControl.PerformLayout();
            this.tabAdvControl.ResumeLayout(false);
            this.tabAdvControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.tabEeprom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericValue)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericAddres)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region General handling

        /// <summary>
        /// When Apply is enabled the pending changes are applied first. If the new-slide flag
        /// changes during that apply, OK returns without closing the dialog.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (btnApply.Enabled)
            {
                bool newSlide = _bNewSlideFound;
                ApplySettings();
                if (newSlide != _bNewSlideFound)
                    return;
            }

            // Shows a warning, with a "show again" option, when the instrument was connected on
            // open but is now disconnected.
            if (_wasConnect && _instr.Connected == false)
                ShowAgainMsg.Show("WarningIfSimulatedText", "WarningText", "ShowWarningIfSimulated");
            DialogResult = DialogResult.OK;

        }

        /// <summary>
        /// With unapplied changes, Yes applies them and closes with OK, No falls through and closes
        /// with Cancel, discarding the working copies, and Cancel leaves the dialog open.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            if (btnApply.Enabled)
            {
                DialogResult dr = MessageBox.Show(PropertieClass.GetText("SaveChangesDialogText"),
                    PropertieClass.GetText("Message"), MessageBoxButtons.YesNoCancel);

                if (dr == DialogResult.Yes)
                {
                    ApplySettings();
                    this.DialogResult = DialogResult.OK;
                    return;
                }
                else if (dr == DialogResult.Cancel)
                    return;
            }
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Fills the read-only information, the shake choices and the transport radio tags, and
        /// wires the handlers that must not run during designer setup. Setting chkbPltContr.Checked
        /// here raises its handler when the configured value is true, which writes that same value
        /// back.
        /// </summary>
        private void MainDeviceSettings_Load(object sender, System.EventArgs e)
        {
            LoadInstrInfos();
            _wasConnect = _instr.Connected;
            // The literal item texts are later parsed case-insensitively as ShakeTypes and
            // ShakeIntensity member names in btShake_Click, so they must match those enums.
            cbMode.Items.Add("Linear");
            cbMode.Items.Add("Orbital");
            cbMode.Items.Add("Squared");
            cbMode.SelectedIndex = 0;
            cbIntens.Items.Add("Low");
            cbIntens.Items.Add("Medium");
            cbIntens.Items.Add("High");
            cbIntens.SelectedIndex = 0;
            tbDur.Text = "5";

            chkbPltContr.Checked = _instr.FluoroConfig.PlateControl;

            // The tags carry the FluoroTransports value that rbTranport_CheckedChanged copies into
            // _curTransSelection.
            rbXTr.Tag = FluoroTransports.X;
            rbYTr.Tag = FluoroTransports.Y;
            rbZTr.Tag = FluoroTransports.Z;
            rbExTr.Tag = FluoroTransports.A;
            rbEmTr.Tag = FluoroTransports.B;
            rbLedTr.Tag = FluoroTransports.L;
            rbShuttTr.Tag = FluoroTransports.S;
            // Raises rbTranport_CheckedChanged for X; a position query runs only if X differs from
            // the previous _curTransSelection value.
            rbXTr.Checked = true;
            chkbAbsMove.Checked = false;
            // Called directly because setting Checked to its current value raises no event; this
            // applies the relative range of -1000 to 1000.
            chkbAbsMove_CheckedChanged(null, null);

            rbtnStandE.Checked = true;
            rbtnByte.Checked = true;

            // Wired after the initial setup so temperature polling starts only when the user
            // enters the manual page and stops when it is left.
            tabManControl.Enter += new EventHandler(tabManControl_Enter);
            tabManControl.Leave += new EventHandler(tabManControl_Leave);

            // Subscribed after LoadInstrInfos filled txtAlias, so loading the alias does not
            // enable Apply.
            txtAlias.TextChanged += new EventHandler(txtAlias_TextChanged);

            // The Z transport option is hidden on instruments without one; clearing Checked keeps
            // it from being the selected transport.
            if (!_instr.HasZTrasport)
            {
                rbZTr.Checked = false;
                rbZTr.Visible = false;
            }

            try
            {
                // Any pending instrument error is reported through ShowError instead of stopping
                // the dialog from opening.
                _instr.CheckErrors();
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        /// <summary>
        /// Copies identity and version strings into the General page and builds the localized
        /// feature list.
        /// </summary>
        private void LoadInstrInfos()
        {
            txtAlias.Text = _instr.AliasName;
            tbInstrName.Text = _instr.Name;
            tbSN.Text = _instr.Config.SerialNr;
            tbType.Text = _instr.Config.DeviceType.ToString();
            tbFW.Text = _instr.Config.FWVersion;
            tbPic.Text = _instr.FluoroConfig.PICVersion;

            ArrayList myList = new ArrayList();
            // Keeps every FluoroFeatures value whose bits overlap the configured Features mask. A
            // value defined as 0 never passes, because its AND result is 0.
            foreach (FluoroFeatures ff in System.Enum.GetValues(typeof(FluoroFeatures)))
            {
                if ((ff & _instr.FluoroConfig.Features) != 0)
                    myList.Add(ff.ToString());
            }
            string[] entries = (string[])myList.ToArray(typeof(string));

            // Localizer entries are created between BeginInit and EndInit, and EndInit receives
            // lboxFeat as the list to fill.
            EnumLocalizer.BeginInit(new ArrayList());

            foreach (string s in entries)
            {
                // PathCheck is passed with a trailing space appended, names containing "1536" are
                // left out, and every other name has its leading spaces trimmed.
                if (s == FluoroFeatures.PathCheck.ToString())
                    new EnumLocalizer(s + " ");
                else if (s.IndexOf("1536") == -1)
                    new EnumLocalizer(s.TrimStart(new char[] { ' ' }));
            }
            EnumLocalizer.EndInit(lboxFeat, null);

            // Without installed temperature control the Set button is disabled; tabControl1_Click
            // then skips focusing it.
            if(!_instr.TempControl.Installed)
                 btSetTemp.Enabled = false;
        }

        /// <summary>
        /// Enables Apply, marking the dialog as holding unapplied changes.
        /// </summary>
        private void cbCombo_SelectedValueChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled = true;
        }

        private void btnApply_Click(object sender, System.EventArgs e)
        {
            ApplySettings();
        }

        /// <summary>
        /// Writes the alias and both working pools to the instrument, then disables Apply, which
        /// clears the flag that OK and Cancel check.
        /// </summary>
        private void ApplySettings()
        {
            Trace.WriteLine("Appling settings");
            _instr.AliasName = txtAlias.Text;
            _instr.Config.ExCarrierPool = _ExCollection;
            _instr.Config.EmCarrierPool = _EmCollection;
            btnApply.Enabled = false;
        }

        /// <summary>
        /// Dispatches on the selected page's Name string, so these literals must match the designer
        /// Name values.
        /// </summary>
        private void tabControl1_Click(object sender, System.EventArgs e)
        {
            TabControl tc = (TabControl)sender;
            if (tc.SelectedTab.Name == "tabSliders")
            {
                // Rebuilds the tree from the current pool and selects its first slide, if there is
                // one.
                UpdateTree(null);
            }
            else if (tc.SelectedTab.Name == "tabManControl")
            {
                if (btSetTemp.Enabled)
                    btSetTemp.Focus();
            }
            else if (tc.SelectedTab.Name == "tabAdvControl")
            {
                rbXTr.Focus();
            }
        }
        #endregion

        #region Filter Slider Settings

        // refresh tree and select node
        private void UpdateTree(FilterCarrier toSelect)
        {
            // Rebuilds a two-level tree: one root per carrier tagged with the FilterCarrier, and
            // one child per slot tagged with the MeasFilter from the carrier's indexer. The node
            // to reselect is found by ID, not by reference. For example, passing a new slide with
            // ID 7 selects the root whose carrier has ID 7.
            TreeNode selNode = null;

            tvCarriers.Nodes.Clear();
            // go throug all slides...
            foreach (FilterCarrier fc in _selectedCollection)
            {
                TreeNode n = tvCarriers.Nodes.Add(fc.Name);
                if (toSelect != null && (toSelect.ID == fc.ID))
                    selNode = n;
                n.Tag = fc;
                // ...and create subnodes for FilterEntities
                for (uint i = 0; i < fc.MaxCount; i++)
                {
                    // Children cover every slot from 0 to MaxCount - 1, so empty slots also appear
                    // under their carrier.
                    TreeNode t = n.Nodes.Add(fc[i].Name);
                    t.Tag = fc[i];
                }
            }
            // Setting SelectedNode raises AfterSelect, which loads the grid. The calls after this
            // block also cover an empty pool, where nothing is selected and the grid must be
            // cleared.
            if (_selectedCollection.Count > 0)
            {
                if (selNode != null)
                    tvCarriers.SelectedNode = selNode;
                else
                    tvCarriers.SelectedNode = tvCarriers.Nodes[0];
                tvCarriers.Focus();
            }
            LoadPropertyGrid();
            RefreshUI();
        }

        /// <summary>
        /// Each new selection replaces the grid's property list and recomputes which slide actions
        /// are allowed.
        /// </summary>
        private void tvCarriers_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            LoadPropertyGrid();
            RefreshUI();
        }

        /// <summary>
        /// Both radio buttons share this handler and it fires for the button being unchecked too.
        /// The Checked test lets only the newly checked button act, so switching Ex to Em rebuilds
        /// the tree once.
        /// </summary>
        private void rbExEm_CheckedChanged(object sender, System.EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked && tabControl.SelectedTab.Name == "tabSliders")
            {
                _selectedCollection = rb.Name == rbEx.Name ? _ExCollection : _EmCollection;
                UpdateTree(null);
            }
        }

        /// <summary>
        /// Appends a slide via AddNew. When id is positive and not already used in the pool, it
        /// becomes both the slide's ID and its name; otherwise the values from AddNew stay. Any
        /// exception, such as AddNew failing, is shown in a message box.
        /// </summary>
        private void AddNewSlide(int id)
        {
            try
            {
                FilterCarrier newSlide = _selectedCollection.AddNew();

                if (id > 0 && _selectedCollection.IsIdFree(id))
                {
                    newSlide.ID = id;
                    newSlide.Name = id.ToString();
                }

                UpdateTree(newSlide);
                // UpdateTree has just selected the new slide, so expanding it shows its filter
                // slots at once.
                tvCarriers.SelectedNode.Expand();
                btnApply.Enabled = true;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// -1 fails the id &gt; 0 test in AddNewSlide, so the slide keeps the ID and name given by
        /// AddNew.
        /// </summary>
        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            AddNewSlide(-1);
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            // Only a carrier node can be removed; with a filter slot selected this does nothing.
            if (tvCarriers.SelectedNode.Tag is FilterCarrier)
            {
                FilterCarrier fc = (FilterCarrier)tvCarriers.SelectedNode.Tag;
                tvCarriers.Nodes.Remove(tvCarriers.SelectedNode);
                _selectedCollection.Remove(fc);
                UpdateTree(null);
                btnApply.Enabled = true;
            }
        }

        /// <summary>
        /// Writes both working pools into one XML file: the excitation pool starts a new data set
        /// and the emission pool is added to it.
        /// </summary>
        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Slide Definition Files (*.xml)|*.xml";
            dlg.InitialDirectory = DirectoryLookup.GetFiltersDir;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                FileInfo f = new FileInfo(dlg.FileName);
                // The chosen folder becomes the starting folder for later slide and filter
                // dialogs.
                DirectoryLookup.GetFiltersDir = f.DirectoryName;  // Remeber new base directory

                // The working pools are written, so unapplied edits shown in the dialog are
                // included.
                DSFilterSlider fs = _EmCollection.Save(_ExCollection.Save(null));
                fs.WriteXml(dlg.FileName);
            }
        }

        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            // Replacing all slides needs confirmation, and the default button is No.
            if (MessageBox.Show(this, Nordanix.ResourceReader.Resources.Text.GetText("ThisActionWillDeleteAllDefinedSlidesAndImportNewSlides") + "\r\n" + Nordanix.ResourceReader.Resources.Text.GetText("DoYouWantToContinue"), Nordanix.ResourceReader.Resources.Text.GetText("Caution"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                return;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Slide Definition Files (*.xml)|*.xml";
            dlg.InitialDirectory = DirectoryLookup.GetFiltersDir;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                FileInfo f = new FileInfo(dlg.FileName);
                DirectoryLookup.GetFiltersDir = f.DirectoryName;  // Remeber new base directory

                DSFilterSlider fs = new DSFilterSlider();
                try
                {
                    fs.ReadXml(dlg.FileName);
                    // The loaded pools replace both working collections; the instrument
                    // configuration receives them only through ApplySettings.
                    _ExCollection = _instr.Config.ExCarrierPool.Load(fs);
                    _EmCollection = _instr.Config.EmCarrierPool.Load(fs);
                    // _selectedCollection still points at the replaced collection, so the checked
                    // radio button is fed to the handler again to re-point it and rebuild the
                    // tree.
                    rbExEm_CheckedChanged(rbEx.Checked ? rbEx : rbEm, null);
                    btnApply.Enabled = true;
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// Exports only the selected slide, located by the selected node's Index in the pool for
        /// the checked radio button; RefreshUI enables this action only when a carrier node is
        /// selected.
        /// </summary>
        private void menuItem5_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Slide Definition Files (*.xml)|*.xml";
            dlg.InitialDirectory = DirectoryLookup.GetFiltersDir;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                FileInfo f = new FileInfo(dlg.FileName);
                DirectoryLookup.GetFiltersDir = f.DirectoryName;  // Remeber new base directory

                DSFilterSlider fs;
                FilterCarrierCollection coll = rbEx.Checked ? _ExCollection : _EmCollection;
                fs = coll.SaveSingle(tvCarriers.SelectedNode.Index, null);
                fs.WriteXml(dlg.FileName);
            }
        }

        /// <summary>
        /// Imports one slide file: the same data set goes to LoadSingle on both working pools, then
        /// the tree is rebuilt from the current pool.
        /// </summary>
        private void menuItem6_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Slide Definition Files (*.xml)|*.xml";
            dlg.InitialDirectory = DirectoryLookup.GetFiltersDir;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                FileInfo f = new FileInfo(dlg.FileName);
                DirectoryLookup.GetFiltersDir = f.DirectoryName;  // Remeber new base directory

                DSFilterSlider fs = new DSFilterSlider();
                try
                {
                    fs.ReadXml(dlg.FileName);
                    _ExCollection.LoadSingle(fs);
                    _EmCollection.LoadSingle(fs);
                    rbExEm_CheckedChanged(rbEx.Checked ? rbEx : rbEm, null);
                    btnApply.Enabled = true;
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// A right click selects the node under the cursor so that the context menu acts on that
        /// node, not on the earlier selection.
        /// </summary>
        private void tvCarriers_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                TreeNode n = tvCarriers.GetNodeAt(e.X, e.Y);
                if (n != null)
                    tvCarriers.SelectedNode = n;
            }
        }

        /// <summary>
        /// Recomputes the enabled state of the slide buttons and their matching context menu
        /// entries from the pool sizes and the selected node.
        /// </summary>
        private void RefreshUI()
        {
            // Adding or importing a single slide is blocked once the selected pool holds MaxCount
            // slides.
            if (_selectedCollection.Count == _selectedCollection.MaxCount)
            {
                contextMenuTree.MenuItems[0].Enabled = false;	// menuitem add slide
                btnAddSlider.Enabled = false;
                menuItem6.Enabled = false;
                btnImportSlider.Enabled = false;
            }
            else
            {
                contextMenuTree.MenuItems[0].Enabled = true;	// menuitem add slide
                btnAddSlider.Enabled = true;
                menuItem6.Enabled = true;
                btnImportSlider.Enabled = true;
            }
            // Export all is allowed when either pool holds at least one slide.
            if (_ExCollection.Count + _EmCollection.Count == 0)
            {
                contextMenuTree.MenuItems[2].Enabled = false;	// menuitem export all sliders
                btnExportSliders.Enabled = false;
            }
            else
            {
                contextMenuTree.MenuItems[2].Enabled = true;	// menuitem export all sliders
                btnExportSliders.Enabled = true;
            }
            // && binds tighter than ||, so single export is disabled when the checked pool is
            // empty.
            if (rbEx.Checked && _ExCollection.Count == 0 || rbEm.Checked && _EmCollection.Count == 0)
            {
                menuItem5.Enabled = false;	// menuitem export slide
                btnExportSlider.Enabled = false;
            }
            else
            {
                menuItem5.Enabled = true;	// menuitem export slide
                btnExportSlider.Enabled = true;
            }
            // Remove starts disabled and is re-enabled only when a carrier node is selected; a
            // selected filter slot also disables single export.
            contextMenuTree.MenuItems[1].Enabled = false;	// menuitem remove slide
            btnRemoveSlider.Enabled = false;
            if (tvCarriers.SelectedNode == null)	// no selected node -> return
                return;
            if (tvCarriers.SelectedNode.Tag is FilterCarrier)
            {
                contextMenuTree.MenuItems[1].Enabled = true;	// menuitem remove slide
                btnRemoveSlider.Enabled = true;
                menuItem5.Enabled = true;	// menuitem export slide
                btnExportSlider.Enabled = true;
            }
            else
            {
                menuItem5.Enabled = false;	// menuitem export slide
                btnExportSlider.Enabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Polling is paused while the new set point is sent and resumed afterwards even if sending
        /// fails. Single.Parse uses the current culture, and a parse failure is reported through
        /// ShowError.
        /// </summary>
        private void btSetTemp_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.TempControl.SetTemp = Single.Parse(tbSetTemp.Text);
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
            StartPollingTemperature();
        }

        /// <summary>
        /// Entering the manual page starts polling, which also takes one reading at once.
        /// </summary>
        private void tabManControl_Enter(object sender, System.EventArgs e)
        { 
            Trace.WriteLine("tabManControl_Enter");
            StartPollingTemperature();
        }

        private void tabManControl_Leave(object sender, System.EventArgs e)
        {
            Trace.WriteLine("tabManControl_Leave");
            EndPollingTemperature();
        }

        /// <summary>
        /// The timer is stopped before reading so a slow read cannot overlap the next tick, and it
        /// is restarted only after a successful read. After an exception polling stays off until
        /// StartPollingTemperature runs again.
        /// </summary>
        private void _timer_Tick(object sender, System.EventArgs e)
        {
            _timer.Stop();

            Trace.WriteLine("MainDeviceSettings::_timer_Tick()");

            try
            {
                tbCurTemp.Text = _instr.TempControl.Current.ToString();
            }
            catch (Exception exc)
            {
                Trace.WriteLine("MainDeviceSettings::_timer_Tick()::EXCEPTION polling temperature");
                _instr.ShowError(exc);
                return;
            }
            _timer.Start();
        }

        /// <summary>
        /// Enum.Parse ignores case, so the combo texts "Linear" or "Low" map to enum members of the
        /// same name. Duration is parsed from tbDur as a whole number; a bad value is reported
        /// through ShowError.
        /// </summary>
        private void btShake_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();

            ShakeIntensity repeat = (ShakeIntensity)Enum.Parse(typeof(ShakeIntensity), cbIntens.Text, true);
            ShakeTypes mode = (ShakeTypes)Enum.Parse(typeof(ShakeTypes), cbMode.Text, true);
            _instr.Shaker.Intensity = repeat;
            _instr.Shaker.Type = mode;
            try
            {
                _instr.Shaker.Duration = Int32.Parse(tbDur.Text);
                _instr.Shaker.Shake(false);
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        /// <summary>
        /// Polls only when connected and temperature control is installed. The timer is created
        /// once with a 10,000 ms interval, and the direct tick call takes the first reading at once
        /// and then starts the timer.
        /// </summary>
        private void StartPollingTemperature()
        {
            if (_instr.Connected && _instr.TempControl.Installed)
            {
                if (_timer == null)
                {
                    _timer = new Timer();
                    _timer.Tick += new System.EventHandler(_timer_Tick);
                    _timer.Interval = 10000;
                }
                _timer_Tick(null, null);
            }
        }

        /// <summary>
        /// Safe to call before any polling started, because it checks the timer for null.
        /// </summary>
        private void EndPollingTemperature()
        {
            if (_timer != null)
                _timer.Stop();
        }

        /// <summary>
        /// Ctrl+Shift+Alt+A adds the two service pages; the IndexOf checks keep a repeated chord
        /// from adding them twice. F1 opens the help topic given by HelpID.
        /// </summary>
        private void MainDeviceSettings_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.A && e.Shift && e.Alt && e.Control)
            {
                Trace.WriteLine("Service code keys down");
                tabControl.SuspendLayout();
                if (tabControl.TabPages.IndexOf(tabAdvControl) == -1)
                    tabControl.TabPages.Add(tabAdvControl);
                if (tabControl.TabPages.IndexOf(tabEeprom) == -1)
                    tabControl.TabPages.Add(tabEeprom);
                tabControl.ResumeLayout(false);
            }
            if (e.KeyCode == Keys.F1)
            { SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, HelpID.ToString()); }
        }

        /// <summary>
        /// Polling is stopped before the plate is moved and is not restarted afterwards.
        /// </summary>
        private void bntPE_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.Eject();
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        private void bntPL_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.Load();
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        /// <summary>
        /// The main form is refreshed whether or not the filter command succeeded, so it reflects
        /// the instrument state either way.
        /// </summary>
        private void bntExE_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.EjectExcitationFilters();
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
            UpdateMainForm();
        }

        private void bntExL_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.LoadExcitationFilters();
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
            UpdateMainForm();
        }

        private void bntEmE_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.EjectEmissionFilters();
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
            UpdateMainForm();
        }

        private void bntEmL_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.LoadEmissionFilters();
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
            UpdateMainForm();
        }

        /// <summary>
        /// Writes the plate-control option to the instrument configuration at once, without waiting
        /// for Apply.
        /// </summary>
        private void chkbPltContr_CheckedChanged(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.FluoroConfig.PlateControl = ((CheckBox)sender).Checked;
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        /// <summary>
        /// Sends the chosen .dnl firmware file to the instrument and then tries to reconnect; a
        /// reconnect failure is only written to the trace output.
        /// </summary>
        private void btnFWUpdate_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Firmware Download Files (*.dnl)|*.dnl";
            dlg.InitialDirectory = DirectoryLookup.GetFirmwareDir;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                FileInfo f = new FileInfo(dlg.FileName);
                DirectoryLookup.GetFirmwareDir = f.DirectoryName;  // Remeber new base directory

                _instr.FWUpdate(FWTypes.Instrument, dlg.FileName);

                try
                { _instr.Connect(); }
                catch (Exception ex)
                {
                    Trace.WriteLine("Exception after download " + ex.Message);
                }
            }
        }

        #region Advanced controls

        /// <summary>
        /// Initializes whichever transport is currently selected by the radio buttons.
        /// </summary>
        private void btnInitTr_Click(object sender, System.EventArgs e)
        {
            try
            {
                _instr.InitTransport(_curTransSelection);
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        /// <summary>
        /// The handler does not check sender.Checked; it records the sender's tag and queries the
        /// position only when that tag differs from the previous selection.
        /// </summary>
        private void rbTranport_CheckedChanged(object sender, System.EventArgs e)
        {
            FluoroTransports prev = _curTransSelection;
            _curTransSelection = (FluoroTransports)((RadioButton)sender).Tag;

            if (prev != _curTransSelection)
                ShowCurPos();
        }

        /// <summary>
        /// The instrument returns the position as text, which is shown as received.
        /// </summary>
        private void ShowCurPos()
        {
            try
            {
                tbTrCurPos.Text = _instr.GetTransportCurPos(_curTransSelection);
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        /// <summary>
        /// Refreshes the position each time the service page is entered, since other commands may
        /// have moved the transport.
        /// </summary>
        private void tabAdvControl_Enter(object sender, System.EventArgs e)
        {
            ShowCurPos();
        }

        /// <summary>
        /// An absolute move accepts 0 to 65535 steps and a relative move accepts -1000 to 1000.
        /// NumericUpDown pulls its current Value into the new range, so a value of 5000 becomes
        /// 1000 when switching to relative.
        /// </summary>
        private void chkbAbsMove_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkbAbsMove.Checked)
            {
                numericUpDown1.Minimum = 0;
                numericUpDown1.Maximum = UInt16.MaxValue;
            }
            else
            {
                numericUpDown1.Minimum = -1000;
                numericUpDown1.Maximum = 1000;
            }
        }

        /// <summary>
        /// Moves the selected transport by the entered step count, or to that position when
        /// absolute is checked, and shows the position text the instrument returns.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            try
            {
                tbTrCurPos.Text = _instr.MoveTransport(_curTransSelection, chkbAbsMove.Checked, (int)numericUpDown1.Value);
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        /// <summary>
        /// Reads one item at the address 0 to 255 as a byte or a word. The returned text is parsed
        /// as a decimal, and on any failure numericValue keeps its old value.
        /// </summary>
        private void btnRead_Click(object sender, System.EventArgs e)
        {
            decimal value = 0;
            if (_instr.Connected == false)
                return;
            try
            {
                string ret = _instr.ReadEEPROMAddress((rbtnExtE.Checked ? EEPROMTypes.Device : EEPROMTypes.Pic), 1, (int)numericAddres.Value, rbtnWord.Checked);
                value = Decimal.Parse(ret);
            }
            catch (Exception exc)
            { _instr.ShowError(exc); return; }
            numericValue.Value = value;
        }

        /// <summary>
        /// Writes the entered value to the selected address as a byte or a word, asking first with
        /// No as the default button until a write has been confirmed.
        /// </summary>
        private void btnWrite_Click(object sender, System.EventArgs e)
        {
            if (_instr.Connected == false)
                return;
            try
            {
                if (!_showWarning || DialogResult.Yes == MessageBox.Show(String.Format(Nordanix.ResourceReader.Resources.Text.GetText("MainDeviceSettingsYou_change_the_Value_of_EEPROM"), numericAddres.Value, numericValue.Value), "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
                {
                    _instr.WriteEEPROMAddress((rbtnExtE.Checked) ? EEPROMTypes.Device : EEPROMTypes.Pic, 1, (int)numericAddres.Value, (int)numericValue.Value, rbtnWord.Checked);
                    _showWarning = false;
                }
            }
            catch (Exception exc)
            { _instr.ShowError(exc); }
        }

        #endregion

        #region mausmanager2
        /// <summary>
        /// Limits numericValue to the chosen width: 255 for byte and 65535 for word.
        /// </summary>
        private void rbtnByteWord_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtnByte.Checked == false)
                numericValue.Maximum = UInt16.MaxValue;
            else numericValue.Maximum = Byte.MaxValue;
        }

        /// <summary>
        /// Rebuilds the grid's property list from the exact runtime type of the selected node's
        /// tag. A carrier shows only its ID, a filter shows six properties of which Installed,
        /// Position and OrderNumber are read-only, and anything else gives an empty grid. The
        /// localized display names also act as keys in the GetValue and SetValue handlers.
        /// </summary>
        private void LoadPropertyGrid()
        {
            if (tvCarriers.SelectedNode == null || tvCarriers.SelectedNode.Tag == null)
            {
                propertyWrapper.Properties.Clear();
                propertyWrapper.SetGrid();
                return;
            }
            if (tvCarriers.SelectedNode.Tag.GetType() == typeof(FilterCarrier))
            {
                propertyWrapper.Properties.Clear();
                PropertySpec p = new PropertySpec(PropertieClass.GetText("PropertyFilterSliderID"),
                    typeof(System.Int32), PropertieClass.GetText("PropertyFilterSliderProperties"),
                    PropertieClass.GetText("PropertyFilterSliderIDDescription"), (int)1,
                    new Attribute[] { new TypeConverterAttribute(typeof(CustomInt32Converter)) });
                propertyWrapper.Properties.Add(p);
                propertyWrapper.SetGrid();
            }
            else if (tvCarriers.SelectedNode.Tag.GetType() == typeof(MeasFilter))
            {
                propertyWrapper.Properties.Clear();

                PropertySpec p = new PropertySpec(PropertieClass.GetText("PropertyFilterWavelength"),
                    typeof(System.UInt16), PropertieClass.GetText("PropertyFilterProperties"),
                    PropertieClass.GetText("PropertyFilterWavelengthDescription"), (int)1,
                    new Attribute[] { new TypeConverterAttribute(typeof(CustomUInt16Converter)) });
                propertyWrapper.Properties.Add(p);

                p = new PropertySpec(PropertieClass.GetText("PropertyFilterApplyTo"),
                    typeof(FilterMeasureTech), PropertieClass.GetText("PropertyFilterProperties"),
                    PropertieClass.GetText("PropertyFilterApplyToDescription"), FilterMeasureTech.Absorbance);
                propertyWrapper.Properties.Add(p);

                p = new PropertySpec(PropertieClass.GetText("PropertyFilterBandwidth"),
                    typeof(Int32), PropertieClass.GetText("PropertyFilterProperties"),
                    PropertieClass.GetText("PropertyFilterBandwidthDescription"), (int)1,
                    new Attribute[] { new TypeConverterAttribute(typeof(CustomInt32Converter)) });
                propertyWrapper.Properties.Add(p);

                p = new PropertySpec(PropertieClass.GetText("PropertyFilterInstalled"),
                    typeof(YesNoValue), PropertieClass.GetText("PropertyFilterProperties"),
                    PropertieClass.GetText("PropertyFilterInstalledDescription"),
                    YesNoValue.NO, new Attribute[] { new EditorAttribute(typeof(YesNoEditor), 
                    typeof(UITypeEditor)), ReadOnlyAttribute.Yes });
                propertyWrapper.Properties.Add(p);

                p = new PropertySpec(PropertieClass.GetText("PropertyFilterPosition"),
                    typeof(Int32), PropertieClass.GetText("PropertyFilterProperties"),
                    PropertieClass.GetText("PropertyFilterPositionDescription"), (int)0,
                    new Attribute[] { ReadOnlyAttribute.Yes });
                propertyWrapper.Properties.Add(p);

                p = new PropertySpec(PropertieClass.GetText("PropertyFilterOrderNumber"),
                    typeof(System.String), PropertieClass.GetText("PropertyFilterProperties"),
                    PropertieClass.GetText("PropertyFilterOrderNumberDescription"),
                    "MD?", new Attribute[] { ReadOnlyAttribute.Yes });
                propertyWrapper.Properties.Add(p);

                propertyWrapper.SetGrid();
            }
            else
            {
                propertyWrapper.Properties.Clear();
                propertyWrapper.SetGrid();
            }
        }

        /// <summary>
        /// Matches the requested property by its localized display name and reads the value from
        /// the selected node's tag. Position is the slot index plus one, so the third slot reports
        /// 3.
        /// </summary>
        private void propertyWrapper_GetValue(object sender, Nordanix.Utilities.PropertySpecEventArgs e)
        {
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterSliderName"))
                e.Value = ((FilterCarrier)tvCarriers.SelectedNode.Tag).Name;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterSliderID"))
                e.Value = ((FilterCarrier)tvCarriers.SelectedNode.Tag).ID;

            if (e.Property.Name == PropertieClass.GetText("PropertyFilterName"))
                e.Value = ((MeasFilter)tvCarriers.SelectedNode.Tag).Name;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterApplyTo"))
                e.Value = ((MeasFilter)tvCarriers.SelectedNode.Tag).ApplyTo;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterWavelength"))
                e.Value = ((MeasFilter)tvCarriers.SelectedNode.Tag).Wavelength;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterBandwidth"))
                e.Value = ((MeasFilter)tvCarriers.SelectedNode.Tag).BandWidth;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterInstalled"))
                e.Value = ((MeasFilter)tvCarriers.SelectedNode.Tag).Installed ? YesNoValue.YES : YesNoValue.NO;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterPosition"))
                e.Value = tvCarriers.SelectedNode.Index + 1;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterOrderNumber"))
                e.Value = ((MeasFilter)tvCarriers.SelectedNode.Tag).OrderNumber;
        }

        /// <summary>
        /// Writes an edited value into the selected carrier or filter, marks the dialog dirty, then
        /// rebuilds the grid and renames the tree node. Changing a slide ID also sets its name to
        /// that number, for example ID 12 gives name "12".
        /// </summary>
        private void propertyWrapper_SetValue(object sender, Nordanix.Utilities.PropertySpecEventArgs e)
        {
            btnApply.Enabled = true;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterSliderName"))
                ((FilterCarrier)tvCarriers.SelectedNode.Tag).Name = (string)e.Value;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterSliderID"))
            {
                ((FilterCarrier)tvCarriers.SelectedNode.Tag).ID = (int)e.Value;
                ((FilterCarrier)tvCarriers.SelectedNode.Tag).Name = e.Value.ToString();
            }

            if (e.Property.Name == PropertieClass.GetText("PropertyFilterName"))
                ((MeasFilter)tvCarriers.SelectedNode.Tag).Name = (string)e.Value;
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterApplyTo"))
            {
                MeasFilter mf = ((MeasFilter)tvCarriers.SelectedNode.Tag);
                // not installed
                if ((int)e.Value == 0)
                {
                    mf.Name = MeasFilter.NotInstalledName;
                    mf.Wavelength = 0;
                    mf.BandWidth = 0;
                    mf.ApplyTo = FilterMeasureTech.None;
                    mf.OrderNumber = "MD?";
                }
                else
                {
                    mf.ApplyTo = (FilterMeasureTech)e.Value;
                    mf.Name = mf.Wavelength.ToString();
                }
            }
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterWavelength"))
            {
                MeasFilter mf = ((MeasFilter)tvCarriers.SelectedNode.Tag);
                // A new wavelength also becomes the filter's name, for example 485 gives "485".
                mf.Wavelength = (ushort)e.Value;
                mf.Name = e.Value.ToString();
            }
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterOrderNumber"))
            {
                MeasFilter mf = ((MeasFilter)tvCarriers.SelectedNode.Tag);
                mf.OrderNumber = (string)e.Value;
            }
            if (e.Property.Name == PropertieClass.GetText("PropertyFilterBandwidth"))
                ((MeasFilter)tvCarriers.SelectedNode.Tag).BandWidth = (int)e.Value;
            // The grid is rebuilt because an ApplyTo or Wavelength change can alter several shown
            // values at once, and the node text is taken from the tag's updated Name.
            LoadPropertyGrid();
            tvCarriers.SelectedNode.Text =
               (tvCarriers.SelectedNode.Tag is MeasFilter) ? ((MeasFilter)tvCarriers.SelectedNode.Tag).Name :
               ((FilterCarrier)tvCarriers.SelectedNode.Tag).Name;
            tvCarriers.Refresh();
        }
        #endregion

        /// <summary>
        /// Refreshes the application's main form only when every link from the instrument's parent
        /// to that form exists; otherwise it does nothing.
        /// </summary>
        private void UpdateMainForm()
        {
            if (_instr.Parent != null && (_instr.Parent is IInstruments)
                && ((IInstruments)_instr.Parent).AppMgr != null
                && ((IInstruments)_instr.Parent).AppMgr.MainForm != null)
            {
                ((IInstruments)_instr.Parent).AppMgr.MainForm.Refresh();
            }
        }

        /// <summary>
        /// Fixed help topic number passed to the help system by F1 and by the help icon.
        /// </summary>
        public int HelpID
        { get { return 61012; } }

        /// <summary>
        /// Any alias edit after Load enables Apply; the alias reaches the instrument only in
        /// ApplySettings.
        /// </summary>
        private void txtAlias_TextChanged(object sender, EventArgs e)
        {
            btnApply.Enabled = true;
        }

        /// <summary>
        /// Stops temperature polling however the dialog closes, so no tick reads the instrument
        /// after closing.
        /// </summary>
        private void MainDeviceSettings_Closing(object sender, CancelEventArgs e)
        {
            EndPollingTemperature();
        }

        private void pctHelp_Click(object sender, EventArgs e)
        {
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, HelpID.ToString());
        }
    }
}
