using System.ComponentModel;
namespace GALRARIX.Utilities
{
	/// <summary>
	///     Value indicating whether a desired path has access to write the file in the given directory.
	/// </summary>
	public enum DirectoryCheckResult
	{
		/// <summary>
		///     The provided path specification is invalid OR there is another problem accessing the directory in a manner that
		///     indicates that write
		///     access to the directory will not be possible. For example:
		///     1) an error opening the directory for reading - this implies that an IO error occurred OR there are insufficient
		///     permissions to access the directory
		///     2) an error opening the directory for writing - this implies that either an IO error occurred OR there are
		///     insufficient permissions to access the directory AND that even if read access is available, write access is denied
		///     OR that the file could not be opened due to errors such as the filename does not conform to name conventions
		///     thereby indicating that the filename is invalid.
		/// </summary>
		InvalidFilePath = 0,
		/// <summary>
		/// The values are ordered from worst to best, with InvalidFilePath as 0, so a
		/// default-initialized result means no access.
		/// </summary>
		InsufficientPermissionToWrite,
		HasAccess
	}

	/// <summary>
	/// Simple helper interface used to indicate that the target class is able
	/// to provide a deep clone of itself and of all objects referenced in a property
	/// or member variable.
	/// </summary>
	public interface IDeepCloneable<out T>
	{
		T DeepClone();
	}

	/// <summary>
	/// Ok is 0, so an uninitialized MemoryState reads as Ok.
	/// </summary>
	public enum MemoryState
	{
		/// <summary>
		/// Available memory is at acceptable levels,
		/// </summary>
		Ok = 0,
		/// <summary>
		/// Available memory is at levels that can cause problems instrument or data transfers.
		/// </summary>
		Low,
	}

	/// <summary>
    ///     Interface defines base level functionality that any entity can implement to be considered a generic parameter.
    /// </summary>
    public interface IParameterBase: INotifyPropertyChanged
	{
		/// <summary>
		///     Gets the string identifier of this instance
		/// </summary>
		string ID { get; }

		/// <summary>
		///     Gets/sets whether this instance should be shown to users of the application. Currently, it is really intended for
		///     system level information that should be preserved but no one really needs to see it (e.g. the default resource
		///     path).
		/// </summary>
		bool IsVisible { get; set; }

		/// <summary>
		/// Implementations may refuse this. ValueParameter always throws NotSupportedException
		/// here.
		/// </summary>
		void CopyValuesFrom(IParameterBase sourceItem);
	}
}
