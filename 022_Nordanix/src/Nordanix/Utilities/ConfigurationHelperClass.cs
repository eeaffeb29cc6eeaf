/*
 * Static helpers that read and write attributes of configuration XML nodes.
 */
using System;
using System.Xml;

namespace Nordanix.Utilities
{
    public class ConfigurationHelperClass
    {
        public static string GetAttribute(XmlAttributeCollection attrs, string name)
        { 
            if (attrs == null || name == string.Empty) 
                return string.Empty;

            foreach (XmlAttribute a in attrs) 
            {
                // Names match ignoring case, so "Ref" also finds "ref". A missing attribute or a
                // null collection gives an empty string.
                if (a.Name.ToLower() == name.ToLower()) 
                    return a.Value;				
            }
            return string.Empty;            
        }

        public static void SetAttribute(XmlNode node, string name, string text) 
        {
            if (node == null || name == string.Empty || text == string.Empty)
                return;

            XmlNode n=node.OwnerDocument.CreateNode(XmlNodeType.Attribute, name, null);
            n.Value=text;
            // SetNamedItem replaces any attribute of the same name instead of adding a second one.
            node.Attributes.SetNamedItem(n); 
        }
    }
}
