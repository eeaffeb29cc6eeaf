/*
 * Declares typed primitive reads from a positioned source, with Seek taking a SeekOrigin so
 * callers can jump before reading.
 */
using System.IO;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    public interface IReader
    {
        double ReadDouble();

        float ReadSingle();

        int ReadInt();

        long ReadInt64();

        byte[] ReadBytes(int count);

        string ReadString();

        long Seek(long offset, SeekOrigin origin);

        ushort ReadUShort();

        short ReadShort();

        uint ReadUInt();
    }
}
