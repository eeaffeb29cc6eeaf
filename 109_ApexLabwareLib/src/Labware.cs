using System;
using System.Data;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Nordanix.Controls;


namespace Apex.LabwareLib
{
	/// <summary>
	/// A labware (microplate) definition: plate geometry, the measurement techniques it may be
	/// used with and its lots, one of which is the current one. Its Parent must be the collection
	/// it belongs to so that Delete can route back to it.
	/// </summary>
	public class Labware : ILabware, ICollectionItem
	{
		/// <summary>
		/// The highest measurement technique the labware editor offers.
		/// </summary>
		public const int LastTechnique2Use = (int)MeasureTech.LOOP;

		private int _Index;
		private int _ID_UserCreated;
		private int _ID_UserEdited;
		private int _ID_PlateType;
		private double _PlateLength_X;
		private double _PlateLength_Y;
		private double _PlateHeight_Z;
		private double _PlateHeightWithLid_Z;
		private double _DefaultReadingHeight_Z;
		private int _WellVolume;
		private int _WellBottomThickness;
		private PlateLabel _LabelType;
		private eWellShape _WellShape;
		private eWellBottomShape _WellBottomShape;
		private int _Wells_X;
		private int _Wells_Y;
		private DateTime _DateCreated;
		private DateTime _DateEdited;
		private string _Notes;
		private int _HorizontalStrips;
		private ILabwareLotCollection _labwareLots;
		private ILabwareLot _currentLabwareLot;
		private MeasTechCollection _measTechs;
		private string _guid;
		private bool _overrideLabwareHeightError;
		private bool _overrideReadWithoutPlate;
		private object _parent;
		private string _name;
		//==================================== Methods ==================================
		/// <summary>
		/// A default labware with no parent, to be filled by onLoad.
		/// </summary>
		public Labware() : this(null)
		{
		}

		/// <summary>
		/// Takes the plate fields of the first Labware row, the well geometry of the first lot row
		/// into the current lot, and the supported measurement techniques. Columns that are missing
		/// or empty keep the default values.
		/// </summary>
		public void onLoad(DSLabware ds)
		{
			if (ds.Labware.Rows.Count > 0)
			{
				DataRow row = ds.Labware.Rows[0];
				if (!row.IsNull("GUID")) _guid = (string)row["GUID"];
				if (!row.IsNull("Name")) _name = (string)row["Name"];
				if (!row.IsNull("Notes")) _Notes = (string)row["Notes"];
				if (!row.IsNull("PlateLength_X")) _PlateLength_X = (double)row["PlateLength_X"];
				if (!row.IsNull("PlateLength_Y")) _PlateLength_Y = (double)row["PlateLength_Y"];
				if (!row.IsNull("PlateHeight_Z")) _PlateHeight_Z = (double)row["PlateHeight_Z"];
				if (!row.IsNull("PlateHeightWithLid_Z")) _PlateHeightWithLid_Z = (double)row["PlateHeightWithLid_Z"];
				if (!row.IsNull("DefaultReadingHeight_Z")) _DefaultReadingHeight_Z = (double)row["DefaultReadingHeight_Z"];
				if (!row.IsNull("Wells_X")) _Wells_X = (int)row["Wells_X"];
				if (!row.IsNull("Wells_Y")) _Wells_Y = (int)row["Wells_Y"];
				if (!row.IsNull("WellVolume")) _WellVolume = (int)row["WellVolume"];
				if (!row.IsNull("WellBottomThickness")) _WellBottomThickness = (int)row["WellBottomThickness"];
				if (!row.IsNull("LabelType")) _LabelType = (PlateLabel)(int)row["LabelType"];
				if (!row.IsNull("WellShape")) _WellShape = (eWellShape)(int)row["WellShape"];
				if (!row.IsNull("WellBottomShape")) _WellBottomShape = (eWellBottomShape)(int)row["WellBottomShape"];
			}
			if (ds.LabwareLot.Rows.Count > 0)
			{
				DataRow lot = ds.LabwareLot.Rows[0];
				if (!lot.IsNull("Well1_X")) _currentLabwareLot.Well1_X = (double)lot["Well1_X"];
				if (!lot.IsNull("Well1_Y")) _currentLabwareLot.Well1_Y = (double)lot["Well1_Y"];
				if (!lot.IsNull("WellLength_X")) _currentLabwareLot.WellLength_X = (double)lot["WellLength_X"];
				if (!lot.IsNull("WellWidth_Y")) _currentLabwareLot.WellWidth_Y = (double)lot["WellWidth_Y"];
				if (!lot.IsNull("WellDepth_Z")) _currentLabwareLot.WellDepth_Z = (double)lot["WellDepth_Z"];
				if (!lot.IsNull("WellDistance_X")) _currentLabwareLot.WellDistance_X = (double)lot["WellDistance_X"];
				if (!lot.IsNull("WellDistance_Y")) _currentLabwareLot.WellDistance_Y = (double)lot["WellDistance_Y"];
				if (!lot.IsNull("LotNumber")) _currentLabwareLot.LotNumber = (string)lot["LotNumber"];
				if (!lot.IsNull("DateOptimized")) _currentLabwareLot.DateOptimized = (DateTime)lot["DateOptimized"];
				if (!lot.IsNull("Orientation")) _currentLabwareLot.Orientation = (int)lot["Orientation"];
				if (!lot.IsNull("OptimizationTechnic")) _currentLabwareLot.OptimizationTechnic = (int)lot["OptimizationTechnic"];
			}
			foreach (DataRow tech in ds.LabwareMeasTech.Rows)
			{
				if (!tech.IsNull("MeasTech")) addMeasureTech((MeasureTech)(int)tech["MeasTech"]);
			}
		}

