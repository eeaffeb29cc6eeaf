using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelleRo.PersistentStorage
{
    /// <summary>
    /// Maps obsolete type names found in stored configurations to their current names.
    /// </summary>
    internal static class TransformData
    {
        /// <summary>
        /// Replaces obsolete type names in the supplied configuration tree.
        /// </summary>
        /// <param name="configurationTree">The configuration tree to transform.</param>
        /// <returns>Returns the transformed configuration tree.</returns>
        public static XElement Transform(XElement configurationTree)
        {
            // Only here are parameterItem elements searched at any depth, because they sit inside
            // General and Specific wrappers. TypeConfiguration and TypeParameter are matched only
            // as direct children of the tree passed in.
            _TransformDescendantAttributes(configurationTree, "parameterItem", "itemType");
            _TransformAttributes(configurationTree, "TypeConfiguration", "Type");
            _TransformAttributes(configurationTree, "TypeParameter", "Type");
            return configurationTree;
        }

        /// <summary>
        /// Replaces every key of the map found in the attribute value with its mapped value.
        /// </summary>
        /// <param name="attribute">The attribute to update.</param>
        /// <param name="map">The map of obsolete to current names.</param>
        private static void _Mapping(XAttribute attribute, Dictionary<string, string> map)
        {
            // Every key that occurs in the value is replaced in turn, so a later key can match
            // text an earlier replacement produced. Keys are not anchored, so a key also matches
            // in the middle of a longer name or inside a generic argument list.
            foreach (var pair in map)
            {
                if (attribute.Value.Contains(pair.Key))
                {
                    attribute.Value = attribute.Value.Replace(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Transforms the named attributes of the direct child elements with the supplied name.
        /// </summary>
        /// <param name="tree">The tree to transform.</param>
        /// <param name="elementName">The name of the elements to look at.</param>
        /// <param name="attributeName">The name of the attributes to transform.</param>
        private static void _TransformAttributes(XContainer tree, string elementName, string attributeName)
        {
            // The query is lazy and only filters; it selects attributes and changes their values
            // but never adds or removes nodes, so enumerating it while _Mapping edits values does
            // not alter the sequence.
            var attributes = tree.Elements(elementName)
                                 .SelectMany(x => x.Attributes())
                                 .Where(x => x.Name == attributeName);

            foreach (var attribute in attributes)
            {
                // Specific names are rewritten both before and after the namespace prefixes, so
                // entries in s_map_specific that still use an old prefix, such as BelleRo.ParisLogic
                // or BelleRo.AcquisitionSubsystem, match before the namespace pass changes that text,
                // and entries using a current prefix match afterwards.
                _Mapping(attribute, s_map_specific);
                _Mapping(attribute, s_map_namespace);
                _Mapping(attribute, s_map_specific);
            }
        }

        /// <summary>
        /// Transforms the named attributes of all descendant elements with the supplied name.
        /// </summary>
        /// <param name="tree">The tree to transform.</param>
        /// <param name="elementName">The name of the elements to look at.</param>
        /// <param name="attributeName">The name of the attributes to transform.</param>
        private static void _TransformDescendantAttributes(XContainer tree, string elementName, string attributeName)
        {
            // Descendants also finds parameterItem elements nested inside other parameterItem
            // elements, so each stored parameter tree is rewritten in full.
            var attributes = tree.Descendants(elementName)
                                 .SelectMany(x => x.Attributes())
                                 .Where(x => x.Name == attributeName);

            foreach (var attribute in attributes)
            {
                _Mapping(attribute, s_map_namespace);
                _Mapping(attribute, s_map_specific);
            }
        }

        /// <summary>
        /// Full type names, including generic forms written with the backtick arity and a bracketed
        /// argument, that map onto a different current type rather than a new namespace. Several
        /// old protocol types collapse onto one target.
        /// </summary>
        private static readonly Dictionary<string, string> s_map_specific = new Dictionary<string, string>
        {
            { "BelleRo.ParisLogic.TransformSettingsCollection", "BelleRo.NX.Logic.TransformSettings" },
            { "BelleRo.AcquisitionSubsystem.AcquisitionProtocol", "BelleRo.Acquisition.ProtocolManager" },
            { "BelleRo.Acquisition.AcquisitionProtocol", "BelleRo.Acquisition.ProtocolManager" },
            { "BelleRo.Acquisition.MultidimensionalProtocol", "BelleRo.Acquisition.ProtocolManager" },
            { "BelleRo.Acquisition.FrapProtocol", "BelleRo.Acquisition.ProtocolManager" },
            { "BelleRo.Acquisition.InteractiveProtocol", "BelleRo.Acquisition.ProtocolManager" },
            { "BelleRo.Acquisition.HighSpeedAcquisitionRunner", "BelleRo.Acquisition.ProtocolManager" },
            { "BelleRo.Utilities.Parameters.SelectableCollectionParameter`1[BelleRo.Acquisition.IlluminationSetting]", "BelleRo.Acquisition.IlluminationSettingCollection" },
            { "BelleRo.Utilities.Parameters.SelectableCollectionParameter`1[BelleRo.Acquisition.MagnificationSetting]", "BelleRo.Acquisition.MagnificationSettingCollection" },
            { "BelleRo.Utilities.Parameters.SelectableCollectionParameter`1[BelleRo.Acquisition.HardwareSetting]", "BelleRo.Acquisition.HardwareSettingCollection" }
        };

        /// <summary>
        /// Namespace prefixes with their trailing dot, so that a longer namespace sharing the same
        /// start is not rewritten by accident.
        /// </summary>
        private static readonly Dictionary<string, string> s_map_namespace = new Dictionary<string, string>
        {
            { "BelleRo.ParameterUtilities.", "BelleRo.Utilities.Parameters." },
            { "BelleRo.TransformEngine.", "BelleRo.ImageAnalysis.Core." },
            { "BelleRo.Transforms.", "BelleRo.ImageAnalysis.Transforms." },
            { "BelleRo.AcquisitionSubsystem.", "BelleRo.Acquisition." },
            { "BelleRo.ParisLogic.", "BelleRo.NX.Logic." },
            { "BelleRo.ParisViewModel.", "BelleRo.NX.ViewModel." },
            { "BelleRo.UemSubsystem.", "BelleRo.PersistentStorage." },
            { "BelleRo.UEM.", "BelleRo.PersistentStorage." }
        };
    }
}
