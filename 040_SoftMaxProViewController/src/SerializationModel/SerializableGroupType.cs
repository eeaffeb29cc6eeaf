/*
 * Saves a group type's name and a serialized record for each of its groups. The records are
 * appended to data.SerializedGroups in the order type.Groups enumerates them, and entries already
 * in that collection are kept.
 */
using GALRARIX.PlateMapModel;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableGroupType
    {
        internal static void CopyToSerializableProperties(GroupType type, SerializableGroupTypeData data)
        {
            data.TypeName = type.TypeName;

            foreach (Group item in type.Groups)
            {
                SerializableGroupData serializedGroup = new SerializableGroupData();
                SerializableGroup.CopyToSerializableProperties(item, serializedGroup);
                data.SerializedGroups.Add(serializedGroup);
            }
        }
    }
}
