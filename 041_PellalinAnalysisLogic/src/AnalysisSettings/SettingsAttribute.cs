/*
 * A node in a settings tree: it wraps one attribute for its own name, ID and optional value, and
 * keeps an ordered list of child nodes. Parsers build a root node and add children to it in
 * display order.
 */
using System.Collections.Generic;

namespace Pellalin.Analysis.Logic.AnalysisSettings
{
    internal class SettingsAttribute : ISettingsAttribute
    {
        /// <summary>
        /// The attribute represented by this settings attribute.
        /// </summary>
        private readonly IMeasurementAttribute _attribute;

        /// <summary>
        /// The settings attributes
        /// </summary>
        private readonly List<ISettingsAttribute> _settingAttributes = new List<ISettingsAttribute>();

        internal SettingsAttribute(IMeasurementAttribute attribute)
        {
            _attribute = attribute;
        }

        public string Name
        {
            get
            {
                // A node built with a null attribute reports a null name and ID instead of
                // throwing.
                return _attribute != null ? _attribute.Name : null;
            }
        }

        public string UniqueID
        {
            get
            {
                return _attribute != null ? _attribute.UniqueID : null;
            }
        }

        public void AddAttribute(ISettingsAttribute settingsAttribute)
        {
            // Children keep insertion order, and duplicates are not rejected.
            _settingAttributes.Add(settingsAttribute);
        }

        public IEnumerable<ISettingsAttribute> SubAttributes()
        {
            // The internal list itself is returned, so children added later also show up to a
            // caller still enumerating it.
            return _settingAttributes;
        }

        public IAttributeValue ValueAttribute
        {
            // This is null when the wrapped attribute carries no value, such as a plain
            // MeasurementAttribute.
            get { return _attribute as IAttributeValue; }
        }
    }
}
