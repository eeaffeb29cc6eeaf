namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// IElement provides the interface to retrieve values from an element
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Name of the element read
        /// </summary>
        string Name {get;set;}

        /// <summary>
        /// Position of the element in the reader
        /// </summary>
        long Position {get;set;}

        /// <summary>
        /// Type of the data in the element
        /// </summary>
        DataTypes Type {get;set;}

        /// <summary>
        /// Reads and returns a double
        /// </summary>
        /// <returns>Returns a double</returns>
        double ReadDouble();

        /// <summary>
        /// Reads and returns a single
        /// </summary>
        /// <returns>Returns a single</returns>
        float ReadSingle();

        /// <summary>
        /// Reads and returns an int
        /// </summary>
        /// <returns>Returns an int</returns>
        int ReadInt();

        /// <summary>
        /// Reads and returns a long
        /// </summary>
        /// <returns>Returns a long</returns>
        long ReadInt64();

        /// <summary>
        /// Reads and returns a byte
        /// </summary>
        /// <returns>Returns a byte</returns>
        byte ReadByte();

        /// <summary>
        /// Reads and returns a string
        /// </summary>
        /// <returns>Returns a string</returns>
        string ReadString();

        /// <summary>
        /// Reads and returns an unsigned int
        /// </summary>
        /// <returns>Returns an unsigned int</returns>
        uint ReadUInt();

        /// <summary>
        /// Reads and returns an unsigned short
        /// </summary>
        /// <returns>Returns an unsigned short</returns>
        ushort ReadUShort();

        /// <summary>
        /// Reads and returns a short
        /// </summary>
        /// <returns>Returns a short</returns>
        short ReadShort();

        /// <summary>
        /// Reads and returns a stream
        /// </summary>
        /// <returns>Returns a stream reader object</returns>
        IStreamReader ReadStream();

        /// <summary>
        /// Reads and returns a section.
        /// </summary>
        /// <returns>Returns a section reader object.</returns>
        ISectionReader ReadSection();
    }
}
