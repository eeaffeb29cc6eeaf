/*
 * Adapts the plate library and the paradigm plate-descriptor view model to the acquisition plan
 * editor's plate-type interface. The plate list for a well count is built from library
 * microplates, each checked against the plan steps held in Container: an absorbance step or a
 * bottom read requires a clear-bottom plate, and the summed injector volumes must fit in a well.
 * Applying or verifying a plate also rewrites each injector step's volume limits from the plate's
 * well volume. Container must be set before plates are listed, applied or verified, since each of
 * these reads its steps. A plate editor window can be opened, and when it is closed with OK the
 * edited microplate is saved.
 */
namespace LmbAcquisitionPlanManager
{
    using SoftMaxPro.PlateLibrary;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System;
    using System.Linq;
    using AcquisitionPlanLib;
    using System.Windows.Controls;
    using System.Globalization;
    using SoftMaxPro.ParadigmPlugIn.SettingsUI;
    using System.ComponentModel;
    using System.Windows;
    using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.ParadigmPlugIn.Settings;

    class LmbPlateTypeSettings : IPlateTypeSettings, INotifyPropertyChanged, IDisposable
    {
        internal static IPlateTypeSettings Generate(ParadigmSettingsPaneViewModel pvm)
        {
            return new LmbPlateTypeSettings(pvm);
        }
        /// <summary>
        /// Wraps the pane view model in a new plate-descriptor settings control and takes its
        /// DataContext as the edit view model; if that cast fails, mPlateType is left null and the
        /// lidded flag is not copied.
        /// </summary>
        private LmbPlateTypeSettings(ParadigmSettingsPaneViewModel pvm)
        {
            mPaneViewModel = pvm;
            mEditorControl = new SoftMaxPro.ParadigmPlugIn.SettingsUI.ParadigmPlateDescriptorSettingsUI(pvm);
            mEditViewModel = mEditorControl.DataContext as ParadigmPlateDescriptorSettingsViewModel;
            if (mEditViewModel != null)
            {
                mPlateType = GetPlateTypeFromMicroplate(pvm.Settings.Plate.Microplate);
                mPlateType.IsLidded = mEditViewModel.IsLidded;
            }
        }

        private IPlateType mPlateType;
        private readonly ParadigmSettingsPaneViewModel mPaneViewModel;
        private readonly ParadigmPlateDescriptorSettingsViewModel mEditViewModel;

        /// <summary>
        /// Also sets the view model's selected well size text to the plate size, a space and the
        /// Wells resource text. Plates marked unsupported are dropped, meaning plates that are not
        /// clear-bottom while absorbance is in use; plates that are supported but too small for the
        /// injected volume stay in the list with CanBeUsed false.
        /// </summary>
        public IEnumerable<IPlateType> GetListOfPlateNamesOfPlateSize(int plateSize)
        {
            Stopwatch timer = Stopwatch.StartNew();
            MicroplateLibrary library = GetPlateLibrary;
            bool needsClearBottom = CheckIfAbsorbanceIsUsed();
            double volume = CheckIfInjectorIsUsedAndGetVolume();
            mEditViewModel.SelectedWellSize = string.Format(CultureInfo.CurrentCulture,
                "{0} {1}", plateSize, Properties.Resources.Wells);
            // Library plates come from the current settings' microplate group; each is turned into
            // a PlateTypeImp and checked with the clear-bottom requirement and the injected volume
            // computed above.
            List<PlateTypeImp> result = library.GetPlates(
                plateSize, mPaneViewModel.CurrentSettings.MicroplateGroup)
                .Select(
                plate => VerifyPlateAndSetProperties(plate, needsClearBottom, volume)).ToList();
            List<PlateTypeImp> usedplates = new List<PlateTypeImp>();
            foreach (var item in result)
            {
                if (item.IsSupported)
                {
                    usedplates.Add(item);
                }
            }
            Trace.WriteLine("Creating PlateList from Library: " + timer.Elapsed.Milliseconds.ToString("0 ms"));
            timer.Stop();
            return usedplates;
        }
        /// <summary>
        /// Sets the current plate, which raises PropertyChanged, pushes its name and lidded flag
        /// into the edit view model and reapplies the injector volume limits; Container is returned
        /// unchanged.
        /// </summary>
        public IAcquisitionPlanContainer ApplyPlateType(IPlateType plate)
        {
            CurrentPlateType = plate;
            mEditViewModel.SelectedPlateName = plate.Name;
            mEditViewModel.IsLidded = CurrentPlateType.IsLidded;
            CheckVolumeInjectionStep(CurrentPlateType);
            return Container;
        }

        /// <summary>
        /// Starts with an empty handler so the event can be raised without a null check.
        /// </summary>
        public event EventHandler<PlateTypeChangedEventArgs> PlateTypeChanged = (b, e) => { };

