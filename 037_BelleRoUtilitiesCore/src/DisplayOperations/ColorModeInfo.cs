using BelleRo.Globals;
#region

using System;

#endregion

namespace BelleRo.Utilities.Core.DisplayOperations
{
    /// <summary>Metadata for info shown in GUI.</summary>
    public class ColorModeInfo
    {
        /// <summary>
        /// Gets the appearance color mode.
        /// </summary>
        public ColorMode PlaneColorMode { get; private set; }

        /// <summary>
        /// Gets the color function associated with the color mode..
        /// </summary>
        public Gray8ToRgb ColorFunction { get; private set; }

        /// <summary>
        /// Gets the name of the color mode (for the UI).
        /// </summary>
        public String DisplayedText { get; private set; }
        
        /// <summary>
        /// Gets the description as plain text (for UI tooltip text).
        /// </summary>
        public String Description { get; private set; }

        /// <summary>
        /// Constructor for a ColorModeInfo object (used mostly by the UI).
        /// </summary>
        /// <param name="colorFunction">Function to convert from 
        /// single channel gray to RGB.</param>
        /// <param name="colorMode">ColorMode enumeration.</param>
        /// <param name="displayedText">Text to be displayed in the GUI.</param>
        /// <param name="description">Description of the color mode.</param>
        public ColorModeInfo(Gray8ToRgb colorFunction, ColorMode colorMode,
            String displayedText, String description)
        {
            PlaneColorMode = colorMode;
            ColorFunction = colorFunction;
            DisplayedText = displayedText;
            Description = description;
        }
    }
}
