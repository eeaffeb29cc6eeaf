using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// This helper returns default(T) when the named element is missing, so optional or newer items
    /// can be read from older files without throwing.
    /// </summary>
    public static class SerializableObjectUtility
    {
        /// <summary>
        /// Reads the item.
        /// </summary>
        /// <typeparam name="T">Type of the serialized object.</typeparam>
        /// <param name="sectionReader">The section reader.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns>the serialized object.</returns>
        public static T ReadItem<T>(this ISectionReader sectionReader, string elementName)
        {
            // last_index is ignored since we only expect one element to be returned in this case
            long lastIndex;
            var serializableObject = sectionReader.GetElement(elementName, 0, out lastIndex);
            return serializableObject == null ? default(T) : serializableObject.ReadItem<T>();
        }
    }
}
