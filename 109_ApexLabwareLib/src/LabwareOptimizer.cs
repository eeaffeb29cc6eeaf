/*
 * Runs a wizard dialog that measures the four corner wells of a labware range, lets the user place
 * a crosshair on the center of each measured well, and derives corrected first-well offsets and
 * well pitch for a labware lot. The constructor copies the labware and records the well range.
 * Showing the optimization page calls StartRead, which builds a 2 x 2 labware of the corner wells,
 * starts the instrument's method controller and follows its DataReceived events until the last one
 * draws one contour graph per corner. Mouse moves on each graph update circX/circY, and
 * GetWellLocation with GetDistances turn those point indices into the _plateWell and
 * _plateDistance fields that the public properties return. Errors from any step go through
 * mc_Error to HandleError, which closes the form, and the Closing handler turns a close during a
 * running measurement into a stop request.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Data;
using Apex.Extensibility.Layouts;

using Apex.Extensibility;
using Apex.LabwareLib.Graph;

using Nordanix.Analysis;
using Nordanix.Controls;
using Nordanix.Utilities;

namespace Apex.LabwareLib
{
	/// <summary>
	/// LabwareOptimizer
	/// </summary>
	public class LabwareOptimizer : MasterForm
	{
		/// <summary>
		/// Delegates to the full constructor with the whole plate as range, "1.1" to
		/// "rows.columns", for example "8.12" for 8 rows by 12 columns, which leaves _notHolePlate
		/// false.
		/// </summary>
		public LabwareOptimizer(ILabware lw, IDetectMethod method,
		                        IInstrument instrument, PlateOrientation orientation,
		                        bool lidded, double rh)
			: this(lw, method, instrument, orientation, lidded, rh, "1.1", string.Format("{0}.{1}", lw.Wells_Y, lw.Wells_X))
		{
		}

		/// <summary>
		/// Wells are given as "row.column" strings with 1-based numbers, and int.Parse throws if
		/// either part is missing or not numeric. Every field that InitializeItems reads (_lw, the
		/// range, _notHolePlate, _method, _instrument, _orient) is set before it is called, so that
		/// order has to stay.
		/// </summary>
		public LabwareOptimizer(ILabware lw, IDetectMethod method,
		                        IInstrument instrument, PlateOrientation orientation,
		                        bool lidded, double rh, string startWell, string endWell)
		{
			_tech = method.MeasTech;
			// The form edits the DeepCopy result, not the labware object passed in.
			_lw = LabwareUtility.DeepCopy((Labware)lw);
			_startRow = int.Parse(startWell.Split('.')[0]);
			_startCol = int.Parse(startWell.Split('.')[1]);
			_endRow = int.Parse(endWell.Split('.')[0]);
			_endCol = int.Parse(endWell.Split('.')[1]);
			// Any range other than first well to last well, for example "2.2" to "7.11" on an 8 x
			// 12 plate, is treated as a partial plate. SetupPlateView, SetLabwareToMethod,
			// GetDistances and GetWellLocation all branch on this flag.
			if (_startRow != 1 || _startCol != 1 || _endRow != _lw.Wells_Y ||
			    _endCol != _lw.Wells_X) {
				_notHolePlate = true;
			}
			// Replaces the lot on the copy with a DeepCopy of the caller's current lot; its
			// Well1..Well4 and WellDistance values are the starting point for every position
			// computed later.
			_lw.CurrentLabwareLot = ((LabwareLot)lw.CurrentLabwareLot).DeepCopy();
			_lidded = lidded;
			_readheight = rh;
			_method = method;
			_instrument = instrument;
			_orient = orientation;

			// Existing lot names, used by PropertyWrapperSetValue to reject a duplicate name.
			allLots = lw.LabwareLots.GetItemNameList();

			// WpgPrepareLabwareCanDisplay requires this to be above zero.
			_methcount = 1;

			InitializeItems();

			// Cached so MethodControllerDataReceived can marshal each event to the UI thread with
			// the same delegate.
			delegateHandler = new DataReceivedHandler(HandleDataReceived);
			// One-shot timer: each well-center page starts it with its PictureBox in Tag, and the
			// tick stops it before drawing the crosshair. It is not registered in components.
			_circleTimer = new Timer();
			_circleTimer.Interval = 25;
			_circleTimer.Stop();
			_circleTimer.Tick += new EventHandler(_circleTimer_Tick);
			// May change _method.MeasType from multichromatic to fluorescence before any run is
			// built from _method.
			DisableMultiChromatic();
		}

		/// <summary>
		/// For a tunable-wavelength method whose MeasType includes Multichromatic, switches it to
		/// plain Fluorescence when AllTypes allows that, keeping the filter settings.
		/// </summary>
		private void DisableMultiChromatic()
		{
			int iExEmEx = 0;
			int iExEmEm = 0;
			
			int iEmExEx = 0;
			int iEmExEm = 0;
			
			// Note that this can only be called for ITunable wavelengths since measureType isn't part of the interface for Standard/ ISpectral
			if (!(_method is ITunableWL)) return;
			
			if ((_method.MeasType & MeasureTypes.Multichromatic) == MeasureTypes.Multichromatic) {
				// Reads the filter values first. ExcitationFilter and ExcitationFilter1 share one
				// slot, as do EmissionFilter and EmissionFilter1, so if both names exist the one
				// met last in Parameters wins. A name not found leaves 0 in its slot.
				foreach (Apex.Extensibility.Device.MethodParameter method in _method.Parameters) {
					if (method.Name == "ExcitationFilter" || method.Name == "ExcitationFilter1")
						iExEmEx = (int)method;
					if (method.Name == "EmissionFilter" || method.Name == "EmissionFilter1")
						iExEmEm = (int)method;
					if (method.Name == "ExcitationFilter2")
						iEmExEx = (int)method;
					if (method.Name == "EmissionFilter2")
						iEmExEm = (int)method;
				}
				
				// Without Fluorescence among the allowed types the method stays multichromatic and
				// nothing is written back.
				if (!_method.AllTypes.HasFlag(MeasureTypes.Fluorescence))
					return;

									
				_method.MeasType = MeasureTypes.Fluorescence;
				
				// The captured values are written back after the MeasType assignment, so the
				// filter parameters end with the values they had before the switch; every
				// parameter with a matching name receives its slot's value.
				foreach (Apex.Extensibility.Device.MethodParameter method in _method.Parameters) {
					if (method.Name == "ExcitationFilter" || method.Name == "ExcitationFilter1")
						method.Value = iExEmEx;
					if (method.Name == "EmissionFilter" || method.Name == "EmissionFilter1")
						method.Value = iExEmEm;
					if (method.Name == "ExcitationFilter2")
						method.Value = iEmExEx;
					if (method.Name == "EmissionFilter2")
						method.Value = iEmExEm;
				}
				
			}
		}

		/// <summary>
		/// The mouse-move handler called with null args only redraws the crosshair at its stored
		/// position and recomputes the well location. A Tag that is not a PictureBox, or a
		/// PictureBox without a graph yet, does nothing.
		/// </summary>
		private void _circleTimer_Tick(object sender, EventArgs e)
		{
			_circleTimer.Stop();
			if (!(_circleTimer.Tag is PictureBox))
				return;
			var oUsercontrol = GetGraph((PictureBox)_circleTimer.Tag);
			if (oUsercontrol != null) {
				LabwareOptimizerMouseMove(oUsercontrol, null);
			}
		}

		/// <summary>
		/// Returns the first Pesgo child of the PictureBox, or null if no graph was added.
		/// </summary>
		private Gigasoft.ProEssentials.Pesgo GetGraph(PictureBox pictB)
		{
			foreach (var oControl in pictB.Controls) {
				if (oControl is Gigasoft.ProEssentials.Pesgo)
					return (Gigasoft.ProEssentials.Pesgo)oControl;
			}
			return null;
		}

		/// <summary>
		/// Builds the designer controls first, because SetupPropertyGrid and SetupPlateView size
		/// themselves from pages that InitializeComponent creates; localized texts are applied
		/// afterwards.
		/// </summary>
		private void InitializeItems()
		{
			InitializeComponent();
			SetupPropertyGrid();
			SetupPlateView(_lw.Wells_Y, _lw.Wells_X);

			// Shows either the remaining-time pair or the measurement-time pair, never both: a
			// setting other than "true" (compared case-insensitively, default true) selects
			// remaining time.
			bool showRemaining = AppSetting.All.Software["ShowElapsedTimeNewOne", true].ToString().ToLower() != bool.TrueString.ToLower();
			lbRemainingLabel.Visible = showRemaining;
			lbRemaining.Visible = showRemaining;
			lblMeasTime.Visible = lblMeasTimeLabel.Visible = !lbRemaining.Visible;

			// Links are matched by Tag. InitializeComponent tags the Left Bottom link
			// "SelectWellCenterRT" and the Right Top link "SelectWellCenterLB", and the two cases
			// below use the LB and RT texts respectively, so each link still gets the text of its
			// own page.
			foreach (PageLink link in multiWizard1.Links) {
				switch (link.Tag.ToString()) {
					case "PrepareLabware":
						link.Caption = PropertieClass.GetText("LabwareOptimizationPrepareLabwareLink");
						link.TargetPage.Text = PropertieClass.GetText("LabwareOptimizationPrepareLabwarePage");
						break;
					case "Optimize":
						link.Caption = PropertieClass.GetText("LabwareOptimizationOptimizeLink");
						link.TargetPage.Text = PropertieClass.GetText("LabwareOptimizationOptimizePage");
						break;
					case "SelectWellCenterLT":
						link.Caption = PropertieClass.GetText("LabwareOptimizationSelectWellCenterLTLink");
						link.TargetPage.Text = PropertieClass.GetText("LabwareOptimizationSelectWellCenterLTPage");
						break;
					case "SelectWellCenterRT":
						link.Caption = PropertieClass.GetText("LabwareOptimizationSelectWellCenterLBLink");
						link.TargetPage.Text = PropertieClass.GetText("LabwareOptimizationSelectWellCenterLBPage");
						break;
					case "SelectWellCenterLB":
						link.Caption = PropertieClass.GetText("LabwareOptimizationSelectWellCenterRTLink");
						link.TargetPage.Text = PropertieClass.GetText("LabwareOptimizationSelectWellCenterRTPage");
						break;
					case "SelectWellCenterRB":
						link.Caption = PropertieClass.GetText("LabwareOptimizationSelectWellCenterRBLink");
						link.TargetPage.Text = PropertieClass.GetText("LabwareOptimizationSelectWellCenterRBPage");
						break;
					case "VerifyWellCenters":
						link.Caption = PropertieClass.GetText("LabwareOptimizationVerifyWellCentersLink");
						link.TargetPage.Text = PropertieClass.GetText("LabwareOptimizationVerifyWellCentersPage");
						break;
					case "Complete":
						link.Caption = PropertieClass.GetText("LabwareOptimizationCompleteLink");
						link.TargetPage.Text = PropertieClass.GetText("LabwareOptimizationCompletePage");
						break;
				}
			}

			// Help labels are fitted to their page width minus 16 pixels, overwriting the widths
			// set in InitializeComponent.
			lblPrepareLabware.Size = new Size(wpgPrepareLabware.Width - 16, 40);
			lblOptimizeLabware.Size = new Size(wpgOptimization.Width - 16, 40);
			lblWellCenterSelectionLT.Size = new Size(wpgWellCentersLT.Width - 16, 40);
			lblWellCenterSelectionRT.Size = new Size(wpgWellCentersRT.Width - 16, 40);
			lblWellCenterSelectionLB.Size = new Size(wpgWellCentersLB.Width - 16, 40);
			lblWellCenterSelectionRB.Size = new Size(wpgWellCentersRB.Width - 16, 40);
			lblVerifyWellCenters.Size = new Size(wpgVerifyWellCenters.Width - 16, 40);

			lblPrepareLabware.Text = PropertieClass.GetText("LabwareOptimizationPrepareLabwarePageHelp");
			lblOptimizeLabware.Text = PropertieClass.GetText("LabwareOptimizationOptimizeLabwarePageHelp");
			lblWellCenterSelectionLT.Text = PropertieClass.GetText("LabwareOptimizationWellCenterSelectionPageHelpLT");
			lblWellCenterSelectionRT.Text = PropertieClass.GetText("LabwareOptimizationWellCenterSelectionPageHelpRT");
			lblWellCenterSelectionLB.Text = PropertieClass.GetText("LabwareOptimizationWellCenterSelectionPageHelpLB");
			lblWellCenterSelectionRB.Text = PropertieClass.GetText("LabwareOptimizationWellCenterSelectionPageHelpRB");
			lblVerifyWellCenters.Text = PropertieClass.GetText("LabwareOptimizationVerifyWellCentersPageHelp");

			multiWizard1.BackText = PropertieClass.GetText("WizardBack");
			multiWizard1.FinishText = PropertieClass.GetText("WizardSave");
			multiWizard1.NextText = PropertieClass.GetText("WizardNext");
			multiWizard1.CancelText = PropertieClass.GetText("WizardCancel");

			this.Text = PropertieClass.GetText("LabwareOptimizationWizard") + _lw.Name;
			PressEjectToOpenPlateCarrier.Text = PropertieClass.GetText("PressEjectToOpenPlateCarrier");
			PressLoadToClosePlateCarrier.Text = PropertieClass.GetText("PressLoadToClosePlateCarrier");
			button1.Text = PropertieClass.GetText("CancelReading");
			// The stop hint embeds the localized button caption set on the line above, so the
			// caption must be set first.
			lblStopReading.Text = string.Format(PropertieClass.GetText("LabwareOptimizer_PressCancelReadingToStopLabwareOptimization"), button1.Text);
			btEject.Image = Nordanix.ResourceReader.Resources.Images.GetImage("InstrumentEjectImage");
			btLoad.Image = Nordanix.ResourceReader.Resources.Images.GetImage("InstrumentLoadImage");
			rdbtLandscape.Text = PropertieClass.GetText("PlateOrientationLandscape");
			rdbtPortrait.Text = PropertieClass.GetText("PlateOrientationPortrait");
			rdbtOppositeLandscape.Text = PropertieClass.GetText("PlateOrientationOppositeLandscape");
			rbtbOppositePortrait.Text = PropertieClass.GetText("PlateOrientationOppositePortrait");
			lblPlateOrientation.Text = PropertieClass.GetText("ChoosePlateOrientation");
			lblEstTimeLabel.Text = PropertieClass.GetText("RunProtocolEstimatedTime");
			lblMeasTimeLabel.Text = PropertieClass.GetText("RunProtocolMeasurementTime");

			toolTip1.SetToolTip(btLoad, PropertieClass.GetText("LoadInstrumentToolTip"));
			toolTip1.SetToolTip(btEject, PropertieClass.GetText("EjectInstrumentToolTip"));
			toolTip1.SetToolTip(button1, PropertieClass.GetText("LabwareOptimizerStopToolTip"));

			// Only orientations the instrument supports for this process mode and technique are
			// shown.
			List<PlateOrientation> orientations = _instrument.GetSupportedPlateOrientation(_method.ProcessMode, _method.MeasTech);
			rdbtLandscape.Visible = orientations.Contains(PlateOrientation.Landscape);
			rdbtPortrait.Visible = orientations.Contains(PlateOrientation.Portrait);
			rdbtOppositeLandscape.Visible = orientations.Contains(PlateOrientation.OppositeLandscape);
			rbtbOppositePortrait.Visible = orientations.Contains(PlateOrientation.OppositePortrait);

			// Checking a button fires its CheckedChanged handler, which sets _orient and the
			// orientation image. Any value not listed falls to Landscape, and that handler then
			// also sets _orient to Landscape.
			switch (_orient) {
				case PlateOrientation.Portrait:
					rdbtPortrait.Checked = true;
					break;
				case PlateOrientation.OppositeLandscape:
					rdbtOppositeLandscape.Checked = true;
					break;
				case PlateOrientation.OppositePortrait:
					rbtbOppositePortrait.Checked = true;
					break;
				default:
					rdbtLandscape.Checked = true;
					break;
			}

			// Starts on the prepare page with an empty history so Back has nothing to return to.
			multiWizard1.ActivePage = wpgPrepareLabware;
			multiWizard1.ClearHistory();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Pages are added in the order prepare, optimization, LT, LB, RT, RB, verify. timer1
		/// starts with Tag "x"; LabwareOptimizerClosing replaces it with "STOPPING", which
		/// StartRead checks.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			PageLink linkPrepareLabware = new PageLink();
			PageLink linkOptimize = new PageLink();
			PageLink linkWellCenterLT = new PageLink();
			PageLink linkWellCenterLB = new PageLink();
			PageLink linkWellCenterRT = new PageLink();
			PageLink linkWellCenterRB = new PageLink();
			PageLink linkVerifyWellCenters = new PageLink();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LabwareOptimizer));
			this.wpgPrepareLabware = new WizardPage();
			this.panel1 = new Panel();
			this.plateView1 = new LayoutView();
			this.pictPlateOrientation = new PictureBox();
			this.lblPlateOrientation = new Label();
			this.rbtbOppositePortrait = new RadioButton();
			this.rdbtOppositeLandscape = new RadioButton();
			this.rdbtPortrait = new RadioButton();
			this.rdbtLandscape = new RadioButton();
			this.btLoad = new Button();
			this.PressLoadToClosePlateCarrier = new Label();
			this.btEject = new Button();
			this.PressEjectToOpenPlateCarrier = new Label();
			this.lblPrepareLabware = new Label();
			this.wpgOptimization = new WizardPage();
			this.lbRemaining = new Label();
			this.lbRemainingLabel = new Label();
			this.lblMeasTime = new Label();
			this.lblMeasTimeLabel = new Label();
			this.lblEstTime = new Label();
			this.lblEstTimeLabel = new Label();
			this.lblStopReading = new Label();
			this.button1 = new Button();
			this.lblOptimizeProgress = new Label();
			this.lblOptimizeLabware = new Label();
			this.progressBarOptimization = new ProgressBar();
			this.wpgWellCentersLT = new WizardPage();
			this.lblWellCenterSelectionLT = new Label();
			this.wellLT = new PictureBox();
			this.wpgWellCentersLB = new WizardPage();
			this.lblWellCenterSelectionLB = new Label();
			this.wellLB = new PictureBox();
			this.wpgWellCentersRT = new WizardPage();
			this.lblWellCenterSelectionRT = new Label();
			this.wellRT = new PictureBox();
			this.wpgWellCentersRB = new WizardPage();
			this.wellRB = new PictureBox();
			this.lblWellCenterSelectionRB = new Label();
			this.wpgVerifyWellCenters = new WizardPage();
			this.lblVerifyWellCenters = new Label();
			this.multiWizard1 = new MultiWizard();
			this.toolTip1 = new ToolTip(this.components);
			this.timer1 = new Timer(this.components);
			this.wpgPrepareLabware.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictPlateOrientation)).BeginInit();
			this.wpgOptimization.SuspendLayout();
			this.wpgWellCentersLT.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.wellLT)).BeginInit();
			this.wpgWellCentersLB.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.wellLB)).BeginInit();
			this.wpgWellCentersRT.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.wellRT)).BeginInit();
			this.wpgWellCentersRB.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.wellRB)).BeginInit();
			this.wpgVerifyWellCenters.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).BeginInit();
			this.SuspendLayout();
			// 
			// wpgPrepareLabware
			// 
			this.wpgPrepareLabware.BackColor = SystemColors.Control;
			this.wpgPrepareLabware.Controls.Add(this.panel1);
			this.wpgPrepareLabware.Controls.Add(this.pictPlateOrientation);
			this.wpgPrepareLabware.Controls.Add(this.lblPlateOrientation);
			this.wpgPrepareLabware.Controls.Add(this.rbtbOppositePortrait);
			this.wpgPrepareLabware.Controls.Add(this.rdbtOppositeLandscape);
			this.wpgPrepareLabware.Controls.Add(this.rdbtPortrait);
			this.wpgPrepareLabware.Controls.Add(this.rdbtLandscape);
			this.wpgPrepareLabware.Controls.Add(this.btLoad);
			this.wpgPrepareLabware.Controls.Add(this.PressLoadToClosePlateCarrier);
			this.wpgPrepareLabware.Controls.Add(this.btEject);
			this.wpgPrepareLabware.Controls.Add(this.PressEjectToOpenPlateCarrier);
			this.wpgPrepareLabware.Controls.Add(this.lblPrepareLabware);
			this.wpgPrepareLabware.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.wpgPrepareLabware.ForeColor = SystemColors.ControlText;
			this.wpgPrepareLabware.Location = new Point(0, 0);
			this.wpgPrepareLabware.Name = "wpgPrepareLabware";
			this.wpgPrepareLabware.Text = "Prepare Labware";
			this.wpgPrepareLabware.PageDisplayed += new EventHandler(this.WpgPrepareLabwarePageDisplayed);
			this.wpgPrepareLabware.CanDisplay += new WizardPage.CanDisplayEventHandler(this.WpgPrepareLabwareCanDisplay);
			this.wpgPrepareLabware.CanChange += new WizardBase.CanPageChangeEventHandler(this.WpgPrepareLabwareCanChange);
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.plateView1);
			this.panel1.Location = new Point(11, 142);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(557, 303);
			this.panel1.TabIndex = 13;
			// 
			// plateView1
			// 
			this.plateView1.Dock = DockStyle.Fill;
			this.plateView1.Enabled = false;
			this.plateView1.Location = new Point(0, 0);
			this.plateView1.Name = "plateView1";
			this.plateView1.Size = new Size(557, 303);
			this.plateView1.TabIndex = 2;
			// 
			// pictPlateOrientation
			// 
			this.pictPlateOrientation.Location = new Point(488, 56);
			this.pictPlateOrientation.Name = "pictPlateOrientation";
			this.pictPlateOrientation.Size = new Size(80, 80);
			this.pictPlateOrientation.TabIndex = 12;
			this.pictPlateOrientation.TabStop = false;
			// 
			// lblPlateOrientation
			// 
			this.lblPlateOrientation.Location = new Point(297, 51);
			this.lblPlateOrientation.Name = "lblPlateOrientation";
			this.lblPlateOrientation.Size = new Size(183, 16);
			this.lblPlateOrientation.TabIndex = 11;
			this.lblPlateOrientation.Text = "Select the Microplate Orientation";
			// 
			// rbtbOppositePortrait
			// 
			this.rbtbOppositePortrait.Location = new Point(297, 118);
			this.rbtbOppositePortrait.Name = "rbtbOppositePortrait";
			this.rbtbOppositePortrait.Size = new Size(175, 16);
			this.rbtbOppositePortrait.TabIndex = 10;
			this.rbtbOppositePortrait.Text = "Opposite Portrait";
			this.rbtbOppositePortrait.CheckedChanged += new EventHandler(this.RbtbOppositePortraitCheckedChanged);
			// 
			// rdbtOppositeLandscape
			// 
			this.rdbtOppositeLandscape.Location = new Point(297, 102);
			this.rdbtOppositeLandscape.Name = "rdbtOppositeLandscape";
			this.rdbtOppositeLandscape.Size = new Size(175, 16);
			this.rdbtOppositeLandscape.TabIndex = 9;
			this.rdbtOppositeLandscape.Text = "Opposite Landscape";
			this.rdbtOppositeLandscape.CheckedChanged += new EventHandler(this.RdbtOppositeLandscapeCheckedChanged);
			// 
			// rdbtPortrait
			// 
			this.rdbtPortrait.Location = new Point(297, 86);
			this.rdbtPortrait.Name = "rdbtPortrait";
			this.rdbtPortrait.Size = new Size(175, 16);
			this.rdbtPortrait.TabIndex = 8;
			this.rdbtPortrait.Text = "Portrait";
			this.rdbtPortrait.CheckedChanged += new EventHandler(this.RdbtPortraitCheckedChanged);
			// 
			// rdbtLandscape
			// 
			this.rdbtLandscape.Location = new Point(297, 69);
			this.rdbtLandscape.Name = "rdbtLandscape";
			this.rdbtLandscape.Size = new Size(175, 16);
			this.rdbtLandscape.TabIndex = 7;
			this.rdbtLandscape.Text = "Landscape";
			this.rdbtLandscape.CheckedChanged += new EventHandler(this.RdbtLandscapeCheckedChanged);
			// 
			// btLoad
			// 
			this.btLoad.Location = new Point(24, 96);
			this.btLoad.Name = "btLoad";
			this.btLoad.Size = new Size(40, 40);
			this.btLoad.TabIndex = 6;
			this.btLoad.Click += new EventHandler(this.BtLoadClick);
			// 
			// PressLoadToClosePlateCarrier
			// 
			this.PressLoadToClosePlateCarrier.Location = new Point(72, 100);
			this.PressLoadToClosePlateCarrier.Name = "PressLoadToClosePlateCarrier";
			this.PressLoadToClosePlateCarrier.Size = new Size(200, 32);
			this.PressLoadToClosePlateCarrier.TabIndex = 5;
			this.PressLoadToClosePlateCarrier.Text = "Close the Microplate Drawer";
			this.PressLoadToClosePlateCarrier.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// btEject
			// 
			this.btEject.Location = new Point(24, 48);
			this.btEject.Name = "btEject";
			this.btEject.Size = new Size(40, 40);
			this.btEject.TabIndex = 4;
			this.btEject.Click += new EventHandler(this.BtEjectClick);
			// 
			// PressEjectToOpenPlateCarrier
			// 
			this.PressEjectToOpenPlateCarrier.Location = new Point(72, 52);
			this.PressEjectToOpenPlateCarrier.Name = "PressEjectToOpenPlateCarrier";
			this.PressEjectToOpenPlateCarrier.Size = new Size(200, 32);
			this.PressEjectToOpenPlateCarrier.TabIndex = 3;
			this.PressEjectToOpenPlateCarrier.Text = "Open the Microplate Drawer";
			this.PressEjectToOpenPlateCarrier.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblPrepareLabware
			// 
			this.lblPrepareLabware.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.lblPrepareLabware.Location = new Point(8, 8);
			this.lblPrepareLabware.Name = "lblPrepareLabware";
			this.lblPrepareLabware.Size = new Size(846, 40);
			this.lblPrepareLabware.TabIndex = 1;
			this.lblPrepareLabware.Text = "Prepare the labware by pipetting liquid in each of the wells in each of the 4 corners.  The scanned area size may also be modified.  Click Next to proceed.";
			// 
			// wpgOptimization
			// 
			this.wpgOptimization.BackColor = SystemColors.Control;
			this.wpgOptimization.Controls.Add(this.lbRemaining);
			this.wpgOptimization.Controls.Add(this.lbRemainingLabel);
			this.wpgOptimization.Controls.Add(this.lblMeasTime);
			this.wpgOptimization.Controls.Add(this.lblMeasTimeLabel);
			this.wpgOptimization.Controls.Add(this.lblEstTime);
			this.wpgOptimization.Controls.Add(this.lblEstTimeLabel);
			this.wpgOptimization.Controls.Add(this.lblStopReading);
			this.wpgOptimization.Controls.Add(this.button1);
			this.wpgOptimization.Controls.Add(this.lblOptimizeProgress);
			this.wpgOptimization.Controls.Add(this.lblOptimizeLabware);
			this.wpgOptimization.Controls.Add(this.progressBarOptimization);
			this.wpgOptimization.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.wpgOptimization.ForeColor = SystemColors.ControlText;
			this.wpgOptimization.Location = new Point(0, 0);
			this.wpgOptimization.Name = "wpgOptimization";
			this.wpgOptimization.Text = "Optimization in Progress";
			this.wpgOptimization.PageDisplayed += new EventHandler(this.WpgOptimizationPageDisplayed);
			this.wpgOptimization.CanDisplay += new WizardPage.CanDisplayEventHandler(this.WpgOptimizationCanDisplay);
			// 
			// lbRemaining
			// 
			this.lbRemaining.Location = new Point(264, 208);
			this.lbRemaining.Name = "lbRemaining";
			this.lbRemaining.Size = new Size(104, 16);
			this.lbRemaining.TabIndex = 11;
			this.lbRemaining.Text = "00:00:00";
			this.lbRemaining.Visible = false;
			// 
			// lbRemainingLabel
			// 
			this.lbRemainingLabel.Location = new Point(32, 208);
			this.lbRemainingLabel.Name = "lbRemainingLabel";
			this.lbRemainingLabel.Size = new Size(216, 16);
			this.lbRemainingLabel.TabIndex = 10;
			this.lbRemainingLabel.Text = "Remaining Time";
			this.lbRemainingLabel.Visible = false;
			// 
			// lblMeasTime
			// 
			this.lblMeasTime.Location = new Point(264, 208);
			this.lblMeasTime.Name = "lblMeasTime";
			this.lblMeasTime.Size = new Size(104, 16);
			this.lblMeasTime.TabIndex = 9;
			this.lblMeasTime.Text = "00:00:00";
			this.lblMeasTime.Visible = false;
			// 
			// lblMeasTimeLabel
			// 
			this.lblMeasTimeLabel.Location = new Point(32, 208);
			this.lblMeasTimeLabel.Name = "lblMeasTimeLabel";
			this.lblMeasTimeLabel.Size = new Size(216, 16);
			this.lblMeasTimeLabel.TabIndex = 8;
			this.lblMeasTimeLabel.Text = "Measurement Time";
			this.lblMeasTimeLabel.Visible = false;
			// 
			// lblEstTime
			// 
			this.lblEstTime.Location = new Point(264, 208);
			this.lblEstTime.Name = "lblEstTime";
			this.lblEstTime.Size = new Size(112, 16);
			this.lblEstTime.TabIndex = 7;
			this.lblEstTime.Text = "00:00:00";
			this.lblEstTime.Visible = false;
			// 
			// lblEstTimeLabel
			// 
			this.lblEstTimeLabel.Location = new Point(32, 208);
			this.lblEstTimeLabel.Name = "lblEstTimeLabel";
			this.lblEstTimeLabel.Size = new Size(216, 16);
			this.lblEstTimeLabel.TabIndex = 6;
			this.lblEstTimeLabel.Text = "Estimated Time";
			this.lblEstTimeLabel.Visible = false;
			// 
			// lblStopReading
			// 
			this.lblStopReading.Location = new Point(32, 264);
			this.lblStopReading.Name = "lblStopReading";
			this.lblStopReading.Size = new Size(224, 48);
			this.lblStopReading.TabIndex = 5;
			this.lblStopReading.Text = "Press Cancel Reading To StopLabware Optimization";
			this.lblStopReading.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// button1
			// 
			this.button1.Location = new Point(264, 272);
			this.button1.Name = "button1";
			this.button1.Size = new Size(104, 32);
			this.button1.TabIndex = 4;
			this.button1.Text = "Stop Optimization";
			this.button1.Click += new EventHandler(this.Button1Click);
			// 
			// lblOptimizeProgress
			// 
			this.lblOptimizeProgress.Location = new Point(32, 136);
			this.lblOptimizeProgress.Name = "lblOptimizeProgress";
			this.lblOptimizeProgress.Size = new Size(440, 23);
			this.lblOptimizeProgress.TabIndex = 3;
			this.lblOptimizeProgress.Text = "Reading wells...";
			// 
			// lblOptimizeLabware
			// 
			this.lblOptimizeLabware.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.lblOptimizeLabware.Location = new Point(8, 8);
			this.lblOptimizeLabware.Name = "lblOptimizeLabware";
			this.lblOptimizeLabware.Size = new Size(3650, 40);
			this.lblOptimizeLabware.TabIndex = 2;
			this.lblOptimizeLabware.Text = "Wells are currently being read.  Please wait.";
			// 
			// progressBarOptimization
			// 
			this.progressBarOptimization.Location = new Point(32, 160);
			this.progressBarOptimization.Name = "progressBarOptimization";
			this.progressBarOptimization.Size = new Size(488, 40);
			this.progressBarOptimization.TabIndex = 0;
			// 
			// wpgWellCentersLT
			// 
			this.wpgWellCentersLT.BackColor = SystemColors.Control;
			this.wpgWellCentersLT.Controls.Add(this.lblWellCenterSelectionLT);
			this.wpgWellCentersLT.Controls.Add(this.wellLT);
			this.wpgWellCentersLT.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.wpgWellCentersLT.ForeColor = SystemColors.ControlText;
			this.wpgWellCentersLT.Location = new Point(0, 0);
			this.wpgWellCentersLT.Name = "wpgWellCentersLT";
			this.wpgWellCentersLT.Text = "Well Center Selection";
			this.wpgWellCentersLT.PageDisplayed += new EventHandler(this.WpgWellCentersLtPageDisplayed);
			this.wpgWellCentersLT.CanDisplay += new WizardPage.CanDisplayEventHandler(this.WpgWellCentersCanDisplay);
			this.wpgWellCentersLT.CanChange += new WizardBase.CanPageChangeEventHandler(this.WpgWellCentersLtCanChange);
			// 
			// lblWellCenterSelectionLT
			// 
			this.lblWellCenterSelectionLT.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.lblWellCenterSelectionLT.Location = new Point(8, 8);
			this.lblWellCenterSelectionLT.Name = "lblWellCenterSelectionLT";
			this.lblWellCenterSelectionLT.Size = new Size(2984, 40);
			this.lblWellCenterSelectionLT.TabIndex = 4;
			this.lblWellCenterSelectionLT.Text = "Select the center of the well graphically below.  Click next to proceed or back to optimize the labware again.";
			// 
			// wellLT
			// 
			this.wellLT.Location = new Point(96, 80);
			this.wellLT.Name = "wellLT";
			this.wellLT.Size = new Size(320, 300);
			this.wellLT.TabIndex = 0;
			this.wellLT.TabStop = false;
			// 
			// wpgWellCentersLB
			// 
			this.wpgWellCentersLB.BackColor = SystemColors.Control;
			this.wpgWellCentersLB.Controls.Add(this.lblWellCenterSelectionLB);
			this.wpgWellCentersLB.Controls.Add(this.wellLB);
			this.wpgWellCentersLB.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.wpgWellCentersLB.ForeColor = SystemColors.ControlText;
			this.wpgWellCentersLB.Location = new Point(0, 0);
			this.wpgWellCentersLB.Name = "wpgWellCentersLB";
			this.wpgWellCentersLB.Text = "Well Center Selection";
			this.wpgWellCentersLB.PageDisplayed += new EventHandler(this.WpgWellCentersLbPageDisplayed);
			this.wpgWellCentersLB.CanDisplay += new WizardPage.CanDisplayEventHandler(this.WpgWellCentersCanDisplay);
			this.wpgWellCentersLB.CanChange += new WizardBase.CanPageChangeEventHandler(this.WpgWellCentersLbCanChange);
			// 
			// lblWellCenterSelectionLB
			// 
			this.lblWellCenterSelectionLB.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.lblWellCenterSelectionLB.Location = new Point(8, 8);
			this.lblWellCenterSelectionLB.Name = "lblWellCenterSelectionLB";
			this.lblWellCenterSelectionLB.Size = new Size(2762, 40);
			this.lblWellCenterSelectionLB.TabIndex = 5;
			this.lblWellCenterSelectionLB.Text = "Select the center of the well graphically below.  Click next to proceed or back to optimize the labware again.";
			// 
			// wellLB
			// 
			this.wellLB.Location = new Point(96, 80);
			this.wellLB.Name = "wellLB";
			this.wellLB.Size = new Size(320, 300);
			this.wellLB.TabIndex = 0;
			this.wellLB.TabStop = false;
			// 
			// wpgWellCentersRT
			// 
			this.wpgWellCentersRT.BackColor = SystemColors.Control;
			this.wpgWellCentersRT.Controls.Add(this.lblWellCenterSelectionRT);
			this.wpgWellCentersRT.Controls.Add(this.wellRT);
			this.wpgWellCentersRT.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.wpgWellCentersRT.ForeColor = SystemColors.ControlText;
			this.wpgWellCentersRT.Location = new Point(0, 0);
			this.wpgWellCentersRT.Name = "wpgWellCentersRT";
			this.wpgWellCentersRT.Text = "Well Center Selection";
			this.wpgWellCentersRT.PageDisplayed += new EventHandler(this.WpgWellCentersRtPageDisplayed);
			this.wpgWellCentersRT.CanDisplay += new WizardPage.CanDisplayEventHandler(this.WpgWellCentersCanDisplay);
			this.wpgWellCentersRT.CanChange += new WizardBase.CanPageChangeEventHandler(this.WpgWellCentersRtCanChange);
			// 
			// lblWellCenterSelectionRT
			// 
			this.lblWellCenterSelectionRT.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.lblWellCenterSelectionRT.Location = new Point(8, 8);
			this.lblWellCenterSelectionRT.Name = "lblWellCenterSelectionRT";
			this.lblWellCenterSelectionRT.Size = new Size(2540, 40);
			this.lblWellCenterSelectionRT.TabIndex = 6;
			this.lblWellCenterSelectionRT.Text = "Select the center of the well graphically below.  Click next to proceed or back to optimize the labware again.";
			// 
			// wellRT
			// 
			this.wellRT.Location = new Point(96, 80);
			this.wellRT.Name = "wellRT";
			this.wellRT.Size = new Size(320, 300);
			this.wellRT.TabIndex = 0;
			this.wellRT.TabStop = false;
			// 
			// wpgWellCentersRB
			// 
			this.wpgWellCentersRB.BackColor = SystemColors.Control;
			this.wpgWellCentersRB.Controls.Add(this.wellRB);
			this.wpgWellCentersRB.Controls.Add(this.lblWellCenterSelectionRB);
			this.wpgWellCentersRB.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.wpgWellCentersRB.ForeColor = SystemColors.ControlText;
			this.wpgWellCentersRB.Location = new Point(0, 0);
			this.wpgWellCentersRB.Name = "wpgWellCentersRB";
			this.wpgWellCentersRB.Text = "Well Center Selection";
			this.wpgWellCentersRB.PageDisplayed += new EventHandler(this.WpgWellCentersRbPageDisplayed);
			this.wpgWellCentersRB.CanDisplay += new WizardPage.CanDisplayEventHandler(this.WpgWellCentersCanDisplay);
			this.wpgWellCentersRB.CanChange += new WizardBase.CanPageChangeEventHandler(this.WpgWellCentersRbCanChange);
			// 
			// wellRB
			// 
			this.wellRB.Location = new Point(96, 80);
			this.wellRB.Name = "wellRB";
			this.wellRB.Size = new Size(320, 300);
			this.wellRB.TabIndex = 4;
			this.wellRB.TabStop = false;
			// 
			// lblWellCenterSelectionRB
			// 
			this.lblWellCenterSelectionRB.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.lblWellCenterSelectionRB.Location = new Point(8, 8);
			this.lblWellCenterSelectionRB.Name = "lblWellCenterSelectionRB";
			this.lblWellCenterSelectionRB.Size = new Size(2762, 40);
			this.lblWellCenterSelectionRB.TabIndex = 3;
			this.lblWellCenterSelectionRB.Text = "Select the center of the well graphically below.  Click next to proceed or back to optimize the labware again.";
			// 
			// wpgVerifyWellCenters
			// 
			this.wpgVerifyWellCenters.BackColor = SystemColors.Control;
			this.wpgVerifyWellCenters.Controls.Add(this.lblVerifyWellCenters);
			this.wpgVerifyWellCenters.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.wpgVerifyWellCenters.ForeColor = SystemColors.ControlText;
			this.wpgVerifyWellCenters.Location = new Point(0, 0);
			this.wpgVerifyWellCenters.Name = "wpgVerifyWellCenters";
			this.wpgVerifyWellCenters.Text = "Verify Well Centers";
			this.wpgVerifyWellCenters.PageDisplayed += new EventHandler(this.WpgVerifyWellCentersPageDisplayed);
			this.wpgVerifyWellCenters.CanDisplay += new WizardPage.CanDisplayEventHandler(this.WpgWellCentersCanDisplay);
			this.wpgVerifyWellCenters.CanChange += new WizardBase.CanPageChangeEventHandler(this.WpgVerifyWellCentersCanChange);
			// 
			// lblVerifyWellCenters
			// 
			this.lblVerifyWellCenters.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.lblVerifyWellCenters.Location = new Point(8, 8);
			this.lblVerifyWellCenters.Name = "lblVerifyWellCenters";
			this.lblVerifyWellCenters.Size = new Size(7466, 40);
			this.lblVerifyWellCenters.TabIndex = 4;
			this.lblVerifyWellCenters.Text = "Verify well measurements below.  Click next to proceed or back to adjust values graphically";
			// 
			// multiWizard1
			// 
			this.multiWizard1.AccentColor = SystemColors.ControlDarkDark;
			this.multiWizard1.ActiveLinkBackColor = SystemColors.ControlLight;
			this.multiWizard1.ActiveLinkForeColor = SystemColors.ControlText;
			this.multiWizard1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.multiWizard1.CancelVisible = true;
			this.multiWizard1.DropDownHistory = false;
			this.multiWizard1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.multiWizard1.ForeColor = SystemColors.ControlText;
			linkPrepareLabware.Caption = "Prepare the Labware";
			linkPrepareLabware.Tag = "PrepareLabware";
			linkPrepareLabware.TargetPage = this.wpgPrepareLabware;
			linkOptimize.Caption = "Optimize";
			linkOptimize.Tag = "Optimize";
			linkOptimize.TargetPage = this.wpgOptimization;
			linkWellCenterLT.Caption = "Select Center of Well Left Top";
			linkWellCenterLT.Tag = "SelectWellCenterLT";
			linkWellCenterLT.TargetPage = this.wpgWellCentersLT;
			linkWellCenterLB.Caption = "Select Center of Well Left Bottom";
			linkWellCenterLB.Tag = "SelectWellCenterRT";
			linkWellCenterLB.TargetPage = this.wpgWellCentersLB;
			linkWellCenterRT.Caption = "Select Center of Well Right Top";
			linkWellCenterRT.Tag = "SelectWellCenterLB";
			linkWellCenterRT.TargetPage = this.wpgWellCentersRT;
			linkWellCenterRB.Caption = "Select Center of Well Right Bottom";
			linkWellCenterRB.Tag = "SelectWellCenterRB";
			linkWellCenterRB.TargetPage = this.wpgWellCentersRB;
			linkVerifyWellCenters.Caption = "Verify Well Centers";
			linkVerifyWellCenters.Tag = "VerifyWellCenters";
			linkVerifyWellCenters.TargetPage = this.wpgVerifyWellCenters;
			this.multiWizard1.Links.AddRange(new PageLink[] {
				linkPrepareLabware,
				linkOptimize,
				linkWellCenterLT,
				linkWellCenterLB,
				linkWellCenterRT,
				linkWellCenterRB,
				linkVerifyWellCenters});
			this.multiWizard1.Location = new Point(0, 0);
			this.multiWizard1.Name = "multiWizard1";
			this.multiWizard1.PageFooterBackColor = SystemColors.ControlDark;
			this.multiWizard1.PageHeaderBackColor = SystemColors.ControlDark;
			this.multiWizard1.PageHeaderForeColor = SystemColors.HighlightText;
			this.multiWizard1.PageLinkWidth = 196;
			this.multiWizard1.Pages.AddRange(new WizardPage[] {
				this.wpgPrepareLabware,
				this.wpgOptimization,
				this.wpgWellCentersLT,
				this.wpgWellCentersLB,
				this.wpgWellCentersRT,
				this.wpgWellCentersRB,
				this.wpgVerifyWellCenters});
			this.multiWizard1.PrimaryColor = SystemColors.ControlDark;
			this.multiWizard1.Size = new Size(808, 547);
			this.multiWizard1.StartPage = this.wpgPrepareLabware;
			this.multiWizard1.TabIndex = 0;
			this.multiWizard1.CancelClick += new EventHandler(this.MultiWizard1CancelClick);
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tag = "x";
			this.timer1.Tick += new EventHandler(this.Timer1Tick);
			// 
			// LabwareOptimizer
			// 
			this.ClientSize = new Size(814, 552);
			this.Controls.Add(this.multiWizard1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = ((Icon)(resources.GetObject("$Icon")));
			this.KeyPreview = true;
			this.Name = "LabwareOptimizer";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "LabwareOptimizer";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.LabwareOptimizerClosing);
			this.Load += new EventHandler(this.LabwareOptimizerLoad);
			this.KeyDown += new KeyEventHandler(this.LabwareOptimizerKeyDown);
			this.KeyUp += new KeyEventHandler(this.LabwareOptimizerKeyUp);
			this.wpgPrepareLabware.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictPlateOrientation)).EndInit();
			this.wpgOptimization.ResumeLayout(false);
			this.wpgWellCentersLT.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.wellLT)).EndInit();
			this.wpgWellCentersLB.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.wellLB)).EndInit();
			this.wpgWellCentersRT.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.wellRT)).EndInit();
			this.wpgWellCentersRB.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.wellRB)).EndInit();
			this.wpgVerifyWellCenters.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The result properties return the fields last set by GetWellLocation, GetDistances,
		/// SetWellLocation or the property grid, in the lot's own units; the grid shows the same
		/// values multiplied by ten.
		/// </summary>
		public double WellDistanceX {
			get { return _plateDistanceX; }
		}

		public double WellDistanceY {
			get { return _plateDistanceY; }
		}

		public double Well1XOffset {
			get { return _plateWell1X; }
		}

		public double Well1YOffset {
			get { return _plateWell1Y; }
		}

		public double Well2XOffset {
			get { return _plateWell2X; }
		}

		public double Well2YOffset {
			get { return _plateWell2Y; }
		}

		public double Well3XOffset {
			get { return _plateWell3X; }
		}

		public double Well3YOffset {
			get { return _plateWell3Y; }
		}

		public double Well4XOffset {
			get { return _plateWell4X; }
		}

		public double Well4YOffset {
			get { return _plateWell4Y; }
		}

		/// <summary>
		/// Falls back to the labware name when no lot name was entered, and stores that fallback in
		/// _plateLotName.
		/// </summary>
		public string LotName {
			get
			{
				if (_plateLotName == "") {
					_plateLotName = _lw.Name;
				}
				return _plateLotName;
			}
		}

		public PlateOrientation Orientation
		{
			get{return _orient;}
		}

		/// <summary>
		/// Absorbance until StartRead copies the run method's MeasTech.
		/// </summary>
		public MeasureTech OptimizationTechnic
		{
			get {
				return _optimizationTechnic;
			}
		}

		public string InstrumentName {
			get {
				return _instrument.Name;
			}
		}

		/// <summary>
		/// Full name of the instrument's runtime type.
		/// </summary>
		public string InstrumentClass {
			get {
				return _instrument.GetType().ToString();
			}
		}

		public string InstrumentSerialNr {
			get {
				return _instrument.SerialNr; ;
			}
		}

		/// <summary>
		/// Adds the grid to the verify page, filling it below the 50-pixel help area. Only the lot
		/// name, the two distances and the Well1 and Well4 coordinates are listed. GetValue and
		/// SetValue identify a row by its localized category and name text, so they must use the
		/// same GetText keys as here.
		/// </summary>
		private void SetupPropertyGrid()
		{
			propertyWrapper = new PropertyWrapper();
			propertyWrapper.PropGrid.Location = new Point(8, 50);
			propertyWrapper.PropGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			propertyWrapper.PropGrid.Size = new Size(wpgVerifyWellCenters.Width - 18, wpgVerifyWellCenters.Height - 50);
			propertyWrapper.GetValue += new PropertySpecEventHandler(PropertyWrapperGetValue);
			propertyWrapper.SetValue += new PropertySpecEventHandler(PropertyWrapperSetValue);
			wpgVerifyWellCenters.Controls.Add(propertyWrapper.PropGrid);

			propertyWrapper.Properties.Clear();
			propertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("LabwareLotName"), typeof(string),
			                                                PropertieClass.GetText("PropertyCategoryLabwareLotName"),
			                                                PropertieClass.GetText("PropertyDescriptionLabwareLotName"), 0));
			propertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellDistanceX"), typeof(double),
			                                                PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"),
			                                                PropertieClass.GetText("PropertyDescriptionLabwarePlateWellDistanceX"), 0,
			                                                new Attribute[] { new System.ComponentModel.TypeConverterAttribute(typeof(CustomDoubleConverter)) }));
			propertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellDistanceY"), typeof(double),
			                                                PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"),
			                                                PropertieClass.GetText("PropertyDescriptionLabwarePlateWellDistanceY"), 0,
			                                                new Attribute[] { new System.ComponentModel.TypeConverterAttribute(typeof(CustomDoubleConverter)) }));
			propertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell1X"), typeof(double),
			                                                PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"),
			                                                PropertieClass.GetText("PropertyDescriptionLabwarePlateWell1X"), 0,
			                                                new Attribute[] { new System.ComponentModel.TypeConverterAttribute(typeof(CustomDoubleConverter)) }));
			propertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell1Y"), typeof(double),
			                                                PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"),
			                                                PropertieClass.GetText("PropertyDescriptionLabwarePlateWell1Y"), 0,
			                                                new Attribute[] { new System.ComponentModel.TypeConverterAttribute(typeof(CustomDoubleConverter)) }));
			propertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell4X"), typeof(double),
			                                                PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"),
			                                                PropertieClass.GetText("PropertyDescriptionLabwarePlateWell4X"), 0,
			                                                new Attribute[] { new System.ComponentModel.TypeConverterAttribute(typeof(CustomDoubleConverter)) }));
			propertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell4Y"), typeof(double),
			                                                PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"),
			                                                PropertieClass.GetText("PropertyDescriptionLabwarePlateWell4Y"), 0,
			                                                new Attribute[] { new System.ComponentModel.TypeConverterAttribute(typeof(CustomDoubleConverter)) }));
			propertyWrapper.SetGrid();
		}

		/// <summary>
		/// Marks the four corner wells of the measured range, converting the 1-based range to
		/// 0-based Selection indices; range "2.2" to "7.11" selects [1,1], [1,10], [6,1] and
		/// [6,10].
		/// </summary>
		private void SetupPlateView(int rows, int columns)
		{
			plateView1.Matrix.Rows = _lw.Wells_Y;
			plateView1.Matrix.Columns = _lw.Wells_X;
			plateView1.Matrix.WellShape = _lw.WellShape == eWellShape.Square ? Nordanix.Controls.WellShape.Rectangle : Nordanix.Controls.WellShape.Ellipse;
			plateView1.Matrix.HeaderLabelType = _lw.LabelType;
			if (_notHolePlate) {
				plateView1.Matrix.Selection[_startRow - 1, _startCol - 1] = true;
				plateView1.Matrix.Selection[_startRow - 1, _endCol - 1] = true;
				plateView1.Matrix.Selection[_endRow - 1, _startCol - 1] = true;
				plateView1.Matrix.Selection[_endRow - 1, _endCol - 1] = true;
			} else {
				plateView1.Matrix.Selection[0, 0] = true;
				plateView1.Matrix.Selection[0, _lw.Wells_X - 1] = true;
				plateView1.Matrix.Selection[_lw.Wells_Y - 1, 0] = true;
				plateView1.Matrix.Selection[_lw.Wells_Y - 1, _lw.Wells_X - 1] = true;
			}
			plateView1.Matrix.OverrideCellHeightAndWidth = true;
			plateView1.Matrix.ShowData = DisplayData.None;

			panel1.Width = wpgPrepareLabware.Width - (panel1.Left + 16);
			panel1.Height = wpgPrepareLabware.Height - (panel1.Top + 8);
			panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// Up to 16 rows the scroll area matches the matrix; larger plates get 10 extra pixels
			// each way.
			if (plateView1.Matrix.Rows <= 16) {
				panel1.AutoScrollMinSize = new Size(plateView1.Matrix.Size.Width, plateView1.Matrix.Height);
				return;
			}
			panel1.AutoScrollMinSize = new Size(plateView1.Matrix.Size.Width + 10, plateView1.Matrix.Height + 10);
		}

		/// <summary>
		/// Displays each stored value multiplied by ten and rounded to 3 decimals, so a stored
		/// 0.90123 shows as 9.012. A row that matches no branch keeps e.Value untouched.
		/// </summary>
		private void PropertyWrapperGetValue(object sender, PropertySpecEventArgs e)
		{
			if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareLotName") &&
			    e.Property.Name == PropertieClass.GetText("LabwareLotName")) {
				e.Value = _plateLotName;
			}
			if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareLotDimensions")) {
				if (e.Property.Name == PropertieClass.GetText("PlateWellDistanceX"))
					e.Value = Math.Round(_plateDistanceX * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWellDistanceY"))
					e.Value = Math.Round(_plateDistanceY * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell1X"))
					e.Value = Math.Round(_plateWell1X * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell1Y"))
					e.Value = Math.Round(_plateWell1Y * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell2X"))
					e.Value = Math.Round(_plateWell2X * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell2Y"))
					e.Value = Math.Round(_plateWell2Y * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell3X"))
					e.Value = Math.Round(_plateWell3X * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell3Y"))
					e.Value = Math.Round(_plateWell3Y * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell4X"))
					e.Value = Math.Round(_plateWell4X * 10, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell4Y"))
					e.Value = Math.Round(_plateWell4Y * 10, 3);
			}
		}

		/// <summary>
		/// Converts grid input back by rounding to 3 decimals and dividing by ten, so 9.12345
		/// becomes 0.9123. Zero or negative input stores 0.
		/// </summary>
		private void PropertyWrapperSetValue(object sender, PropertySpecEventArgs e)
		{
			if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareLotName") &&
			    e.Property.Name == PropertieClass.GetText("LabwareLotName")) {
				// Compares case-insensitively against the existing lots; a match shows an error
				// and keeps the previous name. A null value skips the check and is stored.
				if (allLots != null && e.Value != null) {
					for (int i = 0; i < allLots.Length; i++) {
						if (allLots[i].ToLower() == ((string)e.Value).ToLower()) {
							MessageBox.Show(PropertieClass.GetText("LabwareLotNameAlreadyExists"), PropertieClass.GetText("Error"));
							return;
						}
					}
				}
				_plateLotName = (string)e.Value;
			}
			if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareLotDimensions")) {
				if (e.Property.Name == PropertieClass.GetText("PlateWellDistanceX"))
					_plateDistanceX = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWellDistanceY"))
					_plateDistanceY = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWell1X"))
					_plateWell1X = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWell1Y"))
					_plateWell1Y = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWell2X"))
					_plateWell2X = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWell2Y"))
					_plateWell2Y = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWell3X"))
					_plateWell3X = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWell3Y"))
					_plateWell3Y = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWell4X"))
					_plateWell4X = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
				if (e.Property.Name == PropertieClass.GetText("PlateWell4Y"))
					_plateWell4Y = (double)e.Value > 0 ? Math.Round((double)e.Value, 3) / 10 : 0;
			}
		}

		/// <summary>
		/// Before any run exists the dialog just aborts. On the verify page the question is
		/// Yes/No/Cancel: Yes closes with DialogResult.Yes, the same result the verify page's Next
		/// produces, and No discards. Elsewhere OK discards. Discarding while timer1 runs only
		/// requests a stop and leaves the form open; otherwise DialogResult Abort closes the modal
		/// form. Cancel does nothing.
		/// </summary>
		private void MultiWizard1CancelClick(object sender, EventArgs e)
		{
			if (_methodController == null) {
				DialogResult = DialogResult.Abort;
				return;
			}
			DialogResult result;
			if (multiWizard1.ActivePage == wpgVerifyWellCenters) {
				result = MessageBox.Show(PropertieClass.GetText("ProtocolEditorMessageCloseDialogLoseAllData"), PropertieClass.GetText("Message"),
				                         MessageBoxButtons.YesNoCancel);
			} else {
				result = MessageBox.Show(PropertieClass.GetText("LabwareOptimizationCancelDialogText"), PropertieClass.GetText("Message"),
				                         MessageBoxButtons.OKCancel);
			}
			if (result == DialogResult.OK || result == DialogResult.No) {
				if (timer1.Enabled) {
					StopOptimization();
					return;
				}
				DialogResult = DialogResult.Abort;
				return;
			}
			if (result == DialogResult.Yes) {
				DialogResult = DialogResult.Yes;
				Close();
			}
		}

		private bool WpgPrepareLabwareCanChange(object sender, PageChangeEventArgs e)
		{
			return true;
		}

		/// <summary>
		/// Runs on every display of the optimization page. It builds the 2 x 2 corner-well labware
		/// and layout, creates the method controller and subscribes to its events, loads the plate,
		/// enters optimization mode and starts the run and the elapsed-time timer. Any exception is
		/// routed to mc_Error, which ends in HandleError closing the form. The return value is
		/// always true.
		/// </summary>
		private bool StartRead()
		{
			// Set first so LabwareOptimizerClosing treats the form as running from here until
			// HandleError clears it or the last data event sets _finished.
			_started = true;
			_layout = null;
			// _method comes back through the out parameter as the same object. SetLabwareToMethod
			// also fills circX/circY and the wellres values used by the crosshair math.
			dummylw = SetLabwareToMethod(_method, out _layout, out _method);
			_layout.Orientation = _orient;
			_layout.Lidded = _lidded;
			_methodController = _instrument.GetMethodController(_method, _layout);
			
			_optimizationTechnic = _method.MeasTech;
			
			_methodController.DataReceived += MethodControllerDataReceived;
			_methodController.Error += mc_Error;
			// Next stays disabled until HandleDataReceived sees the last event.
			multiWizard1.NextEnabled = false;
			lblOptimizeProgress.Text = PropertieClass.GetText("LabwareOptimizationStarting");
			try {
				_instrument.Load();
				SetStartOptimizing(true, _method, dummylw);
				_estimate = (int)_methodController.EstimTime;
				lblEstTime.Text = _ktf.GetKineticTimeFromSeconds((int)_methodController.EstimTime);
				Trace.WriteLine("Timer tag: " + timer1.Tag);
				// "STOPPING" is written by LabwareOptimizerClosing; throwing here keeps the run
				// from starting after a close request. HandleError suppresses its message box only
				// for messages containing "Command canceled".
				if (timer1.Tag.ToString() == "STOPPING") {
					throw new Exception(PropertieClass.GetText("LabwareOptimizer_Command_canceled"));
				}
					
				_methodController.Start(dummylw, false);
				timer1.Start();
			} catch (Exception e) {
				// A message containing "Time out" is replaced by "FT_IO_ERROR", which HandleError
				// reports as instrument not found.
				if (e.Message.Contains("Time out"))
					e = new Exception("FT_IO_ERROR");
				mc_Error(_methodController, new RunMethodErrorEventArgs(e));
			}

			return true;
		}

		/// <summary>
		/// Fills the first cycle's wells with a synthetic pattern, taking the column count of well
		/// [0,0] as the points per side. Failures are only traced, leaving whatever data the
		/// controller holds.
		/// </summary>
		private void LoadSimulatedDataForOptimization()
		{			
			try {
				
				int points = _methodController.Data.CycleDataArray[0].WellArray[0, 0].Columns;
				eWellShape shape = _lw.WellShape;
				if (shape == eWellShape.Square)
					CreateRectangleData(points);
				else
					CreateRoundData(points);
			} catch (Exception e) {
				Trace.WriteLine("Error creating lab-optimizer data: " + e.Message);
			}
		}

		/// <summary>
		/// Builds round wells from concentric levels. percent holds radii at 60, 70, 75, 80 and 85
		/// percent of the half width; for 30 points halfPoint is 15 and the radii are 9, 10.5,
		/// 11.25, 12 and 12.75.
		/// </summary>
		private void CreateRoundData(int points)
		{
			// Defines XY values as a percentage of total well data shown
			double[] percent  = {
				points / 2.0 / 100.0 * 60,
				points / 2.0 / 100.0 * 70,
				points / 2.0 / 100.0 * 75,
				points / 2.0 / 100.0 * 80,
				points / 2.0 / 100.0 * 85};
			
			double halfPoint = points / 2.0;
			
			WellData[, ] wells = _methodController.Data.CycleDataArray[0].WellArray;
			int upperRows = wells.GetUpperBound(0);
			int upperCols = wells.GetUpperBound(1);
			for (int r = wells.GetLowerBound(0); r <= upperRows; r++) {
				for (int c = wells.GetLowerBound(1); c <= upperCols; c++) {
					WellData well = wells[r, c];
					
					// Walks one quadrant of offsets from the center and mirrors each value into
					// all four quadrants. Offset (3,4) has d = 5, under 9, so it gets
					// GetRandomValue(9), about 9.0 to 9.25. Offset (8,6) has d = 10: the first
					// radius writes 12.75, then the second writes GetRandomValue(10.5). A point
					// beyond every radius keeps 12.75.
					for (int i = 0; i < halfPoint; i++) {
						for (int j = 0; j < halfPoint; j++) {
							//Using Sqrt((x*x) + (y*y)) to calculate dx in a perfect circle
							double d = j + i > 0 ? Math.Sqrt(i * i + j * j) : 0;
							foreach (double val in percent) {
								//The first value that dx is lower than is where the next set of data starts from
								if (d < val) {
									SetDataPointToContainer(i, j, (int)halfPoint, GetRandomValue(val), well);
									break;
								} else {
									SetDataPointToContainer(i, j, (int)halfPoint, percent[4], well);
								}
							}
						}
					}
					
				}
			}
		}

		/// <summary>
		/// Writes one value at the four points mirrored about halfPoint. With halfPoint 15 and
		/// offsets 0 to 14, indices 1 to 29 are written, so row and column 0 are not set by this
		/// pattern when points is 30.
		/// </summary>
		private void SetDataPointToContainer(int y, int x, int halfPoint, double data, WellData well)
		{
			well.put(y + halfPoint, x + halfPoint, data);
			well.put(halfPoint - y, x + halfPoint, data);
			well.put(y + halfPoint, halfPoint - x, data);
			well.put(halfPoint - y, halfPoint - x, data);
		}
		
		/// <summary>
		/// Builds square wells whose levels depend on distance from the edge, with thresholds at
		/// 10, 13, 18, 20 and 25 percent of points: 3, 3.9, 5.4, 6 and 7.5 for 30 points.
		/// </summary>
		private void CreateRectangleData(int points)
		{
			// Defines XY values as a percentage of total well data shown
			double[] percent  = {
				points / 100.0 * 10,
				points / 100.0 * 13,
				points / 100.0 * 18,
				points / 100.0 * 20,
				points / 100.0 * 25};
			
			WellData[, ] wells = _methodController.Data.CycleDataArray[0].WellArray;
			int upperRows = wells.GetUpperBound(0);
			int upperCols = wells.GetUpperBound(1);
			for (int r = wells.GetLowerBound(0); r <= upperRows; r++) {
				for (int c = wells.GetLowerBound(1); c <= upperCols; c++) {
					WellData well = wells[r, c];
					CreateRectangleWellData(well, points, percent);
				}
			}
		}
		
		/// <summary>
		/// For each column j of the first half, the first threshold with j &lt;= val gives a level
		/// of GetRandomValue(|(points + percent[0]) / 2 - val|). For 30 points that is about 13.5
		/// for j 0 to 3, 11.1 for j 4 and 5, 10.5 for j 6 and 9 for j 7. Columns past the last
		/// threshold (j 8 to 14 here) get no call, so their values are left as they were.
		/// </summary>
		private void CreateRectangleWellData(WellData well, int points, double[] percent)
		{
			double halfPoint = points / 2.0;
			for (int i = 0; i < halfPoint; i++) {
				for (int j = 0; j < halfPoint; j++) {
					foreach (double val in percent) {
						if (j <= val) {
							GetYValue(well, i, j, GetRandomValue(Math.Abs(((points + percent[0]) / 2.0) - val)), points, percent);
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Finds the row level the same way and uses the larger of it and the column level. A
		/// separate random value above that is written at each of the four positions mirrored about
		/// the center, using points - (index + 1), which covers indices 0 to points - 1. Rows past
		/// the last threshold are not written, and edges read higher than the center.
		/// </summary>
		private void GetYValue(WellData well, int y, int x, double yValue, int points, double[] percent)
		{
			foreach (double val in percent) {
				if (y <= val) {
					double maxYVal = GetRandomValue(Math.Abs(((points + percent[0]) / 2.0) -	val));
					double yVal = maxYVal > yValue ? maxYVal : yValue;
					well.put(y, x, GetRandomValue(yVal));
					well.put(y, points - (x + 1), GetRandomValue(yVal));
					well.put(points - (y + 1), x, GetRandomValue(yVal));
					well.put(points - (y + 1), points - (x + 1), GetRandomValue(yVal));
					break;
				}
			}
		}
		
		private readonly Random rd = new Random();
		
		private double GetRandomValue(double min)
		{
			// NextDouble is in [0, 1), so the result lies in [min + 0.00025, min + 0.25025).
			return ((rd.NextDouble() + 0.001) / 4) + min;
		}
		
		/// <summary>
		/// Builds the labware that is actually measured: a copy with 2 x 2 wells placed on the four
		/// corner wells of the range. It also configures the method's detection area for that
		/// labware. The copy's pitch becomes the span between the outer wells, so pitch 0.9 with 12
		/// columns gives 0.9 * 11 = 9.9.
		/// </summary>
		private ILabware SetLabwareToMethod(IDetectMethod method, out ILayout layout, out IDetectMethod dm)
		{
			// create expanded layout for optimization
			layout = new Apex.Extensibility.Layouts.Layout(2, 2, 4, 1, this._lw.Name);
			layout.MeasurementDirection = ProcModes.Vertical;

			dm = _method;
			
			// Kept for GetDistances, which divides the whole-plate span back into pitches.
			_originWellsX = _lw.Wells_X;
			_originWellsY = _lw.Wells_Y;
			ILabware lw = LabwareUtility.DeepCopy((Labware)this._lw);
			lw.CurrentLabwareLot = ((LabwareLot)this._lw.CurrentLabwareLot).DeepCopy();
			lw.CurrentLabwareLot.WellDistance_X = this._lw.CurrentLabwareLot.WellDistance_X * (this._lw.Wells_X - 1);
			lw.CurrentLabwareLot.WellDistance_Y = this._lw.CurrentLabwareLot.WellDistance_Y * (this._lw.Wells_Y - 1);
			lw.Wells_X = 2;
			lw.Wells_Y = 2;
			// Each well dimension grows by 0.2 over the plate's own well size.
			lw.CurrentLabwareLot.WellLength_X = this._lw.CurrentLabwareLot.WellLength_X + 0.2;
			lw.CurrentLabwareLot.WellWidth_Y = this._lw.CurrentLabwareLot.WellWidth_Y + 0.2;
			
			// For a partial range, Well1 and Well3 X move in by the columns before the start
			// column, and Well2 and Well4 X by the columns after the end column. Y works the same
			// way with rows, so Well2/Well4 X and Well3/Well4 Y are counted from the far edges.
			// For columns 2 to 11 of 12, Well1_X and Well2_X each gain one pitch and the pitch
			// becomes 9 original pitches.
			if (_notHolePlate) {
				lw.CurrentLabwareLot.Well1_X = this._lw.CurrentLabwareLot.Well1_X + (_startCol - 1) * this._lw.CurrentLabwareLot.WellDistance_X;
				lw.CurrentLabwareLot.Well1_Y = this._lw.CurrentLabwareLot.Well1_Y + (_startRow - 1) * this._lw.CurrentLabwareLot.WellDistance_Y;
				lw.CurrentLabwareLot.Well2_X = this._lw.CurrentLabwareLot.Well2_X + (this._lw.Wells_X - _endCol) * this._lw.CurrentLabwareLot.WellDistance_X;
				lw.CurrentLabwareLot.Well2_Y = this._lw.CurrentLabwareLot.Well2_Y + (_startRow - 1) * this._lw.CurrentLabwareLot.WellDistance_Y;
				lw.CurrentLabwareLot.Well3_X = this._lw.CurrentLabwareLot.Well3_X + (_startCol - 1) * this._lw.CurrentLabwareLot.WellDistance_X;
				lw.CurrentLabwareLot.Well3_Y = this._lw.CurrentLabwareLot.Well3_Y + (this._lw.Wells_Y - _endRow) * this._lw.CurrentLabwareLot.WellDistance_Y;
				lw.CurrentLabwareLot.Well4_X = this._lw.CurrentLabwareLot.Well4_X + (this._lw.Wells_X - _endCol) * this._lw.CurrentLabwareLot.WellDistance_X;
				lw.CurrentLabwareLot.Well4_Y = this._lw.CurrentLabwareLot.Well4_Y + (this._lw.Wells_Y - _endRow) * this._lw.CurrentLabwareLot.WellDistance_Y;
				lw.CurrentLabwareLot.WellDistance_X = this._lw.CurrentLabwareLot.WellDistance_X * (_endCol - _startCol);
				lw.CurrentLabwareLot.WellDistance_Y = this._lw.CurrentLabwareLot.WellDistance_Y * (_endRow - _startRow);
			}
			
			// The new labware and layout are passed to the method before its detection area is
			// adjusted below.
			if (dm is ILabwareConsumer)
				((ILabwareConsumer)dm).OnLabwareChanged(lw);

			if (dm is ILayoutConsumer)
				((ILayoutConsumer)dm).OnLayoutChanged(layout);

			// Starts at the smallest XRes and YRes and raises both one step at a time until X.Max,
			// truncated to int, is 30 or less. The loop ends only if X.Max falls as XRes grows.
			dm.DetectionArea.XRes.Value = dm.DetectionArea.XRes.Min;
			dm.DetectionArea.YRes.Value = dm.DetectionArea.YRes.Min;
			
			while ((int) dm.DetectionArea.X.Max > 30) {
				dm.DetectionArea.XRes.Value = (double)dm.DetectionArea.XRes.Value + dm.DetectionArea.XRes.Step;
				dm.DetectionArea.YRes.Value = (double)dm.DetectionArea.YRes.Value + dm.DetectionArea.YRes.Step;
			}

			// Uses the full area; DrawContourGraph reads the same maxima as its data range.
			dm.DetectionArea.X.Value = dm.DetectionArea.X.Max;
			dm.DetectionArea.Y.Value = dm.DetectionArea.Y.Max;
			
			// Step per graph point scaled by 1/10 to the units of the lot offsets; GetWellLocation
			// and GetDistances multiply point counts by it.
			wellresX = (double) dm.DetectionArea.XRes.Value / 10.0;
			wellresY = (double) dm.DetectionArea.YRes.Value / 10.0;
			
			// Starts all four crosshairs at the center of the area.
			for (int i = 0; i < 4; i++)	{
				circX[i] = (float) dm.DetectionArea.X.Max / 2;
				circY[i] = (float) dm.DetectionArea.Y.Max / 2;
			}

			return lw;
		}

		/// <summary>
		/// Returns false without action when the instrument is disconnected. Beginning sets the
		/// layout's starting read height first; ending takes no method or labware, which is why the
		/// Closing handler passes nulls. A thrown exception goes to mc_Error and yields false.
		/// </summary>
		private bool SetStartOptimizing(bool stateBegin, IDetectMethod dm, ILabware labw)
		{
			if (!this._instrument.Connected)
				return false;
			try {
				IAdvancedInstrument ai = this._instrument as IAdvancedInstrument;
				if (stateBegin) {
					this._layout.StartingReadingHeight = this._readheight;
					ai.BeginLabwareOptimization(dm, this._layout, labw);
				} else {
					ai.EndLabwareOptimization();	
				}
				return true;
			} catch (Exception e) {
				mc_Error(this, new RunMethodErrorEventArgs(e));
				return false;
			}
		}

		/// <summary>
		/// DeviceException text is formatted by the instrument; any other exception uses its
		/// Message.
		/// </summary>
		private string ExceptionHelper(Exception arg)
		{
			if (arg is DeviceException) {
				return _instrument.FormatErrorText((DeviceException)arg);
			} else {
				return arg.Message;
			}
		}

		/// <summary>
		/// Controller errors may arrive off the UI thread, so BeginInvoke queues HandleError on it.
		/// </summary>
		private void mc_Error(object sender, RunMethodErrorEventArgs arg)
		{
			if (InvokeRequired) {
				BeginInvoke(new ErrorReceivedHandler(this.HandleError), arg.Error);
			} else {
				// Send the error to the handler
				HandleError(arg.Error);
			}
		}

		/// <summary>
		/// Clears _started and _finished so that LabwareOptimizerClosing does not cancel the Close
		/// calls below as a run in progress. Every path closes the form; only the message shown
		/// differs.
		/// </summary>
		private void HandleError(Exception arg)
		{
			_started = false;
			_finished = false;
			Trace.WriteLine("Error: " + arg.GetType().ToString());
			timer1.Stop();
			if (arg.Message == "FT_IO_ERROR") {
				MessageBox.Show(PropertieClass.GetText("InstrumentNotFound"), PropertieClass.GetText("ErrorDuringMethodRun"));
				Close();
				return;
			}
			if (!arg.Message.Contains("Command canceled")) {
				MessageBox.Show(ExceptionHelper(arg), PropertieClass.GetText("ErrorDuringMethodRun"));
			}
			Close();
		}

		/// <summary>
		/// Draws the contour graph of one well of the 2 x 2 run into a PictureBox. x and y are the
		/// 1-based well column and row, and the data range spans the whole detection area for
		/// cycles 0 to 1.
		/// </summary>
		private void DrawContourGraph(int y, int x, PictureBox wpg)
		{
			IDetectMethod dm = _method;
			WellParameter parameter = new WellParameter();
			parameter.Well.Start_X = x;
			parameter.Well.Start_Y = y;
			parameter.Well.End_X = x;
			parameter.Well.End_Y = y;
			parameter.Cycle.Start = 0;
			parameter.Cycle.End = 1;
			parameter.Data.Start_X = 0;
			parameter.Data.Start_Y = 0;
			parameter.Data.End_X = Convert.ToInt32(dm.DetectionArea.X.Max);
			parameter.Data.End_Y = Convert.ToInt32(dm.DetectionArea.Y.Max);
			
			RawDataContainer rdc = _methodController.Data;
			RawDataContainer dataArray = new RawDataContainer(1, 2, 2, rdc.ValuesPerWellY, rdc.ValuesPerWellY, false,
			                                                  _methodController.Method.MeasType, _methodController.Method.MeasTech, 0);
			// Equal X and Y point counts mean the raw container is used as is. Otherwise each row
			// holds two channels side by side, with the second starting at column ValuesPerWellY,
			// and they are merged into a square container. Polarization combines them by total
			// intensity with the G factor; the listed standard and spectral techniques take the
			// larger value. Any technique not listed leaves the new container as constructed.
			if (rdc.ValuesPerWellX == rdc.ValuesPerWellY)
				dataArray = rdc;
			else {
				// The G factor comes from the method's "GFactor" property when it is set,
				// otherwise from an advanced instrument, otherwise it stays 0.
				double gFactor = 0;
				if (_methodController.Method.GetCustomProperty("GFactor") == null ||
				    _methodController.Method.GetCustomProperty("GFactor").Value == null) {
					if (_instrument is IAdvancedInstrument)
						gFactor = ((IAdvancedInstrument)_instrument).GFactor;
				} else {
					gFactor = Convert.ToDouble(_methodController.Method.GetCustomProperty("GFactor").Value);
				}
				
				for (int row = 0; row < dataArray.CycleDataArray[0].Rows; row++) {
					for (int col = 0; col < dataArray.CycleDataArray[0].Columns; col++) {
						for (int i = 0; i < dataArray.ValuesPerWellY; i++) {
							for (int j = 0; j < dataArray.ValuesPerWellX; j++) {
								switch (_methodController.Method.MeasTech) {
									case MeasureTech.FluorescencePolarization:
										dataArray.CycleDataArray[0].WellArray[row, col].put(i, j, EvteBex.PolrizationTotalIntensity(
											rdc.CycleDataArray[0].WellArray[row, col].get(i, j),
											rdc.CycleDataArray[0].WellArray[row, col].get(i, j + rdc.ValuesPerWellY),
											gFactor));
										dataArray.CycleDataArray[0].WellArray[row, col].putStatus(i, j, WellStatus.InProgress);
										break;
									case MeasureTech.Absorbance_Standard:
									case MeasureTech.Absorbance_Spectral:
									case MeasureTech.Luminescence_Standard:
									case MeasureTech.Luminescence_Spectral:
									case MeasureTech.Fluorescence_Standard:
									case MeasureTech.Fluorescence_Spectral:
										dataArray.CycleDataArray[0].WellArray[row, col].put(i, j, Math.Max(
											rdc.CycleDataArray[0].WellArray[row, col].get(i, j),
											rdc.CycleDataArray[0].WellArray[row, col].get(i, j + rdc.ValuesPerWellY)));
										dataArray.CycleDataArray[0].WellArray[row, col].putStatus(i, j, WellStatus.InProgress);
										break;
								}
							}
						}
					}
				}
			}
			// The mouse handler is attached and the graph added to the PictureBox before
			// GetPicture runs, because GetPicture finds the slot from the graph's parent name.
			var oUsercontrol = (Gigasoft.ProEssentials.Pesgo)gr.DrawOptimizingGraph(parameter, dataArray, null);
			
			oUsercontrol.MouseMove += LabwareOptimizerMouseMove;
			wpg.Controls.Add(oUsercontrol);
			int picture = GetPicture(oUsercontrol);
			int pw = oUsercontrol.Width;
			int ph = oUsercontrol.Height;
			// maxX and maxY are shared by all four slots and hold the last graph's point counts.
			// pWidth/pHeight are per slot, in pixels per point: 320 pixels over 30 points is about
			// 10.67.
			maxX = oUsercontrol.PeData.Points;
			maxY = oUsercontrol.PeData.Subsets;
			pWidth[picture] = pw / maxX;
			pHeight[picture] = ph / maxY;
				
			// Also resets every crosshair to the center and reloads the offsets from the lot, so
			// drawing discards earlier crosshair moves.
			SetWellLocation();
		}

		private void MethodControllerDataReceived(object sender, RunMethodEventArgs args)
		{
			if (InvokeRequired) {
				BeginInvoke(delegateHandler, args);
			} else {
				HandleDataReceived(args);
			}
		}

		private void HandleDataReceived(RunMethodEventArgs args)
		{
			try
			{
				Trace.Write("HandleDataReceived.");
				// With no instrument connected, the first event triggers the synthetic data.
				if (args.EventNr == 1 && !this._instrument.Connected) {
					LoadSimulatedDataForOptimization();
				}
				// Integer percent: event 3 of 8 gives 37.
				progressBarOptimization.Value = (args.EventNr * 100 / _methodController.EventCount);
				eventNr = args.EventNr;
				// The last event ends the run. Next is enabled, the wizard moves to the LT page,
				// and one graph is drawn per corner in the order LT, LB, RT, RB; on the 2 x 2 run
				// these are wells (1,1), (2,1), (1,2), (2,2). The slots are 0 LT, 1 LB, 2 RT, 3
				// RB, matching circX/circY. The circle timer ticks on the UI thread only after
				// this handler returns, so the graphs exist by then.
				if (_methodController.EventCount == args.EventNr) {
					timer1.Stop();
				
					multiWizard1.NextEnabled = true;
					lblOptimizeProgress.Text = PropertieClass.GetText("LabwareOptimizationComplete");
					multiWizard1.Traverse(wpgWellCentersLT, false);
					
					DrawContourGraph(1, 1, wellLT);
					DrawContourGraph(_methodController.Data.CycleDataArray[0].Rows, 1, wellLB);
					DrawContourGraph(1, _methodController.Data.CycleDataArray[0].Columns, wellRT);
					DrawContourGraph(_methodController.Data.CycleDataArray[0].Rows, _methodController.Data.CycleDataArray[0].Columns, wellRB);
					SetWellLocation();
					// Marks completion so that closing no longer turns into a stop request.
					_finished = true;
				}
			} catch (Exception e) {
				mc_Error(this._methodController, new RunMethodErrorEventArgs(e));
			}
		}

		/// <summary>
		/// Resets the crosshairs to the graph center, reloads the offsets from the lot rounded to 6
		/// decimals, and refreshes the grid.
		/// </summary>
		private void SetWellLocation()
		{	
			circX[0] = maxX / 2f;
			circY[0] = maxY / 2f;
			circX[1] = maxX / 2f;
			circY[1] = maxY / 2f;
			circX[2] = maxX / 2f;
			circY[2] = maxY / 2f;	
			circX[3] = maxX / 2f;
			circY[3] = maxY / 2f;
			
			_plateWell1X = Math.Round(_lw.CurrentLabwareLot.Well1_X, 6);
			_plateWell1Y = Math.Round(_lw.CurrentLabwareLot.Well1_Y, 6);
			_plateWell2X = Math.Round(_lw.CurrentLabwareLot.Well2_X, 6);
			_plateWell2Y = Math.Round(_lw.CurrentLabwareLot.Well2_Y, 6);
			_plateWell3X = Math.Round(_lw.CurrentLabwareLot.Well3_X, 6);
			_plateWell3Y = Math.Round(_lw.CurrentLabwareLot.Well3_Y, 6);
			_plateWell4X = Math.Round(_lw.CurrentLabwareLot.Well4_X, 6);
			_plateWell4Y = Math.Round(_lw.CurrentLabwareLot.Well4_Y, 6);
			
			_plateLotName = LotName;

			propertyWrapper.PropGrid.Refresh();
		}

		/// <summary>
		/// Leaving a well-center page in either direction stores the current crosshair-based
		/// location.
		/// </summary>
		private bool WpgWellCentersLtCanChange(object sender, PageChangeEventArgs e)
		{
			GetWellLocation();
			return true;
		}

		private bool WpgWellCentersLbCanChange(object sender, PageChangeEventArgs e)
		{
			GetWellLocation();
			return true;
		}

		private bool WpgWellCentersRtCanChange(object sender, PageChangeEventArgs e)
		{
			GetWellLocation();
		    _methodController.Data.SaveToText("|","",0);
			return true;
		}

		private bool WpgWellCentersRbCanChange(object sender, PageChangeEventArgs e)
		{
			GetWellLocation();
			return true;
		}

		/// <summary>
		/// Corrects the pitch from the crosshair positions. The maxX/2 terms cancel, so pitch =
		/// (old pitch * span + (average right X - average left X) * wellresX) / span, with left
		/// slots 0 and 1, right slots 2 and 3, and span the number of pitches between the outer
		/// wells. For Y, top is slots 0 and 2 and bottom 1 and 3. Example: pitch 0.9, 12 columns,
		/// wellresX 0.01, left crosshairs at 15, right at 17 gives (9.9 + 0.02) / 11 = 0.901818.
		/// </summary>
		private void GetDistances()
		{
            if (_notHolePlate) {
                _plateDistanceX = Math.Round((_lw.CurrentLabwareLot.WellDistance_X * (_endCol - _startCol) + maxX / 2f * wellresX
                                              - (circX[0] + circX[1]) / 2f * wellresX - maxX / 2f * wellresX
                                              + (circX[2] + circX[3]) / 2f * wellresX) / (_endCol - _startCol), 6);
                
                _plateDistanceY = Math.Round((_lw.CurrentLabwareLot.WellDistance_Y * (_endRow - _startRow) + maxY / 2f * wellresY
                                              - (circY[0] + circY[2]) / 2f * wellresY - maxY / 2f * wellresY
                                              + (circY[1] + circY[3]) / 2f * wellresY) / (_endRow - _startRow), 6);
            } else {
                _plateDistanceX = Math.Round((_lw.CurrentLabwareLot.WellDistance_X * (_originWellsX - 1) + maxX / 2f * wellresX
                                              - (circX[0] + circX[1]) / 2f * wellresX - maxX / 2f * wellresX
                                              + (circX[2] + circX[3]) / 2f * wellresX) / (_originWellsX - 1), 6);
                
                _plateDistanceY = Math.Round((_lw.CurrentLabwareLot.WellDistance_Y * (_originWellsY - 1) + maxY / 2f * wellresY
                                              - (circY[0] + circY[2]) / 2f * wellresY - maxY / 2f * wellresY
                                              + (circY[1] + circY[3]) / 2f * wellresY) / (_originWellsY - 1), 6);
            }

			// NaN, as from 0/0 when the span is zero, becomes 0.
			if (double.IsNaN(_plateDistanceX)) _plateDistanceX = 0; 
			if (double.IsNaN(_plateDistanceY)) _plateDistanceY = 0; 
		}

		/// <summary>
		/// Turns crosshair positions into plate offsets. A crosshair at the graph center (maxX/2)
		/// leaves an offset unchanged, and each point away moves it by wellresX. Left and top
		/// offsets grow as the crosshair moves right or down; right and bottom offsets shrink,
		/// since those are counted from the far edges.
		/// </summary>
		private void GetWellLocation()
		{
			double well_tmp_x;
			double well_tmp_y;
			// For a partial range each corner is located on the 2 x 2 labware, then moved back to
			// the plate's first or last well by the corrected pitch times the wells skipped.
			// GetDistances runs first so that pitch is current. With start column 2 and the
			// crosshair centered, Well1_X becomes the shifted value minus one pitch, which is the
			// original Well1_X while the pitch is unchanged.
			if (_notHolePlate) {
				GetDistances();
				well_tmp_x = dummylw.CurrentLabwareLot.Well1_X - (maxX / 2f)*wellresX + circX[0] * wellresX;
				_plateWell1X = well_tmp_x - _plateDistanceX * (_startCol - 1);
				well_tmp_x = dummylw.CurrentLabwareLot.Well2_X + (maxX / 2f)*wellresX - circX[2] * wellresX;
				_plateWell2X = well_tmp_x - _plateDistanceX * (_lw.Wells_X - _endCol);
				well_tmp_x = dummylw.CurrentLabwareLot.Well3_X - (maxX / 2f)*wellresX + circX[1] * wellresX;
				_plateWell3X = well_tmp_x - _plateDistanceX * (_startCol - 1);
				well_tmp_x = dummylw.CurrentLabwareLot.Well4_X + (maxX / 2f)*wellresX - circX[3] * wellresX;
				_plateWell4X = well_tmp_x - _plateDistanceX * (_lw.Wells_X - _endCol);
				
				well_tmp_y = dummylw.CurrentLabwareLot.Well1_Y - (maxY / 2f)*wellresY + circY[0] * wellresY;
				_plateWell1Y = well_tmp_y - _plateDistanceY * (_startRow - 1);
				well_tmp_y =  dummylw.CurrentLabwareLot.Well2_Y - (maxY / 2f)*wellresY + circY[2] * wellresY;
				_plateWell2Y = well_tmp_y - _plateDistanceY * (_startRow - 1);
				well_tmp_y = dummylw.CurrentLabwareLot.Well3_Y + (maxY / 2f)*wellresY - circY[1] * wellresY;
				_plateWell3Y = well_tmp_y - _plateDistanceY * (_lw.Wells_Y - _endRow);
				well_tmp_y = dummylw.CurrentLabwareLot.Well4_Y + (maxY / 2f)*wellresY - circY[3] * wellresY;
				_plateWell4Y = well_tmp_y - _plateDistanceY * (_lw.Wells_Y - _endRow);
			} else {
				_plateWell1X = _lw.CurrentLabwareLot.Well1_X - (maxX / 2f)*wellresX + circX[0] * wellresX;
				_plateWell2X = _lw.CurrentLabwareLot.Well2_X + (maxX / 2f)*wellresX - circX[2] * wellresX;
				_plateWell3X = _lw.CurrentLabwareLot.Well3_X - (maxX / 2f)*wellresX + circX[1] * wellresX;
				_plateWell4X = _lw.CurrentLabwareLot.Well4_X + (maxX / 2f)*wellresX - circX[3] * wellresX;
				_plateWell1Y = _lw.CurrentLabwareLot.Well1_Y - (maxY / 2f)*wellresY + circY[0] * wellresY;
				_plateWell2Y =  _lw.CurrentLabwareLot.Well2_Y - (maxY / 2f)*wellresY + circY[2] * wellresY;
				_plateWell3Y = _lw.CurrentLabwareLot.Well3_Y + (maxY / 2f)*wellresY - circY[1] * wellresY;
				_plateWell4Y = _lw.CurrentLabwareLot.Well4_Y + (maxY / 2f)*wellresY - circY[3] * wellresY;
			}
			
			// Averages the left, top, right and bottom values pairwise, so Well1/Well3 share an X,
			// Well1/Well2 a Y, Well2/Well4 an X and Well3/Well4 a Y.
			_plateWell1X = Math.Round((_plateWell1X + _plateWell3X) / 2, 6);
			_plateWell3X = Math.Round(_plateWell1X, 6);
			_plateWell1Y = Math.Round((_plateWell1Y + _plateWell2Y) / 2, 6);
			_plateWell2Y = Math.Round(_plateWell1Y, 6);
			_plateWell2X = Math.Round((_plateWell2X + _plateWell4X) / 2, 6);
			_plateWell4X = Math.Round(_plateWell2X, 6);
			_plateWell3Y = Math.Round((_plateWell3Y + _plateWell4Y) / 2, 6);
			_plateWell4Y = Math.Round(_plateWell3Y, 6);
			// Recomputes the pitch and shows the results; for a whole plate this is the only
			// GetDistances call.
			GetDistances();
			propertyWrapper.PropGrid.Refresh();
		}

		/// <summary>
		/// Clamps the slot's crosshair to 0..max points and converts it to pixels at the center of
		/// its point cell: 15 points at 10.67 per point gives 160 - 5.33 = 154.67, then 2.5 less
		/// for a 5-pixel pen. Refresh repaints the graph first, erasing the previous overlay, then
		/// a 200-pixel circle or square and a 240-pixel cross are drawn. Drawing through
		/// CreateGraphics is lost on the next repaint.
		/// </summary>
		private void DrawCircleToWell(Object sender, int i)
		{
			if (circX[i] > maxX) circX[i] = maxX;
			if (circY[i] > maxY) circY[i] = maxY;
			if (circX[i] < 0) circX[i] = 0;
			if (circY[i] < 0) circY[i] = 0;
			
			float yp = circY[i] * pHeight[i] - pHeight[i] / 2f;
			float xp = circX[i] * pWidth[i] - pWidth[i] / 2f;
			Graphics g = ((Control)sender).CreateGraphics();
			((Control)sender).Refresh();
			float UnitX_Width = circlePen.Width / 2;
			xp -= UnitX_Width;
			yp += UnitX_Width;
			
			if (_lw.WellShape == eWellShape.Square)
				g.DrawRectangle(circlePen, xp - 100, yp - 100, 200, 200);
			else
				g.DrawEllipse(circlePen, xp - 100, yp - 100, 200, 200);
			g.DrawLine(circlePen, xp - 120, yp, xp + 120, yp);
			g.DrawLine(circlePen, xp, yp - 120, xp, yp + 120);
		}

		/// <summary>
		/// Maps a control to crosshair slot 0 to 3 by PictureBox name, using the parent's name for
		/// a graph inside a PictureBox; an unknown name gives slot 0.
		/// </summary>
		private int GetPicture(Object sender)
		{
			string picname;
			if (sender.GetType().ToString() == "PictureBox") {
				picname = ((Control)sender).Name;
			} else {
				picname = ((Control)sender).Parent.Name;
			}
			
			switch (picname) {
				case "wellLT":
					return 0;
				case "wellLB":
					return 1;
				case "wellRT":
					return 2;
				case "wellRB":
					return 3;
			}
			return 0;
		}
		/// <summary>
		/// Crosshair positions in graph points, one per slot (0 LT, 1 LB, 2 RT, 3 RB), holding 15
		/// until SetLabwareToMethod and SetWellLocation set them to the center.
		/// </summary>
		private Pen circlePen = new Pen(new SolidBrush(Color.LightPink), 5);
		private float[] circX =  { 15f, 15f, 15f, 15f};
		private float[] circY =  { 15f, 15f, 15f, 15f};
		
		/// <summary>
		/// Pixels per graph point for each slot, set by DrawContourGraph.
		/// </summary>
		private float[] pWidth = { 15f, 15f, 15f, 15f};
		private float[] pHeight =  { 15f, 15f, 15f, 15f};
		
		/// <summary>
		/// Point counts of the last graph drawn, shared by all slots.
		/// </summary>
		private float maxX = 30;
		private float maxY = 30;

		/// <summary>
		/// With the left button held, moves the slot's crosshair under the cursor by inverting the
		/// pixel mapping in DrawCircleToWell. For example, x = 152.17 with pWidth 10.67 and a
		/// 5-pixel pen gives 154.67 / 10.67 + 0.5 = 15. Any other move, and the timer's call with
		/// null args, redraws and recomputes without moving the crosshair.
		/// </summary>
		private void LabwareOptimizerMouseMove(Object sender, MouseEventArgs e)
		{
			if (e != null && e.Button == System.Windows.Forms.MouseButtons.Left) {
				int i = GetPicture(sender);
				circX[i] = ((e.X + circlePen.Width / 2) / pWidth[i]) + 0.5f;
				circY[i] = ((e.Y - circlePen.Width / 2) / pHeight[i]) + 0.5f;
			}
			DrawCircleToWell(sender, GetPicture(sender));
			GetWellLocation();
		}

		/// <summary>
		/// Back is always allowed; going forward logs the final values and closes with
		/// DialogResult.Yes.
		/// </summary>
		private bool WpgVerifyWellCentersCanChange(object sender, PageChangeEventArgs e)
		{
			if (e.GoingBack) {
				return true;
			}
			Trace.WriteLine(String.Format("Optimization set: oXL:{0} oYT:{1} oXR:{2} oYB:{3} dX:{4} dY:{5}",
			                              _plateWell1X, _plateWell1Y, _plateWell4X, _plateWell4Y,_plateDistanceX, _plateDistanceY));
			DialogResult = DialogResult.Yes;
			this.Close();
			return true;
		}

		/// <summary>
		/// Only a connected instrument is ejected; errors are swallowed and the label text is
		/// restored in every case.
		/// </summary>
		private void BtEjectClick(object sender, EventArgs e)
		{
			try {
				if (_instrument.Connected) {
					PressEjectToOpenPlateCarrier.Text = PropertieClass.GetText("EjectingPlateCarrier");
					_instrument.Eject(-1, -1, false);
				}
			} catch (Exception) {
				// Ignore exception
			}
			PressEjectToOpenPlateCarrier.Text = PropertieClass.GetText("PressEjectToOpenPlateCarrier");
		}

		private void BtLoadClick(object sender, EventArgs e)
		{
			try {
				if (_instrument.Connected) {
					PressLoadToClosePlateCarrier.Text = PropertieClass.GetText("LoadingPlateCarrier");
					_instrument.Load();
				}
			} catch (Exception) {
				// Ignore exception
			}
			PressLoadToClosePlateCarrier.Text = PropertieClass.GetText("PressLoadToClosePlateCarrier");
		}

		private void Button1Click(object sender, EventArgs e)
		{
			StopOptimization();
		}
		
		/// <summary>
		/// Without a controller there is nothing to stop, so the form closes; otherwise a stop is
		/// requested. Exceptions are only traced.
		/// </summary>
		private void StopOptimization()
		{
			try {
				if (_methodController != null) {
					_methodController.Stop();
					lblOptimizeProgress.Text = PropertieClass.GetText("LabwareOptimizer_Stopping_optimization");
				} else {
					Close();
				}
			} catch (Exception e) {
				Trace.WriteLine("Optimization stopped" + e.Message);
			}
		}
		
		/// <summary>
		/// The optimization page can be reached only from the prepare page or from itself.
		/// </summary>
		private void WpgOptimizationCanDisplay(object sender, CanDisplayEventArgs e)
		{
			if (multiWizard1.ActivePage == wpgPrepareLabware || multiWizard1.ActivePage == wpgOptimization) {
				e.CanDisplay = true;
			} else {
				e.CanDisplay = false;
			}
		}

		/// <summary>
		/// The well-center and verify pages can be reached from one another, or from any other page
		/// once the received event count equals EventCount.
		/// </summary>
		private void WpgWellCentersCanDisplay(object sender, CanDisplayEventArgs e)
		{
			if (multiWizard1.ActivePage == wpgWellCentersLT || multiWizard1.ActivePage == wpgWellCentersLB
			    || multiWizard1.ActivePage == wpgWellCentersRT || multiWizard1.ActivePage == wpgWellCentersRB
			    || multiWizard1.ActivePage == wpgVerifyWellCenters) {
				e.CanDisplay = true;
			} else if (_methodController != null &&
			           eventNr == _methodController.EventCount) {
				e.CanDisplay = true;
			} else {
				e.CanDisplay = false;
			}
		}

		/// <summary>
		/// The prepare page can only be shown while it is already active, so it cannot be returned
		/// to once left.
		/// </summary>
		private void WpgPrepareLabwareCanDisplay(object sender, CanDisplayEventArgs e)
		{
			if (multiWizard1.ActivePage == wpgPrepareLabware && _methcount > 0) {
				e.CanDisplay = true;
			} else {
				e.CanDisplay = false;
			}
		}

		/// <summary>
		/// A close request during a running measurement becomes a stop. The timer is stopped,
		/// "STOPPING" is tagged for StartRead, the close is cancelled and _started cleared, so this
		/// branch does not cancel the next close request.
		/// </summary>
		private void LabwareOptimizerClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_started && !_finished) {
				Trace.Write("Stopping method. Please wait...");
				timer1.Stop();
				timer1.Tag = "STOPPING";
				StopOptimization();
				e.Cancel = true;
				_started = false;
				Trace.Write("Done");
				return;
			}
			// Closing with Cancel on the optimization page while the timer runs asks for
			// confirmation; declining keeps the form open.
			if (multiWizard1.ActivePage == wpgOptimization &&
			    this.DialogResult == DialogResult.Cancel) {
				if (timer1.Enabled &&
				    MessageBox.Show(PropertieClass.GetText("LabwareOptimizationCancelDialogText"), PropertieClass.GetText("Message"),
				                    MessageBoxButtons.OKCancel) != DialogResult.OK) {
					e.Cancel = true;
					return;
				}
			}
			timer1.Stop();
			// Ends optimization mode on the instrument for every close that gets this far.
			SetStartOptimizing(false, null, null);
		}

		/// <summary>
		/// CheckedChanged also fires when a button is unchecked, so only the newly checked button
		/// updates _orient.
		/// </summary>
		private void RdbtLandscapeCheckedChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked) {
				_orient = PlateOrientation.Landscape;
				SetOrientationImage();
			}
		}

		private void SetOrientationImage()
		{
			switch (_orient) {
				case PlateOrientation.Landscape:
					pictPlateOrientation.Image = Nordanix.ResourceReader.Resources.Images.GetImage("PlateOrientationLandscape");
					break;
				case PlateOrientation.Portrait:
					pictPlateOrientation.Image = Nordanix.ResourceReader.Resources.Images.GetImage("PlateOrientationPortrait");
					break;
				case PlateOrientation.OppositeLandscape:
					pictPlateOrientation.Image = Nordanix.ResourceReader.Resources.Images.GetImage("PlateOrientationOppositeLandscape");
					break;
				case PlateOrientation.OppositePortrait:
					pictPlateOrientation.Image = Nordanix.ResourceReader.Resources.Images.GetImage("PlateOrientationOppositePortrait");
					break;
			}
		}

		private void RdbtPortraitCheckedChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked) {
				_orient = PlateOrientation.Portrait;
				SetOrientationImage();
			}
		}

		private void RdbtOppositeLandscapeCheckedChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked) {
				_orient = PlateOrientation.OppositeLandscape;
				SetOrientationImage();
			}
		}

		private void RbtbOppositePortraitCheckedChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked) {
				_orient = PlateOrientation.OppositePortrait;
				SetOrientationImage();
			}
		}

		/// <summary>
		/// Ticks every second. Elapsed time shows mtime before it is incremented, so the first tick
		/// shows 0. Remaining time is the estimate minus the incremented count, 119 on the first
		/// tick of a 120-second estimate, and stops updating once it would be negative.
		/// </summary>
		private void Timer1Tick(object sender, EventArgs e)
		{
			lblMeasTime.Text = _ktf.GetKineticTimeFromSeconds(mtime++);
			if (_estimate - mtime >= 0) {
				lbRemaining.Text = _ktf.GetKineticTimeFromSeconds(_estimate - mtime);
			}
		}
		
		private void LabwareOptimizerKeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview lets Ctrl+C copy the run data from any focused control, as tab-separated
			// lines joined with carriage returns.
			if (e.KeyCode == Keys.C && e.Control && _methodController != null) {
				string[] retStrings = (string[])_methodController.Data.SaveToText("\t", "Optimization",0).ToArray(typeof(string));
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				foreach (string line in retStrings) {
					sb.Append(line + "\r");
				}
				Clipboard.SetDataObject(sb.ToString());
			}
		}

		private void LabwareOptimizerLoad(object sender, EventArgs e)
		{
		}

		#region Help

		/// <summary>
		/// Help topic for each page; all four well-center pages share one id, and -1 means no page
		/// matched.
		/// </summary>
		public int HelpID
		{
			get
			{
				if (this.multiWizard1.ActivePage == wpgOptimization) {
					return 25;
				}
				if (this.multiWizard1.ActivePage == wpgPrepareLabware) {
					return 24;
				}
				if (this.multiWizard1.ActivePage == wpgVerifyWellCenters) {
					return 27;
				}
				if (this.multiWizard1.ActivePage == wpgWellCentersLB) {
					return 26;
				}
				if (this.multiWizard1.ActivePage == wpgWellCentersLT) {
					return 26;
				}
				if (this.multiWizard1.ActivePage == wpgWellCentersRB) {
					return 26;
				}
				if (this.multiWizard1.ActivePage == wpgWellCentersRT) {
					return 26;
				}
				return -1;
			}
		}

		private void WpgPrepareLabwarePageDisplayed(object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = false;
			multiWizard1.ClearHistory();
		}
		private void LabwareOptimizerKeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1) {
				SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, "36080");
				return;
			}
		}

		#endregion
		/// <summary>
		/// Every display of this page starts a new run through StartRead.
		/// </summary>
		private void WpgOptimizationPageDisplayed(object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = false;
			multiWizard1.ClearHistory();
			this.StartRead();
		}

		/// <summary>
		/// Each well-center page starts the one-shot circle timer with its own PictureBox so that
		/// its crosshair is drawn once the page is shown.
		/// </summary>
		private void WpgWellCentersLbPageDisplayed(object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = true;
			_circleTimer.Interval = 25;
			_circleTimer.Tag = wellLB;
			_circleTimer.Start();
		}

		/// <summary>
		/// Back is disabled and history cleared so the optimization page, whose display would start
		/// a new run, cannot be reached again.
		/// </summary>
		private void WpgWellCentersLtPageDisplayed(object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = false;
			multiWizard1.ClearHistory();
			_circleTimer.Tag = wellLT;
			_circleTimer.Start();
		}

		private void WpgWellCentersRbPageDisplayed(object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = true;
			_circleTimer.Tag = wellRB;
			_circleTimer.Start();
		}

		private void WpgWellCentersRtPageDisplayed(object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = true;
			_circleTimer.Tag = wellRT;
			_circleTimer.Start();
		}

		private void WpgVerifyWellCentersPageDisplayed(object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = true;
		}

		/// <summary>
		/// Per-point step of the detection area divided by 10, set in SetLabwareToMethod.
		/// </summary>
		private double wellresX;
		private double wellresY;
		private int _methcount;
		private string[] allLots;
		/// <summary>
		/// Elapsed seconds shown by Timer1Tick.
		/// </summary>
		private int mtime;
		/// <summary>
		/// Estimated run time in seconds, from the method controller.
		/// </summary>
		private int _estimate;
		private PlateOrientation _orient;
		private MultiWizard multiWizard1;
		private WizardPage wpgPrepareLabware;
		private WizardPage wpgOptimization;
		private WizardPage wpgWellCentersLT;
		private WizardPage wpgWellCentersRT;
		private WizardPage wpgWellCentersRB;
		private WizardPage wpgVerifyWellCenters;
		private Label lblPrepareLabware;
		private LayoutView plateView1;
		private ProgressBar progressBarOptimization;
		private Label lblOptimizeLabware;
		private Label lblOptimizeProgress;
		private PropertyWrapper propertyWrapper;
		/// <summary>
		/// Column and row counts of the plate, kept for the whole-plate pitch calculation.
		/// </summary>
		private int _originWellsX;
		private int _originWellsY;
		/// <summary>
		/// Results: pitch and the four corner offsets, in the lot's units.
		/// </summary>
		private double _plateDistanceX;
		private double _plateDistanceY;
		private double _plateWell1X;
		private double _plateWell1Y;
		private double _plateWell2X;
		private double _plateWell2Y;
		private double _plateWell3X;
		private double _plateWell3Y;
		private double _plateWell4X;
		private double _plateWell4Y;
		private ILabware _lw;
		private Label lblVerifyWellCenters;
		private IMethodController _methodController;
		private PictureBox wellLT;
		private PictureBox wellLB;
		private PictureBox wellRT;
		private PictureBox wellRB;
		private Label lblWellCenterSelectionRB;
		private Label lblWellCenterSelectionLT;
		private WizardPage wpgWellCentersLB;
		private Label lblWellCenterSelectionLB;
		private Label lblWellCenterSelectionRT;
		private Button button1;
		private Label lblStopReading;
		private Button btEject;
		private Label PressEjectToOpenPlateCarrier;
		private Button btLoad;
		private Label PressLoadToClosePlateCarrier;
		private ToolTip toolTip1;
		private RadioButton rdbtLandscape;
		private RadioButton rdbtPortrait;
		private RadioButton rdbtOppositeLandscape;
		private RadioButton rbtbOppositePortrait;
		private Label lblPlateOrientation;
		private PictureBox pictPlateOrientation;
		private Label lblEstTimeLabel;
		private Label lblEstTime;
		private Label lblMeasTimeLabel;
		private Label lblMeasTime;
		private Timer timer1;
		private MeasureTech _tech;
		private System.ComponentModel.IContainer components;
		private Panel panel1;
		private ILayout _layout;
		private bool _lidded;
		private Label lbRemaining;
		private Label lbRemainingLabel;
		private double _readheight;
		private IInstrument _instrument;
		private IDetectMethod _method;
		private int eventNr;
		/// <summary>
		/// The 2 x 2 labware that is measured; GetWellLocation reads its lot offsets for a partial
		/// range.
		/// </summary>
		private ILabware dummylw;
		private Timer _circleTimer;
		/// <summary>
		/// True when the range does not run from the first well to the last well.
		/// </summary>
		private bool _notHolePlate;

		private TimeFormatter _ktf = new TimeFormatter();
		private MeasureTech _optimizationTechnic = MeasureTech.Absorbance;
		private DrawGraph gr = new DrawGraph();
		private string _plateLotName = "";
		/// <summary>
		/// These defaults are replaced by the values the constructor parses.
		/// </summary>
		private int _startRow = 1;
		private int _startCol = 1;
		private int _endRow = 8;
		private int _endCol = 12;
		
		private readonly DataReceivedHandler delegateHandler;
		/// <summary>
		/// _started is set by StartRead; _finished is set when the last data event arrives.
		/// HandleError clears both.
		/// </summary>
		private bool _started;
		private bool _finished;

		private delegate void DataReceivedHandler(RunMethodEventArgs args);
		private delegate void ErrorReceivedHandler(Exception args);
	}
}
