/*
 * Holds membrane scanner output as raw bytes and moves it in and out of a versioned envelope. The
 * envelope holds a header string, version 1, the payload length and then the payload.
 * GetFromSerialized reads the envelope and SerializeToInternal, reached through GetExternalData,
 * writes it, so both must keep the same field order. The bytes are parsed into a RawDataContainer
 * only when an image or a text file is requested, and again on each such call.
 */
using System.IO;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.MembraneReadLibrary.ExternalData;

namespace SoftMaxPro.MembraneReadLibrary.ScanData
{
    /// <summary>
    /// Allows to create the correct generator for data returned by a Membrane Scanner Read.
    /// </summary>
    public static class MembraneScanDataFactory
    {
        /// <summary>
        /// The first field of the envelope; on read it is compared case-insensitively.
        /// </summary>
        internal static readonly string c_MembraneExternalData = "ExternalMembraneData";

        /// <summary>
        /// Creates the scan data from a byte array
        /// </summary>
        public static IMembraneScanData Generate(byte[] bytes)
        {
            // Wraps bytes that have no envelope.
            return MembraneScanDataFromSerialized.Generate(bytes);
        }

        /// <summary>
        /// Creates membrane read data based on serialized data.
        /// </summary>
        public static IMembraneScanData GetFromSerialized(byte[] bytes)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                using (var binaryReader = new BinaryReader(memoryStream))
                {
                    try
                    {
                        // ReadString reads the length-prefixed string that
                        // BinaryWriter.Write(string) writes.
                        if (!string.Equals(binaryReader.ReadString(), c_MembraneExternalData, System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            throw new InvalidDataException();
                        }

                        // Only version 1 is accepted; any other version throws.
                        if (binaryReader.ReadInt32() == 1)
                        {
                            return MembraneScanDataFromSerialized.GenerateFromSerialized(binaryReader);
                        }

                        throw new InvalidDataException("Data is not supported");
                    }
                    catch (System.Exception ex)
                    {
                        // Every failure, including the throws above and a stream that is too
                        // short, is rethrown as InvalidDataException with the cause as its inner
                        // exception.
                        throw new InvalidDataException("Data is not supported", ex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Membrane scan data held as serialized raw bytes.
    /// </summary>
    internal class MembraneScanDataFromSerialized : IMembraneScanData
    {
        private const int CVersion = 1;

        private byte[] mBinaryData;

        internal static IMembraneScanData GenerateFromSerialized(BinaryReader data)
        {
            var result = new MembraneScanDataFromSerialized();
            result.Deserialize(data);

            return result;
        }

        internal static IMembraneScanData Generate(byte[] data)
        {
            // Stores the given array reference as is.
            return new MembraneScanDataFromSerialized { mBinaryData = data };
        }

        private MembraneScanDataFromSerialized() { }

        public int GetVersion()
        {
            return CVersion;
        }

        private void Deserialize(BinaryReader binaryReader)
        {
            var length = binaryReader.ReadInt32();
            // ReadBytes returns fewer bytes when the stream ends before the stated length.
            mBinaryData = binaryReader.ReadBytes(length);
        }

        public IExternalData GetExternalData()
        {
            return SerializeToInternal();
        }

        public void GenerateImage(string path, SoftMaxPro.MembraneReadLibrary.DisplayOptions.IMembraneImageDisplayOptions displayOptions)
        {
            var start = System.DateTime.Now;

            // A null result means no image is written; the overall timing is still logged.
            var rawDataContainer = Apex.Extensibility.Data.RawDataContainerDeSerializationUtil.LoadDataFromStream(mBinaryData);

            var printStart = RawContainerImageUtility.PrintTimeStamp(start, "RawDataContainerDeSerializationUtil");

            if (rawDataContainer != null)
            {
                rawDataContainer.RawContainerToTiff16(path, displayOptions);
            }

            RawContainerImageUtility.PrintTimeStamp(printStart, "Generating Tif Overall time:");
        }

        public void SaveAsText(string filePath)
        {
            var rawDataContainer = Apex.Extensibility.Data.RawDataContainerDeSerializationUtil.LoadDataFromStream(mBinaryData);

            if (rawDataContainer != null)
            {
                rawDataContainer.SaveToMatrixFile(filePath);
            }
        }

        public byte[] RawBytes
        {
            get { return mBinaryData; }
        }

        private IExternalData SerializeToInternal()
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var binaryWriter = new BinaryWriter(memoryStream))
                {
                    // Written in the same order that GetFromSerialized and Deserialize read:
                    // header, version, length, payload.
                    binaryWriter.Write(MembraneScanDataFactory.c_MembraneExternalData);
                    binaryWriter.Write(CVersion);

                    var length = mBinaryData.Length;
                    binaryWriter.Write(length);
                    binaryWriter.Write(mBinaryData);

                    binaryWriter.Flush();
                    binaryWriter.Close();
                }

                memoryStream.Close();

                // The MemoryStream buffer stays readable through GetBuffer after the stream is
                // closed.
                return MembraneExternalData.Generate(memoryStream.GetBuffer());
            }
        }
    }
}
