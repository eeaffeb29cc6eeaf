/*
 * Declares the low-level file sink that object and section writers pass around through GetWriter
 * and SetWriter; it writes primitives, seeks and closes.
 */
using System.IO;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 화일에 쓰기 작업을 수행하기 위한 인터페이스
    /// </summary>
    public interface IWriter//어떠한 utility 와도 상대하지않아야한다.
    {
        void Write(byte[] bytearray, int offset, int count);

        void Write(short element);

        void Write(ushort element);

        void Write(int element);

        void Write(string element);

        void Write(double element);

        void Write(float element);

        void Write(long element);

        void Write(uint element);

        long Seek(long offset, SeekOrigin origin);

        void Close();
        /// <summary>
        /// Exposes the underlying stream for direct access.
        /// </summary>
        System.IO.Stream GetStream();
    }
}
