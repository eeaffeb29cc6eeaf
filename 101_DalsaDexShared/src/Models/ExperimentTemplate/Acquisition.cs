/*
 * Ties one acquisition to an acquisition template and its chosen stains, TL devices, objectives,
 * autofocus ranges and analysis changes, keyed by a token id. Both template constructors take a
 * supplied token or else create a new GUID string.
 */
using DalsaDex.Shared.Helpers;
using DalsaDex.Shared.Models.Library;
using DalsaDex.Shared.Models.Analysis;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Data = DalsaDex.Shared.Models.ExperimentTemplate;
using LibraryData = DalsaDex.Shared.Models.Library;
using LabwarData = DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    [Serializable]
    public sealed class Acquisition
    {
        #region Public Methods
        public Acquisition()
        {
        }

        public Acquisition(AcquisitionRep template, string tokenId = null)
        {
            AcquisitionTokenId = tokenId ?? Guid.NewGuid().ToString();
            Template = template;
        }

        /// <summary>
        /// A null template yields an acquisition that holds only a token. AutofocusRanges and
        /// AnalysisTemplateChanges are not copied, and the copied collections are shared by
        /// reference with the source.
        /// </summary>
        public Acquisition(Acquisition template, string tokenId = null)
        {
            AcquisitionTokenId = tokenId ?? Guid.NewGuid().ToString();
            if (template != null)
            {
                Template = template.Template;
                Stains = template.Stains;
                Tls = template.Tls;
                Objectives = template.Objectives;
                Editable = template.Editable;
            }
        }
        #endregion

        #region Properties
        public string AcquisitionTokenId { get; set; }
        public AcquisitionRep Template { get; set; }
        public ICollection<StainBaseModel> Stains { get; set; }
        public ICollection<TlDeviceModel> Tls { get; set; }
        public ICollection<ObjectiveModel> Objectives { get; set; }
        public ICollection<AutofocusRangeModel> AutofocusRanges { get; set; }
        public bool Editable { get; set; }
        /// <summary>
        /// Read and written under the JSON name "analysis" instead of the property name.
        /// </summary>
        [JsonProperty("analysis")]
        public AnalysisTemplateChanges AnalysisTemplateChanges { get; set; }
        #endregion
    }
}
