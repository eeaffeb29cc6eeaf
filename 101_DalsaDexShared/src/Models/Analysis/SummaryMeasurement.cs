/*
 * Summary measurement with a type, a function name and argument list, a visibility flag, and the
 * same saved and pending selection scheme as cell measurements. The constructor makes it visible
 * and selected without seeding SelectedCurrent. Assigning Selected seeds SelectedCurrent only
 * while it is null, and SaveAndReset copies the pending value into the saved one and clears it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class SummaryMeasurement
    {
        private bool _selected;

        public SummaryMeasurement()
        {
            Visible = true;
            _selected = true;
        }

        [JsonProperty(Order =0)]
        public string Type { get; set; }

        [JsonProperty(Order = 1)]
        public string Id { get; set; }

        [JsonProperty(Order = 2)]
        public string Title { get; set; }

        [JsonProperty(Order = 3)]
        public bool Visible { get; set; }

        [JsonProperty(Order = 4)]
        public bool? SelectedCurrent { get; set; }

        [JsonProperty(Order = 5)]
        public bool Selected
        {
            get => _selected;

            set
            {
                _selected = value;
                if (SelectedCurrent == null)
                {
                    SelectedCurrent = _selected;
                }
            }
        }

        [JsonProperty(Order = 6)]
        public string Func { get; set; }

        [JsonProperty(Order = 7)]
        public IEnumerable<string> Args { get; set; }

        public void SaveAndReset()
        {
            if (SelectedCurrent.HasValue)
            {
                _selected = (bool)SelectedCurrent;
                SelectedCurrent = null;
            }
        }

        /// <summary>
        /// Falls back to Id when Title is null, empty or whitespace, as cell measurements do.
        /// </summary>
        public void SetTitle()
        {
            if (String.IsNullOrWhiteSpace(Title))
            {
                Title = Id;
            }
        }
    }
}
