using System.Collections.Generic;
using System.Linq;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    /// <summary>
    ///     Represents a read step and implements <see cref="BaseMaxlineStep" />
    /// </summary>
    public class ReadStep : BaseMaxlineStep
    {
        private IReadTypeElement _readTypeElement;
        private readonly IReadModeElement _readModeElement;

        private ReadStepSettings _readStepSettings;
        private List<BaseMaxlineStep> _childSteps;

        /// <summary>
        ///     Initializes a new instance of <see cref="ReadStep" />
        /// </summary>
        /// <param name="readModeElement"></param>
        internal ReadStep(IReadModeElement readModeElement) : base(readModeElement)
        {
            _readModeElement = readModeElement;
            // An empty list so ApplyReadType can iterate before a read type is set.
            _childSteps = new List<BaseMaxlineStep>();
            ChildSteps = _childSteps;
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="ReadStep" />
        /// </summary>
        /// <param name="readTypeElement"></param>
        /// <param name="readModeElement"></param>
        internal ReadStep(IReadTypeElement readTypeElement, IReadModeElement readModeElement) : base(readModeElement)
        {
            _readTypeElement = readTypeElement;
            _readModeElement = readModeElement;
            _childSteps = new List<BaseMaxlineStep>();
            ChildSteps = _childSteps;
        }

        /// <summary>
        ///     Set the read type for existing read step element
        /// </summary>
        /// <param name="readTypeElement"></param>
        public void SetReadType(IReadTypeElement readTypeElement)
        {
            // Child steps are not rebuilt here; they follow on the next ApplyInsert.
            _readTypeElement = readTypeElement;
        }

        /// <summary>
        ///     Initialize the child steps of the read step
        /// </summary>
        private void InitializeChildSteps()
        {
            // Without both a mode and a type the existing child list is kept unchanged.
            if (_readModeElement == null || _readTypeElement == null)
            {
                return;
            }

            _childSteps = new List<BaseMaxlineStep>();

            // Both lists are fetched before the list is filled; the read type is asked for its
            // steps for this read mode.
            var readTypeChildSteps = _readTypeElement.GetChildSteps(_readModeElement);
            var readModeChildSteps = _readModeElement.GetChildSteps();

            // Order here is the display and apply order: read type step, then read mode steps,
            // then read type steps.
            _childSteps.Add(new ReadTypeStep(_readTypeElement));
            _childSteps.AddRange(readModeChildSteps);
            _childSteps.AddRange(readTypeChildSteps);

            ChildSteps = _childSteps;
        }

        /// <summary>
        ///     Returns the Step Settings for this step
        /// </summary>
        /// <returns></returns>
        public override IStepSettings GetSettings()
        {
            return _readStepSettings;
        }

        /// <summary>
        ///     Does the settings apply to this step.
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        /// <returns></returns>
        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // The mode goes first because the read type lookup and child steps depend on the
            // selected mode.
            ApplyReadMode(settingsPaneViewModel);
            ApplyReadType(settingsPaneViewModel);

            // Raised once after both applies so the view picks up a replaced ChildSteps list.
            OnPropertyChanged("ChildSteps");

            return true;
        }

        /// <summary>
        ///     Applies the read mode settings to the step.
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        private void ApplyReadMode(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // SingleOrDefault throws if the view model lists the same read mode twice.
            var readModeObject =
                settingsPaneViewModel.ReadModes.SingleOrDefault(
                    obj => (_readModeElement != null) && obj.ReadMode == _readModeElement.GetReadMode());
            // If the reader does not offer this mode, the step settings are left unset and
            // GetSettings returns null.
            if (readModeObject == null)
            {
                return;
            }

            settingsPaneViewModel.SelectedReadMode = readModeObject.ReadMode;
            _readStepSettings = new ReadStepSettings(settingsPaneViewModel);
        }

        /// <summary>
        ///     Applies the read type settings to the step.
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        private void ApplyReadType(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            var readTypeObject =
                settingsPaneViewModel.ReadTypes.SingleOrDefault(
                    obj => (_readTypeElement != null) && obj.ReadType == _readTypeElement.GetReadType());
            // When the read type is not offered, the child steps are not rebuilt and the previous
            // list is applied again.
            if (readTypeObject != null)
            {
                settingsPaneViewModel.SelectedReadType = readTypeObject.ReadType;
                InitializeChildSteps();
            }

            // When the type lookup fails, the list may still be the empty one set by the constructor.
            foreach (var step in _childSteps)
            {
                step.ApplyInsert(settingsPaneViewModel);
            }
        }

        /// <summary>
        ///     Checks that element type and mode match this read step instance
        /// </summary>
        /// <param name="readTypeElement">The read type.</param>
        /// <param name="readModeElement">The read mode</param>
        /// <returns>True if the types are the same</returns>
        public bool IsSameAs(IReadTypeElement readTypeElement, IReadModeElement readModeElement)
        {
            // Both sides must be non-null and carry a read type; a step built with only a mode has
            // none until SetReadType is called.
            return (_readTypeElement.GetReadType() == readTypeElement.GetReadType())
                   && (_readModeElement.GetReadMode() == readModeElement.GetReadMode());
        }

        /// <summary>
        ///     Checks that the element type matches and returns true
        /// </summary>
        /// <param name="readTypeElement">The read type.</param>
        /// <returns>True if they are the same</returns>
        public bool IsFor(IReadTypeElement readTypeElement)
        {
            return _readTypeElement.GetReadType() == readTypeElement.GetReadType();
        }

        /// <summary>
        ///     Checks that the element mode matches
        /// </summary>
        /// <param name="readModeElement">The read mode</param>
        /// <returns>True if they are the same</returns>
        public bool IsFor(IReadModeElement readModeElement)
        {
            return _readModeElement.GetReadMode() == readModeElement.GetReadMode();
        }
    }
}