        /// <summary>
        /// Applies the plate first, then notifies subscribers, passing on whether the plan should
        /// be deleted.
        /// </summary>
        public void ApplyPlateType(IPlateType selectedPlate, bool deletePlan)
        {
            ApplyPlateType(selectedPlate);
            PlateTypeChanged(this, new PlateTypeChangedEventArgs(selectedPlate, deletePlan));
        }
        /// <summary>
        /// The clear-bottom check takes precedence: with absorbance in use, a plate that is not
        /// clear-bottom gets IsSupported false whatever its volume. Otherwise, with injections of
        /// 50 and 100 (volume 150), a plate with a well volume of 100 stays supported, but
        /// CanBeUsed is false and the well-too-small message is set.
        /// </summary>
        private static PlateTypeImp VerifyPlateAndSetProperties(
            Microplate plate, bool needsClearBottom, double volume)
        {
            PlateTypeImp imp = GetPlateTypeFromMicroplate(plate);
            imp.IsSupported = true;
            if (needsClearBottom && !plate.PlateSpecification.IsClearBottom)
            {
                imp.IsSupported = false;
                imp.CanBeUsed = false;
                imp.WhyNotDescription = Properties.Resources.PlateCannotBeUsedInABS;
            }
            else if (plate.PlateSpecification.WellVolume < volume)
            {
                imp.CanBeUsed = false;
                imp.WhyNotDescription = string.Format(Properties.Resources.WellVolumeTooSmall, imp.WellVolume);
            }
            else
            {
                imp.CanBeUsed = true;
            }
            return imp;
        }

        /// <summary>
        /// Builds a plate type named after the microplate, with a label formatted from the well
        /// count in the invariant culture, lidded off, and landscape as the only orientation.
        /// </summary>
        private static PlateTypeImp GetPlateTypeFromMicroplate(Microplate plate)
        {
            return new PlateTypeImp
            (plate.MicroplateName,
            plate.MicroplateGroup,
            plate.PlateSpecification.NumberOfWells.ToString("0 Wells", CultureInfo.InvariantCulture),
            false,
            "Landscape")
            {
                OrientationsAvailable = new List<string> { "Landscape" },
                IsLiddedSupported = true,
                WellVolume = plate.PlateSpecification.WellVolume,
                IsClearBottomType = plate.PlateSpecification.IsClearBottom,
            };
        }

        public IPlateType CurrentPlateType
        {
            get { return mPlateType; }
            // Only this setter raises PropertyChanged; direct assignments to mPlateType elsewhere
            // do not.
            private set
            {
                mPlateType = value;
                OnPropertyChanged("CurrentPlateType");
            }
        }

        public IAcquisitionPlanContainer Container { get; set; }

        /// <summary>
        /// Replaced by the plate-descriptor control in the constructor and cleared by Dispose.
        /// </summary>
        Control mEditorControl = new Control();
        /// <summary>
        /// Returns a new editor window for the selected microplate, or null when none is selected.
        /// It subscribes to the window's Closed event so the outcome is handled in
        /// MicroplateEditorClosed.
        /// </summary>
        public Control GetEditorCotnrol()
        {
            mPlateEditor = RunPlateEditor();

            if (mPlateEditor != null)
                mPlateEditor.Closed += MicroplateEditorClosed;
            return mPlateEditor;
        }

        /// <summary>
        /// Unsubscribes from the window first. If the user chose delete, the microplate is removed
        /// and handling ends there. Otherwise a true DialogResult saves the edited microplate and
        /// rebuilds mPlateType from it directly, without raising PropertyChanged, before the window
        /// reference is cleared.
        /// </summary>
        private void MicroplateEditorClosed(object sender, EventArgs e)
        {
            if (mPlateEditor == null) return;
            mPlateEditor.Closed -= MicroplateEditorClosed;
            var editor = mPlateEditor as SoftMaxPro.PlateLibrary.MicroplateEditorUI.IMicroplateEditor;
            if (editor != null && editor.DeletePlate)
            {
                mEditViewModel.RemoveMicroplate();
                return;
            }
            if (mPlateEditor.DialogResult == true)
            {
                mEditViewModel.SaveMicroplate(mPlateForEdit);
                mPlateType = GetPlateTypeFromMicroplate(mPlateForEdit);
            }
            mPlateEditor = null;
        }
        private Window mPlateEditor;

        Microplate mPlateForEdit;
        /// <summary>
        /// Keeps the selected microplate in mPlateForEdit so the close handler saves the same
        /// instance that the editor changed.
        /// </summary>
        private Window RunPlateEditor()
        {
            mPlateForEdit = mEditViewModel.GetSelectedMicroplate();
            if (mPlateForEdit == null)
                return null;
            var mvm = new SoftMaxPro.PlateLibrary.MicroplateEditorUI.MicroplateEditorViewModel(mPlateForEdit);
            mvm.IsEditPlateHeightEnabled = true;
            mvm.IsEditPlateWidthEnabled = true;
            mvm.IsEditPlateLengthEnabled = true;
            mvm.IsWellShapeSelectionVisible = true;
            // Well bottom thickness is shown only in fluorescence read mode.
            mvm.IsWellBottomThicknessVisible = mPaneViewModel.Settings.ReadMode == ReadMode.Fluorescence;
            mvm.IsWellDepthVisible = true;
            mvm.IsDeleteButtonVisible = true;
            // A near-zero height (under 0.01) defaults to 14.5, and anything above 25, such as 30,
            // is capped at the 25 maximum set below.
            if (mvm.PlateHeight < .01)
                mvm.PlateHeight = 14.5;
            if (mvm.PlateHeight > 25)
                mvm.PlateHeight = 25;
            mvm.MinimumPlateHeight = 1;
            mvm.MaximumPlateHeight = 25;

            var edit = new SoftMaxPro.PlateLibrary.MicroplateEditorUI.MicroplateEditor(mvm);

            return edit;
        }

