/*
 * Declares overloads that each append one value to a stream and return an int result, with Done
 * called after writing.
 */
using System.Collections.Generic;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 스트림을 쓰기 위한 인터페이스이다.
    /// </summary>
    public interface IStreamWriter
    {
        #region 값 쓰기 메서드.

        /// <summary>
        /// Takes count bytes from bytearray, starting at offset.
        /// </summary>
        int Write(byte[] bytearray, int offset, int count);

        int Write(int element);

        int Write(string element);

        int Write(double element);

        int Write(long element);

        int Write(float element);

        int WriteStreamValues<T>(IEnumerable<T> values);
        #endregion
        int Done();
    }
}