		/// <summary>
		/// A 96-well plate (12 x 8) with one default lot that is the current one, and no
		/// measurement technique.
		/// </summary>
		public Labware(object parent)
		{
			_parent = parent;
			_name = PropertieClass.GetText("DefaultLabware");
			_Notes = "";
			_DateCreated = DateTime.Now;
			_DateEdited = DateTime.Now;
			_guid = Guid.NewGuid().ToString();
			_Wells_X = 12;
			_Wells_Y = 8;
			_PlateLength_X = 12.77;
			_PlateLength_Y = 8.55;
			_PlateHeight_Z = 1.45;
			_PlateHeightWithLid_Z = 1.75;
			_DefaultReadingHeight_Z = 1.45;
			_measTechs = new MeasTechCollection();
			_labwareLots = new LabwareLotCollection(this);
			addLabwareLot(new LabwareLot(_labwareLots), true);
		}

		/// <summary>
		/// A labware of the standard grid for the given well count (a count of no standard format
		/// keeps 12 x 8) that supports the given measurement techniques.
		/// </summary>
		public Labware(int wells, MeasTechCollection measTechs, object parent)
			: this(parent)
		{
			switch (wells)
			{
				case 1:    _Wells_X = 1;  _Wells_Y = 1;  break;
				case 6:    _Wells_X = 3;  _Wells_Y = 2;  break;
				case 12:   _Wells_X = 4;  _Wells_Y = 3;  break;
				case 24:   _Wells_X = 6;  _Wells_Y = 4;  break;
				case 48:   _Wells_X = 8;  _Wells_Y = 6;  break;
				case 384:  _Wells_X = 24; _Wells_Y = 16; break;
				case 1536: _Wells_X = 48; _Wells_Y = 32; break;
				case 3456: _Wells_X = 72; _Wells_Y = 48; break;
			}
			foreach (MeasureTech mt in measTechs)
				addMeasureTech(mt);
		}

		/// <summary>
		/// The plate format of the labware's well count; Custom for a count of no standard format.
		/// </summary>
		public static PlateFormats GetPlateFormat(ILabware labware)
		{
			switch (labware.Wells_X * labware.Wells_Y)
			{
				case 1:    return PlateFormats.P1;
				case 6:    return PlateFormats.P6;
				case 12:   return PlateFormats.P12;
				case 24:   return PlateFormats.P24;
				case 48:   return PlateFormats.P48;
				case 96:   return PlateFormats.P96;
				case 384:  return PlateFormats.P384;
				case 1536: return PlateFormats.P1536;
				case 3456: return PlateFormats.P3456;
				default:   return PlateFormats.Custom;
			}
		}

