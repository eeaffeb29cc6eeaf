/*
 * A modal settings dialog for one instrument object. It shows identity data, lists installed
 * cartridges and filters in a tree with a read-only property grid, and lets the user move
 * cartridge definitions between an available list and the instrument's pool. Alias, pool and the
 * diagnostics flag are edited locally and reach the instrument only through ApplySettings;
 * btnApply.Enabled serves as the pending-changes flag. Service tabs stay hidden until a key chord
 * adds them; from them, plate, carrier, temperature, shaker, transport, EEPROM and firmware
 * actions go straight to the instrument. A timer polls the temperature while the manual control
 * tab is active, and most hardware actions stop it first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nordanix.Controls;
using Nordanix.Utilities;

namespace Apex.Device
{
    /// <summary>
    /// Summary description for InstrumentSettings.
    /// </summary>
    public class MainDeviceSettingsV2 : MasterForm
    {
        /// <summary>
        /// Instrument that every handler reads from and sends commands to; assigned once in the
        /// constructor.
        /// </summary>
        private FluoroNG _instr;
        /// <summary>
        /// Working copy of the instrument's cartridge pool. Add and remove edits change only this
        /// list until ApplySettings hands it to UpdateCartridgePool, so Cancel or No discards them.
        /// </summary>
        private List<Apex.Device.Cartridges.Cartridge> _myPool;
        /// <summary>
        /// Cartridge definitions not in _myPool, rebuilt by LoadCartridgeDefs; the add and remove
        /// handlers move items between this list and _myPool so the two stay disjoint.
        /// </summary>
        private List<Apex.Device.Cartridges.Cartridge> _allPool;
        /// <summary>
        /// Transport taken from the Tag of the last radio button that raised CheckedChanged; Init,
        /// Move and ShowCurPos all act on it.
        /// </summary>
        private FluoroTransports _curTransSelection;
        /// <summary>
        /// Wraps the property grid placed on the installed cartridges tab; LoadPropertyGrid defines
        /// its rows and propertyWrapper_GetValue supplies their values on request.
        /// </summary>
        private PropertyWrapper propertyWrapper;
        private TabPage tabGeneral;
        private Button btnOK;
        private Button btnCancel;
        private Button btnApply;
        private Label label4;
        private TextBox tbInstrName;
        private TreeView tvInstalledCartridges;
        private TabControl tabControl;
        private TextBox tbSetTemp;
        private Button btSetTemp;
        private Label label9;
        private Label label10;
        private TextBox tbCurTemp;
        /// <summary>
        /// Created lazily by StartPollingTemperature, so it stays null until the manual control tab
        /// is entered with a connected instrument that has temperature control.
        /// </summary>
        protected Timer _timer;
        private Label label12;
        private Label label13;
        private Label label14;
        private ComboBox cbMode;
        private ComboBox cbIntens;
        private TextBox tbDur;
        private Button btShake;
        private TabPage tabCartridges;
        private TabPage tabManControl;
        private Button bntPE;
        private Button bntPL;
        private Button bntExL;
        private Button bntExE;
        private Button bntEmL;
        private Button bntEmE;
        private CheckBox chkbPltContr;
        private TabPage tabAdvControl;
        private Button btnInitTr;
        private RadioButton rbXTr;
        private RadioButton rbYTr;
        private RadioButton rbZTr;
        private RadioButton rbExTr;
        private RadioButton rbEmTr;
        private RadioButton rbLedTr;
        private RadioButton rbShuttTr;
        private Label label21;
        private Button btnMoveTrans;
        private Label label23;
        private Label label24;
        private NumericUpDown numericUpDown1;
        private CheckBox chkbAbsMove;
        private TextBox tbTrCurPos;
        private TabPage tabEeprom;
        private Label label22;
        private Label label25;
        private RadioButton rbtnStandE;
        private RadioButton rbtnExtE;
        private Button btnRead;
        private Button btnWrite;
        private RadioButton rbtnByte;
        private RadioButton rbtnWord;
        private GroupBox groupBox1;
        private NumericUpDown numericAddres;
        private TextBox tbPic;
        private TextBox tbFW;
        private Label label19;
        private Label label18;
        private TextBox tbType;
        private TextBox tbSN;
        private Label label7;
        private Label label6;
        private Label label5;
        private ListBox lboxFeat;
        private TabPage tabDiagnostics;
        private UserEditNumericUpDown numericValue;
        private Label label26;
        private TextBox txtAlias;
        private TabPage tabCartridgePool;
        private Button btnAddCartridges;
        private Label label27;
        private Button btnRemoveCartridges;
        private ListView lvMyPool;
        private RadioButton rbtnCartE;
        private UserEditNumericUpDown numericCartPos;
        private GroupBox groupCartridgeSelection;
        private RadioButton rbtnTopCarrier;
        private RadioButton rbtnBottomCarrier;
        private Label label28;
        private GroupBox groupBox6;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox5;
        private CheckBox chkbAutoPlateControl;
        private GroupBox groupBox4;
        private GroupBox groupBox3;
        private GroupBox groupBox7;
        private GroupBox groupBox8;
        private TabPage tabRecovery;
        private GroupBox groupCartSelectRecover;
        private Label label8;
        private RadioButton rbtnTopCarrierRecover;
        private UserEditNumericUpDown numericCartPosRecovery;
        private RadioButton rbtnBottomCarrierRecover;
        private Button btnRecoverEeprom;
        private Button btnExportEeprom;
        private Button btnFWUpdate;
        private GroupBox groupBox10;
        private RadioButton radioButton3;
        private RadioButton radioButton4;
        private RadioButton radioButton5;
        private Label label17;
        private LineControl lineControl4;
        private LineControl lineControl3;
        private Label label16;
        private Button btnPicUpdate;
        private GroupBox groupBox11;
        private Button btnRQProcedure;
        private Label label15;
        private LineControl lineControl6;
        private LineControl lineControl5;
        private Label label11;
        private Button btnAllEepromUpdate;
        private Label label20;
        private Label label31;
        private ListView lvDefinitions;
        private Label label30;
        private ImageList imagesCartridges;
        private LineControl lineControl7;
        private Label label32;
        private CheckBox chkReadDiag;
        private ImageList imageDialog;
        private RichTextBox richTextBox1;
        private Button btnUnlock;
        private Label label2;
        private Label label1;
        private Button btnFWUpdateWoFirmware;
        private Label label3;

        /// <summary>
        /// False until Ctrl+Shift+Alt+M is pressed, then true for the life of the form; passed to
        /// V2Config.GetAllCartridges when the definition list is built.
        /// </summary>
        private bool advancedInstall;

        /// <summary>
        /// EEPROM kind used by the service tab's Read and Write buttons; set only through
        /// SetEepromType by that tab's three radio buttons.
        /// </summary>
        private EEPROMTypes eeprType;
        /// <summary>
        /// EEPROM kind used by the recovery tab's Export and Recover buttons, set by radioButton3,
        /// 4 and 5 and independent of eeprType.
        /// </summary>
        private EEPROMTypes eeprTypeRecover;
        /// <summary>
        /// Write confirmation flag: true until the first confirmed EEPROM write, after which
        /// btnWrite_Click writes without asking for as long as the form lives.
        /// </summary>
        private bool _showWarning = true;

        public MainDeviceSettingsV2(FluoroNG ib)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Localization runs after InitializeComponent so it can reach every control the
            // designer created.
            this.Icon = Nordanix.ResourceReader.Resources.Images.GetIcon("ApplicationIcon");
            Nordanix.ResourceReader.Resources.Text.LocalizeControl(this);
            // Its CheckedChanged handler calls SelectCartridge, which returns at once here because
            // _instr has not been assigned yet.
            this.rbtnTopCarrier.Checked = true;
            _instr = ib;
            // A new list built from the configured pool, so add and remove on this form do not
            // alter the configuration before ApplySettings.
            _myPool = new List<Apex.Device.Cartridges.Cartridge>(ib.V2Config.CartridgePool);
            this.KeyDown += new KeyEventHandler(MainDeviceSettings_KeyDown);
            // KeyPreview lets the form receive key chords before the focused control, which
            // MainDeviceSettings_KeyDown needs to reveal the service tabs.
            this.KeyPreview = true;
            
            this.propertyWrapper = new PropertyWrapper();
            // The grid sits at x 272, level with the top of the tree; categorized sorting groups
            // its rows under the cartridge or filter category names that LoadPropertyGrid uses.
            this.propertyWrapper.PropGrid.Location = new System.Drawing.Point(272, tvInstalledCartridges.Location.Y);
            this.propertyWrapper.PropGrid.Size = new System.Drawing.Size(224, 224);
            this.propertyWrapper.PropGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            // Values are pulled on demand from the selected tree node instead of being stored in
            // the grid.
            this.propertyWrapper.GetValue += new PropertySpecEventHandler(this.propertyWrapper_GetValue);
            this.tabCartridges.Controls.Add(this.propertyWrapper.PropGrid);

            // The four service tabs are removed but kept as fields, so the key chord handler can
            // add them back later; re-added tabs go to the end of the tab strip.
            tabControl.SuspendLayout();
            tabControl.TabPages.Remove(tabAdvControl);
            tabControl.TabPages.Remove(tabEeprom);
            tabControl.TabPages.Remove(tabDiagnostics);
            tabControl.TabPages.Remove(tabRecovery);
            tabControl.ResumeLayout(false);

            tabControl.SelectedTab = tabGeneral;
            
            // Replaces the images set by the designer with the arrow images from the resource
            // reader.
            this.btnAddCartridges.Image = Nordanix.ResourceReader.Resources.Images.GetImage("RightArrow");
            this.btnRemoveCartridges.Image = Nordanix.ResourceReader.Resources.Images.GetImage("LeftArrow");

            // The no-firmware update button and its label are shown only when the upper-cased
            // instrument name contains the literal in the code and the instrument is not
            // connected. This is evaluated once, at construction.
            btnFWUpdateWoFirmware.Visible = label3.Visible = ib.Name.ToUpperInvariant().Contains("SPECTRAMAX I") && !_instr.Connected;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container owns both image lists; it is disposed only on an explicit
            // Dispose, before the base form cleans up.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Polarization", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Time Resolved Fluorescence (flash-based)", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("PowerV1");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("FPV3");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainDeviceSettingsV2));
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
            this.tabCartridges = new System.Windows.Forms.TabPage();
            this.label20 = new System.Windows.Forms.Label();
            this.tvInstalledCartridges = new System.Windows.Forms.TreeView();
            this.tabCartridgePool = new System.Windows.Forms.TabPage();
            this.label31 = new System.Windows.Forms.Label();
            this.lvDefinitions = new System.Windows.Forms.ListView();
            this.imagesCartridges = new System.Windows.Forms.ImageList(this.components);
            this.label30 = new System.Windows.Forms.Label();
            this.lvMyPool = new System.Windows.Forms.ListView();
            this.btnRemoveCartridges = new System.Windows.Forms.Button();
            this.btnAddCartridges = new System.Windows.Forms.Button();
            this.label27 = new System.Windows.Forms.Label();
            this.tabManControl = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.bntEmE = new System.Windows.Forms.Button();
            this.bntEmL = new System.Windows.Forms.Button();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.bntExE = new System.Windows.Forms.Button();
            this.bntExL = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.bntPE = new System.Windows.Forms.Button();
            this.bntPL = new System.Windows.Forms.Button();
            this.chkbPltContr = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.cbMode = new System.Windows.Forms.ComboBox();
            this.cbIntens = new System.Windows.Forms.ComboBox();
            this.tbDur = new System.Windows.Forms.TextBox();
            this.btShake = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tbSetTemp = new System.Windows.Forms.TextBox();
            this.btSetTemp = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.tbCurTemp = new System.Windows.Forms.TextBox();
            this.tabAdvControl = new System.Windows.Forms.TabPage();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.rbXTr = new System.Windows.Forms.RadioButton();
            this.rbYTr = new System.Windows.Forms.RadioButton();
            this.rbZTr = new System.Windows.Forms.RadioButton();
            this.rbExTr = new System.Windows.Forms.RadioButton();
            this.rbEmTr = new System.Windows.Forms.RadioButton();
            this.rbLedTr = new System.Windows.Forms.RadioButton();
            this.rbShuttTr = new System.Windows.Forms.RadioButton();
            this.chkbAbsMove = new System.Windows.Forms.CheckBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label24 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.btnMoveTrans = new System.Windows.Forms.Button();
            this.tbTrCurPos = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.btnInitTr = new System.Windows.Forms.Button();
            this.tabDiagnostics = new System.Windows.Forms.TabPage();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.tabEeprom = new System.Windows.Forms.TabPage();
            this.btnUnlock = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.lineControl6 = new Nordanix.Controls.LineControl();
            this.lineControl5 = new Nordanix.Controls.LineControl();
            this.label11 = new System.Windows.Forms.Label();
            this.btnRQProcedure = new System.Windows.Forms.Button();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.rbtnByte = new System.Windows.Forms.RadioButton();
            this.rbtnWord = new System.Windows.Forms.RadioButton();
            this.numericValue = new Nordanix.Controls.UserEditNumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupCartridgeSelection = new System.Windows.Forms.GroupBox();
            this.label28 = new System.Windows.Forms.Label();
            this.rbtnTopCarrier = new System.Windows.Forms.RadioButton();
            this.numericCartPos = new Nordanix.Controls.UserEditNumericUpDown();
            this.rbtnBottomCarrier = new System.Windows.Forms.RadioButton();
            this.rbtnCartE = new System.Windows.Forms.RadioButton();
            this.rbtnStandE = new System.Windows.Forms.RadioButton();
            this.rbtnExtE = new System.Windows.Forms.RadioButton();
            this.numericAddres = new System.Windows.Forms.NumericUpDown();
            this.label25 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.btnWrite = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.tabRecovery = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.btnFWUpdateWoFirmware = new System.Windows.Forms.Button();
            this.chkReadDiag = new System.Windows.Forms.CheckBox();
            this.lineControl7 = new Nordanix.Controls.LineControl();
            this.label32 = new System.Windows.Forms.Label();
            this.btnAllEepromUpdate = new System.Windows.Forms.Button();
            this.btnPicUpdate = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.lineControl4 = new Nordanix.Controls.LineControl();
            this.lineControl3 = new Nordanix.Controls.LineControl();
            this.label16 = new System.Windows.Forms.Label();
            this.btnRecoverEeprom = new System.Windows.Forms.Button();
            this.btnExportEeprom = new System.Windows.Forms.Button();
            this.btnFWUpdate = new System.Windows.Forms.Button();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.groupCartSelectRecover = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.rbtnTopCarrierRecover = new System.Windows.Forms.RadioButton();
            this.numericCartPosRecovery = new Nordanix.Controls.UserEditNumericUpDown();
            this.rbtnBottomCarrierRecover = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.imageDialog = new System.Windows.Forms.ImageList(this.components);
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabCartridges.SuspendLayout();
            this.tabCartridgePool.SuspendLayout();
            this.tabManControl.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabAdvControl.SuspendLayout();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.tabDiagnostics.SuspendLayout();
            this.tabEeprom.SuspendLayout();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericValue)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupCartridgeSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericCartPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericAddres)).BeginInit();
            this.tabRecovery.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupCartSelectRecover.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericCartPosRecovery)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(512, 477);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 24);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
|System.Windows.Forms.AnchorStyles.Left) 
|System.Windows.Forms.AnchorStyles.Right));
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabCartridges);
            this.tabControl.Controls.Add(this.tabCartridgePool);
            this.tabControl.Controls.Add(this.tabManControl);
            this.tabControl.Controls.Add(this.tabAdvControl);
            this.tabControl.Controls.Add(this.tabDiagnostics);
            this.tabControl.Controls.Add(this.tabEeprom);
            this.tabControl.Controls.Add(this.tabRecovery);
            this.tabControl.Location = new System.Drawing.Point(10, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(758, 466);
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
            this.tabGeneral.Size = new System.Drawing.Size(750, 440);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // txtAlias
            // 
            this.txtAlias.Location = new System.Drawing.Point(120, 21);
            this.txtAlias.Name = "txtAlias";
            this.txtAlias.ReadOnly = false;
            this.txtAlias.Size = new System.Drawing.Size(152, 20);
            this.txtAlias.TabIndex = 22;
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(8, 14);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(104, 32);
            this.label26.TabIndex = 21;
            this.label26.Text = "AliasName";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lboxFeat
            // 
            this.lboxFeat.Enabled = false;
            this.lboxFeat.Location = new System.Drawing.Point(312, 56);
            this.lboxFeat.Name = "lboxFeat";
            this.lboxFeat.Size = new System.Drawing.Size(184, 160);
            this.lboxFeat.TabIndex = 20;
            this.lboxFeat.Visible = false;
            // 
            // tbPic
            // 
            this.tbPic.Enabled = false;
            this.tbPic.Location = new System.Drawing.Point(120, 196);
            this.tbPic.Name = "tbPic";
            this.tbPic.Size = new System.Drawing.Size(152, 20);
            this.tbPic.TabIndex = 19;
            // 
            // tbFW
            // 
            this.tbFW.Enabled = false;
            this.tbFW.Location = new System.Drawing.Point(120, 161);
            this.tbFW.Name = "tbFW";
            this.tbFW.Size = new System.Drawing.Size(152, 20);
            this.tbFW.TabIndex = 18;
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(8, 189);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(104, 32);
            this.label19.TabIndex = 17;
            this.label19.Text = "PIC";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(8, 154);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(104, 32);
            this.label18.TabIndex = 16;
            this.label18.Text = "Firmware";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbType
            // 
            this.tbType.Enabled = false;
            this.tbType.Location = new System.Drawing.Point(120, 126);
            this.tbType.Name = "tbType";
            this.tbType.Size = new System.Drawing.Size(152, 20);
            this.tbType.TabIndex = 15;
            // 
            // tbSN
            // 
            this.tbSN.Enabled = false;
            this.tbSN.Location = new System.Drawing.Point(120, 91);
            this.tbSN.Name = "tbSN";
            this.tbSN.Size = new System.Drawing.Size(152, 20);
            this.tbSN.TabIndex = 14;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(312, 29);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(104, 16);
            this.label7.TabIndex = 13;
            this.label7.Text = "Features";
            this.label7.Visible = false;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 119);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(104, 32);
            this.label6.TabIndex = 10;
            this.label6.Text = "InstrumentType";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(104, 32);
            this.label5.TabIndex = 11;
            this.label5.Text = "SerialNumber";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbInstrName
            // 
            this.tbInstrName.Enabled = false;
            this.tbInstrName.Location = new System.Drawing.Point(120, 56);
            this.tbInstrName.Name = "tbInstrName";
            this.tbInstrName.Size = new System.Drawing.Size(152, 20);
            this.tbInstrName.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 49);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(104, 32);
            this.label4.TabIndex = 5;
            this.label4.Text = "InstrumentName";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabCartridges
            // 
            this.tabCartridges.Controls.Add(this.label20);
            this.tabCartridges.Controls.Add(this.tvInstalledCartridges);
            this.tabCartridges.Location = new System.Drawing.Point(4, 22);
            this.tabCartridges.Name = "tabCartridges";
            this.tabCartridges.Size = new System.Drawing.Size(750, 440);
            this.tabCartridges.TabIndex = 2;
            this.tabCartridges.Text = "InstalledCartridges";
            this.tabCartridges.UseVisualStyleBackColor = true;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(10, 11);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(146, 13);
            this.label20.TabIndex = 2;
            this.label20.Text = "InstalledCartridgesDescription";
            // 
            // tvInstalledCartridges
            // 
            this.tvInstalledCartridges.HideSelection = false;
            this.tvInstalledCartridges.Location = new System.Drawing.Point(13, 51);
            this.tvInstalledCartridges.Name = "tvInstalledCartridges";
            this.tvInstalledCartridges.Size = new System.Drawing.Size(221, 255);
            this.tvInstalledCartridges.TabIndex = 1;
            this.tvInstalledCartridges.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvInstalledCartridges_AfterSelect);
            this.tvInstalledCartridges.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvInstalledCartridges_MouseDown);
            // 
            // tabCartridgePool
            // 
            this.tabCartridgePool.Controls.Add(this.label31);
            this.tabCartridgePool.Controls.Add(this.lvDefinitions);
            this.tabCartridgePool.Controls.Add(this.label30);
            this.tabCartridgePool.Controls.Add(this.lvMyPool);
            this.tabCartridgePool.Controls.Add(this.btnRemoveCartridges);
            this.tabCartridgePool.Controls.Add(this.btnAddCartridges);
            this.tabCartridgePool.Controls.Add(this.label27);
            this.tabCartridgePool.Location = new System.Drawing.Point(4, 22);
            this.tabCartridgePool.Name = "tabCartridgePool";
            this.tabCartridgePool.Padding = new System.Windows.Forms.Padding(3);
            this.tabCartridgePool.Size = new System.Drawing.Size(750, 440);
            this.tabCartridgePool.TabIndex = 7;
            this.tabCartridgePool.Text = "AvailableCartridges";
            this.tabCartridgePool.UseVisualStyleBackColor = true;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(6, 56);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(98, 13);
            this.label31.TabIndex = 20;
            this.label31.Text = "CartridgesAllPool__";
            // 
            // lvDefinitions
            // 
            this.lvDefinitions.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lvDefinitions.HideSelection = false;
            this.lvDefinitions.LargeImageList = this.imagesCartridges;
            this.lvDefinitions.Location = new System.Drawing.Point(9, 80);
            this.lvDefinitions.Name = "lvDefinitions";
            this.lvDefinitions.Size = new System.Drawing.Size(322, 354);
            this.lvDefinitions.SmallImageList = this.imagesCartridges;
            this.lvDefinitions.TabIndex = 19;
            this.lvDefinitions.UseCompatibleStateImageBehavior = false;
            // 
            // imagesCartridges
            // 
            this.imagesCartridges.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imagesCartridges.ImageSize = new System.Drawing.Size(32, 32);
            this.imagesCartridges.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(417, 56);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(101, 13);
            this.label30.TabIndex = 18;
            this.label30.Text = "CartridgesMyPool__";
            // 
            // lvMyPool
            // 
            this.lvMyPool.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lvMyPool.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            listViewGroup1.Header = "Polarization";
            listViewGroup1.Name = "listViewGroup1";
            listViewGroup2.Header = "Time Resolved Fluorescence (flash-based)";
            listViewGroup2.Name = "listViewGroup2";
            this.lvMyPool.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2});
            this.lvMyPool.HideSelection = false;
            listViewItem1.Group = listViewGroup2;
            listViewItem1.StateImageIndex = 0;

            listViewItem2.Group = listViewGroup1;
            listViewItem2.StateImageIndex = 0;

            this.lvMyPool.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2});
            this.lvMyPool.LargeImageList = this.imagesCartridges;
            this.lvMyPool.Location = new System.Drawing.Point(420, 80);
            this.lvMyPool.Name = "lvMyPool";
            this.lvMyPool.Size = new System.Drawing.Size(322, 354);
            this.lvMyPool.TabIndex = 17;
            this.lvMyPool.UseCompatibleStateImageBehavior = false;
            // 
            // btnRemoveCartridges
            // 
            this.btnRemoveCartridges.Image = ((System.Drawing.Image)(resources.GetObject("btnRemoveCartridges.Image")));
            this.btnRemoveCartridges.Location = new System.Drawing.Point(341, 246);
            this.btnRemoveCartridges.Name = "btnRemoveCartridges";
            this.btnRemoveCartridges.Size = new System.Drawing.Size(69, 66);
            this.btnRemoveCartridges.TabIndex = 12;
            this.btnRemoveCartridges.Text = "CartridgeRemoveButton";
            this.btnRemoveCartridges.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRemoveCartridges.Click += new System.EventHandler(btnRemoveCartridges_Click);
            // 
            // btnAddCartridges
            // 
            this.btnAddCartridges.Image = ((System.Drawing.Image)(resources.GetObject("btnAddCartridges.Image")));
            this.btnAddCartridges.Location = new System.Drawing.Point(341, 174);
            this.btnAddCartridges.Name = "btnAddCartridges";
            this.btnAddCartridges.Size = new System.Drawing.Size(69, 66);
            this.btnAddCartridges.TabIndex = 4;
            this.btnAddCartridges.Text = "CartridgeAddButton";
            this.btnAddCartridges.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAddCartridges.Click += new System.EventHandler(btnAddCartridges_Click);
            // 
            // label27
            // 
            this.label27.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.label27.Location = new System.Drawing.Point(6, 12);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(738, 35);
            this.label27.TabIndex = 0;
            this.label27.Text = "AvailableCartridgesDescription";
            // 
            // tabManControl
            // 
            this.tabManControl.Controls.Add(this.groupBox7);
            this.tabManControl.Controls.Add(this.groupBox6);
            this.tabManControl.Controls.Add(this.groupBox5);
            this.tabManControl.Controls.Add(this.groupBox4);
            this.tabManControl.Controls.Add(this.groupBox3);
            this.tabManControl.Location = new System.Drawing.Point(4, 22);
            this.tabManControl.Name = "tabManControl";
            this.tabManControl.Size = new System.Drawing.Size(750, 440);
            this.tabManControl.TabIndex = 3;
            this.tabManControl.Text = "ManualControl";
            this.tabManControl.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.bntEmE);
            this.groupBox7.Controls.Add(this.bntEmL);
            this.groupBox7.Location = new System.Drawing.Point(339, 193);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(345, 87);
            this.groupBox7.TabIndex = 28;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "LowerCartCarrierControl";
            // 
            // bntEmE
            // 
            this.bntEmE.Location = new System.Drawing.Point(17, 31);
            this.bntEmE.Name = "bntEmE";
            this.bntEmE.Size = new System.Drawing.Size(72, 24);
            this.bntEmE.TabIndex = 21;
            this.bntEmE.Text = "Eject";
            this.bntEmE.Click += new System.EventHandler(this.bntEmE_Click);
            // 
            // bntEmL
            // 
            this.bntEmL.Location = new System.Drawing.Point(105, 31);
            this.bntEmL.Name = "bntEmL";
            this.bntEmL.Size = new System.Drawing.Size(72, 24);
            this.bntEmL.TabIndex = 22;
            this.bntEmL.Text = "Load";
            this.bntEmL.Click += new System.EventHandler(this.bntEmL_Click);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.bntExE);
            this.groupBox6.Controls.Add(this.bntExL);
            this.groupBox6.Location = new System.Drawing.Point(339, 100);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(345, 87);
            this.groupBox6.TabIndex = 27;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "UpperCartCarrierControl";
            // 
            // bntExE
            // 
            this.bntExE.Location = new System.Drawing.Point(15, 31);
            this.bntExE.Name = "bntExE";
            this.bntExE.Size = new System.Drawing.Size(72, 24);
            this.bntExE.TabIndex = 18;
            this.bntExE.Text = "Eject";
            this.bntExE.Click += new System.EventHandler(this.bntExE_Click);
            // 
            // bntExL
            // 
            this.bntExL.Location = new System.Drawing.Point(103, 31);
            this.bntExL.Name = "bntExL";
            this.bntExL.Size = new System.Drawing.Size(72, 24);
            this.bntExL.TabIndex = 19;
            this.bntExL.Text = "Load";
            this.bntExL.Click += new System.EventHandler(this.bntExL_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.bntPE);
            this.groupBox5.Controls.Add(this.bntPL);
            this.groupBox5.Controls.Add(this.chkbPltContr);
            this.groupBox5.Location = new System.Drawing.Point(339, 7);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(345, 87);
            this.groupBox5.TabIndex = 26;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "PlateControl";
            // 
            // bntPE
            // 
            this.bntPE.Location = new System.Drawing.Point(17, 31);
            this.bntPE.Name = "bntPE";
            this.bntPE.Size = new System.Drawing.Size(72, 24);
            this.bntPE.TabIndex = 15;
            this.bntPE.Text = "Eject";
            this.bntPE.Click += new System.EventHandler(this.bntPE_Click);
            // 
            // bntPL
            // 
            this.bntPL.Location = new System.Drawing.Point(105, 31);
            this.bntPL.Name = "bntPL";
            this.bntPL.Size = new System.Drawing.Size(72, 24);
            this.bntPL.TabIndex = 16;
            this.bntPL.Text = "Load";
            this.bntPL.Click += new System.EventHandler(this.bntPL_Click);
            // 
            // chkbPltContr
            // 
            this.chkbPltContr.Location = new System.Drawing.Point(17, 68);
            this.chkbPltContr.Name = "chkbPltContr";
            this.chkbPltContr.Size = new System.Drawing.Size(176, 32);
            this.chkbPltContr.TabIndex = 23;
            this.chkbPltContr.Text = "CheckPlateInsertedBeforeRead";
            this.chkbPltContr.Visible = false;
            this.chkbPltContr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkbPltContr.CheckedChanged += new System.EventHandler(this.chkbPltContr_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.Controls.Add(this.label13);
            this.groupBox4.Controls.Add(this.label14);
            this.groupBox4.Controls.Add(this.cbMode);
            this.groupBox4.Controls.Add(this.cbIntens);
            this.groupBox4.Controls.Add(this.tbDur);
            this.groupBox4.Controls.Add(this.btShake);
            this.groupBox4.Location = new System.Drawing.Point(11, 113);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(312, 167);
            this.groupBox4.TabIndex = 25;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "ShakeControl";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(26, 28);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(48, 16);
            this.label12.TabIndex = 7;
            this.label12.Text = "Mode";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(26, 60);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(48, 16);
            this.label13.TabIndex = 8;
            this.label13.Text = "Intensity";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(26, 92);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(80, 16);
            this.label14.TabIndex = 9;
            this.label14.Text = "DurationInS";
            // 
            // cbMode
            // 
            this.cbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMode.Location = new System.Drawing.Point(119, 25);
            this.cbMode.Name = "cbMode";
            this.cbMode.Size = new System.Drawing.Size(88, 21);
            this.cbMode.TabIndex = 10;
            // 
            // cbIntens
            // 
            this.cbIntens.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbIntens.Location = new System.Drawing.Point(119, 57);
            this.cbIntens.Name = "cbIntens";
            this.cbIntens.Size = new System.Drawing.Size(88, 21);
            this.cbIntens.TabIndex = 11;
            // 
            // tbDur
            // 
            this.tbDur.Location = new System.Drawing.Point(119, 89);
            this.tbDur.Name = "tbDur";
            this.tbDur.Size = new System.Drawing.Size(88, 20);
            this.tbDur.TabIndex = 12;
            // 
            // btShake
            // 
            this.btShake.Location = new System.Drawing.Point(119, 121);
            this.btShake.Name = "btShake";
            this.btShake.Size = new System.Drawing.Size(88, 24);
            this.btShake.TabIndex = 13;
            this.btShake.Text = "Shake";
            this.btShake.Click += new System.EventHandler(this.btShake_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.tbSetTemp);
            this.groupBox3.Controls.Add(this.btSetTemp);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.tbCurTemp);
            this.groupBox3.Location = new System.Drawing.Point(11, 7);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(312, 100);
            this.groupBox3.TabIndex = 24;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "TemperatureControl";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(181, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(26, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "°C";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(181, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(26, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "°C";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(26, 28);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(56, 16);
            this.label10.TabIndex = 4;
            this.label10.Text = "Current";
            // 
            // tbSetTemp
            // 
            this.tbSetTemp.Location = new System.Drawing.Point(119, 57);
            this.tbSetTemp.Name = "tbSetTemp";
            this.tbSetTemp.Size = new System.Drawing.Size(56, 20);
            this.tbSetTemp.TabIndex = 0;
            this.tbSetTemp.Text = "0";
            // 
            // btSetTemp
            // 
            this.btSetTemp.Location = new System.Drawing.Point(213, 56);
            this.btSetTemp.Name = "btSetTemp";
            this.btSetTemp.Size = new System.Drawing.Size(56, 21);
            this.btSetTemp.TabIndex = 2;
            this.btSetTemp.Text = "Set";
            this.btSetTemp.Click += new System.EventHandler(this.btSetTemp_Click);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(26, 60);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(64, 16);
            this.label9.TabIndex = 3;
            this.label9.Text = "ToSet";
            // 
            // tbCurTemp
            // 
            this.tbCurTemp.Location = new System.Drawing.Point(119, 25);
            this.tbCurTemp.Name = "tbCurTemp";
            this.tbCurTemp.ReadOnly = true;
            this.tbCurTemp.Size = new System.Drawing.Size(56, 20);
            this.tbCurTemp.TabIndex = 5;
            this.tbCurTemp.Text = "0";
            // 
            // tabAdvControl
            // 
            this.tabAdvControl.Controls.Add(this.groupBox8);
            this.tabAdvControl.Controls.Add(this.chkbAbsMove);
            this.tabAdvControl.Controls.Add(this.numericUpDown1);
            this.tabAdvControl.Controls.Add(this.label24);
            this.tabAdvControl.Controls.Add(this.label23);
            this.tabAdvControl.Controls.Add(this.btnMoveTrans);
            this.tabAdvControl.Controls.Add(this.tbTrCurPos);
            this.tabAdvControl.Controls.Add(this.label21);
            this.tabAdvControl.Controls.Add(this.btnInitTr);
            this.tabAdvControl.Location = new System.Drawing.Point(4, 22);
            this.tabAdvControl.Name = "tabAdvControl";
            this.tabAdvControl.Size = new System.Drawing.Size(750, 440);
            this.tabAdvControl.TabIndex = 4;
            this.tabAdvControl.Text = "TransportControl";
            this.tabAdvControl.UseVisualStyleBackColor = true;
            this.tabAdvControl.Enter += new System.EventHandler(this.tabAdvControl_Enter);
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.rbXTr);
            this.groupBox8.Controls.Add(this.rbYTr);
            this.groupBox8.Controls.Add(this.rbZTr);
            this.groupBox8.Controls.Add(this.rbExTr);
            this.groupBox8.Controls.Add(this.rbEmTr);
            this.groupBox8.Controls.Add(this.rbLedTr);
            this.groupBox8.Controls.Add(this.rbShuttTr);
            this.groupBox8.Location = new System.Drawing.Point(19, 14);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(221, 246);
            this.groupBox8.TabIndex = 18;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "TransportSelection";
            // 
            // rbXTr
            // 
            this.rbXTr.Location = new System.Drawing.Point(26, 26);
            this.rbXTr.Name = "rbXTr";
            this.rbXTr.Size = new System.Drawing.Size(189, 24);
            this.rbXTr.TabIndex = 2;
            this.rbXTr.Text = "XTransport";
            this.rbXTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbYTr
            // 
            this.rbYTr.Location = new System.Drawing.Point(26, 58);
            this.rbYTr.Name = "rbYTr";
            this.rbYTr.Size = new System.Drawing.Size(189, 24);
            this.rbYTr.TabIndex = 3;
            this.rbYTr.Text = "YTransport";
            this.rbYTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbZTr
            // 
            this.rbZTr.Location = new System.Drawing.Point(26, 90);
            this.rbZTr.Name = "rbZTr";
            this.rbZTr.Size = new System.Drawing.Size(189, 24);
            this.rbZTr.TabIndex = 4;
            this.rbZTr.Text = "ZTransport";
            this.rbZTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbExTr
            // 
            this.rbExTr.Location = new System.Drawing.Point(26, 122);
            this.rbExTr.Name = "rbExTr";
            this.rbExTr.Size = new System.Drawing.Size(189, 24);
            this.rbExTr.TabIndex = 5;
            this.rbExTr.Text = "TopCartTransport";
            this.rbExTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbEmTr
            // 
            this.rbEmTr.Location = new System.Drawing.Point(26, 154);
            this.rbEmTr.Name = "rbEmTr";
            this.rbEmTr.Size = new System.Drawing.Size(189, 24);
            this.rbEmTr.TabIndex = 6;
            this.rbEmTr.Text = "BottomCartTransport";
            this.rbEmTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbLedTr
            // 
            this.rbLedTr.Location = new System.Drawing.Point(26, 186);
            this.rbLedTr.Name = "rbLedTr";
            this.rbLedTr.Size = new System.Drawing.Size(189, 24);
            this.rbLedTr.TabIndex = 7;
            this.rbLedTr.Text = "LedTransport";
            this.rbLedTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // rbShuttTr
            // 
            this.rbShuttTr.Location = new System.Drawing.Point(26, 218);
            this.rbShuttTr.Name = "rbShuttTr";
            this.rbShuttTr.Size = new System.Drawing.Size(189, 24);
            this.rbShuttTr.TabIndex = 8;
            this.rbShuttTr.Text = "ShutterTransport";
            this.rbShuttTr.CheckedChanged += new System.EventHandler(this.rbTranport_CheckedChanged);
            // 
            // chkbAbsMove
            // 
            this.chkbAbsMove.Location = new System.Drawing.Point(254, 184);
            this.chkbAbsMove.Name = "chkbAbsMove";
            this.chkbAbsMove.Size = new System.Drawing.Size(280, 48);
            this.chkbAbsMove.TabIndex = 17;
            this.chkbAbsMove.Text = "TransportAbsMove";
            this.chkbAbsMove.CheckedChanged += new System.EventHandler(this.chkbAbsMove_CheckedChanged);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(374, 144);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(120, 20);
            this.numericUpDown1.TabIndex = 16;
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(502, 144);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(48, 23);
            this.label24.TabIndex = 15;
            this.label24.Text = "InSteps";
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(502, 104);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(48, 23);
            this.label23.TabIndex = 14;
            this.label23.Text = "InSteps";
            // 
            // btnMoveTrans
            // 
            this.btnMoveTrans.Location = new System.Drawing.Point(254, 144);
            this.btnMoveTrans.Name = "btnMoveTrans";
            this.btnMoveTrans.Size = new System.Drawing.Size(75, 24);
            this.btnMoveTrans.TabIndex = 12;
            this.btnMoveTrans.Text = "Move";
            this.btnMoveTrans.Click += new System.EventHandler(this.btnMoveTrans_Click);
            // 
            // tbTrCurPos
            // 
            this.tbTrCurPos.Enabled = false;
            this.tbTrCurPos.Location = new System.Drawing.Point(374, 104);
            this.tbTrCurPos.Name = "tbTrCurPos";
            this.tbTrCurPos.Size = new System.Drawing.Size(112, 20);
            this.tbTrCurPos.TabIndex = 10;
            this.tbTrCurPos.Text = "0";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(254, 104);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(112, 16);
            this.label21.TabIndex = 9;
            this.label21.Text = "CurrentPosition";
            // 
            // btnInitTr
            // 
            this.btnInitTr.Location = new System.Drawing.Point(254, 56);
            this.btnInitTr.Name = "btnInitTr";
            this.btnInitTr.Size = new System.Drawing.Size(75, 23);
            this.btnInitTr.TabIndex = 1;
            this.btnInitTr.Text = "Init";
            this.btnInitTr.Click += new System.EventHandler(this.btnInitTr_Click);
            // 
            // tabDiagnostics
            // 
            this.tabDiagnostics.Controls.Add(this.richTextBox1);
            this.tabDiagnostics.Location = new System.Drawing.Point(4, 22);
            this.tabDiagnostics.Name = "tabDiagnostics";
            this.tabDiagnostics.Size = new System.Drawing.Size(750, 440);
            this.tabDiagnostics.TabIndex = 6;
            this.tabDiagnostics.Text = "Diagnostics";
            this.tabDiagnostics.UseVisualStyleBackColor = true;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(750, 440);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "Copy instrument info string into this space to have it decoded!";
            this.richTextBox1.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // tabEeprom
            // 
            this.tabEeprom.Controls.Add(this.btnUnlock);
            this.tabEeprom.Controls.Add(this.label15);
            this.tabEeprom.Controls.Add(this.lineControl6);
            this.tabEeprom.Controls.Add(this.lineControl5);
            this.tabEeprom.Controls.Add(this.label11);
            this.tabEeprom.Controls.Add(this.btnRQProcedure);
            this.tabEeprom.Controls.Add(this.groupBox11);
            this.tabEeprom.Controls.Add(this.numericValue);
            this.tabEeprom.Controls.Add(this.groupBox1);
            this.tabEeprom.Controls.Add(this.numericAddres);
            this.tabEeprom.Controls.Add(this.label25);
            this.tabEeprom.Controls.Add(this.label22);
            this.tabEeprom.Controls.Add(this.btnWrite);
            this.tabEeprom.Controls.Add(this.btnRead);
            this.tabEeprom.Location = new System.Drawing.Point(4, 22);
            this.tabEeprom.Name = "tabEeprom";
            this.tabEeprom.Size = new System.Drawing.Size(750, 440);
            this.tabEeprom.TabIndex = 5;
            this.tabEeprom.Text = "ServiceSettings";
            this.tabEeprom.UseVisualStyleBackColor = true;
            this.tabEeprom.Enter += new System.EventHandler(this.tabEeprom_Enter);
            // 
            // btnUnlock
            // 
            this.btnUnlock.Enabled = false;
            this.btnUnlock.Location = new System.Drawing.Point(269, 273);
            this.btnUnlock.Name = "btnUnlock";
            this.btnUnlock.Size = new System.Drawing.Size(175, 23);
            this.btnUnlock.TabIndex = 43;
            this.btnUnlock.Text = "UnlockProcedure";
            this.btnUnlock.UseVisualStyleBackColor = true;
            this.btnUnlock.Click += new System.EventHandler(this.btnUnlock_Click);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(7, 242);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(33, 13);
            this.label15.TabIndex = 36;
            this.label15.Text = "Tools";
            // 
            // lineControl6
            // 
            this.lineControl6.Direction = Nordanix.Controls.LineDirection.Horizontal;
            this.lineControl6.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lineControl6.LineStyle = Nordanix.Controls.LineStyles.Shadow3D;
            this.lineControl6.Location = new System.Drawing.Point(62, 248);
            this.lineControl6.Name = "lineControl6";
            this.lineControl6.Size = new System.Drawing.Size(624, 10);
            this.lineControl6.TabIndex = 35;
            // 
            // lineControl5
            // 
            this.lineControl5.Direction = Nordanix.Controls.LineDirection.Horizontal;
            this.lineControl5.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lineControl5.LineStyle = Nordanix.Controls.LineStyles.Shadow3D;
            this.lineControl5.Location = new System.Drawing.Point(66, 10);
            this.lineControl5.Name = "lineControl5";
            this.lineControl5.Size = new System.Drawing.Size(620, 10);
            this.lineControl5.TabIndex = 34;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 6);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 13);
            this.label11.TabIndex = 33;
            this.label11.Text = "EEPROM";
            // 
            // btnRQProcedure
            // 
            this.btnRQProcedure.Enabled = false;
            this.btnRQProcedure.Location = new System.Drawing.Point(87, 273);
            this.btnRQProcedure.Name = "btnRQProcedure";
            this.btnRQProcedure.Size = new System.Drawing.Size(175, 23);
            this.btnRQProcedure.TabIndex = 16;
            this.btnRQProcedure.Text = "RQProcedure";
            this.btnRQProcedure.UseVisualStyleBackColor = true;
            this.btnRQProcedure.Click += new System.EventHandler(this.btnRQProcedure_Click);
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.rbtnByte);
            this.groupBox11.Controls.Add(this.rbtnWord);
            this.groupBox11.Location = new System.Drawing.Point(230, 125);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(202, 59);
            this.groupBox11.TabIndex = 15;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "ValueSize";
            // 
            // rbtnByte
            // 
            this.rbtnByte.Location = new System.Drawing.Point(16, 19);
            this.rbtnByte.Name = "rbtnByte";
            this.rbtnByte.Size = new System.Drawing.Size(79, 24);
            this.rbtnByte.TabIndex = 9;
            this.rbtnByte.Text = "Byte";
            this.rbtnByte.CheckedChanged += new System.EventHandler(this.rbtnByteWord_CheckedChanged);
            // 
            // rbtnWord
            // 
            this.rbtnWord.Location = new System.Drawing.Point(101, 19);
            this.rbtnWord.Name = "rbtnWord";
            this.rbtnWord.Size = new System.Drawing.Size(93, 24);
            this.rbtnWord.TabIndex = 10;
            this.rbtnWord.Text = "Word";
            this.rbtnWord.CheckedChanged += new System.EventHandler(this.rbtnByteWord_CheckedChanged);
            // 
            // numericValue
            // 
            this.numericValue.Location = new System.Drawing.Point(288, 83);
            this.numericValue.Name = "numericValue";
            this.numericValue.Size = new System.Drawing.Size(100, 20);
            this.numericValue.TabIndex = 14;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupCartridgeSelection);
            this.groupBox1.Controls.Add(this.rbtnCartE);
            this.groupBox1.Controls.Add(this.rbtnStandE);
            this.groupBox1.Controls.Add(this.rbtnExtE);
            this.groupBox1.Location = new System.Drawing.Point(16, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(185, 203);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "EepromType";
            // 
            // groupCartridgeSelection
            // 
            this.groupCartridgeSelection.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupCartridgeSelection.Controls.Add(this.label28);
            this.groupCartridgeSelection.Controls.Add(this.rbtnTopCarrier);
            this.groupCartridgeSelection.Controls.Add(this.numericCartPos);
            this.groupCartridgeSelection.Controls.Add(this.rbtnBottomCarrier);
            this.groupCartridgeSelection.Location = new System.Drawing.Point(7, 107);
            this.groupCartridgeSelection.Name = "groupCartridgeSelection";
            this.groupCartridgeSelection.Size = new System.Drawing.Size(171, 87);
            this.groupCartridgeSelection.TabIndex = 18;
            this.groupCartridgeSelection.TabStop = false;
            this.groupCartridgeSelection.Text = "CartridgeSelection";
            this.groupCartridgeSelection.Visible = false;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(115, 22);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(44, 13);
            this.label28.TabIndex = 18;
            this.label28.Text = "Position";
            // 
            // rbtnTopCarrier
            // 
            this.rbtnTopCarrier.Location = new System.Drawing.Point(8, 16);
            this.rbtnTopCarrier.Name = "rbtnTopCarrier";
            this.rbtnTopCarrier.Size = new System.Drawing.Size(96, 24);
            this.rbtnTopCarrier.TabIndex = 2;
            this.rbtnTopCarrier.Text = "TopCarrier";
            this.rbtnTopCarrier.CheckedChanged += new System.EventHandler(this.rbtnTopCarrier_CheckedChanged);
            // 
            // numericCartPos
            // 
            this.numericCartPos.Location = new System.Drawing.Point(118, 46);
            this.numericCartPos.Maximum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.numericCartPos.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericCartPos.Name = "numericCartPos";
            this.numericCartPos.Size = new System.Drawing.Size(44, 20);
            this.numericCartPos.TabIndex = 17;
            this.numericCartPos.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericCartPos.ValueChanged += new System.EventHandler(this.numericCartPos_ValueChanged);
            // 
            // rbtnBottomCarrier
            // 
            this.rbtnBottomCarrier.Location = new System.Drawing.Point(8, 46);
            this.rbtnBottomCarrier.Name = "rbtnBottomCarrier";
            this.rbtnBottomCarrier.Size = new System.Drawing.Size(104, 24);
            this.rbtnBottomCarrier.TabIndex = 3;
            this.rbtnBottomCarrier.Text = "BottomCarrier";
            this.rbtnBottomCarrier.CheckedChanged += new System.EventHandler(this.rbtnBottomCarrier_CheckedChanged);
            // 
            // rbtnCartE
            // 
            this.rbtnCartE.Location = new System.Drawing.Point(8, 79);
            this.rbtnCartE.Name = "rbtnCartE";
            this.rbtnCartE.AutoSize = true;
            this.rbtnCartE.Size = new System.Drawing.Size(103, 17);
            this.rbtnCartE.TabIndex = 8;
            this.rbtnCartE.TabStop = true;
            this.rbtnCartE.Text = "CartridgeEeprom";
            this.rbtnCartE.UseVisualStyleBackColor = true;
            this.rbtnCartE.CheckedChanged += new System.EventHandler(this.rbtnCartE_CheckedChanged);
            // 
            // rbtnStandE
            // 
            this.rbtnStandE.Location = new System.Drawing.Point(8, 16);
            this.rbtnStandE.Name = "rbtnStandE";
            this.rbtnStandE.Size = new System.Drawing.Size(136, 24);
            this.rbtnStandE.TabIndex = 6;
            this.rbtnStandE.Text = "DeviceEeprom";
            this.rbtnStandE.CheckedChanged += new System.EventHandler(this.rbtnStandE_CheckedChanged);
            // 
            // rbtnExtE
            // 
            this.rbtnExtE.Location = new System.Drawing.Point(8, 46);
            this.rbtnExtE.Name = "rbtnExtE";
            this.rbtnExtE.Size = new System.Drawing.Size(136, 24);
            this.rbtnExtE.TabIndex = 7;
            this.rbtnExtE.Text = "PicEeprom";
            this.rbtnExtE.CheckedChanged += new System.EventHandler(this.rbtnExtE_CheckedChanged);
            // 
            // numericAddres
            // 
            this.numericAddres.Location = new System.Drawing.Point(288, 43);
            this.numericAddres.Maximum = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this.numericAddres.Name = "numericAddres";
            this.numericAddres.Size = new System.Drawing.Size(100, 20);
            this.numericAddres.TabIndex = 8;
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(224, 83);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(64, 23);
            this.label25.TabIndex = 3;
            this.label25.Text = "Value";
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(224, 43);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(64, 23);
            this.label22.TabIndex = 2;
            this.label22.Text = "Address";
            // 
            // btnWrite
            // 
            this.btnWrite.Location = new System.Drawing.Point(331, 198);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(75, 23);
            this.btnWrite.TabIndex = 1;
            this.btnWrite.Text = "Write";
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // btnRead
            // 
            this.btnRead.Location = new System.Drawing.Point(250, 198);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(75, 23);
            this.btnRead.TabIndex = 0;
            this.btnRead.Text = "Read";
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // tabRecovery
            // 
            this.tabRecovery.Controls.Add(this.label3);
            this.tabRecovery.Controls.Add(this.btnFWUpdateWoFirmware);
            this.tabRecovery.Controls.Add(this.chkReadDiag);
            this.tabRecovery.Controls.Add(this.lineControl7);
            this.tabRecovery.Controls.Add(this.label32);
            this.tabRecovery.Controls.Add(this.btnAllEepromUpdate);
            this.tabRecovery.Controls.Add(this.btnPicUpdate);
            this.tabRecovery.Controls.Add(this.label17);
            this.tabRecovery.Controls.Add(this.lineControl4);
            this.tabRecovery.Controls.Add(this.lineControl3);
            this.tabRecovery.Controls.Add(this.label16);
            this.tabRecovery.Controls.Add(this.btnRecoverEeprom);
            this.tabRecovery.Controls.Add(this.btnExportEeprom);
            this.tabRecovery.Controls.Add(this.btnFWUpdate);
            this.tabRecovery.Controls.Add(this.groupBox10);
            this.tabRecovery.Location = new System.Drawing.Point(4, 22);
            this.tabRecovery.Name = "tabRecovery";
            this.tabRecovery.Padding = new System.Windows.Forms.Padding(3);
            this.tabRecovery.Size = new System.Drawing.Size(750, 440);
            this.tabRecovery.TabIndex = 8;
            this.tabRecovery.Text = "Recovery";
            this.tabRecovery.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(513, 210);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(210, 49);
            this.label3.TabIndex = 41;
            this.label3.Text = "Update a SpectraMax i3/i3x which has no or an invalid Firmware loaded";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // btnFWUpdateWoFirmware
            // 
            this.btnFWUpdateWoFirmware.Location = new System.Drawing.Point(516, 265);
            this.btnFWUpdateWoFirmware.Name = "btnFWUpdateWoFirmware";
            this.btnFWUpdateWoFirmware.Size = new System.Drawing.Size(212, 24);
            this.btnFWUpdateWoFirmware.TabIndex = 40;
            this.btnFWUpdateWoFirmware.Text = "Update non responding Instrument";
            this.btnFWUpdateWoFirmware.Click += new System.EventHandler(this.button1_Click);
            // 
            // chkReadDiag
            // 
            this.chkReadDiag.AutoSize = true;
            this.chkReadDiag.Location = new System.Drawing.Point(15, 340);
            this.chkReadDiag.Name = "chkReadDiag";
            this.chkReadDiag.Size = new System.Drawing.Size(156, 17);
            this.chkReadDiag.TabIndex = 39;
            this.chkReadDiag.Text = "InstrumentReadDiagnostics";
            this.chkReadDiag.UseVisualStyleBackColor = true;
            // 
            // lineControl7
            // 
            this.lineControl7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lineControl7.Direction = Nordanix.Controls.LineDirection.Horizontal;
            this.lineControl7.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lineControl7.LineStyle = Nordanix.Controls.LineStyles.Shadow3D;
            this.lineControl7.Location = new System.Drawing.Point(74, 318);
            this.lineControl7.Name = "lineControl7";
            this.lineControl7.Size = new System.Drawing.Size(654, 10);
            this.lineControl7.TabIndex = 38;
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(6, 312);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(62, 13);
            this.label32.TabIndex = 37;
            this.label32.Text = "Diagnostics";
            // 
            // btnAllEepromUpdate
            // 
            this.btnAllEepromUpdate.Location = new System.Drawing.Point(233, 266);
            this.btnAllEepromUpdate.Name = "btnAllEepromUpdate";
            this.btnAllEepromUpdate.Size = new System.Drawing.Size(108, 23);
            this.btnAllEepromUpdate.TabIndex = 36;
            this.btnAllEepromUpdate.Text = "UpdateAllEeprom";
            this.btnAllEepromUpdate.UseVisualStyleBackColor = true;
            this.btnAllEepromUpdate.Click += new System.EventHandler(this.btnAllEepromUpdate_Click);
            // 
            // btnPicUpdate
            // 
            this.btnPicUpdate.Location = new System.Drawing.Point(123, 266);
            this.btnPicUpdate.Name = "btnPicUpdate";
            this.btnPicUpdate.Size = new System.Drawing.Size(104, 23);
            this.btnPicUpdate.TabIndex = 35;
            this.btnPicUpdate.Text = "UpdatePIC";
            this.btnPicUpdate.UseVisualStyleBackColor = true;
            this.btnPicUpdate.Click += new System.EventHandler(this.btnPicUpdate_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 245);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(88, 13);
            this.label17.TabIndex = 34;
            this.label17.Text = "UpdateFunctions";
            // 
            // lineControl4
            // 
            this.lineControl4.Direction = Nordanix.Controls.LineDirection.Horizontal;
            this.lineControl4.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lineControl4.LineStyle = Nordanix.Controls.LineStyles.Shadow3D;
            this.lineControl4.Location = new System.Drawing.Point(100, 250);
            this.lineControl4.Name = "lineControl4";
            this.lineControl4.Size = new System.Drawing.Size(415, 10);
            this.lineControl4.TabIndex = 33;
            // 
            // lineControl3
            // 
            this.lineControl3.Direction = Nordanix.Controls.LineDirection.Horizontal;
            this.lineControl3.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lineControl3.LineStyle = Nordanix.Controls.LineStyles.Shadow3D;
            this.lineControl3.Location = new System.Drawing.Point(76, 15);
            this.lineControl3.Name = "lineControl3";
            this.lineControl3.Size = new System.Drawing.Size(655, 8);
            this.lineControl3.TabIndex = 32;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 11);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(53, 13);
            this.label16.TabIndex = 31;
            this.label16.Text = "EEPROM";
            // 
            // btnRecoverEeprom
            // 
            this.btnRecoverEeprom.Location = new System.Drawing.Point(223, 30);
            this.btnRecoverEeprom.Name = "btnRecoverEeprom";
            this.btnRecoverEeprom.Size = new System.Drawing.Size(75, 23);
            this.btnRecoverEeprom.TabIndex = 30;
            this.btnRecoverEeprom.Text = "Recover";
            this.btnRecoverEeprom.UseVisualStyleBackColor = true;
            this.btnRecoverEeprom.Click += new System.EventHandler(this.btnRecoverEeprom_Click);
            // 
            // btnExportEeprom
            // 
            this.btnExportEeprom.Location = new System.Drawing.Point(223, 59);
            this.btnExportEeprom.Name = "btnExportEeprom";
            this.btnExportEeprom.Size = new System.Drawing.Size(75, 23);
            this.btnExportEeprom.TabIndex = 29;
            this.btnExportEeprom.Text = "Export";
            this.btnExportEeprom.UseVisualStyleBackColor = true;
            this.btnExportEeprom.Click += new System.EventHandler(this.btnExportEeprom_Click);
            // 
            // btnFWUpdate
            // 
            this.btnFWUpdate.Location = new System.Drawing.Point(13, 266);
            this.btnFWUpdate.Name = "btnFWUpdate";
            this.btnFWUpdate.Size = new System.Drawing.Size(104, 24);
            this.btnFWUpdate.TabIndex = 27;
            this.btnFWUpdate.Text = "UpdateInstrument";
            this.btnFWUpdate.Click += new System.EventHandler(this.btnFWUpdate_Click);
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.groupCartSelectRecover);
            this.groupBox10.Controls.Add(this.radioButton3);
            this.groupBox10.Controls.Add(this.radioButton4);
            this.groupBox10.Controls.Add(this.radioButton5);
            this.groupBox10.Location = new System.Drawing.Point(7, 27);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(193, 202);
            this.groupBox10.TabIndex = 26;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "EepromType";
            // 
            // groupCartSelectRecover
            // 
            this.groupCartSelectRecover.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupCartSelectRecover.Controls.Add(this.label8);
            this.groupCartSelectRecover.Controls.Add(this.rbtnTopCarrierRecover);
            this.groupCartSelectRecover.Controls.Add(this.numericCartPosRecovery);
            this.groupCartSelectRecover.Controls.Add(this.rbtnBottomCarrierRecover);
            this.groupCartSelectRecover.Location = new System.Drawing.Point(6, 110);
            this.groupCartSelectRecover.Name = "groupCartSelectRecover";
            this.groupCartSelectRecover.Size = new System.Drawing.Size(181, 86);
            this.groupCartSelectRecover.TabIndex = 31;
            this.groupCartSelectRecover.TabStop = false;
            this.groupCartSelectRecover.Text = "CartridgeSelection";
            this.groupCartSelectRecover.Visible = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(124, 22);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(44, 13);
            this.label8.TabIndex = 18;
            this.label8.Text = "Position";
            // 
            // rbtnTopCarrierRecover
            // 
            this.rbtnTopCarrierRecover.Checked = true;
            this.rbtnTopCarrierRecover.Location = new System.Drawing.Point(8, 16);
            this.rbtnTopCarrierRecover.Name = "rbtnTopCarrierRecover";
            this.rbtnTopCarrierRecover.Size = new System.Drawing.Size(96, 24);
            this.rbtnTopCarrierRecover.TabIndex = 2;
            this.rbtnTopCarrierRecover.TabStop = true;
            this.rbtnTopCarrierRecover.Text = "TopCarrier";
            // 
            // numericCartPosRecovery
            // 
            this.numericCartPosRecovery.Location = new System.Drawing.Point(127, 46);
            this.numericCartPosRecovery.Maximum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.numericCartPosRecovery.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericCartPosRecovery.Name = "numericCartPosRecovery";
            this.numericCartPosRecovery.Size = new System.Drawing.Size(44, 20);
            this.numericCartPosRecovery.TabIndex = 17;
            this.numericCartPosRecovery.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // rbtnBottomCarrierRecover
            // 
            this.rbtnBottomCarrierRecover.Location = new System.Drawing.Point(8, 46);
            this.rbtnBottomCarrierRecover.Name = "rbtnBottomCarrierRecover";
            this.rbtnBottomCarrierRecover.Size = new System.Drawing.Size(104, 24);
            this.rbtnBottomCarrierRecover.TabIndex = 3;
            this.rbtnBottomCarrierRecover.Text = "BottomCarrier";
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(8, 82);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(103, 17);
            this.radioButton3.TabIndex = 8;
            this.radioButton3.Text = "CartridgeEeprom";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // radioButton4
            // 
            this.radioButton4.Checked = true;
            this.radioButton4.Location = new System.Drawing.Point(8, 16);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(136, 24);
            this.radioButton4.TabIndex = 6;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "DeviceEeprom";
            this.radioButton4.CheckedChanged += new System.EventHandler(this.radioButton4_CheckedChanged);
            // 
            // radioButton5
            // 
            this.radioButton5.Location = new System.Drawing.Point(8, 47);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(136, 24);
            this.radioButton5.TabIndex = 7;
            this.radioButton5.Text = "PicEeprom";
            this.radioButton5.CheckedChanged += new System.EventHandler(this.radioButton5_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(600, 477);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 24);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(688, 477);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(80, 24);
            this.btnApply.TabIndex = 7;
            this.btnApply.Text = "Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // imageDialog
            // 
            this.imageDialog.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageDialog.ImageSize = new System.Drawing.Size(16, 16);
            this.imageDialog.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // MainDeviceSettingsV2
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(774, 512);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainDeviceSettingsV2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InstrumentSettings";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainDeviceSettings_Closing);
            this.Load += new System.EventHandler(this.MainDeviceSettings_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainDeviceSettings_KeyDown);
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.tabCartridges.ResumeLayout(false);
            this.tabCartridges.PerformLayout();
            this.tabCartridgePool.ResumeLayout(false);
            this.tabCartridgePool.PerformLayout();
            this.tabManControl.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabAdvControl.ResumeLayout(false);
            this.tabAdvControl.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.tabDiagnostics.ResumeLayout(false);
            this.tabEeprom.ResumeLayout(false);
            this.tabEeprom.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericValue)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupCartridgeSelection.ResumeLayout(false);
            this.groupCartridgeSelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericCartPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericAddres)).EndInit();
            this.tabRecovery.ResumeLayout(false);
            this.tabRecovery.PerformLayout();
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.groupCartSelectRecover.ResumeLayout(false);
            this.groupCartSelectRecover.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericCartPosRecovery)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Handle OK button click.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Apply being enabled means edits are pending; OK saves them before closing, and skips
            // saving when nothing changed.
            if (btnApply.Enabled)
            {
                this.ApplySettings();
            }
            // Setting DialogResult on a modal form closes it.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handle Cancel button click.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // With pending edits, Yes saves and closes with OK, Cancel keeps the dialog open, and
            // No falls through and closes with Cancel, dropping the local _myPool and alias edits.
            if (btnApply.Enabled)
            {
                DialogResult result = MessageBox.Show(
                    Nordanix.ResourceReader.Resources.Text.GetText("SaveChangesDialogText"),
                    Nordanix.ResourceReader.Resources.Text.GetText("Message"),
                    MessageBoxButtons.YesNoCancel);

                if (result == DialogResult.Yes)
                {
                    ApplySettings();
                    this.DialogResult = DialogResult.OK;
                    return;
                }
                else if (result == DialogResult.Cancel)
                {
                    // Leaving DialogResult unset keeps the form open.
                    return;
                }
            }
            // Reached when nothing was pending or the user chose No.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Handle the form load event.
        /// </summary>
        private void MainDeviceSettings_Load(object sender, System.EventArgs e)
        {
            // Runs before txtAlias_TextChanged is attached below, so filling the alias does not
            // enable Apply.
            LoadInstrInfos();
            // These strings are turned back into enum values by Enum.Parse in btShake_Click
            // (case-insensitive), so they must keep matching the ShakeTypes and ShakeIntensity
            // member names.
            this.cbMode.Items.Add("Linear");
            this.cbMode.Items.Add("Orbital");
            this.cbMode.SelectedIndex = 0;

            this.cbIntens.Items.Add("Low");
            this.cbIntens.Items.Add("Medium");
            this.cbIntens.Items.Add("High");
            this.cbIntens.SelectedIndex = 0;

            this.tbDur.Text = "5";
            // The designer already attached chkbPltContr_CheckedChanged, so if this changes the
            // box's state the handler writes the same value back to PlateControl and stops
            // polling.
            chkbPltContr.Checked = _instr.V2Config.PlateControl;

            // Tags must be set before any radio button is checked, because
            // rbTranport_CheckedChanged casts the sender's Tag to a transport.
            rbXTr.Tag = FluoroTransports.X;
            rbYTr.Tag = FluoroTransports.Y;
            rbZTr.Tag = FluoroTransports.Z;
            rbExTr.Tag = FluoroTransports.A;
            rbEmTr.Tag = FluoroTransports.B;
            rbLedTr.Tag = FluoroTransports.L;
            rbShuttTr.Tag = FluoroTransports.S;
            // Raises rbTranport_CheckedChanged; ShowCurPos queries the instrument only if the
            // tagged transport differs from the current field value.
            rbXTr.Checked = true;

            chkbAbsMove.Checked = false;
            // The box is already unchecked, so no event fires; the direct call sets the relative
            // move range of -1000 to 1000.
            chkbAbsMove_CheckedChanged(null, null);

            // Checking these raises their handlers: the address maximum is set for the device
            // EEPROM, and the value maximum becomes 255.
            rbtnStandE.Checked = true;
            rbtnByte.Checked = true;

            // Entering the manual control tab starts temperature polling and leaving it stops it.
            tabManControl.Enter += new System.EventHandler(tabManControl_Enter);
            tabManControl.Leave += new System.EventHandler(tabManControl_Leave);
            this.txtAlias.TextChanged += new EventHandler(txtAlias_TextChanged);

            // Unchecked before it is hidden, so no hidden button can remain the active selection.
            if (!_instr.HasZTrasport)
            {
                rbZTr.Checked = false;
                rbZTr.Visible = false;
            }

            // Failures here are only shown to the user; loading continues so the dialog still
            // opens.
            try
            {
                _instr.CheckErrors();
                _instr.Refresh(true);
            }
            catch (Exception ex)
            {
                _instr.ShowError(ex);
            }

            // Must run before LoadAllCartridges, which only displays _allPool as built here.
            LoadCartridgeDefs();

            LoadAllCartridges();
            this.LoadMyCartridges();

            // Selecting a node raises AfterSelect, which fills the property grid for the first
            // installed cartridge.
            this.UpdateTree();
            chkReadDiag.Checked = _instr.V2Config.ReadDiagnostic;
            // Checked is set before the handler is attached, so the initial value does not enable
            // Apply.
            chkReadDiag.CheckedChanged += new EventHandler(chkReadDiag_CheckedChanged);
        }

        private void LoadInstrInfos()
        {
            this.txtAlias.Text = _instr.AliasName;
            this.tbInstrName.Text = _instr.Name;
            this.tbSN.Text = _instr.Config.SerialNr;
            this.tbType.Text = _instr.Config.DeviceType.ToString();
            this.tbFW.Text = _instr.Config.FWVersion;
            this.tbPic.Text = _instr.V2Config.PICVersion;
            // The features' string form is split on commas and leading spaces are trimmed. Any
            // name containing the literal in the code is dropped, so "A, B1536, C" yields entries
            // for A and C.
            string[] features = _instr.V2Config.Features.ToString().Split(',');
            EnumLocalizer.BeginInit(new System.Collections.ArrayList());
            foreach (string s in features)
            {
                if (s.IndexOf("1536") == -1) new EnumLocalizer(s.TrimStart(' '));
            }
            // The entries go to lboxFeat, which the designer creates hidden and disabled.
            EnumLocalizer.EndInit(this.lboxFeat, null);

            if (!_instr.TempControl.Installed)
            {
                // tabControl1_Click also checks this Enabled state before giving the Set button
                // focus.
                btSetTemp.Enabled = false;
            }
        }

        private void LoadMyCartridges()
        {
            this.LoadCartridgesInListView(lvMyPool, _myPool);
        }

        private void LoadCartridgeDefs()
        {
            // Rebuilt from scratch on each call. Definitions already in the working pool are left
            // out (List.Contains uses Equals), so after Ctrl+Shift+Alt+M the list still excludes
            // unsaved additions.
            _allPool = new List<Apex.Device.Cartridges.Cartridge>();
            foreach (Apex.Device.Cartridges.Cartridge c in V2Config.GetAllCartridges(advancedInstall, _instr.Config.InstrumentIdentity))
            {
                if (!_myPool.Contains(c))
                {
                    _allPool.Add(c);
                }
            }
        }

        private void LoadAllCartridges()
        {
            this.LoadCartridgesInListView(lvDefinitions, _allPool);
        }

        /// <summary>
        /// Fills one list view from a cartridge list and replaces all existing items and groups,
        /// including the sample entries the designer adds to lvMyPool. Both lvDefinitions and
        /// lvMyPool go through here, so they share one group and image scheme.
        /// </summary>
        private void LoadCartridgesInListView(ListView presenter, List<Apex.Device.Cartridges.Cartridge> source)
        {
            // BeginUpdate and EndUpdate hold off repainting until every item is added.
            presenter.BeginUpdate();
            presenter.Items.Clear();
            presenter.Groups.Clear();
            foreach (Apex.Device.Cartridges.Cartridge c in source)
            {
                string key = AddImageForCartridge(c);

                ListViewItem item = new ListViewItem(c.Name, key);
                item.Tag = c;
                // The string indexer returns null when no group has that name, so each
                // CommercialGroupKey gets one group, headed by the localized text for that key.
                ListViewGroup group = presenter.Groups[c.CommercialGroupKey];
                if (group == null)
                {
                    group = new ListViewGroup(c.CommercialGroupKey, Nordanix.ResourceReader.Resources.Text.GetText(c.CommercialGroupKey));
                    presenter.Groups.Add(group);
                }
                item.Group = group;
                presenter.Items.Add(item);
            }
            presenter.EndUpdate();
        }

        /// <summary>
        /// Adds an image to the imagelist and returns its key.
        /// </summary>
        private string AddImageForCartridge(Apex.Device.Cartridges.Cartridge c)
        {
            // Images are cached in imagesCartridges under their key, so each key is loaded only
            // once however many cartridges share it. A missing image falls back to "EmptySmall". A
            // load error is only traced, and the key is still returned, so the item appears with
            // no picture.
            string key = Apex.Device.Cartridges.Cartridge.GetImageKey(c, "Icon");
            try
            {
                if (!this.imagesCartridges.Images.ContainsKey(key))
                {
                    Image img = Nordanix.ResourceReader.Resources.Images.GetImage(key);
                    if (img == null) img = Nordanix.ResourceReader.Resources.Images.GetImage("EmptySmall");
                    this.imagesCartridges.Images.Add(key, img);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error loading image: " + ex.Message);
            }
            return key;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handle Apply button click.
        /// </summary>
        private void btnApply_Click(object sender, System.EventArgs e)
        {
            // Applying from here leaves the dialog open and disables Apply until the next edit.
            this.ApplySettings();
        }

        /// <summary>
        /// Saving writes the alias, the cartridge pool and the diagnostics flag to the instrument;
        /// nothing else on this form does. Plate control and hardware actions take effect
        /// immediately instead.
        /// </summary>
        private void ApplySettings()
        {
            System.Diagnostics.Trace.WriteLine("Appling settings");
            _instr.AliasName = this.txtAlias.Text;
            _instr.V2Config.UpdateCartridgePool(_myPool);
            _instr.V2Config.ReadDiagnostic = chkReadDiag.Checked;
            // Clearing Enabled marks the form as having no pending edits, which OK and Cancel
            // test.
            btnApply.Enabled = false;
        }

        private void tabControl1_Click(object sender, System.EventArgs e)
        {
            TabControl tc = (TabControl)sender;
            // Tabs are matched by their Name strings, so renaming a tab page in the designer
            // silently stops this focusing.
            if (tc.SelectedTab.Name == "tabManControl" && this.btSetTemp.Enabled)
            {
                btSetTemp.Focus();
            }
            else if (tc.SelectedTab.Name == "tabAdvControl")
            {
                rbXTr.Focus();
            }
        }

        #endregion

        #region Helpers for Installed Cartridges

        /// <summary>
        /// Rebuilds the tree with one root per carrier and selects the first cartridge node of the
        /// top carrier, or else the bottom one's. If neither has a cartridge, the selection becomes
        /// null and the grid is cleared.
        /// </summary>
        void UpdateTree()
        {
            this.tvInstalledCartridges.Nodes.Clear();
            TreeNode node = PopulateKeeper(_instr.V2Config.TopKeeper, Nordanix.ResourceReader.Resources.Text.GetText("V2TopCarrier"));
            TreeNode bottom = PopulateKeeper(_instr.V2Config.BottomKeeper, Nordanix.ResourceReader.Resources.Text.GetText("V2BottomCarrier"));
            tvInstalledCartridges.SelectedNode = node != null ? node : bottom;
            tvInstalledCartridges.Focus();
        }

        /// <summary>
        /// Adds a root node for one carrier and returns its first cartridge node, or null when
        /// every position is empty. Positions are walked with pos advanced inside the loop: an
        /// empty position adds one "not installed" node and moves on by one. A cartridge adds one
        /// node per slot it needs, each tagged with the same cartridge and given its filters. For
        /// example, with 6 positions and a cartridge needing 2 slots at position 0, nodes 0 and 1
        /// both show that cartridge and the walk resumes at position 2.
        /// </summary>
        TreeNode PopulateKeeper(Apex.Device.Cartridges.CartridgeKeeper keeper, string name)
        {
            TreeNode firstslot = null;
            TreeNode keepNode = tvInstalledCartridges.Nodes.Add(name);

            for (int pos = 0; pos < keeper.TotalPositions; )
            {
                TreeNode child;
                Apex.Device.Cartridges.Cartridge c = keeper[pos];
                if (c == null)
                {
                    child = keepNode.Nodes.Add(Nordanix.ResourceReader.Resources.Text.GetText("CartridgeNotInstalled"));
                    pos++;
                    continue;
                }
                for (int slot = 0; slot < c.SlotsNeeded; slot++)
                {
                    child = keepNode.Nodes.Add(c.Name);
                    if (firstslot == null)
                    {
                        firstslot = child;
                    }
                    child.Tag = c;
                    pos++;
                    PopulateFilters(c.ExFilters, child);
                    PopulateFilters(c.EmFilters, child);
                }
            }
            keepNode.Expand();
            return firstslot;
        }

        /// <summary>
        /// Adds a child node for each installed filter, tagged with the filter, for indices 0
        /// through MaxCount - 1; uninstalled indices add nothing, so node order counts installed
        /// filters only.
        /// </summary>
        private static void PopulateFilters(Apex.Device.Filters.FilterCarrier fc, TreeNode tn)
        {
            for (uint i = 0; i < fc.MaxCount; i++)
            {
                Apex.Device.Filters.MeasFilter um = fc[i];
                if (um.Installed)
                {
                    TreeNode child = tn.Nodes.Add(um.Name);
                    child.Tag = um;
                }
            }
        }

        private void tvInstalledCartridges_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.LoadPropertyGrid();
        }

        private void RemoveCartridges()
        {
            // Each selected item's Tag moves from the working pool back to the definition list.
            foreach (ListViewItem item in lvMyPool.SelectedItems)
            {
                _myPool.Remove((Apex.Device.Cartridges.Cartridge)item.Tag);
                _allPool.Add((Apex.Device.Cartridges.Cartridge)item.Tag);
            }
            // The views are reloaded and Apply is enabled only when something was selected.
            if (lvMyPool.SelectedItems.Count > 0)
            {
                btnApply.Enabled = true;
                LoadAllCartridges();
                LoadMyCartridges();
            }
        }

        private void tvInstalledCartridges_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click selects the node under the pointer, which raises AfterSelect and
            // refreshes the grid; no menu is opened here.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                TreeView tv = (TreeView)sender;
                TreeNode tn = tv.GetNodeAt(e.X, e.Y);
                if (tn != null)
                {
                    tv.SelectedNode = tn;
                }
            }
        }

        #endregion

        #region ManualControl tab

        private void btSetTemp_Click(object sender, System.EventArgs e)
        {
            // Polling stops during the command so a timer read does not interleave with it, and
            // StartPollingTemperature afterwards does an immediate read.
            EndPollingTemperature();
            try
            {
                // float.Parse uses the current culture; text that does not parse throws, and the
                // error is shown without sending anything.
                _instr.TempControl.SetTemp = float.Parse(tbSetTemp.Text);
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
            StartPollingTemperature();
        }

        private void tabManControl_Enter(object sender, System.EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("tabManControl_Enter");
            this.StartPollingTemperature();
        }
        private void tabManControl_Leave(object sender, System.EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("tabManControl_Leave");
            this.EndPollingTemperature();
        }


        #region Temperature control

        /// <summary>
        /// Stops the timer before reading so a slow read cannot overlap the next tick. After a
        /// failure the timer stays stopped, so the error is shown once rather than every interval;
        /// polling resumes the next time the manual control tab is entered.
        /// </summary>
        private void _timer_Tick(object sender, System.EventArgs e)
        {
            _timer.Stop();
            System.Diagnostics.Trace.WriteLine("MainDeviceSettings::_timer_Tick()");
            try
            {
                tbCurTemp.Text = _instr.TempControl.Current.ToString();
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine("MainDeviceSettings::_timer_Tick()::EXCEPTION polling temperature");
                _instr.ShowError(exc);
                return; // do not timer.start on error
            }
            _timer.Start();
        }

        #endregion

        #region Shake control

        /// <summary>
        /// Reads mode, intensity and duration from the controls and starts a shake. Polling is
        /// stopped here and is not restarted by this handler.
        /// </summary>
        private void btShake_Click(object sender, System.EventArgs e)
        {
            this.EndPollingTemperature();
            // These Parse calls sit outside the try; they rely on the combo items added in
            // MainDeviceSettings_Load matching the enum member names.
            Apex.Extensibility.Interfaces.ShakeIntensity intens = (Apex.Extensibility.Interfaces.ShakeIntensity)Enum.Parse(typeof(Apex.Extensibility.Interfaces.ShakeIntensity), this.cbIntens.Text, true);
            Apex.Extensibility.Interfaces.ShakeTypes type = (Apex.Extensibility.Interfaces.ShakeTypes)Enum.Parse(typeof(Apex.Extensibility.Interfaces.ShakeTypes), this.cbMode.Text, true);

            _instr.Shaker.Intensity = intens;
            _instr.Shaker.Type = type;
            try
            {
                // A non-integer duration throws here, before Shake is called, and the error is
                // shown.
                _instr.Shaker.Duration = int.Parse(this.tbDur.Text);
                _instr.Shaker.Shake(false);
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing unless the instrument is connected and has temperature control. The timer
        /// is created on first use, and the direct tick call reads at once and then starts the
        /// timer.
        /// </summary>
        private void StartPollingTemperature()
        {
            if (_instr.Connected && _instr.TempControl.Installed)
            {
                if (_timer == null)
                {
                    this._timer = new Timer();
                    this._timer.Tick += new EventHandler(_timer_Tick);
                    // Ticks every 10000 ms, that is, every 10 seconds.
                    this._timer.Interval = 10000; // 10 seconds
                }
                _timer_Tick(null, null);
            }
        }
        /// <summary>
        /// Safe to call before the timer exists: a null timer is simply skipped.
        /// </summary>
        private void EndPollingTemperature()
        {
            if (_timer != null) _timer.Stop();
        }

        #endregion

        private void MainDeviceSettings_KeyDown(object sender, KeyEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("MainDeviceSettings_KeyDown");

            // Ctrl+Shift+Alt+A adds the transport and service tabs, R adds recovery, D adds
            // diagnostics, and M reloads the definitions with advanced install. The Contains
            // checks keep a repeated chord from adding a tab twice.
            if (e.KeyCode == Keys.A && e.Shift && e.Alt && e.Control)
            {
                System.Diagnostics.Trace.WriteLine("Service code keys down");
                tabControl.SuspendLayout();
                if (!tabControl.TabPages.Contains(tabAdvControl))
                {
                    tabControl.TabPages.Add(tabAdvControl);
                }
                if (!tabControl.TabPages.Contains(tabEeprom))
                {
                    tabControl.TabPages.Add(tabEeprom);
                }
                tabControl.ResumeLayout(false);
            }
            else if (e.KeyCode == Keys.R && e.Shift && e.Alt && e.Control)
            {
                System.Diagnostics.Trace.WriteLine("Recovery code keys down");
                tabControl.SuspendLayout();
                if (!tabControl.TabPages.Contains(tabRecovery))
                {
                    tabControl.TabPages.Add(tabRecovery);
                }
                tabControl.ResumeLayout(false);
            }
            else if (e.KeyCode == Keys.D && e.Shift && e.Alt && e.Control)
            {
                System.Diagnostics.Trace.WriteLine("Diagnostic code keys down");
                tabControl.SuspendLayout();
                if (!tabControl.TabPages.Contains(tabDiagnostics))
                {
                    tabControl.TabPages.Add(tabDiagnostics);
                }
                tabControl.ResumeLayout(false);
            }
            else if (e.KeyCode == Keys.M && e.Shift && e.Alt && e.Control)
            {
                System.Diagnostics.Trace.WriteLine("Manual Install code keys down");
                // Stays true for the life of the form; the reload below excludes cartridges
                // already in the working pool.
                advancedInstall = true;

                try
                {
                    // The wait cursor is reset in finally, so a failed reload does not leave it
                    // stuck.
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    LoadCartridgeDefs();
                    LoadAllCartridges();
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(this, ex.Message);
                }
                finally
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        #region Plate, cartridge control

        /// <summary>
        /// Each plate and carrier button stops temperature polling, sends one command and shows any
        /// error without rethrowing.
        /// </summary>
        private void bntPE_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.Eject();
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        private void bntPL_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.Load();
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        private void bntExE_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.EjectUpperCartridgeCarrier();
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
            // Asks the host's main form to repaint after the carrier moves.
            this.UpdateMainForm();
        }

        private void bntExL_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.LoadUpperCartridgeCarrier();
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
            // After loading a carrier the tree is rebuilt from the configuration, then the host
            // form is refreshed.
            this.UpdateTree();
            this.UpdateMainForm();
        }

        private void bntEmE_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.EjectLowerCartridgeCarrier();
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
            this.UpdateMainForm();
        }

        private void bntEmL_Click(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                _instr.LoadLowerCartridgeCarrier();
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
            UpdateTree();
            this.UpdateMainForm();
        }

        private void chkbPltContr_CheckedChanged(object sender, System.EventArgs e)
        {
            EndPollingTemperature();
            try
            {
                // Written straight to the configuration, not through Apply, so Cancel does not
                // undo it; it also runs from the assignment in MainDeviceSettings_Load.
                _instr.V2Config.PlateControl = ((CheckBox)sender).Checked;
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        private void btnFWUpdate_Click(object sender, System.EventArgs e)
        {
            // Stops and unhooks the temperature tick before the update, then asks for a .dnl file.
            DisableTempReading();
            StartUpdate(Apex.Remoting.FWTypes.Instrument, "dnl");
        }

        /// <summary>
        /// Stops the timer and detaches its tick handler. The empty catch covers the case where
        /// polling never started and _timer is still null.
        /// </summary>
        private void DisableTempReading()
        {
            try
            {
                this._timer.Stop();
                this._timer.Tick -= _timer_Tick;
            }
            catch (Exception) { }
        }
        #endregion

        #region Transport Tab

        private void btnInitTr_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Initializes whichever transport the radio buttons last selected.
                _instr.InitTransport(_curTransSelection);
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        private void rbTranport_CheckedChanged(object sender, System.EventArgs e)
        {
            FluoroTransports prevTr = _curTransSelection;
            // The sender's Tag becomes the selection whether the button was checked or unchecked;
            // the position is fetched only when the value actually changes.
            _curTransSelection = (FluoroTransports)((RadioButton)sender).Tag;
            if (_curTransSelection != prevTr)
            {
                ShowCurPos();
            }
        }

        private void ShowCurPos()
        {
            try
            {
                // The instrument returns the position as a string, and it is shown as received.
                tbTrCurPos.Text = _instr.GetTransportCurPos(_curTransSelection);
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        private void tabAdvControl_Enter(object sender, System.EventArgs e)
        {
            this.ShowCurPos();
        }

        private void chkbAbsMove_CheckedChanged(object sender, System.EventArgs e)
        {
            // Absolute moves take 0 to 65535 steps, relative moves -1000 to 1000. NumericUpDown
            // clamps its value into a new range, so -500 becomes 0 when switching to absolute.
            if (chkbAbsMove.Checked)
            {
                numericUpDown1.Minimum = decimal.Zero;
                numericUpDown1.Maximum = new decimal(ushort.MaxValue);
            }
            else
            {
                numericUpDown1.Minimum = -1000;
                numericUpDown1.Maximum = 1000;
            }
        }

        private void btnMoveTrans_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The move returns the new position text; the decimal value is truncated to int.
                tbTrCurPos.Text = _instr.MoveTransport(_curTransSelection, chkbAbsMove.Checked, (int)numericUpDown1.Value);
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        #endregion

        #region Service tab

        private void btnRead_Click(object sender, System.EventArgs e)
        {
            decimal val = 0;
            // A disconnected instrument is ignored without any message.
            if (!_instr.Connected) return;
            try
            {
                string sVal;
                // Positions on the bottom carrier are offset by 6, so top positions 1..6 stay 1..6
                // and bottom position 1 is sent as 7. The offset is added for every EEPROM kind.
                int cartPos = (int)numericCartPos.Value;
                if (rbtnBottomCarrier.Checked)
                {
                    cartPos += 6;
                }
                sVal = _instr.ReadEEPROMAddress(eeprType, cartPos, (int)numericAddres.Value, rbtnWord.Checked);
                // The reply is parsed as a decimal; a parse or read failure shows the error and
                // leaves numericValue unchanged.
                val = decimal.Parse(sVal);
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
                return;
            }
            numericValue.Value = val;
        }

        private void btnWrite_Click(object sender, System.EventArgs e)
        {
            if (!_instr.Connected) return;
            try
            {
                // The confirmation, with No as the default button, appears only while _showWarning
                // is true; it is cleared after the first successful write.
                if (!_showWarning || (DialogResult.Yes == MessageBox.Show(string.Format("You change the Value of EEPROM address {0} to {1}. Are you sure?", numericAddres.Value, numericValue.Value), "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)))
                {
                    // Uses the same bottom-carrier offset as btnRead_Click.
                    int cartPos = (int)numericCartPos.Value;
                    if (rbtnBottomCarrier.Checked)
                    {
                        cartPos += 6;
                    }
                    _instr.WriteEEPROMAddress(eeprType, cartPos, (int)numericAddres.Value, (int)numericValue.Value, rbtnWord.Checked);
                    _showWarning = false;
                }
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        private void rbtnByteWord_CheckedChanged(object sender, System.EventArgs e)
        {
            // Byte mode caps the value at 255, word mode at 65535; switching to byte clamps a
            // larger value down to 255.
            if (!rbtnByte.Checked)
            {
                numericValue.Maximum = new decimal(ushort.MaxValue);
            }
            else
            {
                numericValue.Maximum = new decimal(byte.MaxValue);
            }
        }

        #endregion

        /// <summary>
        /// Defines the grid rows for the selected node's Tag, matched by exact type, so a subclass
        /// of Cartridge or MeasFilter falls into the final branch and gets an empty grid. The
        /// values passed to each PropertySpec serve only as defaults; shown values come from
        /// propertyWrapper_GetValue.
        /// </summary>
        private void LoadPropertyGrid()
        {
            // Carrier root nodes and "not installed" nodes carry no Tag, so selecting them clears
            // the grid.
            if (tvInstalledCartridges.SelectedNode == null || tvInstalledCartridges.SelectedNode.Tag == null)
            {
                this.propertyWrapper.Properties.Clear();
                this.propertyWrapper.SetGrid();
            }
            else if (tvInstalledCartridges.SelectedNode.Tag.GetType() == typeof(Apex.Device.Cartridges.Cartridge))
            {
                this.propertyWrapper.Properties.Clear();
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeSlot"), typeof(int), Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeSlotDescription"), 1, new Attribute[] { new TypeConverterAttribute(typeof(CustomInt32Converter)), ReadOnlyAttribute.Yes }));
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeName"), typeof(string), Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeNameDescription"), "Name", new Attribute[] { ReadOnlyAttribute.Yes }));
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeSN"), typeof(string), Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeSNDescription"), "n/a", new Attribute[] { ReadOnlyAttribute.Yes }));
                this.propertyWrapper.SetGrid();
            }
            else if (tvInstalledCartridges.SelectedNode.Tag.GetType() == typeof(Apex.Device.Filters.MeasFilter))
            {
                this.propertyWrapper.Properties.Clear();
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterWavelength"), typeof(ushort), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterWavelengthDescription"), (ushort)1, new Attribute[] { new TypeConverterAttribute(typeof(CustomUInt16Converter)), ReadOnlyAttribute.Yes }));
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterExEm"), typeof(string), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterExEmDescription"), "Ex", new Attribute[] { ReadOnlyAttribute.Yes }));
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterApplyTo"), typeof(Apex.Device.Filters.FilterMeasureTech), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterApplyToDescription"), Apex.Device.Filters.FilterMeasureTech.Absorbance, new Attribute[] { ReadOnlyAttribute.Yes }));
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterName"), typeof(string), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterNameDescription"), "11", new Attribute[] { ReadOnlyAttribute.Yes }));
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterBandwidth"), typeof(int), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterBandwidthDescription"), (int)1, new Attribute[] { new TypeConverterAttribute(typeof(CustomInt32Converter)), ReadOnlyAttribute.Yes }));
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterInstalled"), typeof(YesNoValue), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterInstalledDescription"), YesNoValue.NO, new Attribute[] { new EditorAttribute(typeof(YesNoEditor), typeof(System.Drawing.Design.UITypeEditor)), ReadOnlyAttribute.Yes }));
                this.propertyWrapper.Properties.Add(new PropertySpec(Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterPosition"), typeof(int), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterProperties"), Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterPositionDescription"), 0, new Attribute[] { ReadOnlyAttribute.Yes }));
                this.propertyWrapper.SetGrid();
            }
            else
            {
                this.propertyWrapper.Properties.Clear();
                this.propertyWrapper.SetGrid();
            }
        }

        /// <summary>
        /// Matches rows by their localized category and name texts, so these texts must stay
        /// identical to the ones used in LoadPropertyGrid. The casts rely on the selected node's
        /// Tag being the type that LoadPropertyGrid built the category for.
        /// </summary>
        void propertyWrapper_GetValue(object sender, PropertySpecEventArgs e)
        {
            if (e.Property.Category == Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeProperties"))
            {
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeName"))
                {
                    e.Value = ((Apex.Device.Cartridges.Cartridge)tvInstalledCartridges.SelectedNode.Tag).Name;
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeSlot"))
                {
                    e.Value = ((Apex.Device.Cartridges.Cartridge)tvInstalledCartridges.SelectedNode.Tag).Slot;
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeVersion"))
                {
                    e.Value = ((Apex.Device.Cartridges.Cartridge)tvInstalledCartridges.SelectedNode.Tag).Version;
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyCartridgeSN"))
                {
                    e.Value = ((Apex.Device.Cartridges.Cartridge)tvInstalledCartridges.SelectedNode.Tag).SerialNr;
                }
            }
            else if (e.Property.Category == Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterProperties"))
            {
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterName"))
                {
                    e.Value = ((Apex.Device.Filters.MeasFilter)tvInstalledCartridges.SelectedNode.Tag).Name;
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterExEm"))
                {
                    e.Value = ((Apex.Device.Filters.MeasFilter)tvInstalledCartridges.SelectedNode.Tag).Type.ToString();
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterApplyTo"))
                {
                    e.Value = ((Apex.Device.Filters.MeasFilter)tvInstalledCartridges.SelectedNode.Tag).ApplyTo;
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterWavelength"))
                {
                    e.Value = ((Apex.Device.Filters.MeasFilter)tvInstalledCartridges.SelectedNode.Tag).Wavelength;
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterBandwidth"))
                {
                    e.Value = ((Apex.Device.Filters.MeasFilter)tvInstalledCartridges.SelectedNode.Tag).BandWidth;
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterInstalled"))
                {
                    // Converts the installed flag to the YesNoValue shown by the YesNoEditor.
                    e.Value = ((Apex.Device.Filters.MeasFilter)tvInstalledCartridges.SelectedNode.Tag).Installed ? YesNoValue.YES : YesNoValue.NO;
                }
                if (e.Property.Name == Nordanix.ResourceReader.Resources.Text.GetText("PropertyFilterPosition"))
                {
                    // The position is the node's index among its siblings plus one. Sibling order
                    // puts excitation filters before emission filters, installed ones only, so two
                    // installed excitation filters at carrier indices 0 and 2 show as 1 and 2.
                    e.Value = tvInstalledCartridges.SelectedNode.Index + 1;
                }
            }
        }

        private void UpdateMainForm()
        {
            // Refreshes the host's main form only when the parent implements IInstruments and has
            // both an AppMgr and a MainForm; otherwise nothing happens.
            if (_instr.Parent != null && _instr.Parent is Apex.Extensibility.Interfaces.IInstruments && ((Apex.Extensibility.Interfaces.IInstruments)_instr.Parent).AppMgr != null && ((Apex.Extensibility.Interfaces.IInstruments)_instr.Parent).AppMgr.MainForm != null)
            {
                ((Apex.Extensibility.Interfaces.IInstruments)_instr.Parent).AppMgr.MainForm.Refresh();
            }
        }

        public int HelpID
        {
            get
            {
                // Tab pages are matched by Name: the four user tabs each have their own help id,
                // and any other tab gets the last value.
                if (this.tabControl.SelectedTab.Name == "tabGeneral")
                {
                    return 67;
                }
                else if (this.tabControl.SelectedTab.Name == "tabCartridges")
                {
                    return 68;
                }
                else if (this.tabControl.SelectedTab.Name == "tabCartridgePool")
                {
                    return 69;
                }
                else if (this.tabControl.SelectedTab.Name == "tabManControl")
                {
                    return 70;
                }
                return 29;
            }
        }

        private void txtAlias_TextChanged(object sender, EventArgs e)
        {
            // Any alias edit marks the form as having pending changes.
            this.btnApply.Enabled = true;
        }

        private void MainDeviceSettings_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops the timer so no tick reaches the instrument after the dialog closes.
            EndPollingTemperature();
        }

        private void btnAddCartridges_Click(object sender, EventArgs e)
        {
            // Selected tags are collected first, and only definitions not already in the working
            // pool are moved across.
            List<Apex.Device.Cartridges.Cartridge> cartridges = new List<Apex.Device.Cartridges.Cartridge>();
            foreach (ListViewItem item in lvDefinitions.SelectedItems)
            {
                cartridges.Add((Apex.Device.Cartridges.Cartridge)item.Tag);
            }
            foreach (Apex.Device.Cartridges.Cartridge c in cartridges.ToArray())
            {
                if (!_myPool.Contains(c))
                {
                    _myPool.Add(c);
                    _allPool.Remove(c);
                }
            }
            // Nothing is reloaded and Apply stays as it was when no definition was selected.
            if (cartridges.Count > 0)
            {
                btnApply.Enabled = true;
                LoadAllCartridges();
                LoadMyCartridges();
            }
        }

        private void btnRemoveCartridges_Click(object sender, EventArgs e)
        {
            RemoveCartridges();
        }

        private void SetEepromType(EEPROMTypes type)
        {
            eeprType = type;
            // The address maximum follows the chosen EEPROM kind; until a kind is set the
            // designer's 4096 applies.
            this.numericAddres.Maximum = Eeprom.GetEEPROMSize(type, _instr);
        }

        private void rbtnStandE_CheckedChanged(object sender, System.EventArgs e)
        {
            // CheckedChanged fires for both the checked and the unchecked button; acting only when
            // Checked avoids setting the type twice.
            if (this.rbtnStandE.Checked)
            {
                SetEepromType(EEPROMTypes.Device);
            }
        }

        private void rbtnExtE_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rbtnExtE.Checked)
            {
                SetEepromType(EEPROMTypes.Pic);
            }
        }

        private void rbtnCartE_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rbtnCartE.Checked)
            {
                // After the type is set, SelectCartridge narrows the address range to the selected
                // cartridge's EEPROM size; the carrier and position group is visible only in this
                // mode.
                SetEepromType(EEPROMTypes.Cartridge);
                SelectCartridge();
            }
            groupCartridgeSelection.Visible = this.rbtnCartE.Checked;
        }

        private void btnRQProcedure_Click(object sender, System.EventArgs e)
        {
            // After the modal dialog closes the lock state is read again, because the procedure
            // may change it.
            RQProcedure dlg = new RQProcedure(_instr);
            dlg.ShowDialog();
            UpdateLockedState();
        }

        /// <summary>
        /// These three buttons set only the recovery tab's type and leave eeprType alone.
        /// </summary>
        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton4.Checked)
            {
                eeprTypeRecover = EEPROMTypes.Device;
            }
        }

        private void radioButton5_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton5.Checked)
            {
                eeprTypeRecover = EEPROMTypes.Pic;
            }
        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButton3.Checked)
            {
                eeprTypeRecover = EEPROMTypes.Cartridge;
            }
            groupCartSelectRecover.Visible = this.radioButton3.Checked;
        }

        /// <summary>
        /// Reads the carrier choice from the recovery tab's buttons when that tab is selected, and
        /// from the service tab's buttons otherwise. SelectCartridge, which runs from the service
        /// tab, therefore uses the service buttons.
        /// </summary>
        private Apex.Device.Cartridges.CartridgeLevel SelectedCartridgeLevel
        {
            get
            {
                if (this.tabControl.SelectedTab == tabRecovery)
                {
                    return rbtnBottomCarrierRecover.Checked ? Apex.Device.Cartridges.CartridgeLevel.Bottom : Apex.Device.Cartridges.CartridgeLevel.Top;
                }
                else
                {
                    return rbtnBottomCarrier.Checked ? Apex.Device.Cartridges.CartridgeLevel.Bottom : Apex.Device.Cartridges.CartridgeLevel.Top;
                }
            }
        }

        private void btnExportEeprom_Click(object sender, EventArgs e)
        {
            if (!_instr.Connected) return;
            try
            {
                Eeprom eeprom = new Eeprom(_instr);
                // The recovery tab sends the position as 1..6 together with a carrier level, not
                // the +6 offset that the service tab uses.
                int cartPos = (int)numericCartPosRecovery.Value;
                EepromArgs args = new EepromArgs(eeprTypeRecover, SelectedCartridgeLevel, cartPos);
                // Arguments without a file are built only to get the suggested file name; they are
                // rebuilt below with the chosen path.
                string defaultName = eeprom.GetDefaultFileName(args);
                System.Windows.Forms.SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "EEPROM Files (*.eeprom)|*.eeprom";
                dlg.InitialDirectory = Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir;
                dlg.FileName = defaultName;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(dlg.FileName);
                    // The chosen folder is stored as the firmware directory, so the next file
                    // dialog opens there.
                    Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir = fi.DirectoryName;
                    args = new EepromArgs(eeprTypeRecover, SelectedCartridgeLevel, cartPos, dlg.FileName);
                    // The export runs in a modal progress form; errors from the task are reported
                    // by ShowProgressForm.
                    ShowProgressForm(new Nordanix.Controls.BackgroundTaskHandler(eeprom.SaveSingleEeprom), args, "Exporting EEPROM to file");
                }
            }
            catch (Exception exc)
            {
                _instr.ShowError(exc);
            }
        }

        private void btnRecoverEeprom_Click(object sender, EventArgs e)
        {
            if (!_instr.Connected) return;
            // Refreshes the instrument before the user picks the file to restore.
            _instr.Refresh();
            System.Windows.Forms.OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "EEPROM Files (*.eeprom)|*.eeprom";
            dlg.InitialDirectory = Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(dlg.FileName);
                Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir = fi.DirectoryName;
                try
                {
                    Eeprom eeprom = new Eeprom(_instr);
                    EepromArgs a = new EepromArgs(eeprTypeRecover, SelectedCartridgeLevel, (int)numericCartPosRecovery.Value, dlg.FileName);
                    ShowProgressForm(new Nordanix.Controls.BackgroundTaskHandler(eeprom.RecoverEepromFromFile), a, "Recovering EEPROM from file");
                    MessageBox.Show(this, "Selected unit was successfully updated");
                }
                catch (Exception exc)
                {
                    _instr.ShowError(exc);
                }
            }
        }

        /// <summary>
        /// Runs the background task in a modal progress form with the given arguments and title. A
        /// task error is shown in a message box, and the task's result is returned as a string.
        /// </summary>
        private string ShowProgressForm(Nordanix.Controls.BackgroundTaskHandler btHandler, EepromArgs eepromArgs, string title)
        {
            Nordanix.Controls.BackgroundProgressForm progForm = new Nordanix.Controls.BackgroundProgressForm(btHandler);
            progForm.Argument = eepromArgs;
            progForm.Text = title;
            progForm.ShowDialog(this);
            if (progForm.Result.Error != null)
            {
                MessageBox.Show(progForm.Result.Error.Message);
            }
            return progForm.Result.Result.ToString();
        }

        private void btnAllEepromUpdate_Click(object sender, EventArgs e)
        {
            if (!_instr.Connected) return;
            _instr.Refresh();
            System.Windows.Forms.OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "EEPROM Files (*.eeprom)|*.eeprom";
            dlg.InitialDirectory = Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(dlg.FileName);
                Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir = fi.DirectoryName;
                try
                {
                    Eeprom eeprom = new Eeprom(_instr);
                    EepromArgs a = new EepromArgs(dlg.FileName);
                    // The text returned by the update task is shown only after the instrument has
                    // been reset.
                    string err = ShowProgressForm(new Nordanix.Controls.BackgroundTaskHandler(eeprom.UpdateAllEepromUnits), a, "Updating all EEPROM units");
                    // A short 200 ms pause separates the update from the reset command.
                    System.Threading.Thread.Sleep(200);
                    ResetInstrument();
                    MessageBox.Show(err);
                }
                catch (Exception exc)
                {
                    _instr.ShowError(exc);
                }
            }
        }

        /// <summary>
        /// Sends a reset command and then waits, advancing the busy dialog once per second: 25
        /// seconds when the instrument name contains the literal in the code, otherwise 15.
        /// Exceptions are swallowed, and the dialog is disposed in finally.
        /// </summary>
        private void ResetInstrument()
        {
            Nordanix.Controls.BusyDialog bdlg = new Nordanix.Controls.BusyDialog(23);
            try
            {
                bdlg.DisplayText = "Initializing Instrument. Please wait...";
                _instr.SendCmdWithBusyForm("RES", 6, 30);
                int count = _instr.Name.Contains("PARADIGM") ? 25 : 15;
                for (int i = 0; i < count; i++)
                {
                    System.Threading.Thread.Sleep(1000);
                    bdlg.PerformStep();
                }
            }
            catch
            {
            }
            finally
            {
                bdlg.Dispose();
            }
        }

        private void btnPicUpdate_Click(object sender, EventArgs e)
        {
            // Same path as the instrument update, but with PIC firmware type and .HEX files.
            DisableTempReading();
            StartUpdate(Apex.Remoting.FWTypes.PIC, "HEX");
        }

        private void btnUnlock_Click(object sender, EventArgs e)
        {
            // Lock buttons are refreshed after the procedure, as after RQProcedure.
            _instr.StartUnlockProcedure();
            this.UpdateLockedState();
        }

        private void chkReadDiag_CheckedChanged(object sender, EventArgs e)
        {
            // Only marks the form as changed; ReadDiagnostic is written in ApplySettings.
            btnApply.Enabled = true;
        }

        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // Pasted text is parsed and replaced by the parser's readable form; the wait cursor
            // covers the parse.
            Apex.Device.Methods.MethodInfoParserV2 mp = new Apex.Device.Methods.MethodInfoParserV2(richTextBox1.Text);
            richTextBox1.Text = mp.HumanReadable;
            this.Cursor = Cursors.Default;
        }

        private void tabEeprom_Enter(object sender, EventArgs e)
        {
            // The lock state is read each time the service tab is entered.
            UpdateLockedState();
        }

        private void UpdateLockedState()
        {
            // When connected, exactly one of Unlock and RQ procedure is enabled, depending on
            // whether the transport is locked. When disconnected, both keep their previous state,
            // which starts as disabled.
            if (!_instr.Connected) return;
            bool isLocked = _instr.TransportLocked;
            btnUnlock.Enabled = isLocked;
            btnRQProcedure.Enabled = !isLocked;
        }

        private void StartUpdate(Apex.Remoting.FWTypes fwType, string fileType)
        {
            System.Windows.Forms.OpenFileDialog dlg = new OpenFileDialog();
            // Builds the filter from the extension, so "dnl" shows only *.dnl files; the chosen
            // folder is remembered for next time.
            dlg.Filter = string.Format("Firmware Download Files (*.{0})|*.{0}", fileType);
            dlg.InitialDirectory = Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(dlg.FileName);
                Nordanix.ResourceReader.DirectoryLookup.GetFirmwareDir = fi.DirectoryName;
                _instr.FWUpdate(fwType, dlg.FileName);
            }
        }

        /// <summary>
        /// Acts only in cartridge mode with a connected instrument. It looks up the cartridge at
        /// the selected carrier and position 1..6 and sets the address maximum to that cartridge's
        /// EEPROM size; when no cartridge is found, the previous maximum stays.
        /// </summary>
        private void SelectCartridge()
        {
            if (_instr != null && _instr.Connected && eeprType == EEPROMTypes.Cartridge)
            {
                int cartPos = (int)numericCartPos.Value;
                Apex.Device.Cartridges.Cartridge cartridge = _instr.V2Config.GetCartridge(SelectedCartridgeLevel, cartPos);
                if (cartridge != null)
                {
                    this.numericAddres.Maximum = Eeprom.GetEEPROMSize(cartridge);
                }
            }
        }

        private void rbtnTopCarrier_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnTopCarrier.Checked) SelectCartridge();
        }

        private void rbtnBottomCarrier_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnBottomCarrier.Checked) SelectCartridge();
        }

        private void numericCartPos_ValueChanged(object sender, EventArgs e)
        {
            SelectCartridge();
        }

        /// <summary>
        /// Updates an instrument that answers without working firmware. A second instrument object
        /// is built from a skin and given the matching comm device, then joined to the comm server,
        /// firmware is downloaded, and a cartridge module update runs. The form closes once the
        /// attempt ends.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            btnFWUpdateWoFirmware.Enabled = false;
            // An instrument name containing the first literal gives "3x"; any other name gives
            // "X". This choice drives the skin name and the suggested file.
            string instrType = _instr.Name.Contains("i3x") ? "3x" : "X";

            //get and setup comm server connection
            DisableTempReading();

            Apex.Remoting.ICommServer server = Apex.Device.Communication.RemoteCmdConnector.GetServerProxy();
            Apex.Device.Communication.RemoteCmdConnector connector = new Apex.Device.Communication.RemoteCmdConnector(_instr, server);
            server.Refresh();
            bool devFoundAndActive = false;
            // Only a device with the same alias, on the USB port and Online, is used; if none
            // matches, "No device found!" is shown.
            foreach (Apex.Remoting.ICommDevice device in server.Devices)
            {
                if (device.Alias == _instr.AliasName && device.Port == "USB" && device.State == Apex.Remoting.DeviceStates.Online)
                {
                    devFoundAndActive = true;
                    string fileName = GetFirmwareDownloadFileName(instrType);
                    // An empty name means the user cancelled the file dialog; the loop ends
                    // without a message because a device was already found.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        break;// get out
                    }
                    try
                    {
                        Apex.Remoting.InstrumentCreator instrCreator = new Apex.Remoting.InstrumentCreator(Nordanix.ResourceReader.DirectoryLookup.GetAllUsersBaseDir + @"\skins");
                        FluoroNG instrX = new Apex.Device.FluoroLmb(instrCreator.GetSkinWithName(string.Format("SpectraMax i{0}", instrType)), null);
                        instrX.CommDevice = device;

                        server.Join(device.Alias, connector);
                        server.GainControl(device.Alias, instrX.CommDevice, Apex.Remoting.DeviceStates.Online);
                        // The firmware download goes through the connector, with the timeout value
                        // given here.
                        connector.FWUpdate(Apex.Remoting.FWTypes.Instrument, fileName, 120000);

                        Apex.Device.Modules.IModuleUpdate mu = Apex.Device.Modules.CartridgeModuleUpdate.Generate(2, instrX, _instr.V2Config);
                        mu.StartUpdate(0);

                        connector.Unplug();
                        MessageBox.Show("End of Firmware download.", "Message");
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Error on download: " + exc.Message);
                    }
                    finally
                    {
                        // The server connection is always released and the form closed, whether
                        // the download succeeded or failed.
                        server.Exit(device.Alias);
                        this.Close();
                    }
                }
            }
            if (!devFoundAndActive) MessageBox.Show("No device found!", "Error");

            // Re-enabled only when the form is still open, that is, when no matching device was
            // used.
            btnFWUpdateWoFirmware.Enabled = true;
        }

        /// <summary>
        /// Opens a filedialog to select file name in order to download the fw and returns the selected file name
        /// </summary>
        /// <param name="requiredInstrumentType">X or 3x</param>
        private string GetFirmwareDownloadFileName(string requiredInstrumentType)
        {
            // Suggests one file name for type "X" (checked case-insensitively) and another for any
            // other type. Returns an empty string when the dialog is cancelled, which
            // button1_Click treats as a signal to stop.
            System.Windows.Forms.OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Nordanix.ResourceReader.DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater";
            dlg.Filter = string.Format("Firmware Download Files (*.{0})|*.{0}", "dnl");
            dlg.FileName = requiredInstrumentType.ToUpperInvariant() == "X" ? "LMB.dnl" : "i3x.dnl";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dlg.FileName;
            }
            return string.Empty;
        }

    }
}
