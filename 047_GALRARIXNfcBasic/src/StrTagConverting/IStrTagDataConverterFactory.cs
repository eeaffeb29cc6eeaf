using System;

namespace GALRARIX.Nfc.Basic.StrTagConverting {
    /// <summary>
    /// Respresents a factory which generates TagData instances from String.
    /// </summary>
    public interface IStrTagDataConverterFactory : IDisposable {
        /// <summary>
        /// Parse the string tag and returns the appropiate TagData instance.
        /// </summary>
        /// <param name="strTag"></param>
        /// <returns></returns>
        TagData ConvertStrTag(string strTag);
    }
}
