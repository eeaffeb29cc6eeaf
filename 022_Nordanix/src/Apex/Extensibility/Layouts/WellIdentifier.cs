using System;
using System.Drawing;
using Nordanix.Analysis;
using Nordanix.ResourceReader;

namespace Apex.Extensibility.Layouts
{
	/// <summary>
	/// This is the base well identifier
	/// </summary>
	[Serializable()]
	public class WellIdentifier
	{
		/// <summary>
		/// Shared by all wells; every type, acronym, alias, colour and maximum lookup goes through
		/// this single settings object, so replacing it changes results for existing wells too.
		/// </summary>
		private static ApplicationSettings _appsett = new ApplicationSettings("Analysis");
		private int _row = 0, _col = 0 ;
		private WellIdentifierCollection _replicates;
		private int _id;
		private string _type ;
		private AnalysisStatus _state;
		private double _dilutionFactor = 1 ;
		private string _SID = string.Empty ;

		/// <summary>
		/// Creates a new well identifier, with a type name and an identifier
		/// </summary>
		/// <param name="type">The type name (e.g. S or C</param>
		/// <param name="id">The identifier (e.g. 1, 2, 3, etc)</param>
		public WellIdentifier(string type, int id)
		{
			_type = type ;
			// Ids start at 1; zero and negative ids are rejected for every type.
			if (id < 1)
			{
				throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Invalid_ID_for_identifier")) ;
			}
			_id = id ;
			// A new well starts as the only member of its own replicate group.
			_replicates = new WellIdentifierCollection(this, true) ;
		}

		/// <summary>
		/// Returns a string representing this object
		/// </summary>
		/// <returns>A string</returns>
		public override string ToString()
		{
			return CreateAcronimID(_type, _id) ;
		}

		/// <summary>
		/// Returns a string representing the dilution associated
		/// with this well
		/// </summary>
		/// <returns>A string representing the dilution asspciated
		/// with this object in the format 1/DF eg 1/10 or 1/1000 etc</returns>
		public string ToDilutionString()
		{
			// Factors below 1e-5 give reciprocals above 100000, so they are shown in exponent
			// form, e.g. 0.000001 gives "1/1.00E+006" and 0.1 gives "1/10".
			if (_dilutionFactor < 0.00001)
			{
				return string.Format("1/{0:E2}", 1 / _dilutionFactor) ;
			}
			else
			{
				return string.Format("1/{0}", 1 / _dilutionFactor) ;
			}
		}
		
		#region Properties
		/// <summary>
		/// A collection of replicates
		/// </summary>
		public WellIdentifierCollection Replicates
		{
			get { return _replicates ; }
		}
		/// <summary>
		/// Sets up a collection of replicates
		/// </summary>
		/// <param name="rep">A <see cref="WellIdentifierCollection"/> containing
		/// all the replicates</param>
		public void SetReplicates(WellIdentifierCollection rep)
		{
			if (rep != null)
			{
				_replicates = rep ;
			}
			else
			{
				_replicates = new WellIdentifierCollection(this, true) ;
			}
			// The well itself is always kept in its replicate group, even when the caller passes a
			// collection that lacks it.
			if (!_replicates.Contains(this))
			{
				_replicates.Add(this) ;
			}
		}
		/// <summary>
		/// The associated colour with the type
		/// </summary>
		public Color Color
		{
			// Resolved from settings on each read rather than stored, so it follows later changes
			// to AppSettings.
			get { return GetColorForType(_type) ; }
		}
		/// <summary>
		/// The row where the well is located
		/// </summary>
		public int Row
		{
			set { _row = value ; }
			get { return _row ; }
		}
		/// <summary>
		/// The column where the well is located
		/// </summary>
		public int Column
		{
			set { _col = value ; }
			get { return _col ; }
		}
		/// <summary>
		/// The status of the well e.g. Pass, Fail, Deleted and NotTested
		/// </summary>
		public AnalysisStatus Status
		{
			set { _state = value ; }
			get { return _state ; }
		}
		/// <summary>
		/// The dilution factor for the well
		/// </summary>
		public double DilutionFactor
		{
			get { return _dilutionFactor ; }
			set 
			{
				_dilutionFactor = value ;
			}
		}
		/// <summary>
		/// The well identifier number
		/// </summary>
		public int ID
		{
			get { return _id ; }
		}
		/// <summary>
		/// The well identifier type
		/// </summary>
		public string IdentifierType
		{
			get { return _type ; }
		}

