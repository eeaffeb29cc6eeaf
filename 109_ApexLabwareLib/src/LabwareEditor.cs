/*
 * Presents a fixed-size dialog with a two-page wizard for editing a plate's measurements and the
 * settings of one of its labware lots. The owner fills the editor through its public properties
 * and subscribes to its events before showing it. On Load each page builds a property grid whose
 * GetValue and SetValue callbacks read and write the private fields, matching rows by localized
 * category and name text. Lot dimensions are shown at ten times their stored value. Leaving the
 * lot page forward, or confirming on close, raises SaveLabwareSettingsEvent. Grid edits and
 * technique checks set _modified, which makes closing ask before discarding.
 */
namespace Apex.LabwareLib
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Nordanix.Controls;
	using Nordanix.ResourceReader;
	using Nordanix.Utilities;

	using Apex.Extensibility.Interfaces;
	using Apex.Extensibility.Layouts;

	/// <summary>
	/// All editable state lives in the private fields below and in the notes text boxes and
	/// techniques list. The two property grids reach these fields only through the wrapper
	/// callbacks wired in the constructor.
	/// </summary>
	public class LabwareEditor : MasterForm
	{
		/// <summary>
		/// Only stored and returned by the Labware property; nothing else in this class reads it.
		/// </summary>
		private Apex.Extensibility.Interfaces.ILabware _labware = null;

		/// <summary>
		/// Backs the grid on the lot page; its Properties list is cleared and rebuilt whenever the
		/// lot selection changes.
		/// </summary>
		private PropertyWrapper        lwLotPropertyWrapper;
		/// <summary>
		/// Backs the grid on the measurements page; its rows are added once, on Load.
		/// </summary>
		private PropertyWrapper        lwPropertyWrapper;

		#region Labware Properties

		/// <summary>
		/// Raised with the newly chosen lot name when the lot combo box selection changes; the lot
		/// grid is rebuilt afterwards only when a handler is attached.
		/// </summary>
		public event UpdateLabwareLot UpdateLabwareLotEvent;
		/// <summary>
		/// Consulted on page changes in wpg_CanChange; its result decides whether the change is
		/// allowed.
		/// </summary>
		public event ValidateLabwareSettings ValidateLabwareSettingsEvent;
		/// <summary>
		/// Called to persist settings; a false result keeps the wizard on its page or keeps the
		/// form open.
		/// </summary>
		public event SaveLabwareSettings SaveLabwareSettingsEvent;

		private string _plateName;
		private PlateLabel _labelType;
		/// <summary>
		/// Plate dates are held as short date strings, converted by the DatePlate setters using the
		/// current culture.
		/// </summary>
		private string _dateCreated;
		private string _dateEdited;
		/// <summary>
		/// Plate dimensions are stored and shown without scaling, unlike the lot values further
		/// down.
		/// </summary>
		private double _plateLength;
		private double _plateWidth;
		private double _plateHeight;
		private double _plateHeightWithLid;
		private double _plateReadingHeight;

		private int _plateWellVolume;
		private int _plateWellBottomThickness;

		private eWellShape _plateWellShape;
		private eWellBottomShape _plateWellBottomShape;

		private int _plateWellCountX;
		private int _plateWellCountY;

		#endregion Labware Properties

		#region LabwareLot Properties

		private string _plateLotName;
		private bool _plateLotCurrent;
		/// <summary>
		/// Lot dates are held as short date strings, converted by the PlateLot setters using the
		/// current culture.
		/// </summary>
		private string _dateLotCreated;
		private string _dateLotEdited;
		/// <summary>
		/// Well positions are stored unscaled; the lot grid shows and accepts them multiplied by
		/// ten.
		/// </summary>
		private double _plateWell1X;
		private double _plateWell1Y;
		private double _plateWell2X;
		private double _plateWell2Y;
		private double _plateWell3X;
		private double _plateWell3Y;
		private double _plateWell4X;
		private double _plateWell4Y;
		/// <summary>
		/// Well size, spacing and depth use the same ten-times display scaling as the well
		/// positions.
		/// </summary>
		private double _plateWellLength;
		private double _plateWellWidth;
		private double _plateWellDistanceX;
		private double _plateWellDistanceY;
		private double _plateWellDepth;

		/// <summary>
		/// Shown read-only on the lot page, so only the Orientation property sets it.
		/// </summary>
		private PlateOrientation _orient;

		#region Info, read only
		/// <summary>
		/// Defaults to BOTTOMREAD until the owner sets OptimizationTechnic; the lot grid shows it
		/// read-only.
		/// </summary>
		private MeasureTech _optimizationTechnic = MeasureTech.BOTTOMREAD;
		private string _instrumentName;
		private string _instrumentClass;
		private string _instrumentSerialNr;

		#endregion
		#endregion

		#region Helpers

		private Nordanix.Controls.WizardPage wpgPlateMeasurements;
		private Nordanix.Controls.WizardPage wpgLabwareLot;
		private Label lblPlateLotNotes;
		private Nordanix.Controls.MultiWizard multiWizard1;
		private TextBox rtxPlateLotNotes;
		private CheckedListBox chklbPlateTechniques;
		private Label lblPlateNotes;
		private Label lblPlateTechniques;
		private ComboBox cmbPlateLabwareLots;
		/// <summary>
		/// Set by grid edits and by technique check changes after Load. Edits in the two notes
		/// boxes don't set it. It decides whether closing asks before discarding.
		/// </summary>
		private bool _modified = false;
		private TextBox rtxtPlateNotes;
		#endregion Helpers

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Creates the designer controls, replaces the designer captions with localized text, and
		/// creates both property grid wrappers with their callbacks. The grid rows themselves are
		/// added later, on Load.
		/// </summary>
		public LabwareEditor()
		{
			InitializeComponent();

			this.Icon = Resources.Images.GetIcon("Icon_Application");
			this.Text = PropertieClass.GetText("LabwareEditorTitleBar");

			this.wpgPlateMeasurements.Text = PropertieClass.GetText("PlateInfo");
			this.wpgLabwareLot.Text = PropertieClass.GetText("PlateLabwareLot");

			// Links are indexed in the order they were added in InitializeComponent: 0 is the
			// measurements page and 1 is the lot page.
			this.multiWizard1.Links[0].Caption = PropertieClass.GetText("PlateInfo");
			this.multiWizard1.Links[1].Caption = PropertieClass.GetText("PlateLabwareLot");

			this.multiWizard1.BackText = PropertieClass.GetText("WizardBack");
			this.multiWizard1.FinishText = PropertieClass.GetText("WizardSave");
			this.multiWizard1.NextText = PropertieClass.GetText("WizardNext");
			this.multiWizard1.CancelText = PropertieClass.GetText("WizardCancel");

			this.lblPlateNotes.Text = PropertieClass.GetText("Notes");
			this.lblPlateTechniques.Text = PropertieClass.GetText("Techniques");

			this.lblPlateLotNotes.Text = PropertieClass.GetText("Notes");


			#region Labware Properties

			// The grid spans x 24 to 264 on the measurements page, left of the techniques list,
			// which starts at x 320.
			lwPropertyWrapper = new PropertyWrapper();
			lwPropertyWrapper.GetValue		+= new PropertySpecEventHandler(lwPropertyWrapper_GetValue);
			lwPropertyWrapper.SetValue		+= new PropertySpecEventHandler(lwPropertyWrapper_SetValue);
			lwPropertyWrapper.PropGrid.Location = new System.Drawing.Point(24, 16);
			lwPropertyWrapper.PropGrid.Size = new System.Drawing.Size(240, 360);
			this.wpgPlateMeasurements.Controls.Add(lwPropertyWrapper.PropGrid);

			#endregion Labware Properties

			#region Labware Lot Properties

			// Placed below the lot combo box, which sits at y 16 with height 21, so the grid
			// starts at y 50.
			lwLotPropertyWrapper = new PropertyWrapper();
			lwLotPropertyWrapper.GetValue		+= new PropertySpecEventHandler(lwLotPropertyWrapper_GetValue);
			lwLotPropertyWrapper.SetValue		+= new PropertySpecEventHandler(lwLotPropertyWrapper_SetValue);
			lwLotPropertyWrapper.PropGrid.Location = new System.Drawing.Point(32, 50);
			lwLotPropertyWrapper.PropGrid.Size = new System.Drawing.Size(240, 410);
			this.wpgLabwareLot.Controls.Add(lwLotPropertyWrapper.PropGrid);

			#endregion Labware Lot Properties

			// Lets the form see key presses before the focused control does.
			this.KeyPreview = true;
			// Starting as No sends a close that has not gone through a save into the confirm
			// branch of LabwareEditor_Closing.
			DialogResult = DialogResult.No;

			AppSetting.All.System["SuppressTechnique"+ MeasureTech.LOOP.ToString(), true].ToString();
		}

		/// <summary>
		/// Rebuilds the lot grid from scratch. Clearing first lets it run again on every lot
		/// selection change without duplicating rows. Row names and categories must match the
		/// strings tested in the lot GetValue/SetValue callbacks, because those callbacks find
		/// fields by comparing display text.
		/// </summary>
		public void FillLabwareLotPropertyGrid()
		{
			lwLotPropertyWrapper.Properties.Clear();
			// Always No here, so the dimension rows stay editable; the info rows pass
			// ReadOnlyAttribute.Yes directly.
			Attribute LabTypeReadOnly = ReadOnlyAttribute.No;
			// Only exactly one listed lot makes the current-flag row read-only. Zero or several
			// lots leave it editable: items {A} give read-only, items {A, B} give editable.
			if (cmbPlateLabwareLots.Items.Count == 1)
			{
				//if only 1 labware lot choice, it is always the active one, never change
				lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PropertyLabwareLotCurrent"), typeof(bool), PropertieClass.GetText("PropertyCategoryLabwareLotInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateLotName"), (object)false, new System.Attribute[]{ReadOnlyAttribute.Yes}));
			}
			else
			{
				lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PropertyLabwareLotCurrent"), typeof(bool), PropertieClass.GetText("PropertyCategoryLabwareLotInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateLotName"), (object)false, new System.Attribute[]{ReadOnlyAttribute.No}));
			}
			

			// Date rows are read-only. The values shown come from _dateLotCreated and
			// _dateLotEdited through the GetValue callback.
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("DateCreated"),			typeof(string), PropertieClass.GetText("PropertyCategoryLabwareLotInfo"), PropertieClass.GetText("PropertyDescriptionLabwareLotDateCreated"), (object)DateTime.Now.ToShortDateString(), new System.Attribute[]{ReadOnlyAttribute.Yes}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("DateEdited"),				typeof(string), PropertieClass.GetText("PropertyCategoryLabwareLotInfo"), PropertieClass.GetText("PropertyDescriptionLabwareLotDateEdited"), (object)DateTime.Now.ToShortDateString(), new System.Attribute[]{ReadOnlyAttribute.Yes}));

			// Position rows use CustomDoubleConverter for text conversion, and their values pass
			// through the ten-times scaling in the lot callbacks.
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell1X"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWell1X"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell1Y"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWell1Y"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell2X"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWell2X"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell2Y"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWell2Y"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell3X"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWell3X"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell3Y"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWell3Y"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell4X"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWell4X"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWell4Y"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWell4Y"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));

			// These five rows use the well-dimensions category, which the callbacks test
			// separately from the eight well-position rows.
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellDepth"),		typeof(double), PropertieClass.GetText("PropertyCategoryLabwareWellDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellDepth"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellDistanceX"),	typeof(double), PropertieClass.GetText("PropertyCategoryLabwareWellDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellDistanceX"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellDistanceY"),	typeof(double), PropertieClass.GetText("PropertyCategoryLabwareWellDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellDistanceY"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellLength"),		typeof(double), PropertieClass.GetText("PropertyCategoryLabwareWellDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellLength"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellWidth"),		typeof(double), PropertieClass.GetText("PropertyCategoryLabwareWellDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellWidth"), (object)0, new System.Attribute[]{LabTypeReadOnly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));

			// Orientation, technique and instrument rows are read-only, and SetValue has no branch
			// for them, so the grid never writes them.
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("OptimizedOrientation"),	typeof(PlateOrientation), PropertieClass.GetText("PropertyCategoryLabwareLotInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateOrientation"), (object)0, new System.Attribute[]{ReadOnlyAttribute.Yes}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("OptimizationTechnic"),	typeof(MeasureTech), PropertieClass.GetText("PropertyCategoryLabwareLotInfo"), PropertieClass.GetText("PropertyDescriptionLabwareOptimizationTechnic"), (object)0, new System.Attribute[]{ReadOnlyAttribute.Yes}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("InstrumentName"),		typeof(string), PropertieClass.GetText("PropertyCategoryLabwareLotInfo"), PropertieClass.GetText("PropertyDescriptionLabwareInstrumentName"), (object)0, new System.Attribute[]{ReadOnlyAttribute.Yes}));
			lwLotPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("InstrumentSerialNumber"),typeof(string), PropertieClass.GetText("PropertyCategoryLabwareLotInfo"), PropertieClass.GetText("PropertyDescriptionLabwareInstrumentSerialNumber"), (object)0, new System.Attribute[]{ReadOnlyAttribute.Yes}));
			// Called last, once the full row list is in place.
			lwLotPropertyWrapper.SetGrid();
		}

		/// <summary>
		/// Adds the measurements rows without clearing the list first, so it runs once, from
		/// LabwareEditor_Load. Row names and categories must match the strings tested in
		/// lwPropertyWrapper_GetValue/SetValue.
		/// </summary>
		public void FillLabwarePropertyGrid()
		{
			Attribute Readonly = ReadOnlyAttribute.No; 

			// The editable name row is the only writer of _plateName, since PlateName has no
			// setter.
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("LabwarePlateName"),			typeof(string), PropertieClass.GetText("PropertyCategoryLabwareInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateName"),			(object)"none", new System.Attribute[]{Readonly}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("DateCreated"),				typeof(string), PropertieClass.GetText("PropertyCategoryLabwareInfo"), PropertieClass.GetText("PropertyDescriptionLabwareDateCreated"),		(object)DateTime.Now.ToShortDateString(), new System.Attribute[]{ReadOnlyAttribute.Yes}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("DateEdited"),					typeof(string), PropertieClass.GetText("PropertyCategoryLabwareInfo"), PropertieClass.GetText("PropertyDescriptionLabwareDateEdited"),		(object)DateTime.Now.ToShortDateString(), new System.Attribute[]{ReadOnlyAttribute.Yes}));

			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateLength"),				typeof(double), PropertieClass.GetText("PropertyCategoryLabwareDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateLength"),			(object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWidthY"),				typeof(double), PropertieClass.GetText("PropertyCategoryLabwareDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWidthY"),			(object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateHeight"),				typeof(double), PropertieClass.GetText("PropertyCategoryLabwareDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateHeight"),			(object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateHeightWithLid"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateHeightWithLid"),	(object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateReadingHeight"),			typeof(double), PropertieClass.GetText("PropertyCategoryLabwareDimensions"), PropertieClass.GetText("PropertyDescriptionLabwarePlateReadingHeight"),		(object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomDoubleConverter))}));

			// Enum-typed rows let the grid offer the enum values, and SetValue casts the chosen
			// value back to the field's enum type.
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellBottomShape"),		typeof(eWellBottomShape), PropertieClass.GetText("PropertyCategoryLabwareWellInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellBottomShape"), (object)0, new System.Attribute[]{Readonly}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellShape"),				typeof(eWellShape),		PropertieClass.GetText("PropertyCategoryLabwareWellInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellShape"),		(object)0, new System.Attribute[]{Readonly}));
			// Integer rows use CustomInt32Converter; SetValue unboxes them as int.
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellCountX"),			typeof(int),			PropertieClass.GetText("PropertyCategoryLabwareWellInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellCountX"),		(object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomInt32Converter))}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellCountY"),			typeof(int),			PropertieClass.GetText("PropertyCategoryLabwareWellInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellCountY"),		(object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomInt32Converter))}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellVolume"),			typeof(int),			PropertieClass.GetText("PropertyCategoryLabwareWellInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellVolume"),		(object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomInt32Converter))}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateWellBottomThickness"),	typeof(int),			PropertieClass.GetText("PropertyCategoryLabwareWellInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateWellBottomThickness"), (object)0, new System.Attribute[]{Readonly, new TypeConverterAttribute(typeof(CustomInt32Converter))}));
			lwPropertyWrapper.Properties.Add(new PropertySpec(PropertieClass.GetText("PlateLabelType"),				typeof(PlateLabel),		PropertieClass.GetText("PropertyCategoryLabwareWellInfo"), PropertieClass.GetText("PropertyDescriptionLabwarePlateLabelType"),		(object)0, new System.Attribute[]{Readonly}));
			lwPropertyWrapper.SetGrid();
		}

		#region  Labware Lot Properties

		/// <summary>
		/// Stores the chosen name before raising the event, so PlateLotName already returns the new
		/// name inside the handler. The lot grid is then rebuilt to show the fields as they are
		/// after the handler. Without a subscriber, only the name is stored.
		/// </summary>
		private void cmbPlateLabwareLots_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_plateLotName = cmbPlateLabwareLots.Text;
			if (null != UpdateLabwareLotEvent)
			{
				UpdateLabwareLotEvent(_plateLotName);
				FillLabwareLotPropertyGrid();
			}
		}

		public string PlateLotName
		{
			get
			{
				return _plateLotName;
			} 
			set
			{
				_plateLotName = value;
				// With an empty list the selection is left alone. Otherwise IndexOf gives -1 for
				// an unknown name, which clears the selection. A change of index fires
				// SelectedIndexChanged, which overwrites _plateLotName with the combo box text.
				if (cmbPlateLabwareLots.Items.Count > 0)
					cmbPlateLabwareLots.SelectedIndex = cmbPlateLabwareLots.Items.IndexOf(_plateLotName);
			}
		}
		public double PlateWell1X
		{
			get
			{
				return _plateWell1X;
			} 
			set
			{
				_plateWell1X= value;
			}
		}
		public double PlateWell1Y
		{
			get
			{
				return _plateWell1Y;
			} 
			set
			{
				_plateWell1Y = value;
			}
		}
		public double PlateWell2X
		{
			get
			{
				return _plateWell2X;
			} 
			set
			{
				_plateWell2X= value;
			}
		}
		public double PlateWell2Y
		{
			get
			{
				return _plateWell2Y;
			} 
			set
			{
				_plateWell2Y = value;
			}
		}
		public double PlateWell3X
		{
			get
			{
				return _plateWell3X;
			} 
			set
			{
				_plateWell3X= value;
			}
		}
		public double PlateWell3Y
		{
			get
			{
				return _plateWell3Y;
			} 
			set
			{
				_plateWell3Y = value;
			}
		}
		public double PlateWell4X
		{
			get
			{
				return _plateWell4X;
			} 
			set
			{
				_plateWell4X= value;
			}
		}
		public double PlateWell4Y
		{
			get
			{
				return _plateWell4Y;
			} 
			set
			{
				_plateWell4Y = value;
			}
		}
		public PlateOrientation Orientation
		{
			get
			{
				return _orient;
			} 
			set
			{
				_orient = value;
			}
		}
		public MeasureTech OptimizationTechnic
		{
			get
			{
				return _optimizationTechnic;
			} 
			set
			{
				_optimizationTechnic = value;
			}
		}

		public string  InstrumentName
		{
			get
			{
				return _instrumentName;
			} 
			set
			{
				_instrumentName = value;
			}

		}
		public string  InstrumentClass
		{
			get
			{
				return _instrumentClass;
			} 
			set
			{
				_instrumentClass = value;
			}

		}
		public string  InstrumentSerialNr
		{
			get
			{
				return _instrumentSerialNr;
			} 
			set
			{
				_instrumentSerialNr = value;
			}

		}


		public double PlateWellLength
		{
			get
			{
				return _plateWellLength;
			} 
			set
			{
				_plateWellLength= value;
			}
		}
		public double PlateWellWidth
		{
			get
			{
				return _plateWellWidth;
			} 
			set
			{
				_plateWellWidth= value;
			}
		}
		public double PlateWellDepth
		{
			get
			{
				return _plateWellDepth;
			} 
			set
			{
				_plateWellDepth= value;
			}
		}
		public double PlateWellDistanceX
		{
			get
			{
				return _plateWellDistanceX;
			} 
			set
			{
				_plateWellDistanceX= value;
			}
		}
		public double PlateWellDistanceY
		{
			get
			{
				return _plateWellDistanceY;
			} 
			set
			{
				_plateWellDistanceY= value;
			}
		}

		/// <summary>
		/// Write-only; stored as a current-culture short date string for display in the lot grid.
		/// </summary>
		public DateTime PlateLotCreated
		{
			set
			{
				_dateLotCreated = value.ToShortDateString();
			}
		}
		public DateTime PlateLotEdited
		{
			set
			{
				_dateLotEdited = value.ToShortDateString();
			}
		}

		/// <summary>
		/// Appends to the combo box items without clearing. Set it before PlateLotName, so the name
		/// can be found, and before Load, because FillLabwareLotPropertyGrid reads the item count.
		/// </summary>
		public string [] PlateLots
		{
			set
			{
				cmbPlateLabwareLots.Items.AddRange(value);
			}
		}

		/// <summary>
		/// Reads and writes the text box directly, so the value is whatever the control holds at
		/// call time.
		/// </summary>
		public string PlateLotNotes
		{
			get
			{
				return rtxPlateLotNotes.Text;
			} 
			set
			{
				rtxPlateLotNotes.Text = value;
			}
		}

		public bool PlateLotIsCurrent
		{
			get
			{
				return _plateLotCurrent;
			} 
			set
			{
				_plateLotCurrent = value;
			}
		}

		#endregion

		#region Labware Properties
		public Apex.Extensibility.Interfaces.ILabware Labware
		{
			get
			{
				return _labware;
			}
			set
			{
				_labware = value;
			}
		}

		/// <summary>
		/// Read-only here; only the name row of the measurements grid writes _plateName.
		/// </summary>
		public string PlateName
		{
			get
			{
				return _plateName;
			} 
		}

		/// <summary>
		/// Write-only; stored as a current-culture short date string for the measurements grid.
		/// </summary>
		public DateTime DatePlateCreated
		{
			set
			{
				_dateCreated = value.ToShortDateString();
			}
		}
		public DateTime DatePlateEdited
		{
			set
			{
				_dateEdited = value.ToShortDateString();
			}
		}
		public PlateLabel LabelType
		{
			get
			{
				return _labelType;
			} 
			set
			{
				_labelType = value;
			}
		}

		public string PlateNotes
		{
			get
			{
				return rtxtPlateNotes.Text;
			} 
			set
			{
				rtxtPlateNotes.Text = value;
			}
		}

		/// <summary>
		/// Fills the techniques list: each available name becomes one EnumLocalizer entry, checked
		/// when the same name appears in selected. Matching is exact, case-sensitive string
		/// equality, so available {A, B, C} with selected {C} checks only C. available needs at
		/// least one entry, since available[0] goes to EndInit, and selected must not be null.
		/// </summary>
		private void PlateTechniques(string [] available, string [] selected)
		{
			ArrayList Values				= new ArrayList();
			AppSetting.All.System["SuppressTechnique"+ MeasureTech.LOOP.ToString(), true].ToString();

			// BeginInit and EndInit bracket the entries created in the loop. Each new
			// EnumLocalizer is not stored here; its constructor is handed the list control and the
			// checked flag.
			EnumLocalizer.BeginInit(Values);
			for (int i=0; i<available.Length; i++)
			{
				bool found = false;
				// Scanning continues after a match; a duplicate in selected just sets found again.
				for (int j=0; j<selected.Length; j++)
					if (selected[j] == available[i])
						found = true;
				new EnumLocalizer(available[i], chklbPlateTechniques, found);
			}
			EnumLocalizer.EndInit(chklbPlateTechniques, available[0]);
		}

		/// <summary>
		/// Turns each checked entry's EnumName into a string, in list order; with nothing checked
		/// the result is an empty array.
		/// </summary>
		public string [] PlateSupportedTechniques
		{
			get
			{
				string [] seltech = new string[chklbPlateTechniques.CheckedItems.Count];
				for (int i = 0; i < chklbPlateTechniques.CheckedItems.Count; i++)
				{
					seltech[i] = ((EnumLocalizer)chklbPlateTechniques.CheckedItems[i]).EnumName.ToString();
				}
				return seltech;
			}
			// Builds the offered techniques from the MeasureTech values, then passes them with
			// value to PlateTechniques, which checks the ones value names.
			set
			{
				List<string> MeasTechs = new List<string>();
				foreach (MeasureTech aTech in Enum.GetValues(typeof(MeasureTech)))
				{
					// A technique is offered only when its SuppressTechnique setting (default
					// false) does not read "true" in any letter case, and its numeric value is at
					// most Labware.LastTechnique2Use. With SuppressTechniqueLOOP set to true, LOOP
					// is left out even if value names it.
					if ((AppSetting.All.System["SuppressTechnique" + aTech.ToString(), false].ToString().ToLower() != bool.TrueString.ToLower()) && ((int)aTech <= Apex.LabwareLib.Labware.LastTechnique2Use))
					{
						MeasTechs.Add(aTech.ToString());
					}
				}
				PlateTechniques(MeasTechs.ToArray(), value);
			}
		}

		public double PlateLengthX
		{
			get
			{
				return _plateLength;
			} 
			set
			{
				_plateLength = value;
			}
		}
		public double PlateWidthY
		{
			get
			{
				return _plateWidth;
			} 
			set
			{
				_plateWidth = value;
			}
		}
		public double PlateHeightZ
		{
			get
			{
				return _plateHeight;
			} 
			set
			{
				_plateHeight = value;
			}
		}
		public double PlateHeightWithLidZ
		{
			get
			{
				return _plateHeightWithLid;
			} 
			set
			{
				_plateHeightWithLid = value;
			}
		}
		public double PlateReadingHeight
		{
			get
			{
				return _plateReadingHeight;
			} 
			set
			{
				_plateReadingHeight = value;
			}
		}

		public int PlateWellVolume
		{
			get
			{
				return _plateWellVolume;
			} 
			set
			{
				_plateWellVolume = value;
			}
		}
		public int PlateWellBottomThickness
		{
			get
			{
				return _plateWellBottomThickness;
			} 
			set
			{
				_plateWellBottomThickness = value;
			}
		}

		public eWellShape PlateWellShape
		{
			get
			{
				return _plateWellShape;
			} 
			set
			{
				_plateWellShape = value;
			}
		}

		/// <summary>
		/// Fake setter, do nothing
		/// </summary>
		public string [] PlateWellShapes
		{
			set
			{
			}
		}

		public eWellBottomShape PlateWellBottomShape
		{
			get
			{
				return _plateWellBottomShape;
			} 
			set
			{
				_plateWellBottomShape = value;
			}
		}

		/// <summary>
		/// Fake setter, do nothing
		/// </summary>
		public string [] PlateWellBottomShapes
		{
			set
			{
			}
		}

		public int PlateWellCountX
		{
			get
			{
				return _plateWellCountX;
			} 
			set
			{
				_plateWellCountX = value;
			}
		}
		public int PlateWellCountY
		{
			get
			{
				return _plateWellCountY;
			} 
			set
			{
				_plateWellCountY = value;
			}
		}

		#endregion Labware Properties
		/// <summary>
		/// Supplies the value for one grid row by matching the row's category, then its name,
		/// against localized text. A row with no match leaves e.Value untouched. Changing a
		/// resource key in FillLabwarePropertyGrid without changing it here disconnects that row
		/// from its field.
		/// </summary>
		private void lwPropertyWrapper_GetValue(object sender, Nordanix.Utilities.PropertySpecEventArgs e)
		{
			if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareInfo"))
			{ 
				if (e.Property.Name == PropertieClass.GetText("LabwarePlateName"))
					e.Value = _plateName;
				if (e.Property.Name == PropertieClass.GetText("DateCreated"))
					e.Value = _dateCreated;
				if (e.Property.Name == PropertieClass.GetText("DateEdited"))
					e.Value = _dateEdited;
			}
			else if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareDimensions"))
			{ 
				if (e.Property.Name == PropertieClass.GetText("PlateLength"))
					e.Value = _plateLength;
				if (e.Property.Name == PropertieClass.GetText("PlateWidthY"))		
					e.Value = _plateWidth;
				if (e.Property.Name == PropertieClass.GetText("PlateHeight"))				
					e.Value = _plateHeight;
				if (e.Property.Name == PropertieClass.GetText("PlateHeightWithLid"))		
					e.Value = _plateHeightWithLid;
				if (e.Property.Name == PropertieClass.GetText("PlateReadingHeight"))
					e.Value = _plateReadingHeight;

			}
			else if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareWellInfo"))
			{
				if (e.Property.Name == PropertieClass.GetText("PlateWellBottomShape"))
					e.Value = _plateWellBottomShape;
				if (e.Property.Name == PropertieClass.GetText("PlateWellShape"))			
					e.Value = _plateWellShape;
				if (e.Property.Name == PropertieClass.GetText("PlateWellCountX"))		
					e.Value = _plateWellCountX;
				if (e.Property.Name == PropertieClass.GetText("PlateWellCountY"))		
					e.Value = _plateWellCountY;
				if (e.Property.Name == PropertieClass.GetText("PlateWellBottomThickness"))		
					e.Value = _plateWellBottomThickness;
				if (e.Property.Name == PropertieClass.GetText("PlateWellVolume"))		
					e.Value = _plateWellVolume;
				if (e.Property.Name == PropertieClass.GetText("PlateLabelType"))
					e.Value = _labelType;
			}
		}

		/// <summary>
		/// Writes an edited row back into its field and marks the form modified. The double and int
		/// casts are unboxing casts, so the value must arrive boxed as exactly that type or an
		/// InvalidCastException is thrown.
		/// </summary>
		private void lwPropertyWrapper_SetValue(object sender, Nordanix.Utilities.PropertySpecEventArgs e)
		{
			if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareInfo"))
			{ 
				if (e.Property.Name == PropertieClass.GetText("LabwarePlateName"))
				{	
					_plateName = (string)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("DateCreated"))
				{
					_dateCreated = (string)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("DateEdited"))
				{	
					_dateEdited = (string)e.Value;
					_modified = true;
				}
			}
			else if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareDimensions"))
			{
				if (e.Property.Name == PropertieClass.GetText("PlateLength"))
				{
					_plateLength = (double)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWidthY"))	
				{	
					_plateWidth = (double)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateHeight"))
				{	
					_plateHeight = (double)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateHeightWithLid"))
				{
					_plateHeightWithLid  = (double)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateReadingHeight"))
				{
					_plateReadingHeight  = (double)e.Value;
					_modified = true;
				}
			}
			else if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareWellInfo"))
			{
				if (e.Property.Name == PropertieClass.GetText("PlateWellBottomShape"))
				{
					_plateWellBottomShape = (eWellBottomShape)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellShape"))
				{				
					_plateWellShape = (eWellShape)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellCountX"))
				{	
					_plateWellCountX = (int)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellCountY"))
				{	
					_plateWellCountY = (int)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellBottomThickness"))
				{	
					_plateWellBottomThickness = (int)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellVolume"))
				{	
					_plateWellVolume = (int)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateLabelType"))
				{
					_labelType = (PlateLabel)e.Value;
					_modified = true;
				}
			}
		}

		/// <summary>
		/// Info rows are returned as stored. Dimension rows are returned as the stored value times
		/// ten, rounded to three decimals: _plateWell1X of 1.2345 shows as 12.345, and 0.01234567
		/// shows as 0.123.
		/// </summary>
		private void lwLotPropertyWrapper_GetValue(object sender, Nordanix.Utilities.PropertySpecEventArgs e)
		{
			if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareLotInfo"))
			{ 
				if (e.Property.Name == PropertieClass.GetText("PropertyLabwareLotCurrent"))
					e.Value = _plateLotCurrent;
				if (e.Property.Name == PropertieClass.GetText("DateCreated"))
					e.Value = _dateLotCreated;
				if (e.Property.Name == PropertieClass.GetText("DateEdited"))
					e.Value = _dateLotEdited;
				if (e.Property.Name == PropertieClass.GetText("OptimizedOrientation"))		
					e.Value = _orient;
				if (e.Property.Name == PropertieClass.GetText("OptimizationTechnic"))		
					e.Value = _optimizationTechnic;
				if (e.Property.Name == PropertieClass.GetText("InstrumentName"))				
					e.Value = _instrumentName;
				if (e.Property.Name == PropertieClass.GetText("InstrumentClassName"))				
                    e.Value = _instrumentClass;
				if (e.Property.Name == PropertieClass.GetText("InstrumentSerialNumber"))				
					e.Value = _instrumentSerialNr;
			}
			else	if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"))
			{
				if (e.Property.Name == PropertieClass.GetText("PlateWell1X"))						
					e.Value = Math.Round(_plateWell1X * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell1Y"))			
					e.Value = Math.Round(_plateWell1Y * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell2X"))			
					e.Value = Math.Round(_plateWell2X * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell2Y"))			
					e.Value = Math.Round(_plateWell2Y * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell3X"))			
					e.Value = Math.Round(_plateWell3X * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell3Y"))						
					e.Value = Math.Round(_plateWell3Y * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell4X"))						
					e.Value = Math.Round(_plateWell4X * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWell4Y"))						
					e.Value = Math.Round(_plateWell4Y * 10.0, 3);
			}
			else	if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareWellDimensions"))
			{
				// Same ten-times scaling and three-decimal rounding as the well positions above.
				if (e.Property.Name == PropertieClass.GetText("PlateWellDepth"))						
					e.Value = Math.Round(_plateWellDepth * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWellDistanceX"))			
					e.Value = Math.Round(_plateWellDistanceX * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWellDistanceY"))			
					e.Value = Math.Round(_plateWellDistanceY * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWellLength"))			
					e.Value = Math.Round(_plateWellLength * 10.0, 3);
				if (e.Property.Name == PropertieClass.GetText("PlateWellWidth"))					
					e.Value = Math.Round(_plateWellWidth * 10.0, 3);
			}
		}

		/// <summary>
		/// Converts grid input back to stored units. A positive entry is rounded to three decimals,
		/// then divided by ten; zero or a negative entry stores 0. Example: 12.3456 gives 12.346,
		/// stored as 1.2346, which GetValue shows again as 12.346; -5 stores 0.
		/// </summary>
		private void lwLotPropertyWrapper_SetValue(object sender, Nordanix.Utilities.PropertySpecEventArgs e)
		{
			if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareLotInfo"))
			{ 
				if (e.Property.Name == PropertieClass.GetText("PropertyLabwareLotCurrent"))
				{
					_plateLotCurrent = (bool)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("DateCreated"))
				{
					_dateLotCreated = (string)e.Value;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("DateEdited"))
				{	
					_dateLotEdited = (string)e.Value;
					_modified = true;
				}
			}
			else	if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareLotDimensions"))
			{
				if (e.Property.Name == PropertieClass.GetText("PlateWell1X"))						
				{
					// NaN also fails the greater-than test and stores 0.
					_plateWell1X = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWell1Y"))			
				{
					_plateWell1Y = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWell2X"))			
				{
					_plateWell2X= ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWell2Y"))			
				{
					_plateWell2Y = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWell3X"))			
				{
					_plateWell3X = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWell3Y"))			
				{
					_plateWell3Y = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWell4X"))			
				{
					_plateWell4X = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWell4Y"))			
				{
					_plateWell4Y = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
			}
			else	if (e.Property.Category == PropertieClass.GetText("PropertyCategoryLabwareWellDimensions"))
			{
				if (e.Property.Name == PropertieClass.GetText("PlateWellDepth"))				 		
				{
					// Same rounding, division by ten and zero floor as the well positions.
					_plateWellDepth = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellDistanceX"))		
				{
					_plateWellDistanceX = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellDistanceY"))	
				{
					_plateWellDistanceY = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellLength"))		
				{
					_plateWellLength = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
				if (e.Property.Name == PropertieClass.GetText("PlateWellWidth"))	
				{
					_plateWellWidth = ((double)e.Value > 0.0) ? Math.Round((double)e.Value, 3) / 10.0 : 0;
					_modified = true;
				}
			}
		}

		#region OnClosing Metods

		/// <summary>
		/// Decides whether the wizard may leave a page. Moving forward from the lot page first
		/// calls SaveLabwareSettingsEvent: false blocks the move, true sets the dialog result to
		/// Yes and closes the form. After that, or on any other page change,
		/// ValidateLabwareSettingsEvent decides if it is subscribed; otherwise the change is
		/// allowed.
		/// </summary>
		private bool wpg_CanChange(object sender, Nordanix.Controls.PageChangeEventArgs e)
		{
			// The lot page is recognized by the Name string set in InitializeComponent. Without a
			// save subscriber this whole step is skipped and no close happens here.
			if (!e.GoingBack && e.PreviousPage != null && e.PreviousPage.Name == "wpgLabwareLot" && null != SaveLabwareSettingsEvent)
			{
				// we come from the labware lot page so we need to save the setting
				if (!SaveLabwareSettingsEvent())
				{
					return false;
				}
				else
				{
					//Close wizard
					this.DialogResult = DialogResult.Yes;
					// Close runs LabwareEditor_Closing with DialogResult Yes, which only detaches
					// the page handlers and does not prompt.
					this.Close();
				}
			}

			// Also reached after a successful save and close; its result is still returned to the
			// wizard.
			if (null != ValidateLabwareSettingsEvent)
				return ValidateLabwareSettingsEvent();

			return true;

		}

		/// <summary>
		/// Closes with whatever DialogResult is set, so LabwareEditor_Closing takes the confirm
		/// path unless a save has already set Yes.
		/// </summary>
		private void multiWizard1_CancelClick(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// With DialogResult Yes the form closes at once. Otherwise an unmodified form closes as
		/// No, and a modified form asks Yes/No/Cancel. Yes tries to save and keeps the form open if
		/// the save fails or no save handler is attached. Cancel keeps it open, and No closes
		/// without saving. For example, one grid edit answered with No closes with DialogResult No.
		/// </summary>
		private void LabwareEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (DialogResult == DialogResult.Yes)
			{
				// Detaches the page-change handler on each path that lets the form close, so
				// wpg_CanChange no longer runs for these pages.
				this.wpgPlateMeasurements.CanChange -= new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpg_CanChange);
				this.wpgLabwareLot.CanChange -= new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpg_CanChange);
			}
			else
			{
				// Reset before the prompt, so an unmodified form closes with No.
				DialogResult = DialogResult.No;
				// The message box answer becomes the DialogResult tested below.
				if (_modified)
					DialogResult = MessageBox.Show(PropertieClass.GetText("ProtocolEditorMessageCloseDialogLoseAllData"), PropertieClass.GetText("Message"), MessageBoxButtons.YesNoCancel); 

				if (DialogResult.Yes == DialogResult)
				{
					if (null != SaveLabwareSettingsEvent)
					{
						if (SaveLabwareSettingsEvent())
						{
							DialogResult = DialogResult.Yes;
						}
						else
						{
							e.Cancel = true;
							return;
						}
					}
					else
					{
						// Saving was chosen but nothing is subscribed to perform it, so the close
						// is refused.
						e.Cancel = true;
						return;
					}
				}
				else if (DialogResult.Cancel == DialogResult) 
				{
					e.Cancel = true;
					return;
				}
				this.wpgPlateMeasurements.CanChange -= new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpg_CanChange);
				this.wpgLabwareLot.CanChange -= new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpg_CanChange);
			}
		}

		#endregion OnClosing Metods

		#region Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only when called with disposing true, as from
			// Dispose rather than a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Designer layout. Both pages hook wpg_CanChange, the lot combo box hooks its selection
		/// handler, and the form hooks Closing and Load. The order of links and pages here fixes
		/// the indexes the constructor uses, and the constructor replaces these captions with
		/// localized strings.
		/// </summary>
		private void InitializeComponent()
		{
			Nordanix.Controls.PageLink pageLink1 = new Nordanix.Controls.PageLink();
			Nordanix.Controls.PageLink pageLink2 = new Nordanix.Controls.PageLink();
			this.wpgPlateMeasurements = new Nordanix.Controls.WizardPage();
			this.rtxtPlateNotes = new System.Windows.Forms.TextBox();
			this.chklbPlateTechniques = new System.Windows.Forms.CheckedListBox();
			this.lblPlateNotes = new System.Windows.Forms.Label();
			this.lblPlateTechniques = new System.Windows.Forms.Label();
			this.wpgLabwareLot = new Nordanix.Controls.WizardPage();
			this.cmbPlateLabwareLots = new System.Windows.Forms.ComboBox();
			this.rtxPlateLotNotes = new System.Windows.Forms.TextBox();
			this.lblPlateLotNotes = new System.Windows.Forms.Label();
			this.multiWizard1 = new Nordanix.Controls.MultiWizard();
			this.wpgPlateMeasurements.SuspendLayout();
			this.wpgLabwareLot.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).BeginInit();
			this.SuspendLayout();
			// 
			// wpgPlateMeasurements
			// 
			this.wpgPlateMeasurements.Controls.Add(this.rtxtPlateNotes);
			this.wpgPlateMeasurements.Controls.Add(this.chklbPlateTechniques);
			this.wpgPlateMeasurements.Controls.Add(this.lblPlateNotes);
			this.wpgPlateMeasurements.Controls.Add(this.lblPlateTechniques);
			this.wpgPlateMeasurements.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.wpgPlateMeasurements.Location = new System.Drawing.Point(0, 0);
			this.wpgPlateMeasurements.Name = "wpgPlateMeasurements";
			this.wpgPlateMeasurements.Text = "Plate Information";
			this.wpgPlateMeasurements.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpg_CanChange);
			// 
			// rtxtPlateNotes
			// 
			this.rtxtPlateNotes.Location = new System.Drawing.Point(27, 412);
			this.rtxtPlateNotes.Multiline = true;
			this.rtxtPlateNotes.Name = "rtxtPlateNotes";
			this.rtxtPlateNotes.Size = new System.Drawing.Size(533, 64);
			this.rtxtPlateNotes.TabIndex = 1;
			// 
			// chklbPlateTechniques
			// 
			this.chklbPlateTechniques.CheckOnClick = true;
			this.chklbPlateTechniques.Location = new System.Drawing.Point(320, 52);
			this.chklbPlateTechniques.Name = "chklbPlateTechniques";
			this.chklbPlateTechniques.Size = new System.Drawing.Size(240, 324);
			this.chklbPlateTechniques.TabIndex = 13;
			// 
			// lblPlateNotes
			// 
			this.lblPlateNotes.Location = new System.Drawing.Point(24, 393);
			this.lblPlateNotes.Name = "lblPlateNotes";
			this.lblPlateNotes.Size = new System.Drawing.Size(72, 16);
			this.lblPlateNotes.TabIndex = 11;
			this.lblPlateNotes.Text = "Notes:";
			// 
			// lblPlateTechniques
			// 
			this.lblPlateTechniques.Location = new System.Drawing.Point(320, 16);
			this.lblPlateTechniques.Name = "lblPlateTechniques";
			this.lblPlateTechniques.Size = new System.Drawing.Size(144, 24);
			this.lblPlateTechniques.TabIndex = 10;
			this.lblPlateTechniques.Text = "Supported Techniques:";
			// 
			// wpgLabwareLot
			// 
			this.wpgLabwareLot.Controls.Add(this.cmbPlateLabwareLots);
			this.wpgLabwareLot.Controls.Add(this.rtxPlateLotNotes);
			this.wpgLabwareLot.Controls.Add(this.lblPlateLotNotes);
			this.wpgLabwareLot.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.wpgLabwareLot.Location = new System.Drawing.Point(0, 0);
			this.wpgLabwareLot.Name = "wpgLabwareLot";
			this.wpgLabwareLot.Text = "Labware Lot";
			this.wpgLabwareLot.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpg_CanChange);
			// 
			// cmbPlateLabwareLots
			// 
			this.cmbPlateLabwareLots.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPlateLabwareLots.Location = new System.Drawing.Point(32, 16);
			this.cmbPlateLabwareLots.Name = "cmbPlateLabwareLots";
			this.cmbPlateLabwareLots.Size = new System.Drawing.Size(232, 21);
			this.cmbPlateLabwareLots.TabIndex = 38;
			this.cmbPlateLabwareLots.SelectedIndexChanged += new System.EventHandler(this.cmbPlateLabwareLots_SelectedIndexChanged);
			// 
			// rtxPlateLotNotes
			// 
			this.rtxPlateLotNotes.Location = new System.Drawing.Point(352, 264);
			this.rtxPlateLotNotes.Multiline = true;
			this.rtxPlateLotNotes.Name = "rtxPlateLotNotes";
			this.rtxPlateLotNotes.Size = new System.Drawing.Size(192, 160);
			this.rtxPlateLotNotes.TabIndex = 37;
			// 
			// lblPlateLotNotes
			// 
			this.lblPlateLotNotes.Location = new System.Drawing.Point(352, 232);
			this.lblPlateLotNotes.Name = "lblPlateLotNotes";
			this.lblPlateLotNotes.Size = new System.Drawing.Size(72, 24);
			this.lblPlateLotNotes.TabIndex = 36;
			this.lblPlateLotNotes.Text = "Notes";
			// 
			// multiWizard1
			// 
			this.multiWizard1.ActiveLinkBackColor = System.Drawing.Color.LightSteelBlue;
			this.multiWizard1.ActiveLinkForeColor = System.Drawing.Color.Black;
			this.multiWizard1.CancelVisible = true;
			this.multiWizard1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.multiWizard1.DropDownHistory = false;
			this.multiWizard1.FinishText = "Save";
			this.multiWizard1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			pageLink1.Caption = "Plate Measurements";
			pageLink1.TargetPage = this.wpgPlateMeasurements;
			pageLink2.Caption = "Labware Lots";
			pageLink2.TargetPage = this.wpgLabwareLot;
			this.multiWizard1.Links.AddRange(new Nordanix.Controls.PageLink[] {
            pageLink1,
            pageLink2});
			this.multiWizard1.Location = new System.Drawing.Point(0, 0);
			this.multiWizard1.Name = "multiWizard1";
			this.multiWizard1.PageHeaderForeColor = System.Drawing.SystemColors.HighlightText;
			this.multiWizard1.PageLinkWidth = 141;
			this.multiWizard1.Pages.AddRange(new Nordanix.Controls.WizardPage[] {
            this.wpgPlateMeasurements,
            this.wpgLabwareLot});
			this.multiWizard1.Size = new System.Drawing.Size(762, 572);
			this.multiWizard1.StartPage = this.wpgPlateMeasurements;
			this.multiWizard1.TabIndex = 0;
			this.multiWizard1.CancelClick += new System.EventHandler(this.multiWizard1_CancelClick);
			// 
			// LabwareEditor
			// 
			this.ClientSize = new System.Drawing.Size(762, 572);
			this.Controls.Add(this.multiWizard1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(768, 600);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(768, 600);
			this.Name = "LabwareEditor";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "LabwareEditor";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.LabwareEditor_Closing);
			this.Load += new System.EventHandler(this.LabwareEditor_Load);
			this.wpgPlateMeasurements.ResumeLayout(false);
			this.wpgPlateMeasurements.PerformLayout();
			this.wpgLabwareLot.ResumeLayout(false);
			this.wpgLabwareLot.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Any check-state change marks the form modified. This handler is attached only in Load.
		/// </summary>
		private void chklbPlateTechniques_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			_modified = true;
		}

		/// <summary>
		/// Builds both grids once the owner has had a chance to set PlateLots, whose count decides
		/// whether the current-flag row is editable. ItemCheck is attached last, so checks applied
		/// before Load through PlateSupportedTechniques do not count as edits.
		/// </summary>
		private void LabwareEditor_Load(object sender, System.EventArgs e)
		{
			FillLabwarePropertyGrid();
			FillLabwareLotPropertyGrid();
			chklbPlateTechniques.ItemCheck += new ItemCheckEventHandler(chklbPlateTechniques_ItemCheck);
		}

		/// <summary>
		/// Returns 22 while the lot page is active, 21 on the measurements page, and -1 when
		/// neither is active.
		/// </summary>
		public int HelpID
		{
			get
			{
				if (multiWizard1.ActivePage == wpgLabwareLot)
					return 22;
				if (multiWizard1.ActivePage == wpgPlateMeasurements)
					return 21;
				return -1;
			}
		}

	}
}
