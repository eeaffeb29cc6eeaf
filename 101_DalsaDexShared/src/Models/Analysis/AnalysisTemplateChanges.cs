/*
 * Sealed set of edits to an analysis template: the cell segmentation flag, changed numeric values,
 * changed selections and targets, keyed by id.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public sealed class AnalysisTemplateChanges
    {
        public bool CellSegmentation { get; set; }
        public IEnumerable<IdValuePairDouble> ChangedValues { get; set; }
        public IEnumerable<IdValuePairBool> ChangedSelections { get; set; }
        public IEnumerable<IdValuePairString> Targets { get; set; }
    }
}
