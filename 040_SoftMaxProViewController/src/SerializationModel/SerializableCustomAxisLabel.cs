/*
 * Copies a custom axis label's name, alias, axis type and data value between the label and its
 * serializable form. The label's CustomName is stored under the serializable AliasName.
 */
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public class SerializableCustomAxisLabel
    {
        /// <summary>
        /// This direction has no null check, so both arguments must be non-null.
        /// </summary>
        public static void CopyToSerializableProperties(CustomAxisLabel customAxisLabel, SerializableCustomAxisLabelData serializableCustomXAxisLabel)
        {
            serializableCustomXAxisLabel.Name = customAxisLabel.Name;
            serializableCustomXAxisLabel.AliasName =customAxisLabel.CustomName;
            serializableCustomXAxisLabel.AxisTypeData = customAxisLabel.AxisType;
            serializableCustomXAxisLabel.DataValue = customAxisLabel.DataValue;
        }

        /// <summary>
        /// A null target label makes this a no-op. The source is not checked for null.
        /// </summary>
        internal static void CopyFromDeserializedProperties(SerializableCustomAxisLabelData serializableCustomXAxisLabel, CustomAxisLabel customAxisLabel)
        {
            if (customAxisLabel == null) return;
            customAxisLabel.Name = serializableCustomXAxisLabel.Name;
            customAxisLabel.CustomName = serializableCustomXAxisLabel.AliasName;
            customAxisLabel.DataValue = serializableCustomXAxisLabel.DataValue;
            customAxisLabel.AxisType = serializableCustomXAxisLabel.AxisTypeData;
        }
    }
}
