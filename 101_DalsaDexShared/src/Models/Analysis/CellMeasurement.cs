/*
 * Selectable cell measurement with a saved selection and a pending one. The constructor selects it
 * without seeding SelectedCurrent, the Selected setter seeds SelectedCurrent only while it is
 * null, and SaveAndReset commits the pending value and clears it.
 */
using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class CellMeasurement
    {
        private bool _selected;

        public CellMeasurement()
        {
            _selected = true;
        }

        [JsonProperty(Order = 0)]
        public string Id { get; set; }

        [JsonProperty(Order = 1)]
        public string Title { get; set; }

        [JsonProperty(Order = 2)]
        public bool? SelectedCurrent { get; set; }

        [JsonProperty(Order = 3)]
        public bool Selected
        {
            get => _selected;

            set
            {
                _selected = value;
                if (SelectedCurrent == null)
                {
                    SelectedCurrent = value;
                }
            }
        }

        public void SaveAndReset()
        {
            if (SelectedCurrent.HasValue)
            {
                _selected = (bool)SelectedCurrent;
                SelectedCurrent = null;
            }
        }

        /// <summary>
        /// Title falls back to Id when it is null, empty or whitespace; for example, Title "  "
        /// with Id "area" becomes "area".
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
