using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;

namespace Apex.Device
{
	/// <summary>
	/// Works out which of the two calibration wells holds the blank, returning 0 or 1.
	/// </summary>
	public class DeviceUtilities
	{
        /// <summary>
        /// Gets the blank well IDentifier.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <returns>
        /// 0 or 1 - The well IDentifier of a blank well.
        /// </returns>
        public static int GetBlankWellID(ILayout layout)
	    {
	        WellIdentifier wellReplicateB = layout.Wells.GetReplicate("B");
	        WellIdentifier wellReplicateS1 = layout.Wells.GetReplicate("S1");
	       
            // inner wells: Replicate B is in the first row, First Layout Replicate is in the second. 
	        if (wellReplicateB == null)
	        {
	            // With no B replicate in the layout the blank is taken to be well 1.
	            return 1;
	        }
	       
            // outer wells: Replicate B is in the second row, First Layout Replicate is in the first.
	        if (wellReplicateS1 == null)
	        {
	            // With no S1 replicate the blank is taken to be well 0.
	            return 0;
	        }
	       
            // if, for any weird reason, Replicate B and First Layout Replicate are in the same row, the 
            // row is the first row (Replicate B the left, First Layout Replicate the right). This is
            // true for inner and outer wells.   
	        if (wellReplicateB.Row > wellReplicateS1.Row)
	        {
	            // When B and S1 sit on different rows, the row order alone settles the answer.
	            return 1;
	        }

	        if (wellReplicateB.Row < wellReplicateS1.Row)
	        {
	            return 0;
	        }

            // The "oscillating" blank position: 
	        if ((wellReplicateB.Row % 2) == 0)
		    {
			    // On an even row, B to the left of S1 gives 1.
			    if (wellReplicateB.Column < wellReplicateS1.Column)
			    { 
                    // we are on the first row, Replicate B is less than First Layout Replicate, 
                    // so Replicate B is on the left.
				    return 1;
			    }
		    }
		    else
		    {
			    // On an odd row the comparison flips, so B to the right of S1 gives 1.
			    if (wellReplicateB.Column > wellReplicateS1.Column)
			    {
                    // we are on the second row, Replicate B is greater than First Layout Replicate, 
                    // so Replicate B is on the right.
                    return 1;
			    }
		    }

	        // Any other arrangement, including B and S1 in the same well, falls through to 0.
	        return 0;
    	}
	}
}
