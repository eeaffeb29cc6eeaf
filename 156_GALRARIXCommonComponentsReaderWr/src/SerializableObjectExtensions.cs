/*
 * Each method passes its receiver and arguments unchanged to the SerializableObjectUtilities
 * method of the same name and returns its result. It adds no checks, state or conversions, so what
 * happens on empty, null or malformed input is decided by that helper.
 */
using System;
using System.Collections.Generic;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// Extension forms of the SerializableObjectUtilities helpers, so serializable objects can
    /// write "sectionWriter.WriteItem(value, name)" and read "sectionReader.GetNext().ReadItem&lt;T&gt;()".
    /// </summary>
    public static class SerializableObjectExtensions
    {
        #region Write Extensions

        /// <summary>
        /// WriteItem and WriteList let the description be left out, while WriteListItem needs one
        /// at every call.
        /// </summary>
        public static void WriteItem(this ISectionWriter sectionWriter, object item, string description = "")
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, item, description);
        }

        public static void WriteListItem<T>(this ISectionWriter sectionWriter, IEnumerable<T> item, string description)
        {
            SerializableObjectUtilities.WriteListItem(sectionWriter, item, description);
        }

        public static void WriteList<T>(this ISectionWriter sectionWriter, IEnumerable<T> valuesList, string description = "")
        {
            SerializableObjectUtilities.WriteList(sectionWriter, valuesList, description);
        }

        #endregion Write Extensions

        #region Read Extensions

        public static T ReadItem<T>(this IElement rootElement)
        {
            return SerializableObjectUtilities.ReadItem<T>(rootElement);
        }

        public static T ReadItemOfParticularType<T>(this IElement rootElement, Type itemType)
        {
            return SerializableObjectUtilities.ReadItemOfParticularType<T>(rootElement, itemType);
        }

        /// <summary>
        /// Unlike the ReadList forms, this takes no type argument, and its declared result is a
        /// double array.
        /// </summary>
        public static double[] ReadListItem(this IElement rootElement)
        {
            return SerializableObjectUtilities.ReadListItem(rootElement);
        }

        /// <summary>
        /// This overload returns a new sequence, the next one fills a collection the caller
        /// supplies, and the third also takes the collection type as a type argument.
        /// </summary>
        public static IEnumerable<TElementtype> ReadList<TElementtype>(this IElement rootListElement)
        {
            return SerializableObjectUtilities.ReadList<TElementtype>(rootListElement);
        }

        public static void ReadList<TElementtype>(this IElement rootListElement, ICollection<TElementtype> list)
        {
            SerializableObjectUtilities.ReadList(rootListElement, list);
        }

        public static ICollection<TElementtype> ReadList<TCollectiontype, TElementtype>(this IElement rootListElement)
        {
            return SerializableObjectUtilities.ReadList<TCollectiontype, TElementtype>(rootListElement);
        }

        /// <summary>
        /// Both type arguments go through unchanged to the helper, which alone decides how they are
        /// used.
        /// </summary>
        public static ICollection<TCollectionElement> ReadItemList<TCollectionElement, TElementImplementation>(this IElement rootListElement)
        {
            return SerializableObjectUtilities.ReadItemList<TCollectionElement, TElementImplementation>(rootListElement);
        }

        public static byte[] ReadBytes(this IElement rootListElement)
        {
            return SerializableObjectUtilities.ReadBytes(rootListElement);
        }

        #endregion Read Extensions
    }
}
