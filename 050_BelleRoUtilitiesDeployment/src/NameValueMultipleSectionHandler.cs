/*
 * Turns a configuration section into a NameValueCollection by applying its child elements in
 * document order. An add element appends a value under a key, remove drops a key and clear empties
 * the collection. Any other element, and any comment or text node, is ignored.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Xml.Linq;
using System.Xml;

namespace BelleRo.Utilities.Deployment
{
    /// <summary>
    ///     Handles custom configuration sections that contain "key" "value" static configuration
    ///     values.  Also supports "add", "remove", and "clear" elements.
    /// </summary>
    public class NameValueMultipleSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            var col = new NameValueCollection();
            var list =
                section.ChildNodes.Cast<XmlNode>()
                .Where(n => n.NodeType == XmlNodeType.Element);
            foreach (var node in list)
            {
                switch (node.Name)
                {
                    case "add":
                        // NameValueCollection.Add appends rather than replaces, so repeated add
                        // elements with one key keep every value, and GetValues later returns them
                        // together.
                        col.Add(node.Attributes["key"].Value, node.Attributes["value"].Value);
                        break;
                    case "remove":
                        col.Remove(node.Attributes["key"].Value);
                        break;
                    case "clear":
                        // Only entries added before this element are lost, and add elements after
                        // it still apply.
                        col.Clear();
                        break;
                    default: break;
                }
            }

            return col;
        }
    }
}
