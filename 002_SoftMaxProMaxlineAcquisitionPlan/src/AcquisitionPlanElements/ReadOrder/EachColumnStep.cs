/*
 * Defines the step that opens a column-ordered iteration. It is flagged as an iteration start and
 * owns a plate-type step followed by a read-area step as children. On insertion it creates its own
 * settings and writes the read order given at construction into the editor's MoreSettings. It then
 * inserts each child against the same view model, in list order.
 */
using System.Collections.Generic;
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    using ReadOrder = SoftMaxPro.Readers.SettingsModel.ReadOrder;

    /// <summary>
    /// Represents the Column-wise Read order mode: Column X : Wavelengths{w1...wn} : Plates : Wells
    /// </summary>
    internal class EachColumnStep : BaseMaxlineStep
    {
        /// <summary>
        /// One static ColumnReadOrderElement serves as the plan element of every EachColumnStep.
        /// </summary>
        private static readonly ColumnReadOrderElement Element = new ColumnReadOrderElement();
        private readonly List<BaseMaxlineStep> _readOrderChildSteps;
        private IStepSettings _eachReadOrderStepSetting;
        /// <summary>
        /// Fixed at construction and applied to the editor settings on each ApplyInsert.
        /// </summary>
        private readonly ReadOrder _readOrder;

        /// <summary>
        /// Represents the Column-wise Read order mode: Column X : Wavelengths{w1...wn} : Plates : Wells
        /// </summary>
        internal EachColumnStep(ReadOrder readOrder)
            : base(Element)
        {
            _readOrder = readOrder;
            IsIterationStart = true;
            _readOrderChildSteps = new List<BaseMaxlineStep>
            {
                new PlateTypeStep(),
                new ReadAreaStep(),
            };
            // The base ChildSteps refers to the same list kept privately for ApplyInsert.
            ChildSteps = _readOrderChildSteps;
        }

        public override IStepSettings GetSettings()
        {
            return _eachReadOrderStepSetting;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _eachReadOrderStepSetting = new EachColumnStepSetting();
            // Changes the editor's settings model directly, not a copy held by this step.
            settingsPaneViewModel.Settings.MoreSettings.ReadOrder = _readOrder;
            foreach (var readOrderChildStep in _readOrderChildSteps)
            {
                // Results of the child inserts are ignored.
                readOrderChildStep.ApplyInsert(settingsPaneViewModel);
            }

            // Reports false even though settings were created and children inserted, whereas the
            // other steps here report true.
            return false;
        }

    }
}
