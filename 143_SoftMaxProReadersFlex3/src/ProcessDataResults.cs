using SoftMaxPro.Readers;

/// <summary>
/// Namespace SoftMaxPro.ReadersFlex3
/// </summary>
namespace SoftMaxPro.ReadersFlex3
{
	/// <summary>
	/// Class ProcessDataResults
	/// This is used to prepare and send result to the plugin
	/// </summary>
	public class ProcessDataResults
	{
		/// <summary>
		/// Initializes a new instance of the ProcessDataResults class
		/// </summary>
		public ProcessDataResults()
		{
		}

		#region Public properties

		/// <summary>
		/// Gets or sets the flex data reads details
		/// </summary>
		public ReadEventFlexData Data
		{
			// Reading details handed to the plugin alongside their dataset index.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the integer value of data set index
		/// </summary>
		public int DataSetIndex
		{
			// Index of the dataset these results belong to.
			get;
			set;
		}

		#endregion
	}
}
