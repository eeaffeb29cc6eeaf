/*
 * Wraps an identifier and a byte payload as an IExternalData and moves it in and out of a nested
 * section named "ExternalData" holding a "Key" string and a "Data" stream. Instances are built
 * only through Generate, and Clone gives the copy its own byte array. Serialize writes nothing for
 * a null object, and Deserialize returns null when no such section is found.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;
using System.Collections.Generic;
using System.Linq;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// Implements IExternalData.
    /// </summary>
    internal class ExternalData : IExternalData
    {
        private readonly string _id;
        private readonly byte[] _data;

        internal static IExternalData Generate(string id, byte[] data)
        {
            return new ExternalData(id, data);
        }

        private ExternalData(string id, byte[] data)
        {
            _id = id;
            _data = data;
        }

        public string ID
        {
            get { return _id; }
        }

        public byte[] GetData()
        {
            // Returns the stored array itself, so changes the caller makes to it also change this
            // instance.
            return _data;
        }

        public IExternalData Clone()
        {
            string id = _id;
            // Copying through a list produces a new array, so later edits to the clone's bytes do
            // not reach the source.
            List<byte> buffer = new List<byte>();
            buffer.AddRange(_data);
            return Generate(id, buffer.ToArray());
        }
    }
    internal static class ExternalDataSerializerHelper
    {
        internal static void Serialize(this IExternalData data, ISectionWriter writer)
        {
            if (data == null)
            {
                return;
            }
            // Both elements go into a child section, which Done closes once they are written.
            ISectionWriter sectionWriter = writer.GetSectionWriter(new SectionObject("ExternalData"));
            sectionWriter.WriteString("Key", data.ID);
            sectionWriter.WriteStream("Data", data.GetData());
            sectionWriter.Done();
        }

        internal static IExternalData Deserialize(ISectionReader reader)
        {
            long num;
            IElement element = reader.GetElement("ExternalData", 0L, out num);
            // An element that exists but is not a section is treated the same as a missing one.
            if (element == null || element.Type != DataTypes.TypeSection)
            {
                return null;
            }
            ISectionReader sectionReader = element.ReadSection();
            string key = sectionReader.GetElement("Key", 0L, out num).ReadString();
            // The Data element is read as a list of bytes and copied into a new array.
            byte[] array = SerializableObjectUtilities.ReadList<byte>(sectionReader.GetElement("Data", 0L, out num)).ToArray<byte>();
            return ExternalData.Generate(key, array);
        }
    }
}
