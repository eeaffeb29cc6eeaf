/*
 * Guesses the reader model family by finding substrings in the model name.
 */
using System;
using System.Linq;

namespace SoftMaxPro.ParadigmPlugIn.Utilities
{
    public static class ReaderHelper
    {
        /// <summary>
        /// Any name containing F3, 800 or 1100 matches, so "1800" also counts.
        /// </summary>
        public static bool IsFilterMaxF3(this string modelName)
        {
            return modelName.Contains("F3") || modelName.Contains("800") || modelName.Contains("1100");
        }

        /// <summary>
        /// Unlike IsFilterMaxF3, this is not an extension method.
        /// </summary>
        public static bool IsFilterMaxF5(string modelName)                                            
        {
            return modelName.Contains("F5") || modelName.Contains("880") || modelName.Contains("3100");
        }
    }
}
