/*
 * Copies a sample description's name and unit to and from its serialized record.
 */
using GALRARIX.PlateMapModel;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableSampleDescription
    {
        /// <summary>
        /// A null description leaves the record as it was.
        /// </summary>
        internal static void CopyToSerializableProperties(SampleDescription description, SerializableSampleDescriptionData data)
        {
            if (description != null)
            {
                data.Name = description.Name;
                data.Unit = description.Unit;
            }            
        }

        /// <summary>
        /// This direction has no null check, so sampleDescription must exist.
        /// </summary>
        internal static void CopyFromDeserializedProperties(SerializableSampleDescriptionData data, SampleDescription sampleDescription)
        {
            sampleDescription.Name = data.Name;
            sampleDescription.Unit = data.Unit;
        }
    }
}
