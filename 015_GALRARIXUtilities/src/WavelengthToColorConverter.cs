///******************************************************************
//* Class: Wavelength to Color Converter
//* Class for matching wavelength in the visible range to a color
//*
//* <Parameters>
//* BEGIN ALGORITHM 
//* French, A.P. 
//* Wave Motion and Vibrations
//* Physics (MIT Introductory Physics Series) Unt Ed edition, 1982
//* 
//* I:  t  = sin( 2* pi * Fspat )
//* Calculate wavelength based upon ratio of time to spatial frequencies 
//* Calculate RGB based upon wavelength
//* O: RGB
//* END ALGORITHM
//********************************************************************/

using System;
using System.Windows.Media;

namespace GALRARIX.Utilities
{
    public static class WavelengthToColorConverter
    {
        /// <summary>
        /// With 1.0 the Pow in ApplyColorFactor leaves the product unchanged; larger values darken
        /// mid-level channels.
        /// </summary>
        private const double Gamma = 1.0;
        
        // specifies the maximum value of an RGB color
        private const int IntensityMax = 255;
        
        /// <summary>
        /// specifies the low end of the visible wavelength range
        /// </summary>
        private const int constUltraViolet = 350;
        
        /// <summary>
        /// specifies the high end of the visible wavelength range
        /// </summary>
        private const int constInfrared = 780;
       
        /// <summary>
        /// Holds the blue color value
        /// </summary>
        private static double mBlue;

        /// <summary>
        /// Holds the green color value
        /// </summary>
        private static double mGreen;
       
        /// <summary>
        /// Holds the red color value
        /// </summary>
        private static double mRed;


        /// <summary>
        /// Get the color value for the specified wavelength
        /// </summary>
        /// <param name="wavelength">wavelength to convert in nm</param>
        /// <returns>a hex color the corresponds to the visibile color the wavelength would be</returns>
        public static Color GetColorForWavelength(double wavelength)
        {
            // if x > 780 or x < 350, then return black
            if (WavelengthIsOutsideVisibleRange(wavelength))
            {
                // Both ends are inclusive, so 350 and 780 are still converted.
                return Colors.Black;
            }

            // These values will range from 0 to 1
            SetIndividualColorValues(wavelength);

            // erode color values near the ends of the visible light spectrum
            var colorFactor = CalculateColorFactor(wavelength);

            // These values will range from 0 to 255
            var red = ApplyColorFactor(mRed, colorFactor);
            var green = ApplyColorFactor(mGreen, colorFactor);
            var blue = ApplyColorFactor(mBlue, colorFactor);
            
            // Channels and factor are at most 1, so each value is at most 255 and the byte cast
            // does not wrap.
            return Color.FromRgb((byte) red, (byte) green, (byte) blue);
        }

        /// <summary>
        /// Get the color values for the specified wavelength
        /// </summary>
        /// <param name="wavelength">wavelength to convert in nm</param>
        /// <returns>an array of size 2 of hex colors. Each color corresponds to the elements of the
        /// input wavelength.  If the input wavelength is outside the visible range, one or both hex codes 
        /// are set to black</returns>
        public static Color[] GetTwoColorsForWavelength(double wavelength)
        {
            var toReturn = new Color[2];
            
            // Out of range on either side, one slot is black and the other uses a fixed near-edge
            // wavelength: 765 nm gives (110, 0, 0) and 365 nm gives (96, 0, 115).
            if (wavelength > constInfrared)
            {
                toReturn[0] = GetColorForWavelength(765.0);
                toReturn[1] = Colors.Black;
            }
            else if (wavelength < constUltraViolet)
            {
                toReturn[0] = Colors.Black;
                toReturn[1] = GetColorForWavelength(365.0);
            }
            else
            {
                toReturn[0] = GetColorForWavelength(wavelength);
                // Inside the range both slots hold the same color.
                toReturn[1] = toReturn[0];
            }

            return toReturn;
        }
        