        public IEnumerable<string> GetListOfAvailablePlateSize { get { return mEditViewModel.WellNumbers; } }

        /// <summary>
        /// Resets both flags to true and reapplies the injector limits, then checks volume before
        /// absorbance. A plate that fails both checks therefore gets only the volume message and
        /// keeps IsSupported true. For example, a total injection of 150 against a well volume of
        /// 100 returns false with CanBeUsed false.
        /// </summary>
        public bool VerifyPlateType(IPlateType plate, out string verificationMessage)
        {
            verificationMessage = string.Empty;
            plate.CanBeUsed = true;
            plate.IsSupported = true;
            CheckVolumeInjectionStep(plate);
            if (plate.WellVolume < CheckIfInjectorIsUsedAndGetVolume())
            {
                verificationMessage = string.Format(Properties.Resources.WellVolumeTooSmall, plate.WellVolume);
                plate.CanBeUsed = false;
                return false;
            }
            if (CheckIfAbsorbanceIsUsed())
            {
                if (!plate.IsClearBottomType)
                {
                    verificationMessage = Properties.Resources.PlateCannotBeUsedInABS;
                    plate.IsSupported = false;
                    plate.CanBeUsed = false;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns null when no library plate has the type's name; otherwise returns the first
        /// plate matching both name and group.
        /// </summary>
        public Microplate GetMicroplsteFromPlateType(IPlateType plateType)
        {
            MicroplateLibrary library = GetPlateLibrary;
            if (library.IsPlateWithNameAlreadyInLibrary(plateType.Name))
                return library.GetFirstPlateInfo(plateType.Name, plateType.MicroplateGroup);
            return null;
        }

        /// <summary>
        /// True when any step's button name contains "ABS". When the sensitivity settings read from
        /// the bottom, any step at all makes it true, and an empty plan always gives false.
        /// </summary>
        private bool CheckIfAbsorbanceIsUsed()
        {
            bool bottomRead = mPaneViewModel.Settings.SensitivitySettings != null ? mPaneViewModel.Settings.SensitivitySettings.IsReadFromBottom : false;
            return Container.GetSteps().Any(step => step.ButtonElement.Name.Contains("ABS") | bottomRead);
        }
        private MicroplateLibrary GetPlateLibrary
        {
            get { return SoftMaxPro.ParadigmPlugIn.Settings.ParadigmFilterMaxReaderSetting.PlateLibrary; }
        }
        /// <summary>
        /// Sums the Volume of every step whose button name contains "Inject" and whose settings
        /// control's DataContext is an InjectSettingsViewModel; returns 0 when there are none.
        /// </summary>
        private double CheckIfInjectorIsUsedAndGetVolume()
        {
            double inject = 0;
            foreach (IAcquisitionPlanStep step in Container.GetSteps())
            {
                if (step.ButtonElement.Name.Contains("Inject"))
                {
                    var injectSettings = step.GetSettings().GetSettingsControl().DataContext as global::LmbAcquisitionPlanManager.SettingsViewModel.InjectSettingsViewModel;
                    if (injectSettings != null)
                        inject += injectSettings.Volume;
                }
            }
            return inject;
        }

        /// <summary>
        /// Sets each injector step's allowed volume to run from 1 up to the well volume, rounded in
        /// the current culture: a well volume of 0.5 gives a maximum of "1", and 360.4 gives "360".
        /// Processing stops at the first injector step whose DataContext is not an
        /// InjectSettingsViewModel.
        /// </summary>
        private void CheckVolumeInjectionStep(IPlateType plate)
        {
            foreach (IAcquisitionPlanStep step in Container.GetSteps())
            {
                if (step.ButtonElement.Name.Contains("Inject"))
                {
                    var injectSettings = step.GetSettings().GetSettingsControl().DataContext as global::LmbAcquisitionPlanManager.SettingsViewModel.InjectSettingsViewModel;
                    if (injectSettings == null)
                        return;
                    injectSettings.VolumeMaxString = (plate.WellVolume < 1) ? "1" : plate.WellVolume.ToString("0", CultureInfo.CurrentCulture);
                    injectSettings.VolumeMinString = "1";
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Releases only the reference to the editor control.
        /// </summary>
        public void Dispose()
        {
            mEditorControl = null;
        }
    }
}
