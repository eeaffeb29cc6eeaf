/*
 * Holds the settings of one labware lot: four well reference coordinates, well size, depth and
 * spacing, lot and instrument identification, dates, user IDs and two optimization choices. The
 * constructor fills each field with fixed defaults and localized placeholder text. DeepCopy starts
 * from those defaults in a new lot and then overwrites them with this lot's values. A lot keeps
 * the owner object given at construction, and Delete asks that owner to remove an entry by this
 * lot's name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;


using Apex.Extensibility.Interfaces;
using Nordanix.Controls;


namespace Apex.LabwareLib
{
	public class LabwareLot : ILabwareLot, ICollectionItem
	{
		
		/// <summary>
		/// Index is only stored here; DeepCopy does not carry it over, so a copy starts at 0.
		/// </summary>
		private int _Index;
		private double _Well1_X;
		private double _Well1_Y;
		private double _Well2_X;
		private double _Well2_Y;
		private double _Well3_X;
		private double _Well3_Y;
		private double _Well4_X;
		private double _Well4_Y;
		private double _WellLength_X;
		private double _WellWidth_Y;
		private double _WellDepth_Z;
		private double _WellDistance_X;
		private double _WellDistance_Y;
		private string _LotNumber;
		private int _ID_Labware;
		private DateTime _DateCreated;
		private DateTime _DateOptimized;
		private int _ID_UserCreated;
		private int _ID_UserOptimized;
		private string _Notes;
		private bool _modified;
		/// <summary>
		/// Owner of this lot, fixed at construction; Delete casts it to ICollection, so it must
		/// implement that interface for Delete to work.
		/// </summary>
		private object _parent;
		private string _name;
		private int _orient;	// Orientation top, bottom
		private int _optimizationTechnic;	// Optimization technic (position, code)
		/// <summary>
		/// Exposed as OptimizationTopBottom; starts at 1.
		/// </summary>
		private int _optLevel;
		private string _instrumentName;
		private string _instrumentClass;
		private string _instrumentSerialNr;
		//==================================== Methods ==================================
		public LabwareLot(object parent)
		{
			_parent = parent;
			// Notes, lot number and name come from localized text, so every new lot starts with
			// the same name until it is renamed; LabwareLotCollection.Create adds new lots without
			// renaming them.
			_Notes = PropertieClass.GetText("LabwareLot_None");
			_LotNumber = PropertieClass.GetText("LabwareLot_None");
			_name = PropertieClass.GetText("DefaultLot");
			// Both dates start at construction time.
			_DateCreated = DateTime.Now;
			_DateOptimized = DateTime.Now;
			// All four wells start at the same coordinates.
			_Well1_X = 1.435;
			_Well1_Y = 1.135;
			_Well2_X = 1.435;
			_Well2_Y = 1.135;
			_Well3_X = 1.435;
			_Well3_Y = 1.135;
			_Well4_X = 1.435;
			_Well4_Y = 1.135;
			_WellLength_X = 0.640;
			_WellWidth_Y = 0.640;
			_WellDepth_Z = 1.2;
			_WellDistance_X = 0.9;
			_WellDistance_Y = 0.9;
			_orient = 0;
			_optimizationTechnic = 1;
			_optLevel = 1;
			// Instrument strings start empty, not null.
			_instrumentName = "";
			_instrumentClass = "";
			_instrumentSerialNr = "";
        }

        public LabwareLot DeepCopy()
		{
			// The copy shares this lot's owner but is not added to any collection here.
			LabwareLot k = new LabwareLot(Parent);
			k.Well1_X = _Well1_X;
			k.Well1_Y = _Well1_Y;
			k.Well2_X = _Well2_X;
			k.Well2_Y = _Well2_Y;
			k.Well3_X = _Well3_X;
			k.Well3_Y = _Well3_Y;
			k.Well4_X = _Well4_X;
			k.Well4_Y = _Well4_Y;
			k.WellLength_X = _WellLength_X;
			k.WellWidth_Y = _WellWidth_Y;
			k.WellDepth_Z = _WellDepth_Z;
			k.WellDistance_X = _WellDistance_X;
			k.WellDistance_Y = _WellDistance_Y;
			k.LotNumber = _LotNumber;
			// Creation and optimization dates are reset to now, not copied; ID_Labware, Index and
			// both user IDs are not copied and keep their default of 0.
			k.DateCreated = DateTime.Now;
			k.DateOptimized = DateTime.Now;
			k.Notes = _Notes;
			// The name is copied unchanged, so an owner holding both lots has two entries with one
			// name; name lookups such as GetLabwareLot and Delete then act on whichever comes
			// first in the list.
			k.Name = _name;
			k.Orientation = _orient;
			k.OptimizationTechnic = _optimizationTechnic;
			k.OptimizationTopBottom = _optLevel;
			k.InstrumentName = _instrumentName;
			k.InstrumentClass = _instrumentClass;
			k.InstrumentSerialNr = _instrumentSerialNr;
			return k;
		}

		/// <summary>
		/// Position value set by callers; nothing in this class reads it.
		/// </summary>
		public int Index
		{
			get{ return _Index; }
			set{_Index = value; }
		}
		public double Well1_X
		{
			get{ return _Well1_X; }
			set{ _Well1_X = value; }
		}
		public double Well1_Y
		{
			get{ return _Well1_Y; }
			set{ _Well1_Y = value; }
		}
		public double Well2_X
		{
			get{ return _Well2_X; }
			set{ _Well2_X = value; }
		}
		public double Well2_Y
		{
			get{ return _Well2_Y; }
			set{_Well2_Y = value;}
		}
		public double Well3_X
		{
			get{ return _Well3_X; }
			set{ _Well3_X = value; }
		}
		public double Well3_Y
		{
			get{ return _Well3_Y; }
			set{ _Well3_Y = value; }
		}
		public double Well4_X
		{
			get{ return _Well4_X; }
			set{ _Well4_X = value; }
		}
		public double Well4_Y
		{
			get{ return _Well4_Y; }
			set{ _Well4_Y = value; }
		}
		public double WellLength_X
		{
			get{ return _WellLength_X; }
			set{ _WellLength_X = value; }
		}
		public double WellWidth_Y
		{
			get{ return _WellWidth_Y; }
			set{ _WellWidth_Y = value; }
		}
		public double WellDepth_Z
		{
			get{ return _WellDepth_Z; }
			set{ _WellDepth_Z = value; }
		}
		public double WellDistance_X
		{
			get{ return _WellDistance_X; }
			set{ _WellDistance_X = value; }
		}
		public double WellDistance_Y
		{
			get{ return _WellDistance_Y; }
			set{ _WellDistance_Y = value; }
		}
		public string LotNumber
		{
			get{ return _LotNumber; }
			set{ _LotNumber = value; }
		}
		public int ID_Labware
		{
			get{ return _ID_Labware; }
			set{ _ID_Labware = value; }
		}
		public DateTime DateCreated
		{
			get{ return _DateCreated; }
			set{ _DateCreated = value; }
		}
		public DateTime DateOptimized
		{
			get{ return _DateOptimized; }
			set{ _DateOptimized = value; }
		}
		public int ID_UserCreated
		{
			get{ return _ID_UserCreated; }
			set{_ID_UserCreated = value; }
		}
		public int ID_UserOptimized
		{
			get{ return _ID_UserOptimized; }
			set{ _ID_UserOptimized = value; }
		}
		public string Notes
		{
			get{ return _Notes; }
			set{ _Notes = value;}
		}
		public int Orientation
		{
			get{ return _orient;}
			set{ _orient = value;}
		}
		/// <summary>
		/// OptimizationTechnic (Position, Code) drop down position. ZDisp_Script_Collection_CP_CalcMethod_DisplName
		/// </summary>
		public int OptimizationTechnic
		{
			get{ return _optimizationTechnic; }
			set{ _optimizationTechnic = value; }
		}
		public int OptimizationTopBottom
		{
			get{ return _optLevel; }
			set{ _optLevel = value; }
		}
		public string InstrumentName
		{
			get{ return _instrumentName; }
			set{ _instrumentName = value; }
		}
		public string InstrumentClass
		{
			get{ return _instrumentClass; }
			set{ _instrumentClass = value; }
		}
		public string InstrumentSerialNr
		{
			get{ return _instrumentSerialNr; }
			set{ _instrumentSerialNr = value; }
		}

		public bool Modified
		{
			get{
                _modified = true;
                return _modified;
            }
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
		/// Removes the first entry in the owner whose name equals this lot's name, which may be a
		/// different lot with the same name. A null owner raises NullReferenceException, and an
		/// owner that is not an ICollection raises InvalidCastException.
		/// </summary>
		public void Delete()
		{
            ((ICollection)_parent).Delete(_name, null);
		}
		/// <summary>
		/// Read-only, so a lot cannot be moved to another owner after construction.
		/// </summary>
		public object Parent
		{
			get{ return _parent; }
		}
	}
}
