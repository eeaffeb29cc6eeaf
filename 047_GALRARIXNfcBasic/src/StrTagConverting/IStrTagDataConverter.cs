using System;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    /// <summary>
    /// Converts one kind of tag data to and from the string stored on the tag.
    /// </summary>
    public interface IStrTagDataConverter<T> : IDisposable
    {
        string ToEncodedString(T tag);

        string ToReadableString(T tag);

        T FromString(string strTag, string uid = null);
    }
}
