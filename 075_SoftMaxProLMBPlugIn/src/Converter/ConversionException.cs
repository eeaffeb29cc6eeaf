using System;

namespace SoftMaxPro.LMBPlugIn.Converter
{
    /// <summary>
    /// A value of the settings being converted lies outside what the new reader accepts.
    /// </summary>
    [Serializable]
    public class ConversionException : Exception
    {
        public ConversionException(string message) : base(message)
        {
        }
    }
}
