/*
 * Holds a user list of compound sources, backed by an optional second library, normally the
 * built-in one loaded from embedded resources, that serves as a fallback. Type and name queries
 * merge both lists, while single-source lookups search the local list first and consult the
 * fallback only when nothing matches. Save and remove act on the local list alone. Serialization
 * writes a version string and then the local list; the fallback is never written.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.CommonInterfaces.ReaderWriter.CompoundSourceLibrary;
using GALRARIX.Utilities;

namespace SoftMaxPro.CompoundSourceLibrary
{
	public class CompoundSourceLibrary : ICompoundSourceLibrary, ISerializableObject
	{
		#region Constructor(s)
		public CompoundSourceLibrary()
		{
		}

		/// <summary>
		/// With loadInternal true, the built-in resource library becomes the fallback; otherwise
		/// the instance behaves like the parameterless one.
		/// </summary>
		public CompoundSourceLibrary( bool loadInternal )
		{
			if ( !loadInternal )
			{
				return;
			}

			var serializer = new CompoundSourceLibrarySerializer();
			_mInternalCompoundSourceLibrary = serializer.LoadCompoundSourceLibraryFromResources();
		}

		#endregion Constructor(s)


		#region Getters and Setters
		public Collection<CompoundSource> CompoundSources
		{
			get { return _mCompoundSources; }
			set { _mCompoundSources = value; }
		}


		public int Version => SerializationUtilities.VersionNumber( GetType().Assembly );

		/// <summary>
		/// Anything other than a CompoundSourceLibrary becomes null through the as cast, leaving
		/// the library with no fallback.
		/// </summary>
		public void SetInternalCompoundSourceLibrary( ICompoundSourceLibrary library )
		{
			_mInternalCompoundSourceLibrary = library as CompoundSourceLibrary;
		}
		#endregion

		#region Public Methods
		public Collection<string> GetAllSourceTypes( string readerGroup )
		{
			// Starts from the fallback's types, so those come first in the result; the fallback's
			// own call repeats this for any fallback it has.
			var sourceTypeCollection = _mInternalCompoundSourceLibrary == null
				? new Collection<String>()
				: _mInternalCompoundSourceLibrary.GetAllSourceTypes( readerGroup );
			// Local types that suit the reader group are added once each, and only when not
			// already present; Collection.Contains compares case-sensitively, so types differing
			// only by case both appear.
			var sourceTypesInThisLibrary = _mCompoundSources.Where( source => source.CanUseWithReaderGroup(readerGroup) ).Select( source => source.CompoundSourceType ).Distinct().Where( sourceType => !sourceTypeCollection.Contains( sourceType ) );
			
			foreach ( var sourceType in sourceTypesInThisLibrary )
			{
				sourceTypeCollection.Add( sourceType );
			}
			
			return sourceTypeCollection;
		}


		public Collection<string> GetSourceNames( string sourceType, string readerGroup = DefaultReaderGroup )
		{
			// When the caller omits readerGroup, DefaultReaderGroup is used.
			var sourceIDsCollection = _mInternalCompoundSourceLibrary == null ? new Collection<String>() : _mInternalCompoundSourceLibrary.GetSourceNames( sourceType, readerGroup );

			// Local names of the requested type and group are appended only if no name already
			// present matches under IgnoreCaseComparer.
			foreach ( var sourceId in _mCompoundSources.Where( source => source.CompoundSourceType.Equals( sourceType, StringComparison.OrdinalIgnoreCase ) && source.CanUseWithReaderGroup( readerGroup ) )
				                         .Select( source => source.CompoundSourceName ).Where( sourceId => !sourceIDsCollection.Contains( sourceId, new IgnoreCaseComparer() ) ) )
			{
				sourceIDsCollection.Add( sourceId );
			}

			// Sorting happens after merging, so fallback and local names interleave; e.g. {"b",
			// "A"} comes out as {"A", "b"}.
			var outputList = new Collection<String>( sourceIDsCollection.OrderBy( a => a, new CompareSourceName() ).ToList() );

			return outputList;
		}


		/// <summary>
		///  Save a new compound source to the list.
		//   If the compound source exists it will be over written by the new one.
		/// </summary>
		/// <param name="inSource">Compound source</param>
		public bool SaveCompoundSource( ICompoundSource inSource )
		{
			if ( inSource == null )
			{
				return false;
			}

			//Save a copy
			var sourceToSave = new CompoundSource();
			// A copy is stored, so later changes to the caller's object do not alter the library.
			sourceToSave.CopyFrom( inSource );

			var existingCompoundSource = FindCompoundSource( inSource ) as CompoundSource;
			if ( existingCompoundSource == null )
			{
				_mCompoundSources.Add( sourceToSave );
			}
			else
			{
				// A match is replaced at its own index, which keeps list order; the match comes
				// from FindCompoundSource, which searches only the local list.
				var index = _mCompoundSources.IndexOf( existingCompoundSource );
				_mCompoundSources[index] = sourceToSave;
			}

			return true;
		}

		public bool RemoveCompoundSource( ICompoundSource inSource )
		{
			if ( inSource == null )
			{
				return false;
			}

			var existingCompoundSource = FindCompoundSource( inSource ) as CompoundSource;
			if ( existingCompoundSource == null )
			{
				return false;
			}

			_mCompoundSources.Remove( existingCompoundSource );

			return true;
		}


		/// <summary>
		///  Find a already exist compound source in the list.
		/// </summary>
		/// <param name="inSource">Compound source</param>
		public ICompoundSource FindCompoundSource( ICompoundSource inSource )
		{
			// A stored source matches when its name equals the input's, ignoring case, and it
			// accepts the input's primary reader group; the fallback library is not searched.
			Func<ICompoundSource, bool> whereClause = source => source.CanUseWithReaderGroup( inSource.ReaderGroup ) &&
			                                                    source.CompoundSourceName.Equals( inSource.CompoundSourceName, StringComparison.OrdinalIgnoreCase );
			return GetCompoundSource( whereClause );
		}

		/// <summary>
		///  Find a compound source by name and reader group.
		/// </summary>
		/// <param name="compoundSourceName">Source name</param>
		/// <param name="readerGroup">Reader Group</param>
		public ICompoundSource GetCompoundSource( string compoundSourceName, string readerGroup = DefaultReaderGroup )
		{
			// Local entries take precedence, so a local source with the same name as a built-in
			// one hides it for this lookup.
			var compoundSource = GetCompoundSourceByNameAndGroup( compoundSourceName, readerGroup );
			if ( compoundSource == null && _mInternalCompoundSourceLibrary != null )
			{
				compoundSource = _mInternalCompoundSourceLibrary.GetCompoundSourceByNameAndGroup( compoundSourceName, readerGroup );
			}

			return compoundSource;
		}

		public ICompoundSource GetFirstCompoundSourceOfType( string compoundType, string readerGroup )
		{
			var compoundSource = GetCompoundSourceByTypeAndGroup( compoundType, readerGroup );
			if ( compoundSource == null && _mInternalCompoundSourceLibrary != null )
			{
				compoundSource = _mInternalCompoundSourceLibrary.GetCompoundSourceByTypeAndGroup( compoundType, readerGroup );
			}

			return compoundSource;
		}
		#endregion Public methods


		#region Private methods
		private ICompoundSource GetCompoundSourceByTypeAndGroup( string compoundType, string readerGroup )
		{
			Func<ICompoundSource, bool> whereClause = source => source.CanUseWithReaderGroup( readerGroup ) &&
			                                                    source.CompoundSourceType.Equals( compoundType, StringComparison.OrdinalIgnoreCase );
			return GetCompoundSource( whereClause );
		}


		private ICompoundSource GetCompoundSourceByNameAndGroup( string compoundSourceName, string readerGroup )
		{
			Func<ICompoundSource, bool> whereClause = source => source.CanUseWithReaderGroup( readerGroup ) &&
			                                                    source.CompoundSourceName.Equals( compoundSourceName, StringComparison.OrdinalIgnoreCase );
			return GetCompoundSource( whereClause );
		}


		/// <summary>
		/// Returns the first match in list order, or null when nothing matches.
		/// </summary>
		private ICompoundSource GetCompoundSource( Func<ICompoundSource, bool> whereClause )
		{
			var compoundSourcesAsIEnumerable = _mCompoundSources.Where( whereClause );

			if ( compoundSourcesAsIEnumerable.Any() )
			{
				return compoundSourcesAsIEnumerable.ToList()[0];
			}

			return null;
		}
		#endregion Private methods

		#region ISerializableObject members

		public void Serialize( GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter )
		{
			sectionWriter.WriteItem( Version.ToString( System.Globalization.CultureInfo.InvariantCulture ), "Version" );
			sectionWriter.WriteList( CompoundSources, "CompoundSources" );
		}


		public bool Deserialize( GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader )
		{
			// The version string is read only to step past it.
			sectionReader.GetFirst().ReadItem<string>();
			sectionReader.GetNext().ReadList( CompoundSources );

			return true;
		}

		#endregion

		private CompoundSourceLibrary _mInternalCompoundSourceLibrary;
		private const String DefaultReaderGroup = "FlexstationIII";
		/// <summary>
		/// Starts empty, so queries on a new library work before anything is loaded.
		/// </summary>
		private Collection<CompoundSource> _mCompoundSources = new Collection<CompoundSource>();
	}
}
