using System.Collections.Generic;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 스트림 읽기를 위한 인터페이스이다.
    /// </summary>
    public interface IStreamReader
    {
        #region 프로퍼티.

        /// <summary>
        /// 스트림의 길이.
        /// </summary>
        long Length { get; set; }

        /// <summary>
        /// 스트림의 길이를 reader 를 기준으로 잰다.
        /// </summary>
        long ReaderLength { get; set; }


        #endregion

        #region 읽기 함수.


        /// <summary>
        /// 32비트 정수.
        /// </summary>
        int ReadNextInt(out int error);

        /// <summary>
        /// 64비트 정수.
        /// </summary>
        long ReadNextInt64(out int error);

        /// <summary>
        /// 배정밀도 부동 소수점 형식.
        /// </summary>
        double ReadNextDouble(out int error);


        /// <summary>
        /// 단정밀도 부동 소수점 형식.
        /// </summary>
        float ReadNextSingle(out int error);


        /// <summary>
        /// 문자열.
        /// </summary>
        string ReadNextString(out int error);

        /// <summary>
        /// 한바이트씩 실제 쓴 만큼을 읽어온다.
        /// </summary>
        byte[] ReadNextBytes(int count, out int error);
        /// <summary>
        /// Reads the remaining values as T; T must match the type the values were written with,
        /// since the reader keeps no per-value type here.
        /// </summary>
        IEnumerable<T> GetStreamValues<T>();
        #endregion
        /// <summary>
        /// Moves past the stream so the enclosing section can continue reading after it.
        /// </summary>
        long SeekToEnd();
        /// <summary>
        /// Rewinds to the first value so the stream can be read again from the start.
        /// </summary>
        long SeekToBegin();

        string GetName();
    }
}
