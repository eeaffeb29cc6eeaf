/*
 * Pairs an operation identifier with that operation's configuration string and stores both as two
 * items in a fixed order. It reads them back by position, and two instances are equal when both
 * strings match. The abstract base class beneath it gives every settings class a default that
 * reads nothing, writes nothing, and reports a version number derived from an assembly.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ParadigmPlugIn.Properties;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ExternalDataOperationSerializedConfig : SerializableObjectImp, ICloneable
    {

        public ExternalDataOperationSerializedConfig()
        {
            // Empty strings rather than null keep GetHashCode, which calls GetHashCode on both
            // strings, from throwing for a default-constructed instance.
            OperationId = string.Empty;
            OperationConfiguration = string.Empty;
        }

        public ExternalDataOperationSerializedConfig(string operationId, string operationConfiguration)
        {
            OperationId = operationId;
            OperationConfiguration = operationConfiguration;
        }

        /// <summary>
        /// The identifier can change only through a constructor or Deserialize, so it stays stable
        /// while the object serves as a lookup key in a settings list.
        /// </summary>
        public string OperationId { get; private set; }

        public string OperationConfiguration { get; set; }

        public object Clone()
        {
            return new ExternalDataOperationSerializedConfig(OperationId, OperationConfiguration);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Items are taken by position, not by name: the first element is the identifier and
            // the next is the configuration, so this order must match the write order in
            // Serialize.
            OperationId = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
            OperationConfiguration = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            return true;
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, OperationId, "OperationId");
            SerializableObjectUtilities.WriteItem(sectionWriter, OperationConfiguration, "OperationConfiguration");

        }

        public override bool Equals(object obj)
        {
            var o = obj as ExternalDataOperationSerializedConfig;
            if (o == null)
            {
                return false;
            }
            // The static string.Equals treats two nulls as equal and one null as unequal without
            // throwing.
            return string.Equals(OperationId, o.OperationId) && string.Equals(OperationConfiguration, o.OperationConfiguration);
        }

        public override int GetHashCode()
        {
            // Equal instances combine identical string hashes, so they always give the same XOR
            // result.
            return OperationId.GetHashCode() ^ OperationConfiguration.GetHashCode();
        }
    }

    public abstract class SerializableObjectImp : ISerializableObject
    {
        /// <summary>
        /// Uses info in <paramref name="sectionReader"/> to deserialize this object.
        /// </summary>
        public virtual bool Deserialize(ISectionReader sectionReader)
        {
            // Returning false means nothing was consumed, and ShakeSettingsWrapper.Deserialize
            // then reads its own data starting from the first element instead of the next one.
            return false;
        }

        /// <summary>
        /// Uses info in <paramref name="sectionWriter"/> to serialize this object.
        /// </summary>
        public virtual void Serialize(ISectionWriter sectionWriter)
        {
        }
        public int Version
        {
            get
            {
                // The version comes from the assembly that declares the runtime type, so a
                // subclass in another assembly reports that assembly's number.
                return GALRARIX.Utilities.SerializationUtilities.VersionNumber(this.GetType().Assembly);
            }
        }
    }
}
