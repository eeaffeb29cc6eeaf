/*
 * Numeric UI setting with a saved Value and a pending ValueCurrent, plus id, title, type, Lov and
 * Min and Max bounds. Setting Value seeds the pending value, and SaveAndReset commits it.
 */
using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Models.Analysis
{
	[Serializable]
    public class UiItem
    {
        [JsonProperty(Order = 0)]
        public string Id { get; set; }

        [JsonProperty(Order = 1)]
        public string Title { get; set; }

        [JsonProperty(Order = 2)]
        public string Type { get; set; }

        [JsonProperty(Order = 3)]
        public double? ValueCurrent { get; set; }

        double _value;        
        [JsonProperty(Order = 4)]
        public double Value
        {
            get { return _value; }
            // Value fills ValueCurrent only when no pending value exists. For example, setting
            // Value to 5 with ValueCurrent null gives ValueCurrent 5, but an existing ValueCurrent
            // of 3 is kept.
            set
            {
                _value = value;

                if (!ValueCurrent.HasValue)
                    ValueCurrent = _value;
            }
        }

        [JsonProperty(Order = 5)]
        public string Lov { get; set; }
        [JsonProperty(Order = 6)]
        public double Min { get; set; }
        [JsonProperty(Order = 7)]
        public double Max { get; set; }

        /// <summary>
        /// Writes the backing field directly rather than through the setter, so clearing
        /// ValueCurrent is not undone by re-seeding. For example, Value 5 with ValueCurrent 7
        /// becomes Value 7 with ValueCurrent null. When nothing is pending, nothing changes.
        /// </summary>
        public void SaveAndReset()
        {
            if (ValueCurrent != null)
            {
                _value = ValueCurrent.Value;
                ValueCurrent = null;
            }
        }
    }
}
