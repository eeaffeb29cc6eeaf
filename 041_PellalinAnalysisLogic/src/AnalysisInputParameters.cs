using System.Collections.Generic;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.Analysis.Logic
{
    #region public class AnalysisInputParameters

    /// <summary>
    /// The input parameters for analysis
    /// </summary>
    internal class AnalysisInputParameters : IAnalysisInputParameters 
	{
	    #region public AnalysisInputParameters() C-TOR 

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="channels">set of available image channels</param>
		public AnalysisInputParameters(IList<ChannelInfo> channels)
		{
			// The list is stored as given, not copied, so later changes by the caller show through
			// Channels. A null argument is accepted and kept as null.
			Channels = channels;

		}


    	#endregion
		///<summary>
		///current available channels of image information
		///</summary>
		public IList<ChannelInfo> Channels {get; private set;}
	}

	#endregion
}
