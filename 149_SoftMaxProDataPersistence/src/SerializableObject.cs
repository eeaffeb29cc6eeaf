/*
 * Base for the serializable data classes: subclasses supply Serialize and Deserialize, and Version
 * defaults to a number taken from the assembly of the object's runtime type.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

namespace SoftMaxPro.DataPersistence
{
    public abstract class SerializableObject : ISerializableObject
    {
        public abstract void Serialize(ISectionWriter sectionWriter);

        public abstract bool Deserialize(ISectionReader sectionReader);

        public virtual int Version
        {
            get { return SerializationUtilities.VersionNumber(GetType().Assembly); }
        }
    }
}
