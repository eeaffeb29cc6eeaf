/*
 * Backs a compound-source picker: one list of source types for the reader group, and the names of
 * the sources of the chosen type. Changing the type refreshes the name list and, when the type
 * really changed, selects the first name. Choosing a name looks the source up in the library, and
 * that result replaces the selected source. Both setters raise PropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using GALRARIX.CommonInterfaces.ReaderWriter.CompoundSourceLibrary;
using GALRARIX.Utilities;


namespace SoftMaxPro.CompoundSourceLibrary
{
	public class CompoundSourceSelectionViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// selectedCompoundSource must be non-null, since its type and name seed the initial well
		/// size and plate names.
		/// </summary>
		public CompoundSourceSelectionViewModel(ICompoundSourceLibrary compoundSourceLibrary, ICompoundSource selectedCompoundSource, String readerGroup )
		{
			_compoundSourceLibrary = compoundSourceLibrary;
			_selectedCompoundSource = selectedCompoundSource;
			_readerGroup = readerGroup;

			//Initialize
			_mSelectedWellSize = _selectedCompoundSource.CompoundSourceType;
			_mPlateNames = _compoundSourceLibrary.GetSourceNames( _selectedCompoundSource.CompoundSourceType, _readerGroup );
			_mSelectedPlateName = _selectedCompoundSource.CompoundSourceName;
		}


		// The selected compound source
		public ICompoundSource SelectedCompoundSource => _selectedCompoundSource;

		
		/// <summary>
		/// Recomputed from the library on every read rather than cached.
		/// </summary>
		public Collection<String> WellNumbers => GetWellNumbers();

		public String SelectedWellSize
		{
			get
			{
				return _mSelectedWellSize;
			}

			set
			{
				var oldValue = _mSelectedWellSize;
				var newValue = value;
				_mSelectedWellSize = value;
				OnPropertyChanged("SelectedWellSize");
				// The change for SelectedWellSize is raised before PlateNames is refreshed, so
				// listeners see the new type first.
				this.OnSelectedWellChanged(oldValue, newValue);
			}
		}

		protected void OnSelectedWellChanged( String oldValue, String newValue )
		{
			UpdateMicroPlatesForTheSelectedWell( newValue );
			// Reselection is skipped when the old value was empty or unchanged, so setting the
			// initial type keeps the current plate; otherwise the first name of the refreshed list
			// is selected.
			if ( !string.IsNullOrEmpty(oldValue) && !oldValue.Equals( newValue ) )
			{
				SelectedPlateName = this.PlateNames[0];
			}
		}

		public String SelectedPlateName
		{
			get
			{
				// Reads the name from the looked-up source, not from _mSelectedPlateName.
				return _selectedCompoundSource.CompoundSourceName;
			}

			set
			{
				_mSelectedPlateName = value;
				// Looked up with the view model's reader group; the library tries its local list
				// before its fallback.
				_selectedCompoundSource = _compoundSourceLibrary.GetCompoundSource( _mSelectedPlateName, _readerGroup );
				OnPropertyChanged( "SelectedPlateName" );
			}
		}


		public Collection<String> PlateNames
		{
			get
			{
				return _mPlateNames;
			}

			set
			{
				_mPlateNames = value;
				OnPropertyChanged( "PlateNames" );
			}
		}

		private void UpdateMicroPlatesForTheSelectedWell( String wellSizeString )
		{
			PlateNames = _compoundSourceLibrary.GetSourceNames( wellSizeString, _readerGroup );
		}

		#region Private methods

		private Collection<string> GetWellNumbers()
		{
			return _compoundSourceLibrary.GetAllSourceTypes( _readerGroup );
		}
		#endregion Private methods


		#region Private fields
		private readonly ICompoundSourceLibrary _compoundSourceLibrary;
		private ICompoundSource _selectedCompoundSource;

		private readonly String _readerGroup;
		private String _mSelectedWellSize = string.Empty;
		private String _mSelectedPlateName = string.Empty;
		private Collection<String> _mPlateNames;
		#endregion Private fields

		#region INotifyPropertyChanged members (Events)

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged( string propertyName )
		{
			PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		}

		#endregion INotifyPropertyChanged members (Events)
	}
}
