/*
 * Holds a display string plus a set of header-to-value tooltip entries that can be added one at a
 * time or in bulk and read back as key/value pairs.
 */
using System.Collections.Generic;

namespace SoftMaxPro.ViewController
{
    public class DataAndToolTip
    {
        private readonly Dictionary<string, string> _toolTipData;

        public DataAndToolTip()
        {
            _toolTipData = new Dictionary<string, string>();
            Data = string.Empty;
        }
     
        public string Data { get; set; }       

        /// <summary>
        /// Upsert: if the header already exists its value is replaced, so each header appears once
        /// and the latest value wins.
        /// </summary>
        public void AddToolTipData(string header, string value)  
        {
            if (_toolTipData.ContainsKey(header))
                _toolTipData[header] = value;
            else
                _toolTipData.Add(header, value);
        }

        /// <summary>
        /// Feeds each pair through the single-entry overload, so a header repeated in the input
        /// keeps only its last value.
        /// </summary>
        public void AddToolTipData(IEnumerable<KeyValuePair<string, string>> data) 
        {
            foreach (var d in data)
            {
                AddToolTipData(d.Key, d.Value);  
            }
        }

        /// <summary>
        /// Returns the internal dictionary itself, so changes made through the returned collection
        /// affect this object.
        /// </summary>
        public ICollection<KeyValuePair<string, string>> GetToolTipDictionary() 
        {
            return _toolTipData;
        }      
    }
}
