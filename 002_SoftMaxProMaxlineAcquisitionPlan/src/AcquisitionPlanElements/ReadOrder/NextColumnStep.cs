using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    /// <summary>
    /// Represents the Column-wise Read order mode: Column X : Wavelengths{w1...wn} : Plates : Wells
    /// </summary>
    internal class NextColumnStep : BaseMaxlineStep
    {
        /// <summary>
        /// Shares the column element, so it shows the same icon and text as EachColumnStep.
        /// </summary>
        private static readonly ColumnReadOrderElement Element = new ColumnReadOrderElement();
        private IStepSettings _nextColumnStepSettings;

        /// <summary>
        /// Represents the Column-wise Read order mode: Column X : Wavelengths{w1...wn} : Plates : Wells
        /// </summary>
        internal NextColumnStep()
            : base(Element)
        {
            // Closes the iteration opened by EachColumnStep.
            IsIterationEnd = true;
        }

        public override IStepSettings GetSettings()
        {
            // Null until ApplyInsert has run.
            return _nextColumnStepSettings;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // The summary reads the read order now, so the column step should be inserted first.
            _nextColumnStepSettings = new NextColumnStepSettings(settingsPaneViewModel);
            return true;
        }

    }
}
