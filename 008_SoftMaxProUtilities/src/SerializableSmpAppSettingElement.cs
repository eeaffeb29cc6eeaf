using System.Xml.Serialization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Simple xml serializable class to write and read a Setting Element for SoftMaxPro.
    /// </summary>
    public class SerializableSmpAppSettingElement
    {
        /// <summary>
        /// Initializes a new instance of the SerializableSmpAppSettingElement class.
        /// </summary>
        public SerializableSmpAppSettingElement()
        {           
        }

        /// <summary>
        /// Initializes a new instance of the SerializableSmpAppSettingElement class.
        /// </summary>
        /// <param name="key">Setting element key</param>
        /// <param name="value">Setting element value</param>
        public SerializableSmpAppSettingElement(string key, string value)
        {
            // XmlSerializer uses the parameterless constructor and attribute setters instead; this
            // one is for code.
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Gets or sets the Setting key
        /// </summary>
        [XmlAttribute]
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the Setting value
        /// </summary>
        [XmlAttribute]
        public string Value { get; set; }
    }
}
