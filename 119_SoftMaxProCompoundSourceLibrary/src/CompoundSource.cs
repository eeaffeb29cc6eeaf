/*
 * Models one compound source plate: its name, type, manufacturer, primary reader group plus
 * further accepted groups, and a geometry specification whose micrometre values are exposed in
 * millimetres. CopyFrom is the shared deep-copy path, used by the copy constructor and, through
 * reflection, by Clone. Equality treats two sources as the same when names, types and
 * specifications match and either one accepts the other's primary reader group. Serialize and
 * Deserialize write and read the fields in one fixed order that must stay in step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.CommonInterfaces.ReaderWriter.CompoundSourceLibrary;
using GALRARIX.Utilities;

namespace SoftMaxPro.CompoundSourceLibrary
{
	public class CompoundSource : ICompoundSource, ISerializableObject
	{
		#region Constructor(s)
		public CompoundSource()
		{
			OtherSupportedReaderGroups = new Collection<string>();
			UserInformation = string.Empty;
		}

		/// <summary>
		/// Copy constructor; CopyFrom leaves UserInformation alone, so it is copied here
		/// separately.
		/// </summary>
		public CompoundSource( CompoundSource originalObject )
		{
			CopyFrom( originalObject );
			UserInformation = originalObject.UserInformation;
		}

		#endregion Constructor(s)


		#region Public properties
		#region ISerializableObject members
		public int Version => SerializationUtilities.VersionNumber( GetType().Assembly );
		#endregion ISerializableObject members


		#region ICompoundSource members
		public String CompoundSourceName { get; set; }

		public String CompoundSourceType { get; set; }

		public String ReaderGroup { get; set; }

		public Collection<String> OtherSupportedReaderGroups { get; set; }

		public String Manufacturer { get; set; }

		public CompoundSourceSpecification SourceSpecification { get; set; }
		#endregion ICompoundSource members


		public String UserInformation { get; set; }
		#endregion Public properties


		#region Public methods
		public object Clone()
		{
			// Activator picks the constructor that takes a CompoundSource, so a derived type needs
			// a matching constructor for Clone to return an instance of its own type.
			return Activator.CreateInstance( GetType(), this );
		}

		#region ICompoundSource members
		public void CopyFrom( ICompoundSource inSource )
		{
			CompoundSourceName = inSource.CompoundSourceName;
			CompoundSourceType = inSource.CompoundSourceType;
			Manufacturer = inSource.Manufacturer;
			ReaderGroup = inSource.ReaderGroup;

			CopyOtherSupportedReaderGroups( inSource );


			// The specification is always replaced with a fresh object, and it is filled only when
			// the input is a CompoundSource, so other ICompoundSource implementations yield a
			// default specification.
			SourceSpecification = new CompoundSourceSpecification();

			var source = inSource as CompoundSource;
			if ( source != null )
			{
				SourceSpecification.CopyFrom( source.SourceSpecification );
			}
		}

		/// <summary>
		/// Builds a new collection rather than sharing the input's, so later edits to either
		/// source's list do not affect the other.
		/// </summary>
		private void CopyOtherSupportedReaderGroups( ICompoundSource inSource )
		{
			OtherSupportedReaderGroups = new Collection<string>();

			foreach ( var item in inSource.OtherSupportedReaderGroups )
			{
				OtherSupportedReaderGroups.Add( item );
			}
		}


		/// <summary>
		/// The primary group is checked first with an ordinal ignore-case match, and the extra
		/// groups only when that fails; e.g. ReaderGroup "A" queried with "a" returns true without
		/// touching the list.
		/// </summary>
		public bool CanUseWithReaderGroup( string readerGroup )
		{
			var canUseWithReaderGroup = ReaderGroup.Equals( readerGroup, StringComparison.OrdinalIgnoreCase );
			if ( !canUseWithReaderGroup && OtherSupportedReaderGroups != null && OtherSupportedReaderGroups.Count > 0 )
			{
				canUseWithReaderGroup = OtherSupportedReaderGroups.Contains( readerGroup, new IgnoreCaseComparer() );
			}

			return canUseWithReaderGroup;
		}


		public ICompoundSourceSpecification GetCompoundSourceSpecification()
		{
			return SourceSpecification;
		}

		#endregion ICompoundSource members


		#region object override
		/// <summary>
		/// Mixes in the name, type, manufacturer, specification and other groups; ReaderGroup is
		/// left out, since Equals compares groups by compatibility rather than by value.
		/// </summary>
		public override int GetHashCode()
		{
			int key = SourceSpecification.GetHashCode();

			if ( CompoundSourceName != null )
			{
				key ^= CompoundSourceName.GetHashCode();
			}

			if ( CompoundSourceType != null )
			{
				key ^= CompoundSourceType.GetHashCode();
			}

			if ( Manufacturer != null )
			{
				key ^= Manufacturer.GetHashCode();
			}

			if ( OtherSupportedReaderGroups != null && OtherSupportedReaderGroups.Count > 0 )
			{
				// Summing the item hashes makes the result independent of list order, and
				// unchecked lets the sum wrap on overflow.
				var hash = unchecked( 1 + OtherSupportedReaderGroups.Aggregate( 0, ( sum, t ) => sum + t.GetHashCode() ) );
				key ^= hash;
			}

			return key;
		}

		public override bool Equals( object obj )
		{
			if ( obj == null )
			{
				return false;
			}

			if ( !BasicEquality.AreSameTypeCompare( this, obj ) )
			{
				return false;
			}

			var inObj = obj as CompoundSource;

			// Manufacturer is compared only when the argument's Manufacturer is not "Unknown";
			// with "Unknown" on the argument side, any manufacturer on this side passes. String !=
			// here compares values.
			if ( CompoundSourceName != inObj.CompoundSourceName ||
			     CompoundSourceType != inObj.CompoundSourceType ||
			     ( inObj.Manufacturer != "Unknown" && Manufacturer != inObj.Manufacturer ) )
			{
				return false;
			}

			if ( !SourceSpecification.Equals( inObj.SourceSpecification ) )
			{
				return false;
			}

			// Both primary groups must be set, and at least one side must accept the other's
			// primary group: a source with group A and extra group B equals one whose group is B.
			if ( string.IsNullOrEmpty( ReaderGroup ) || string.IsNullOrEmpty( inObj.ReaderGroup ) ||
			     ( !inObj.CanUseWithReaderGroup( ReaderGroup ) && !CanUseWithReaderGroup( inObj.ReaderGroup ) ) )
			{
				return false;
			}

			return true;
		}
		#endregion object override
		#endregion Public methods


		#region Private methods

		#region ISerializableObject members
		/// <summary>
		/// The write order here is the read order in Deserialize; changing one without the other
		/// misaligns every later item. A null group list is replaced with an empty one, so a count
		/// of 0 is written.
		/// </summary>
		public void Serialize( ISectionWriter sectionWriter )
		{
			sectionWriter.WriteItem( CompoundSourceName, "CompoundSourceName" );
			sectionWriter.WriteItem( CompoundSourceType, "CompoundSourceType" );
			sectionWriter.WriteItem( ReaderGroup, "ReaderGroup" );

			if ( OtherSupportedReaderGroups == null )
			{
				OtherSupportedReaderGroups = new Collection<string>();
			}

			sectionWriter.WriteItem( OtherSupportedReaderGroups.Count, "NumberOfOtherGroups" );

			for ( int i = 0; i < OtherSupportedReaderGroups.Count; i ++ )
			{
				sectionWriter.WriteItem( OtherSupportedReaderGroups[i], "OtherGroup" );
			}

			sectionWriter.WriteItem( Manufacturer, "Manufacturer" );
			sectionWriter.WriteItem( SourceSpecification, "SourceSpecification" );
			sectionWriter.WriteItem( UserInformation, "UserInformation" );
		}


		/// <summary>
		/// Reads by position: the count item tells how many group entries follow before
		/// Manufacturer. Always returns true.
		/// </summary>
		public bool Deserialize( ISectionReader sectionReader )
		{
			CompoundSourceName = sectionReader.GetFirst().ReadItem<string>();
			CompoundSourceType = sectionReader.GetNext().ReadItem<string>();
			ReaderGroup = sectionReader.GetNext().ReadItem<string>();
			
			var otherReaderNumber = sectionReader.GetNext().ReadItem<Int32>();
			OtherSupportedReaderGroups = new Collection<string>();

			for ( int i = 0; i < otherReaderNumber; i ++ )
			{
				var otherGroup = sectionReader.GetNext().ReadItem<string>();
				OtherSupportedReaderGroups.Add( otherGroup );
			}
			
			Manufacturer = sectionReader.GetNext().ReadItem<string>();
			SourceSpecification = sectionReader.GetNext().ReadItem<CompoundSourceSpecification>();

			UserInformation = sectionReader.GetNext().ReadItem<string>();

			return true;
		}
		#endregion ISerializableObject members
		#endregion Private methods


		#region Private fields
		private String mName;
		private const Double mmFactor = 1000.0; //From micro to milli meters
		#endregion Private fields


		#region ICompoundSource members
		/// <summary>
		/// Specification values are in micrometres; e.g. 14380 divided by mmFactor gives 14.38 mm.
		/// </summary>
		public Double CenterOfFirstWellXMm => SourceSpecification.CenterOfFirstWellX / mmFactor;

		public int NumberOfColumns => SourceSpecification.NumberOfColumns;

		public int NumberOfRows => SourceSpecification.NumberOfRows;

		public Double DistanceBetweenWellsXMm => SourceSpecification.DistanceBetweenWellsX / mmFactor;

		public Double XSectionMm => SourceSpecification.XSection / mmFactor;

		public double WellDepthMm => SourceSpecification.WellDepth / mmFactor;

		public Double PlateHeightMm => SourceSpecification.PlateHeight / mmFactor;

		public bool Supports96Wells => SourceSpecification.Supports96Wells;

		public bool Supports384Wells => SourceSpecification.Supports384Wells;
		#endregion ICompoundSource members
	}
}
