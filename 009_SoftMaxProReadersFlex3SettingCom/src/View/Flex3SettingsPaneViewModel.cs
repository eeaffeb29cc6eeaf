/*
 * Drives the Flex 3 settings pane on top of the shared Maxline pane, adding a Flex read type and
 * fluidic tabs for compound transfer, compound source, pipette tips layout, compound and tips
 * columns, and triturate. Sub-view models for compound transfer and triturate are created lazily
 * and shared with the tab controls. Error state flows back through the VerifyAndSync methods,
 * which ask each sub-view model for its error and set IsVisible on the navigation entry found by
 * display name. Changes arriving from the settings model through
 * TransferRelatedDependenciesUpdated, or from the tabs through the On... methods, rerun these
 * checks and rebuild the navigation list when fluidics is switched on or off.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using ReaderSettingsModel = SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    public class Flex3SettingsPaneViewModel : MaxlineSettingsPaneViewModel
    {
        private CompoundTransferSettingsViewModel _compoundTransferSettingsViewModel;
        private TriturateSettingsViewModel _triturateViewModel;
        private IResourceHelper _flex3ResourceHelper;
        /// <summary>
        /// The base constructor runs before this body, so the null check only stops the derived
        /// setup, such as the event subscription below.
        /// </summary>
        public Flex3SettingsPaneViewModel(IFlex3MaxlineSettings settings) : base(settings)
        {
            //this data model is bridging controls to settings, if the settings object is null, we can not continue
            if (settings == null)
            {
                throw new System.ArgumentNullException(nameof(settings));
            }

            // Paired with the unsubscription in Dispose, so the settings object holds no reference
            // to a disposed pane.
            FlexSettings.TransferRelatedDependenciesUpdated += OnTransferRelatedDependenciesUpdated;
        }

        public CompoundTransferSettingsViewModel CompoundTransferViewModel
        {
            get
            { 
                // Created on first access and then reused, so every tab and error check works
                // against the same instance.
                return _compoundTransferSettingsViewModel ?? (_compoundTransferSettingsViewModel = new CompoundTransferSettingsViewModel(this));
            }
        }

        public TriturateSettingsViewModel TriturateViewModel
        {
            get
            {
                return _triturateViewModel ?? (_triturateViewModel = new TriturateSettingsViewModel(this));
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            FlexSettings.TransferRelatedDependenciesUpdated -= OnTransferRelatedDependenciesUpdated;
        }

        private void OnTransferRelatedDependenciesUpdated(object sender, System.EventArgs eventArgs)
        {
            VerifyAndSyncErrorState();
            // The field is read directly here; VerifyAndSyncErrorState has already gone through
            // the CompoundTransferViewModel property, which creates it if needed.
            _compoundTransferSettingsViewModel.UpdateTipCompoundTransferAssignmentViewModel();
        }

        public void VerifyAndSyncErrorState()
        {
            VerifyAndSyncErrorForCompoundTransfer();
            VerifyAndSyncErrorForCompoundSource();
            VerifyAndSyncErrorForTriturate();
        }

        public void VerifyAndSyncErrorForTriturate()
        {
            TriturateViewModel.SyncValidations();

            // Entries are matched by their header text; SingleOrDefault throws if two entries
            // share that text, and a missing tab is simply skipped.
            var objTriturate = NavigationObjectList.SingleOrDefault(obj => obj.DisplayName == FlexSettings.FluidicSettings.TriturateTabHeaderText());
            if (objTriturate != null)
            {
                // IsVisible is set when the triturate view model reports an error that is not
                // blank after trimming; tabs are created with IsVisible false.
                objTriturate.IsVisible = !string.IsNullOrEmpty(TriturateViewModel.Error?.Trim());
            }
        }

        public void VerifyAndSyncErrorForCompoundTransfer()
        {
            CompoundTransferViewModel.SyncValidations();

            var navigationObject = NavigationObjectList.SingleOrDefault(naviObj => naviObj.DisplayName == FlexSettings.CompoundTransferTabHeaderText());
            if (navigationObject != null)
            {
                navigationObject.IsVisible = !string.IsNullOrEmpty(CompoundTransferViewModel.Error?.Trim());
            }
        }

        public void VerifyAndSyncTipsAndCompoundAssignmentError()
        {
            var navigationObject = NavigationObjectList.SingleOrDefault(naviObj => naviObj.DisplayName == FlexSettings.FluidicSettings.CompoundAndTipsColumnsTabHeaderText());
            if (navigationObject != null)
            {
                // Uses the tips-compound message only, not the general compound transfer error.
                navigationObject.IsVisible = !string.IsNullOrEmpty(CompoundTransferViewModel.TipsCompoundErrorMessage?.Trim());
            }
        }

        public void VerifyAndSyncErrorForCompoundSource()
        {
            // A new compound source view model is built on each call just to read its IsError
            // result.
            var flex3CompoundSourceSelectionViewModel = new Flex3CompoundSourceSelectionViewModel(this);
            var navigationObject = NavigationObjectList.SingleOrDefault(obj => obj.DisplayName == FlexSettings.FluidicSettings.CompoundSourceTabHeaderText());
            if (navigationObject != null)
            {
                navigationObject.IsVisible = flex3CompoundSourceSelectionViewModel.IsError;
            }
        }

        public IFlex3MaxlineSettings FlexSettings => mSettings as IFlex3MaxlineSettings;

        protected override Collection<NavigationObject> GetNavigationListForPlateSettings()
        {
            // Works on a copy of the base list so removals and additions stay local to this pane.
            Collection<NavigationObject> naviObjs = new Collection<NavigationObject>(base.GetNavigationListForPlateSettings());

            var automixObject = naviObjs.FirstOrDefault(obj => obj.DisplayName.Equals(Resources.AutomixSettings));
            var speedreadObject = naviObjs.FirstOrDefault(obj => obj.DisplayName.Equals(Resources.SpeedReadSettings));

            // In Flex read mode the automix and speed read entries are dropped if the base list
            // contains them.
            if (IsFlexReadTypeSelected)
            {
                if (automixObject != null)
                {
                    naviObjs.Remove(automixObject);
                }

                if (speedreadObject != null)
                {
                    naviObjs.Remove(speedreadObject);
                }
            }

            // The compound transfer tab is added for every read type except Top and Bottom,
            // including Flex.
            if (SelectedReadType != SoftMaxPro.ReaderInterface.ReadType.Top && SelectedReadType != SoftMaxPro.ReaderInterface.ReadType.Bottom)
            {
                var objCompoundTransfer = new NavigationObject
                {
                    DisplayName = FlexSettings.CompoundTransferTabHeaderText(),
                    IsExpanded = true,
                    IsVisible = false,
                    Tag = typeof(CompoundTransferSettingsUI)
                };
                naviObjs.Add(objCompoundTransfer);
            }

            // The fluidic tabs are appended after the base entries in this order;
            // UpdateNavigationListForCompoundTransfer uses the compound source tab as the sign
            // that they are present.
            if (FlexSettings.IsFluidicUsed)
            {
                var objCompoundSource = new NavigationObject
                {
                    DisplayName = FlexSettings.FluidicSettings.CompoundSourceTabHeaderText(),
                    IsExpanded = true,
                    IsVisible = false,
                    Tag = typeof(Flex3CompoundSourceSettingsUI)
                };

                naviObjs.Add(objCompoundSource);

                var objPipetteTipsLayout = new NavigationObject
                {
                    DisplayName = FlexSettings.FluidicSettings.PipetteTipsLayoutTabHeaderText(),
                    IsExpanded = true,
                    IsVisible = false,
                    Tag = typeof(PipetteTipsLayoutSettingsUI)
                };

                naviObjs.Add(objPipetteTipsLayout);
                var objCompoundAndTipsColumn = new NavigationObject
                {
                    DisplayName = FlexSettings.FluidicSettings.CompoundAndTipsColumnsTabHeaderText(),
                    IsExpanded = true,
                    IsVisible = false,
                    Tag = typeof(CompoundAndTipsColumnView),
                    HelpTopicId = "CompoundTipColumns"
                };

                naviObjs.Add(objCompoundAndTipsColumn);
                
                var objTriturate = new NavigationObject
                {
                    DisplayName = FlexSettings.FluidicSettings.TriturateTabHeaderText(),
                    IsExpanded = true,
                    IsVisible = false,
                    Tag = typeof(TriturateSettingsUI)
                };

                naviObjs.Add(objTriturate);
            }

            return naviObjs;
        }

        protected override ReadTypeObject GetReadTypeObject()
        {
            return new ReadTypeObjectForFlexInstrument();
        }

        protected override Collection<ReadTypeObject> GetReadTypes()
        {
            var readTypes = new Collection<ReadTypeObject>(base.GetReadTypes());

            // The same packed icon resource is used for the selected and unselected images;
            // selecting it calls OnReadTypeSelected.
            var flexReadType = new FlexReadTypeObject()
            {
                Name = Properties.Resources.MaxlineSettingsPaneViewModel_FlexReadTypeText,
                UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_Flex.png",
                    System.UriKind.RelativeOrAbsolute)),
                Image = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_Flex.png",
                    System.UriKind.RelativeOrAbsolute)),
                ReadType = SoftMaxPro.ReaderInterface.ReadType.Flex,
                ImageText = Properties.Resources.MaxlineSettingsPaneViewModel_FlexReadTypeText,
                SelectedEvent = OnReadTypeSelected
            };

            readTypes.Add(flexReadType);
            return readTypes;
        }

        public bool IsFlexReadTypeSelected
        {
            get => FlexSettings.IsForFlexRead;
            set
            {
                // The setting is written first, because the transfer and triturate views and the
                // timing check all read the Flex flag.
                FlexSettings.IsForFlexRead = value;
                CompoundTransferViewModel.UpdateView();
                TriturateViewModel.UpdateView();
                CheckTimingIsInError();
            }
        }

        protected override void RefreshReadModeVisibility(Collection<ReaderSettingsModel.ReadModeAndType> supportedReadModesAndTypes)
        {
            base.RefreshReadModeVisibility(supportedReadModesAndTypes);

            if (IsFlexReadTypeSelected)
            {
                // In Flex mode this replaces the base visibility: a read mode is shown only if
                // some FlexReadModeAndType entry has the same mode, and other entry kinds are
                // ignored.
                foreach (var readModeObj in mReadModes)
                {
                    var isVisible = supportedReadModesAndTypes.OfType<FlexReadModeAndType>().Any(obj => obj.ReadMode == readModeObj.ReadMode);
                    readModeObj.IsVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// Refreshes the visibility of read types.
        /// </summary>
        /// <param name="supportedReadModesAndTypes">The supported read mode list.</param>
        protected override void RefreshReadTypeVisibility(Collection<ReaderSettingsModel.ReadModeAndType> supportedReadModesAndTypes)
        {
            base.RefreshReadTypeVisibility(supportedReadModesAndTypes);
            foreach (var readTypeObj in mReadTypes.OfType<FlexReadTypeObject>())
            {
                // A Flex read type is shown only when a Flex entry matches both its read type and
                // the currently selected read mode.
                var isVisible = supportedReadModesAndTypes.OfType<FlexReadModeAndType>().Any(obj => obj.ReadType == readTypeObj.ReadType && obj.ReadMode == SelectedReadMode);
                readTypeObj.IsVisible = isVisible;
            }
        }

        /// <summary>
        /// Gets the timing error.
        /// </summary>
        /// <returns><c>true</c> if timing is in an error state, <c>false</c> if timing is valid.</returns>
        protected override bool GetTimingError()
        {
            bool isTimingInError = base.GetTimingError();
            var kineticSetting = Settings.TimeBasedSettings as ReaderSettingsModel.MaxlineKineticSettings;
            // Adds a kinetic minimum, for example a 30 s run with a 60 s minimum is in error;
            // non-kinetic settings use only the base result.
            return isTimingInError || (kineticSetting != null && kineticSetting.RunTimeInSeconds < kineticSetting.MinimumKineticRunTimeInSeconds);
        }

        public void OnCompoundTransferAddedOrRemoved()
        {
            VerifyAndSyncErrorForPlateType();
            UpdateNavigationListForCompoundTransfer();
            TriturateViewModel.UpdateView();
        }

        private void VerifyAndSyncErrorForPlateType()
        {
            var curPlateDescriptorViewModel = new PlateDescriptorViewModel(this);
            string errMsg;
            // Only the supported flag is kept; the error message is discarded.
            IsPlateTypeInError = !curPlateDescriptorViewModel.IsCurrentPlateSupported(out errMsg);
        }

        private void UpdateNavigationListForCompoundTransfer()
        {
            // Rebuilds only when fluidic use and the presence of the compound source tab disagree,
            // so repeated calls with no change leave the list and selection alone.
            var naviObjExists = NavigationObjectList.Any(naviObj => naviObj.DisplayName.Equals(FlexSettings.FluidicSettings.CompoundSourceTabHeaderText()));

            if ((FlexSettings.IsFluidicUsed && !naviObjExists) ||
                (!FlexSettings.IsFluidicUsed && naviObjExists))
            {
                // The selected tab is remembered by name and restored after the rebuild, falling
                // back to the first entry when it no longer exists; SelectedNavigation must be set
                // before this runs.
                var selectedNavigationDisplayName = SelectedNavigation.DisplayName;

                NavigationObjectList = GetNavigationListForPlateSettings();

                var naviObj = NavigationObjectList.FirstOrDefault(navigationObject => navigationObject.DisplayName.Equals(selectedNavigationDisplayName));
                SelectedNavigation = naviObj ?? NavigationObjectList.First();
            }
        }

        /// <summary>
        /// This method is called when any CompoundSource information has been updated.
        /// </summary>
        public void OnCompoundSourceUpdated()
        {
            VerifyAndSyncErrorForPlateType();
        }

        /// <summary>
        /// This method is called when any Triturate information has been updated.
        /// </summary>
        public void OnTriturateDetailsUpdated()
        {
            VerifyAndSyncErrorForCompoundTransfer();
            // Triturate details can change the timing, so the timing error is rechecked along with
            // the compound transfer error.
            CheckTimingIsInError();
        }

        /// <summary>
        /// Created once on first access and reused afterwards.
        /// </summary>
        public override IResourceHelper GetResourceHelper => _flex3ResourceHelper ?? (_flex3ResourceHelper = new Flex3ResourceHelper());
    }
}
