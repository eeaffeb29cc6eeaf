using System;

namespace GALRARIX.Printing
{
	[Serializable]
    public enum PrintRequestType
    {
        /// <summary>
        /// Print is zero, so it is the default value of this enum.
        /// </summary>
        Print,
        Preview,
		Pdf,
        // Names the view controller (040) uses.
        SelectedSectionsWithData
    }
}
