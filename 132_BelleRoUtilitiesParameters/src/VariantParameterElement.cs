using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// Helper class functionality for serializing/deSerializing a parameter whose
    /// type is not known at design time, only at run time.
    /// </summary>
    static class VariantParameterElement
    {
        // Local attribute keys.
        private const string _ItemAssemblyAttribute = "itemAssembly";
        private const string _ItemTypeAttribute = "itemType";
        private const string _ItemIDAttribute = "id";

        /// <summary>
        /// Create a parameter object from its xml representation.
        /// </summary>
        /// <param name="element">The xml element to use to create the object.</param>
        /// <returns>The de-serialized object, or null if unsuccessful.</returns>
        public static IXmlSerializable FromXml(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // See if we have a valid type name that we can create the item with.
            IXmlSerializable result = null;
            var itemAssembly = element.Attribute(_ItemAssemblyAttribute);
            var itemType = element.Attribute(_ItemTypeAttribute);

            // Only assemblies already loaded into the current domain are searched; nothing is
            // loaded on demand, so a type from an assembly that is not loaded yet gives null.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                // The element must carry both itemAssembly and itemType; if either is missing,
                // reading its Value throws.
                if (assembly.FullName == itemAssembly.Value)
                {
                    // We have found the appropriate assembly; only parameter types are created.
                    Type type = assembly.GetType(itemType.Value, false);
                    // Types that cannot be found or cannot be created are skipped, so the result
                    // stays null and no exception is raised.
                    if (type == null || type.IsAbstract || !typeof(IXmlSerializable).IsAssignableFrom(type))
                    {
                        continue;
                    }

                    // Requires a public parameterless constructor; a type without one makes this
                    // call throw.
                    object o = Activator.CreateInstance(type);
                    var itemInstance = o as IXmlSerializable;

                    if (itemInstance != null)
                    {
                        // We have a valid instance of the item in question, deserialize it
                        var parameterElement = element.Element("parameterItem");
                        // The loop continues after a match, so a later matching assembly with the
                        // same full name would replace the result.
                        if (parameterElement != null)
                        {
                            var idElement = parameterElement.Attribute(_ItemIDAttribute);
                            if (null == idElement)
                            {
                                throw new FileFormatException("Parameter id attribute is missing");
                            }
                            itemInstance.FromXml(parameterElement, idElement.Value);
                            result = itemInstance;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Serialize the parameter object to an xml output stream.
        /// </summary>
        /// <param name="item">The parameter item to serialize.</param>
        /// <param name="elementTypeTag">The tag in the current output context in which to serialize.</param>
        /// <param name="xmlWriter">The stream to which the xml is output.</param>
        public static void ToXml(IXmlSerializable item, string elementTypeTag, XmlWriter xmlWriter)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (elementTypeTag == null)
            {
                throw new ArgumentNullException("elementTypeTag");
            }
            if (string.IsNullOrEmpty(elementTypeTag))
            {
                throw new ArgumentException("elementTypeTag must not be null or empty");
            }

            Type t = item.GetType();

            // The assembly and type names written here are the ones FromXml above looks for, so
            // this method and that one must keep the same attribute keys.
            xmlWriter.WriteStartElement(elementTypeTag);
            xmlWriter.WriteAttributeString(_ItemAssemblyAttribute, t.Assembly.FullName);
            xmlWriter.WriteAttributeString(_ItemTypeAttribute, t.FullName);
            item.ToXml(xmlWriter);
            xmlWriter.WriteEndElement();
        }
    }
}
