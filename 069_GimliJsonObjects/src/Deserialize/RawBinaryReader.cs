using System;
using System.Collections.Generic;

namespace Gimli.JsonObjects.Deserialize
{
    /// <summary>
    /// Reads the wells that a snapshot stores in one block.
    /// </summary>
    public static class RawBinaryReader
    {
        /// <summary>
        /// The block holds the wells as one zipped list, written the same way for every
        /// <paramref name="version"/> known here.
        /// </summary>
        public static List<Well> DeserializeWells(byte[] data, int size, Version version)
        {
            return DocumentDeserialization.UnzipAndDeserialize<List<Well>>(data, size);
        }
    }
}
