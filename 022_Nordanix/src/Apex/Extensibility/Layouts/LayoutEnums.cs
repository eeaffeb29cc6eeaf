/*
 * Serializable enums that classify layout wells and give the range a blank value applies to.
 */
using System; 

using Apex.Extensibility.Interfaces;


namespace Apex.Extensibility.Layouts
{
	[Serializable]
	public enum IdentifierCategories
	{
		Standard,
		Control,
		Blank,
		Empty,
		Sample,
		DilutionBlank
	}

	[Serializable]
	public enum BlankValidity
	{
		Row,
		Column,
		Plate
	}
}