		/// <summary>
		/// The identifier category
		/// </summary>
		public IdentifierCategories Category
		{
			get { return GetCategoryFromType(_type) ; }
		}

		/// <summary>
		/// The well identifier name, eg concatenation of the acronym and an identifier eg "S3"
		/// </summary>
		public string Name
		{
			get{ return CreateAcronimID(_type, _id);}
		}
		/// <summary>
		/// The well identifier name
		/// This property is used to maintain a backward compatibility
		/// </summary>
		public string SID
		{
			get {return _SID;}
			set {_SID = value;}
		}

		/// <summary>
		/// The well identifier <seealso cref="ToString()"/>
		/// </summary>
		public string Text
		{
			get
			{
				return this.ToString() ;
			}
		}

		/// <summary>
		/// A static method to get or set <see cref="ApplicationSettings"/>
		/// </summary>
		public static ApplicationSettings AppSettings
		{
			get
			{
				return _appsett ;
			}
			set
			{
				_appsett = value ;
			}
		}
		#endregion

		/// <summary>
		/// Given an identifier type, returns the associated acronym
		/// </summary>
		/// <param name="type">The identifier type</param>
		/// <returns>A string representing the identifier acronym e.g. "S"
		/// for standard</returns>
		public static string GetAcronymFromType(string type)
		{
			ApplicationControl appc = _appsett.WellIdentifier(type) ;
			if (appc != null)
			{
				return appc.Acronym ;
			}
			throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Unknown_identifier_type_used")) ;
		}

		/// <summary>
		/// Given an acronym, returns the name of the identifier type e.g. "Standard"
		/// for "S" acronym
		/// </summary>
		/// <param name="acronym">The identifier type name</param>
		/// <returns>A string representing the identifier name e.g. Standard
		/// for standard</returns>
		public static string GetTypeFromAcronym(string acronym)
		{
			ApplicationControl appc = _appsett.WellIdentifierFromAcronym(acronym) ;
			if (appc != null)
			{
				return appc.TypeName ;
			}
			throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Unknown_acronym_for_identifier_used")) ;
		}
		/// <summary>
		/// Given an identifier alias, returns the type for this alias
		/// </summary>
		/// <param name="alias">The identifier type alias</param>
		/// <returns>A string representing the identifier type name</returns>
		public static string GetTypeFromAlias(string alias)
		{
			ApplicationControl appc = _appsett.WellIdentifierFromAlias(alias) ;
			if (appc != null)
			{
				return appc.TypeName ;
			}
			throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Unknown_alias_for_identifier_used")) ;
		}

		/// <summary>
		/// Given an identifier type, returns the alias of this type
		/// </summary>
		/// <param name="type">The identifier type</param>
		/// <returns>A string representing the identifier alias e.g. Analyte
		/// for standards</returns>
		public static string GetAliasFromType(string type)
		{
			ApplicationControl appc = _appsett.WellIdentifier(type) ;
			if (appc != null)
			{
				return appc.Alias ;
			}
			throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Unknown_identifier_type_used")) ;
		}

		/// <summary>
		/// Given an identifier category, returns the acronym for this
		/// category
		/// </summary>
		/// <param name="cat"><see cref="Category"/></param>
		/// <returns>A string representing the identifier accronym</returns>
		public static string GetAcronymFromCategory(IdentifierCategories cat)
		{
			// Returns the acronym of the first configured identifier with this category, so with
			// several types in one category only the first in settings order is used.
			foreach (ApplicationControl appc in _appsett.WellIdentifiers)
			{
				if (appc.Type == cat)
				{
					return appc.Acronym ;
				}
			}
			throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Unknown_identifier_category_used")) ;
		}
		/// <summary>
		/// Given an identifier type, returns the category associated with this
		/// type
		/// </summary>
		/// <param name="type">The identifier type e.g. I</param>
		/// <returns>An <see cref="IdentifierCategories"/> for this accronim</returns>
		public static IdentifierCategories GetCategoryFromType(string type)
		{
			ApplicationControl appc = _appsett.WellIdentifier(type) ;
			if (appc != null)
			{
				return appc.Type ;
			}
			throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Unknown_identifier_type_used")) ;
		}

