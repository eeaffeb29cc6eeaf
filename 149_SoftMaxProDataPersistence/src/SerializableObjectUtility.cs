using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Writes the item with no description; it is read back by position.
        /// </summary>
        public static void WriteItem(this ISectionWriter sectionWriter, object item)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, item, string.Empty);
        }

        /// <summary>
        /// Writes the list with no description; it is read back by position.
        /// </summary>
        public static void WriteList<T>(this ISectionWriter sectionWriter, IEnumerable<T> valuesList)
        {
            SerializableObjectUtilities.WriteList(sectionWriter, valuesList, string.Empty);
        }

        /// <summary>
        /// Reads the bytes of a list element.
        /// </summary>
        public static byte[] ReadBytes(this IElement rootListElement)
        {
            return SerializableObjectUtilities.ReadBytes(rootListElement);
        }

        /// <summary>
        /// Reads the item as the given concrete type.
        /// </summary>
        public static T ReadItemOfParticularType<T>(this IElement rootElement, Type itemType)
        {
            return SerializableObjectUtilities.ReadItemOfParticularType<T>(rootElement, itemType);
        }
    }
}
