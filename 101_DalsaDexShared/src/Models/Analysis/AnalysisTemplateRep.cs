/*
 * Extends the analysis template with Defaults, Lovs, Items, Targets, Segmentations and
 * measurements, and keeps a saved and a pending value for the cell segmentation flag. Setting
 * CellSegmentation seeds CellSegmentationCurrent only while it is null, edits go to the Current
 * property, and SaveAndResetCurrentValues commits each pending value and clears it, cascading into
 * Defaults, Items, Targets and both measurement collections. SetTitleFieldsIfNotAssisned fills
 * empty measurement titles from their ids.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class AnalysisTemplateRep : AnalysisTemplateBase
    {
        public AnalysisTemplateRep()
        {
        }

        /// <summary>
        /// Collections are assigned by reference, so the copy and src share them; CellSegmentation
        /// goes through its setter, which seeds the copy's CellSegmentationCurrent from src's saved
        /// value, not from src's pending one.
        /// </summary>
        public AnalysisTemplateRep(AnalysisTemplateRep src) : base(src)
        {
            Defaults = src.Defaults;
            Lovs = src.Lovs;
            Items = src.Items;
            Targets = src.Targets;
            Segmentations = src.Segmentations;
            CellMeasurements = src.CellMeasurements;
            SummaryMeasurements = src.SummaryMeasurements;
            CellSegmentation = src.CellSegmentation;
        }

        #region Properties
        [JsonProperty(Order = 70)]
        public ICollection<UiItem> Defaults { get; set; }

        [JsonProperty(Order = 80)]
        public Dictionary<string, ICollection<IdTitlePair>> Lovs { get; set; }

        [JsonProperty(Order = 90)]
        public ICollection<UiItem> Items { get; set; }

        [JsonProperty(Order = 100)]
        public ICollection<UiTargetItem> Targets { get; set; }

        [JsonProperty(Order = 110)]
        public ICollection<SegmentationItem> Segmentations { get; set; }

        [JsonProperty(Order = 115)]
        public ICollection<CellMeasurement> CellMeasurements { get; set; }

        [JsonProperty(Order = 120)]
        public ICollection<SummaryMeasurement> SummaryMeasurements { get; set; }

        /// <summary>
        /// Pending value; null means nothing has been seeded since the last save. Order 130 writes
        /// it before CellSegmentation, so when that text is read back in order, the pending value
        /// is set first and the setter keeps it.
        /// </summary>
        [JsonProperty(Order = 130)]
        public bool? CellSegmentationCurrent { get; set; }

        [JsonProperty(Order = 140)]
        public bool CellSegmentation
        {
            get { return _cellSegmentation; }

            set {
                _cellSegmentation = value;

                // Only the first assignment after a reset seeds the pending value; later ones
                // change the saved value alone. Example: with Current null, setting true gives
                // saved true and Current true; setting false then gives saved false while Current
                // stays true.
                if (!CellSegmentationCurrent.HasValue)
                {
                    CellSegmentationCurrent = _cellSegmentation;
                }
            }
        }

        #endregion

        #region Private
        private bool _cellSegmentation;
        #endregion

        #region Public methods
        /// <summary>
        /// Null collections are skipped, and Segmentations and Lovs are left as they are. Example:
        /// saved true and Current false become saved false and Current null, so the next
        /// CellSegmentation assignment seeds it again.
        /// </summary>
        public void SaveAndResetCurrentValues()
        {
            if (CellSegmentationCurrent.HasValue)
            {
                _cellSegmentation = (bool)CellSegmentationCurrent;
                CellSegmentationCurrent = null;
            }

            if (Defaults != null)
            {
                foreach (UiItem defaultItem in Defaults)
                {
                    defaultItem.SaveAndReset();
                }
            }

            if (Items != null)
            {
                foreach (UiItem item in Items)
                {
                    item.SaveAndReset();
                }
            }

            if (Targets != null)
            {
                foreach (UiTargetItem target in Targets)
                {
                    target.SaveAndReset();
                }
            }

            if (CellMeasurements != null)
            {
                foreach (CellMeasurement measurement in CellMeasurements)
                {
                    measurement.SaveAndReset();
                }
            }

            if (SummaryMeasurements != null)
            {
                foreach (SummaryMeasurement measurement in SummaryMeasurements)
                {
                    measurement.SaveAndReset();
                }
            }
        }

        /// <summary>
        /// Only CellMeasurements and SummaryMeasurements get titles filled; null collections are
        /// skipped.
        /// </summary>
        public void SetTitleFieldsIfNotAssisned()
        {
            if (CellMeasurements != null)
            {
                foreach (CellMeasurement measurement in CellMeasurements)
                {
                    measurement.SetTitle();
                }
            }

            if (SummaryMeasurements != null)
            {
                foreach (SummaryMeasurement measurement in SummaryMeasurements)
                {
                    measurement.SetTitle();
                }
            }
        }
        #endregion
    }
}