		#region Static construction methods
		/// <summary>
		/// Parses an acronymid to create a <see cref="WellIdentifier"/>
		/// </summary>
		/// <param name="acronymid">A string which is the concatenation of the acronym and
		/// the number (e.g. S5) </param>
		/// <returns>A <see cref="WellIdentifier"/> with the appropriate type and number</returns>
		public static WellIdentifier Parse(string acronymid)
		{
			string acro = string.Empty ;
			int number = -1 ;

			// Scans from the end to find the last non-digit; everything up to it is the acronym
			// and the trailing digits are the number, e.g. "S12" gives acronym "S" and number 12.
			for (int i = acronymid.Length ; i > 0 ; i--)
			{
				if (!Char.IsDigit(acronymid, i - 1))
				{
					acro = acronymid.Substring(0, i) ;
					try
					{
						// The bare input "B" and an input with no trailing digits both leave the
						// number at -1, because parsing an empty suffix throws and is swallowed.
						if(acronymid!="B")
							number = Int32.Parse(acronymid.Substring(i)) ;
					}
					catch{}
					break ;
				}
			}
			// An input made only of digits never sets the acronym, so the lookup runs on an empty
			// string and any failure there surfaces as an ArgumentException.
			string type = GetTypeFromAcronym(acro) ;
			return WellIdentifier.CreateWellIdentifier(type, number) ;
		}

		/// <summary>
		/// Creates a well identifier of the associated type. If it is a blank,
		/// a <see cref="Blank"/> is created
		/// </summary>
		/// <param name="type">The identifier type</param>
		/// <param name="id">The identifier number</param>
		/// <returns>A <see cref="WellIdentifier"/> or <see cref="Blank"/></returns>
		public static WellIdentifier CreateWellIdentifier(string type, int id)
		{
			// Blanks are the only type that accepts a missing number; an id below 1 becomes
			// Blank(1), while any other type with id below 1 throws in the constructor.
			if (type == "B")
			{
				if (id < 1)
				{
					return new Blank(1) ;
				}
				return new Blank(id) ;
			}
			return new WellIdentifier(type, id) ;
		}
		#endregion
		
		#region Static methods
		/// <summary>
		/// Returns the identifier color associated with this type
		/// </summary>
		/// <param name="type">The type name (i.e. "S")</param>
		/// <returns>The color associated with this type</returns>
		public static Color GetColorForType(string type)
		{
			ApplicationControl appc = _appsett.WellIdentifier(type) ;
			if (appc != null)
			{
				return appc.Color ;
			}
			throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Unknown_identifier_type_used")) ;
		}
	
		/// <summary>
		/// Returns the maximum number of identifiers allowed for this type
		/// </summary>
		/// <param name="type">The type name (i.e. "S")</param>
		/// <returns>The maximum number for this type</returns>
		public static int GetMaxNumber(string type)
		{
			ApplicationControl appc = _appsett.WellIdentifier(type) ;
			if (appc != null)
			{
				return appc.MaxNumbers ;
			}
			throw new ArgumentException(Resources.Text.GetText("WellIdentifier_Unknown_identifier_type_used")) ;
		}

		/// <summary>
		/// Creates a id accronym
		/// </summary>
		/// <param name="type">the identifier name</param>
		/// <param name="id">the identifier number</param>
		/// <returns>The acronym followed by the number</returns>
		public static string CreateAcronimID(string type, int id)
		{
			// Throws ArgumentException for an unknown type, so ToString, Name and Text throw for a
			// well whose type is not configured.
			return string.Format("{0}{1}", GetAcronymFromType(type), id) ;
		}
		
		#endregion
	}
}
