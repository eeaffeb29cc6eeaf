/*
 * Holds one RGB color with a byte per channel, so each channel ranges from 0 to 255. Values are
 * set only in the constructor, and Generate hands the color out as IRgbColor.
 */
namespace GALRARIX.ImageUtility.LookupTables
{
    internal class RgbColor : IRgbColor
    {
        public static IRgbColor Generate(byte red, byte green, byte blue)
        {
            return new RgbColor(red, green, blue);
        }

        public RgbColor(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }
        
        public byte Red { get; private set; }
        public byte Green { get; private set; }
        public byte Blue { get; private set; }
    }
}
