namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// Names shown to the user or written to disk: the experiment file, the default experiments
	/// folder and the names given to the channels of a linked channel series.
	/// </summary>
	internal static class UserStrings
	{
		/// <summary>
		/// Name of the experiment file inside an experiment's folder.
		/// </summary>
		internal static string ExperimentFileName
		{
			get { return "Experiment.experiment"; }
		}

		/// <summary>
		/// Folder under the user's documents that holds the experiments.
		/// </summary>
		internal static string MyExperimentsDefaultFolderName
		{
			get { return "My Experiments"; }
		}

		/// <summary>
		/// Name of a generated channel; {0} is the channel number, counted from 1.
		/// </summary>
		internal static string ChannelNameFormatString
		{
			get { return "Channel {0}"; }
		}
	}
}
