/*
 * Models a blank as a well identifier with acronym "B" and an id, owning a collection of blanked
 * wells.
 */
using System;
namespace Apex.Extensibility.Layouts
{
	[Serializable]
	public class Blank : WellIdentifier
	{
		#region Member Variables
		WellIdentifierCollection _blankedWells;
		#endregion

		#region Construction
		public Blank(int id)
			: base(@"B", id)
		{
			_blankedWells = new WellIdentifierCollection(false);
		}
		#endregion

		/// <summary>
		/// Prints only the type acronym, without the id.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}", GetAcronymFromType(this.IdentifierType));
		}

		#region Public Properties
		public WellIdentifierCollection BlankedWells{get{return _blankedWells;}}
		#endregion	
	}
}