        /// <summary>
        /// Compute color values within Gamma function
        /// </summary>
        /// <param name="wavelength">Converts a wavelength in the visible range to RGB (0-1)</param>
        private static void SetIndividualColorValues(double wavelength)
        {
            // Linear ramps run between 350, 440, 490, 510, 580 and 645 nm. The bands are half-open
            // so each wavelength matches once, and the last band includes 780. Example: 465 nm
            // gives (0, 0.5, 1). Values outside 350 to 780 set nothing and leave the previous
            // fields.
            if (wavelength >= 350.0 && wavelength < 440.0)      {mRed = -(wavelength - 440.0) / (440.0 - 350.0); mGreen = 0; mBlue = 1.0;}
            if (wavelength >= 440.0 && wavelength < 490.0)      {mRed = 0.0; mGreen = (wavelength - 440.0) / (490.0 - 440.0); mBlue = 1.0;}
            if (wavelength >= 490.0 && wavelength < 510.0)      {mRed = 0.0; mGreen = 1.0; mBlue = -(wavelength - 510.0) / (510.0 - 490.0);}
            if (wavelength >= 510.0 && wavelength < 580.0)      {mRed = (wavelength - 510.0) / (580.0 - 510.0); mGreen = 1.0; mBlue = 0.0;}
            if (wavelength >= 580.0 && wavelength < 645.0)      {mRed = 1.0; mGreen = -(wavelength - 645.0) / (645.0 - 580.0); mBlue = 0.0;}
            if (wavelength >= 645.0 && wavelength <=780)      {mRed = 1.0; mGreen = 0.0; mBlue = 0.0;}
        }

        /// <summary>
        ///Calculates a smooth drop-off through the ends of the visible spectrum
        ///<param name="wavelength">input wavelength in nm</param>
        ///</summary>
        /// <returns>a value that smoothly dims the color the closer the color is near the ends of the visible spectrum.  The range is (0-1)</returns>
        private static double CalculateColorFactor(double wavelength)
        {
            // The factor is 0.3 at 350 nm, rises to 1 at 420, stays flat to 700, then falls back
            // to 0.3 at 780. For example, 385 nm gives 0.3 + 0.7 * 35 / 70 = 0.65. NaN falls
            // through to 0.
            if (wavelength >= 350.0 && wavelength < 420.0) 
                return 0.3 + 0.7 * (wavelength - 350.0) / (420.0 - 350.0);
            else if (wavelength >= 420.0 && wavelength <= 700)
                return 1.0;
            else if (wavelength > 700.0 && wavelength <= 780)    
                return 0.3 + 0.7 * (780.0 - wavelength) / (780.0 - 700.0);
            else 
                return 0.0;
        }

        /// <summary>
        ///Apply color factor onto raw RGB values
        ///<param name="Color">current value of red, green, or blue</param>
        ///<param name="colorFactor">a value that smoothly dims the color the closer the color is near the ends of the visible spectrum.  The range is from (0-1)</param>
        ///</summary>
        /// <returns>the raw color value times the color factor regulated by gamma.</returns>
        private static int ApplyColorFactor(double Color, double colorFactor)
        {
            // Example: channel 0.5 with factor 0.65 gives 255 * 0.325 = 82.875, which rounds to
            // 83. Math.Round sends midpoints to the even integer.
            return (int) Math.Round(IntensityMax * Math.Pow(Color * colorFactor, Gamma));
        }

        /// <summary>
        ///Checks to see in an input wavelength is within the visible range
        ///</summary>
        /// <returns>true if input is outside the visible range; false otherwise</returns>
        private static bool WavelengthIsOutsideVisibleRange(double wavelength)
        {
            // NaN fails both comparisons and counts as inside; the color factor of 0 then makes it
            // black.
            return (wavelength < constUltraViolet) || (wavelength > constInfrared);        
        }
    }
}