		public int Index
		{
			get{ return _Index; }
			set{ _Index = value; }
		}
		public int ID_UserCreated
		{
			get{ return _ID_UserCreated; }
			set{ _ID_UserCreated = value; }
		}
		public int ID_UserEdited
		{
			get{ return _ID_UserEdited; }
			set{ _ID_UserEdited = value; }
		}
		public int ID_PlateType
		{
			get{ return _ID_PlateType; }
			set{ _ID_PlateType = value; }
		}
		public double PlateLength_X
		{
			get{ return _PlateLength_X; }
			set{ _PlateLength_X = value; }
		}
		public double PlateLength_Y
		{
			get{ return _PlateLength_Y; }
			set{ _PlateLength_Y = value; }
		}
		public double PlateHeight_Z
		{
			get{ return _PlateHeight_Z; }
			set{ _PlateHeight_Z = value; }
		}
		public double PlateHeightWithLid_Z
		{
			get{ return _PlateHeightWithLid_Z; }
			set{ _PlateHeightWithLid_Z = value; }
		}
		public double DefaultReadingHeight_Z
		{
			get{ return _DefaultReadingHeight_Z; }
			set{ _DefaultReadingHeight_Z = value; }
		}
		public int WellVolume
		{
			get{ return _WellVolume; }
			set{ _WellVolume = value; }
		}
		public int WellBottomThickness
		{
			get{ return _WellBottomThickness; }
			set{ _WellBottomThickness = value; }
		}
		public PlateLabel LabelType
		{
			get{ return _LabelType; }
			set{ _LabelType = value; }
		}
		public eWellShape WellShape
		{
			get{ return _WellShape; }
			set{ _WellShape = value; }
		}
		public eWellBottomShape WellBottomShape
		{
			get{ return _WellBottomShape; }
			set{ _WellBottomShape = value; }
		}
		public int Wells_X
		{
			get{ return _Wells_X; }
			set{ _Wells_X = value; }
		}
		public int Wells_Y
		{
			get{ return _Wells_Y; }
			set{ _Wells_Y = value; }
		}
		/// <summary>
		/// A new DataSet "Labware" with one row of the plate fields.
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				DataSet ds = new DataSet("Labware");
				DataTable t = ds.Tables.Add("Labware");
				t.Columns.Add("Name", typeof(string));
				t.Columns.Add("GUID", typeof(string));
				t.Columns.Add("PlateLength_X", typeof(double));
				t.Columns.Add("PlateLength_Y", typeof(double));
				t.Columns.Add("PlateHeight_Z", typeof(double));
				t.Columns.Add("PlateHeightWithLid_Z", typeof(double));
				t.Columns.Add("DefaultReadingHeight_Z", typeof(double));
				t.Columns.Add("Wells_X", typeof(int));
				t.Columns.Add("Wells_Y", typeof(int));
				t.Rows.Add(_name, _guid, _PlateLength_X, _PlateLength_Y, _PlateHeight_Z, _PlateHeightWithLid_Z, _DefaultReadingHeight_Z, _Wells_X, _Wells_Y);
				return ds;
			}
		}
		public DateTime DateCreated
		{
			get{ return _DateCreated; }
			set{ _DateCreated = value; }
		}
		public DateTime DateEdited
		{
			get{ return _DateEdited; }
			set{ _DateEdited = value; }
		}
		public string Notes
		{
			get{ return _Notes; }
			set{ _Notes = value; }
		}
		public int HorizontalStrips
		{
			get{ return _HorizontalStrips; }
			set{ _HorizontalStrips = value; }
		}
		public ILabwareLotCollection LabwareLots
		{
			get{ return _labwareLots; }
			set{ _labwareLots = value; }
		}
		public ILabwareLot CurrentLabwareLot
		{
			get{ return _currentLabwareLot; }
			set{ _currentLabwareLot = value; }
		}
		public string GUID
		{
			get{ return _guid; }
			set{ _guid = value; }
		}
		public bool OverrideLabwareHeightError
		{
			get{ return _overrideLabwareHeightError; }
			set{ _overrideLabwareHeightError = value; }
		}
		public bool OverrideReadWithoutPlate
		{
			get{ return _overrideReadWithoutPlate; }
			set{ _overrideReadWithoutPlate = value; }
		}

		public bool isMeasureTechSupported(MeasureTech measureTech)
		{
			return _measTechs.Find(measureTech) != -1;
		}
		/// <summary>
		/// A technique already supported is not added twice.
		/// </summary>
		public void addMeasureTech(MeasureTech measureTech)
		{
			if (_measTechs.Find(measureTech) == -1)
				_measTechs.Add(measureTech);
		}
		public void removeMeasureTech(MeasureTech measureTech)
		{
			_measTechs.Remove(measureTech);
		}

		public void addLabwareLot(ILabwareLot labwareLot, bool setAsCurrent)
		{
			_labwareLots.Add(labwareLot);
			if (setAsCurrent)
				_currentLabwareLot = labwareLot;
		}
		/// <summary>
		/// Removing the current lot leaves no current lot.
		/// </summary>
		public void removeLabwareLot(ILabwareLot labwareLot)
		{
			_labwareLots.Remove(_labwareLots.Find(labwareLot));
			if (_currentLabwareLot == labwareLot)
				_currentLabwareLot = null;
		}

		/// <summary>
		/// Optimizing needs an instrument and a method: it runs through LabwareOptimizer, so these
		/// report that nothing was optimized.
		/// </summary>
		public bool Optimize()
		{
			return false;
		}
		public bool Optimize(MeasureTech tech)
		{
			return false;
		}
		public bool Optimize(string methodName, int orientation, bool lidded, double readHeight)
		{
			return false;
		}

		public bool Modified
		{
			get{ return true; }
		}
		public void Copy(){}
		public void Print()	{}
		public void Edit(){}
		public void Save(){}
		public string Name
		{
			get{ return _name;}
			set{ _name = value; }
		}
		/// <summary>
		/// Removal goes through the parent by name.
		/// </summary>
		public void Delete()
		{
			((ICollection)_parent).Delete(_name, null);
		}
		public object Parent
		{
			get{ return _parent; }
		}
	}
}
