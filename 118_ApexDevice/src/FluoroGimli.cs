/*
 * Drives a fluorescence plate reader on top of the FluoroLmb base. It swaps in its own
 * configuration and shaker, answers plate, drawer and barcode queries through a camera-equipped
 * transport controller, and picks its own method controllers for a few method types. On connect,
 * ConnectAndReadConfig registers instrument-initiated requests and builds the request controller.
 * For USB ports only, it also builds the NFC managers plus local transport and GxP controllers;
 * any other port gets remote controllers. When a slide or filter tag request is handled,
 * UpdateFilterConfiguration turns the NFC tag data into excitation and emission FilterCarrier
 * objects and pushes both into GimliConfig. The transport controller these members use is assigned
 * only in ConnectAndReadConfig.
 */
using Nordanix.Utilities;
using Apex.Device.Communication;
using Apex.Device.Filters;
using Apex.Device.RequestManaging;
using Apex.Device.InstrumentRequests;
using Apex.Device.Methods;
using Apex.Device.Cartridges;
using Apex.Device.Properties;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.Remoting;
using GALRARIX.CommonComponents.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GALRARIX.Nfc.Operation.FilterPosMngmnt;
using GALRARIX.Nfc.Operation.NfcTerminal;
using GALRARIX.Nfc.Operation.GimliAntennaSlideMapper;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Basic.StrTagConverting;
using ExtensibilityInterfaces = Apex.Extensibility.Interfaces;


// ReSharper disable once CheckNamespace
namespace Apex.Device
{
    public partial class FluoroGimli : FluoroLmb, IRequestModel, IAdvancedFeaturesModel
    {
        private IRequestsController mRequestsController;
        private IAdvancedTransportController mAdvancedTransportController;
        private IAdvancedGxPController mAdvancedGxPController;
        /// <summary>
        /// Holds the tag manipulator, filter position manager and terminal manager; the same
        /// instance is handed to the request controller on connect.
        /// </summary>
        private INfcAccessor NfcAccessor;
        /// <summary>
        /// Sent by InitiateShutdown and also listed in the POWER_OFF_REQ request definition.
        /// </summary>
        internal const string ShutdownCmd = "POWEROFF";

        private IMethodController mMethodController;
        /// <summary>
        /// Last slide data applied for slide A (excitation) and for the other slide (emission);
        /// UpdateFilterConfiguration rebuilds both carriers from these two fields each time either
        /// side changes.
        /// </summary>
        private SliderTagData exSlide;
        private SliderTagData emSlide;

        public static readonly double MaximalPlateHeight = 22.0;
        public static readonly double MinimalPlateHeight = 8.0;

        /// <summary>
        /// Set by UpdateFilterConfiguration: true when the last handled request for that side
        /// carried slide data, false when it carried null.
        /// </summary>
        public bool IsSlideExConfigAvailable { get; set; }
        public bool IsSlideEmConfigAvailable { get; set; }

        public FluoroGimli(InstrumentSkin skin, object parent)
            : base(skin, parent)
        {
            // Replaces the base configuration so that the GimliConfig property and the cast in
            // UpdateFilterConfiguration find a GimliConfig.
            FluoroConfig = new GimliConfig(this, skin);
            _shaker = new GimliShaker(this, true);
            mTimeoutInit = 300;
            NfcAccessor = new NfcAccessor();
        }

        /// <summary>
        /// Builds an unconnected instance whose pool is the full cartridge list, from which
        /// GimliConfig removes every type except LmbMono and EnhancedTRF; the filters are the
        /// built-in defaults, so nothing is read from hardware.
        /// </summary>
        public static FluoroGimli CreateReaderObjectWithAllCartridges(InstrumentSkin skin)
        {
            var ma = new FluoroGimli(skin, null);
            ma.LmbConfig.UpdateCartridgePool(V2Config.GetAllCartridges(false, ma.Config.InstrumentIdentity));
            ma.GimliConfig.UpdateFiltersWithDefault();
            return ma;
        }

        /// <summary>
        /// Slide configuration is reloaded only once a connect has created the advanced transport
        /// controller; before that, the null-conditional skips it.
        /// </summary>
        public override void Refresh()
        {
            Refresh(false);
            mAdvancedTransportController?.GetSlidesConfig();
        }

        public override void Disconnect()
        {
            // The camera is stopped first and the base disconnect runs after it; DisconnectSilent
            // keeps the same order.
            GeTransportController()?.CameraFunctions.StopCamera();
            base.Disconnect();
        }

        protected override void DisconnectSilent()
        {
            GeTransportController()?.CameraFunctions.StopCamera();
            base.DisconnectSilent();
        }

        public bool EjectPlateAfterRead
        {
            get
            {                
                // The stored setting is read as text and counts as true only when it equals "True"
                // in any letter case; the setter writes and saves the settings at once.
                return String.Equals(AppSetting.All.Instrument["EjectPlateAfterRead", true].ToString(), 
                                     bool.TrueString, StringComparison.InvariantCultureIgnoreCase);
            }
            set
            {
                AppSetting.All.Instrument["EjectPlateAfterRead"] = value;
                AppSetting.Save();
            }
        }

        public override double TimeToStartMethode
        {
            get { return 1.0; }
        }

        public override bool IsPlateInserted()
        {
            // Without a connection, or without a camera that can measure height, a plate is
            // assumed present; otherwise a measured height below 1.0 (for example 0.4) counts as
            // no plate.
            if (!Connected || !(GeTransportController().CameraFunctions.CanReadPlateHeight))
            {
                return true;
            }
            return GeTransportController().CameraFunctions.PlateHeight() >= 1.0;
        }

        #region PLATE AND CARTRIDGES

        public override bool HasUpperCartridgeDrawer
        {
            get { return false; }
        }

        public override void Eject(int xPosition, int yPosition, bool locked)
        {
            // Cleared before the connection check, so the simulated carrier reads as out of home
            // even when disconnected.
            mPlateCarrierIsInHomePositionSimulated = false;

            if (!Connected)
            {
                return;
            }

            // A locked eject goes through the transport controller and skips both the ready wait
            // and the E P command.
            if (locked)
            {
                GeTransportController().EjectUnLockedPlate();
                return;
            }

            // E P is sent only if the instrument reports ready within the wait given by (30, 500);
            // otherwise nothing is sent.
            if (WaitForInstrumentIsReadyForNextCommand(30, 500))
            {
                SendSimpleCmd("E P", 20, 40);
            }
        }

        public override bool CanOverridePlateHeightError
        {
            get { return false; }
        }

        public override bool CanReadWithoutInsertedPlate
        {
            get { return false; }
        }

        public override void Load()
        {
            // Set before the connection check, so IsPlateCarrierInHomePosition reports home while
            // disconnected.
            mPlateCarrierIsInHomePositionSimulated = true;

            if (!Connected)
            {
                return;
            }

            GeTransportController().LoadPlate(true);
        }

        internal override bool IsBitEnabledInSgsResponse(string sgsString, int position)
        {
            // Positions 0 and 1 are answered from the drawer state, true while it is closed,
            // instead of from the response string.
            if (position < 2) //is bit for plate carrier position
            {
                return !GeTransportController().IsPlateDrawerOpen;
            }

            // For later positions the incoming string is replaced by a fixed one before the base
            // decodes the bit, so the instrument's reply is not consulted for them.
            sgsString = "0 0 1 1 1 1 1";
            return base.IsBitEnabledInSgsResponse(sgsString, position);
        }

        /// <summary>
        /// The four cartridge carrier moves are no-ops on this instrument.
        /// </summary>
        public override void EjectLowerCartridgeCarrier()
        {
        }

        public override void EjectUpperCartridgeCarrier()
        {
        }

        public override void LoadLowerCartridgeCarrier()
        {
        }

        public override void LoadUpperCartridgeCarrier()
        {
        }

        public String Barcode
        {
            get { return GeTransportController().CameraFunctions.Barcode(); }
        }


        public override bool IsPlateCarrierInHomePosition()
        {
            // Disconnected, the answer is the simulated flag that Load sets and Eject clears;
            // connected, the carrier is home exactly when the drawer is not open.
            if (!Connected)
            {
                return mPlateCarrierIsInHomePositionSimulated;
            }
            return !GeTransportController().IsPlateDrawerOpen;
        }
        #endregion

        public GimliConfig GimliConfig
        {
            get
            {
                // Returns null if FluoroConfig is not a GimliConfig.
                return FluoroConfig as GimliConfig;
            }
        }

        protected override void ConnectAndReadConfig(bool noInit)
        {
            base.ConnectAndReadConfig(noInit);

            // Everything below depends on Connector, which is checked only after the base connect
            // has run.
            if (Connector != null)
            {
                // The requests are registered before the request controller is created; its
                // InstrumentRequestHandled event then feeds slide and filter tags into
                // UpdateFilterConfiguration.
                Connector.SetInstrumetRequests(GetInstrumentRequests());
                mRequestsController = new RequestsController(Connector, NfcAccessor);
                mRequestsController.InstrumentRequestHandled += InstrumentRequestHandled;
                
                // Any port whose lowercase name contains "usb" (for example "USB0") gets NFC
                // support and local controllers; all others get remote controllers.
                if (CommDevice.Port.ToLowerInvariant().Contains("usb"))
                {
                    GetStartupDiagInfo();
                    // InitFilterPosMngr must run before InitNfcTerminalMngr, because it creates
                    // the StrTagManipulator that the terminal manager is built with.
                    InitFilterPosMngr();
                    InitNfcTerminalMngr();
                    mRequestsController.NfcAccessor = NfcAccessor;
                    mAdvancedTransportController = AdvancedTransportController.Generate(Connector, this);
                    mAdvancedGxPController = AdvancedGxPController.Generate();
                }
                else
                {
                    mAdvancedTransportController = AdvancedRemoteTransportController.Generate(Connector, this);
                    mAdvancedGxPController = AdvancedRemoteGxPController.Generate(Connector);    
                }
            }
        }

        private void GetStartupDiagInfo()
        {
            try
            {
                // Any failure of INFO is swallowed so that connecting continues.
                SendSimpleCmd("INFO", 10, 30);
            }
            catch (Exception)
            {
            }
        }

        private void InstrumentRequestHandled(object source, InstrumentRequestHandledArgs args)
        {
            UpdateFilterConfiguration(args.SlideSel, args.Slide, args.Filter);
        }

        private void InitFilterPosMngr()
        {
            // Each manager is created once per accessor and reused on reconnect; both factories
            // get StopNfcTerminal as their callback.
            if (NfcAccessor.StrTagManipulator == null)
            {
                NfcAccessor.StrTagManipulator = StrTagManipulatorFactory.GenerateStrTagManip(StopNfcTerminal);
            }

            if (NfcAccessor.FilterPosMngr == null)
            {
                NfcAccessor.FilterPosMngr = FilterPosMngrExEm.Generate(NfcAccessor.StrTagManipulator,
                    SliderIntegrityCheckerFactory.GenerateSliderIntegrityChecker(),
                    GimliAntennaSlideMapperFactory.GenerateGimliAntennaSlideMapper(),
                    FilterStrTagConverterFactory.GenerateFilterStrTagConverter(),
                    SliderStrTagConverterFactory.GenerateSliderStrTagConverter(),
                    StopNfcTerminal);
            }
        }

        private void InitNfcTerminalMngr()
        {
            // Created only when absent, as the managers above.
            if (NfcAccessor.NfcTerminalMngr == null)
            {
                NfcAccessor.NfcTerminalMngr = NfcTerminalMngrFactory.GenerateNfcTerminalMngr(NfcAccessor.StrTagManipulator);
            }
        }

        /// <summary>
        /// Tag access stops the touch-tag polling first; the terminal manager exists only after
        /// InitNfcTerminalMngr.
        /// </summary>
        private void StopNfcTerminal()
        {
            NfcAccessor.NfcTerminalMngr?.Stop();
        }

        public bool SupportRequests
        {
            get { return true; }
        }

        public IAdvancedGxPController GetGxPController()
        {
            return mAdvancedGxPController;
        }

        public INfcAccessor GetNfcAccessor()
        {
            return NfcAccessor;
        }

        public IRequestsController GetRequestsController()
        {
            return mRequestsController;
        }

        public IAdvancedTransportController GeTransportController()
        {
            return mAdvancedTransportController;
        }

        public IAdvancedDirectCommunication GetDirectCommunication()
        {
            // A new direct communication wrapper is created on every call.
            return AdvancedDirectCommunication.Generate(Connector);
        }

        public override string GetCartridgeParams(IDetectMethod meth)
        {
            // Absorbance gets the fixed parameter string "1 0"; every other technique defers to
            // the base.
            if (meth.MeasTech != MeasureTech.Absorbance)
            {
                return base.GetCartridgeParams(meth);
            }

            return "1 0";
        }

        public override IMethodController GetMethodController(IMethod method, ILayout lt)
        {
            // A TunableMethodV2 gets the priority spectrum-scan controller only when it is both an
            // increasing spectrum scan and a wavelength scan; other tunable methods fall through
            // to the base.
            if (method is TunableMethodV2 && method.ProcessMode == ProcModes.IncreasingSpectrumScan
                && ((TunableMethodV2)method).IsWavelengthScan)
            {
                return new MethodControllerTunableExPriorityIncreasingSpectrumScan((TunableMethodV2)method, lt, this, _conn);
            }
            if (method is TRFMembraneMethodV2)
            {
                return new MethodControllerMembraneScanGimli((DetectMethodBase)method, lt, this, _conn);
            }

            return base.GetMethodController(method, lt);
        }

        public override string GetPlateBarcode(string defaultBarcode)
        {
            // A non-empty camera barcode wins; a null or empty one falls back to the base handling
            // of defaultBarcode.
            if (string.IsNullOrEmpty(GeTransportController().CameraFunctions.Barcode()))
            {
                return base.GetPlateBarcode(defaultBarcode);
            }
            return GeTransportController().CameraFunctions.Barcode();
        }

        public override double GetMeasuredPlateHeight(double defaultHeight = 0)
        {
            return GeTransportController().CameraFunctions.PlateHeight();
        }

        public override void CheckSetFilters(IDetectMethod mthd)
        {
            // Only fluorescence polarization is checked, and only for methods implementing
            // IAdvancedWavelengthSelection; DeviceException code 4 is thrown when the selector has
            // no excitation source or no emission source.
            if (mthd.MeasTech == MeasureTech.FluorescencePolarization) {

                var method = mthd as IAdvancedWavelengthSelection;
                if (method != null)
                {
                    var selector = method.GetSelector();
                    if(!selector.SupportedExcitationSources.Any() || !selector.SupportedEmissionSources.Any())
                        throw new DeviceException(Properties.Resources.NoPolFilmsInstalled, 
                            "", "", 4);
                }
            }
        }

        public override System.Collections.Generic.IEnumerable<object> SupportedAttenuationLevels
        {
            get
            {
                // The Reader version offers only level 1; every other version offers 1, 2 and 3.
                if (Config.InstrumentIdentity.Version != InstrumentVersion.Reader)
                {
                    return new List<object>() { 1, 2, 3 };
                }

                return new List<object>() { 1 };
            }
        }

        protected override double GetReadHeight(ILabware lab, ILayout lay, MethodBase mth)
        {
            // Bottom tunable LMB methods read at a tenth of MaxReadHeight, so 220 gives 22.0; all
            // other methods use the base height.
            if (mth is FiBottomTunableMethodLmb)
            {
                return MaxReadHeight / 10.0;
            }

            return base.GetReadHeight(lab, lay, mth);
        }

        protected override void CheckAdditionalFeatures()
        {
            try
            {
                // GPAR fetches the cartridge parameters and the raw reply goes to V2Config; any
                // failure is ignored so the feature check does not abort.
                var all = _conn.Send(new InstrCmd("GPAR", 1, 10, null), true);
                V2Config.RefreshCartridgeParameters(all);
            }
            catch
            {
            }
        }
        
        public static InstrumentRequests.InstrumentRequests GetInstrumentRequests()
        {
            var all = new InstrumentRequests.InstrumentRequests();

            // Five requests are registered: FP maps to a filter tag read, and SP and the two hood
            // messages map to the slide tag read type.
            all.Requests.Add(new InstrumentRequests.InstrumentRequest("POWER_OFF_REQ",
                InstrumentRequestEnum.SystemShutdown, new[] {ShutdownCmd}));

            all.Requests.Add(new InstrumentRequests.InstrumentRequest("FP",
                InstrumentRequestEnum.ReadFilterTagOnSlideLoading, new[] { "+", "-" }));

            all.Requests.Add(new InstrumentRequests.InstrumentRequest("SP",
                InstrumentRequestEnum.ReadSlideTagOnSlideLoading, new[] { "+", "-" }));

            all.Requests.Add(new InstrumentRequests.InstrumentRequest("HOOD_OPEN",
                InstrumentRequestEnum.ReadSlideTagOnSlideLoading, new[] { "+", "-" }));

            all.Requests.Add(new InstrumentRequests.InstrumentRequest("HOOD_CLOSED",
                InstrumentRequestEnum.ReadSlideTagOnSlideLoading, new[] { "+", "-" }));

            return all;
        }

        public void InitiateShutdown(int waitTime)
        {
            try
            {
                // Any reply not starting with "+" becomes NotSupportedException; that error and
                // any send error are traced and rethrown to the caller.
                if (_conn.Send(new InstrCmd(ShutdownCmd, 1, 20, null), true).StartsWith("+") == false)
                {
                    throw new NotSupportedException();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Shutdown failed: " + exc.Message);
                throw;
            }
        }

        public override void LoadExcitationFilters()
        {
            // Slide A matches the excitation side here, as in the slideSel check of
            // UpdateFilterConfiguration, and B matches emission.
            SendSimpleCmd("L A", 6, 30);
        }

        public override void LoadEmissionFilters()
        {
            SendSimpleCmd("L B", 6, 30);
        }

        private void CreateAndCopySlide(SliderTagData sourceSlide, ref SliderTagData targetSlide, FilterTagData[] filter)
        {
            // The target is created on first use; the filter records are copied from the filter
            // argument, not from sourceSlide, and only the name and id come from sourceSlide.
            if (targetSlide == null) 
                targetSlide = new SliderTagData();

            FilterPosMngr.CopyAllFilterTagData(filter, targetSlide.Filter);
            targetSlide.Name = sourceSlide.Name;
            targetSlide.Id = sourceSlide.Id;
        }

        public void UpdateFilterConfiguration(string slideSel, SliderTagData slide, GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData[] filter)
        {
            // "A" selects excitation; any other value, including null, is treated as emission. A
            // null slide clears that side's flag and resets it to an empty SliderTagData.
            if ("A" == slideSel)
            {
                IsSlideExConfigAvailable = (slide != null);
                CopyOrCreateDefaultSlide(slide, ref exSlide, filter);
            }
            else
            {
                IsSlideEmConfigAvailable = (slide != null);
                CopyOrCreateDefaultSlide(slide, ref emSlide, filter);
            }

            ((GimliConfig)FluoroConfig).UpdateFilters(CreateAndCopyCarrier(ref exSlide, FilterType.Excitation),
                                                       CreateAndCopyCarrier(ref emSlide, FilterType.Emission));
        }

        private FilterCarrier CreateAndCopyCarrier(ref SliderTagData slide, FilterType type)
        {
            // A slide not yet set is replaced by an empty one so a carrier can still be built;
            // every carrier has six positions.
            if (slide == null) slide = new SliderTagData();

            var carrier = new FilterCarrier(slide.Name, slide.Id, type, 6, false);
            CopyFilterData(slide.Filter, carrier);
            return carrier;
        }

        private void CopyOrCreateDefaultSlide(SliderTagData slide, ref SliderTagData targetSlide, FilterTagData[] filter)
        {
            if (slide != null)
                CreateAndCopySlide(slide, ref targetSlide, filter);
            else
                targetSlide = new SliderTagData();
        }


        private void CopyFilterData(FilterTagData[] filter, FilterCarrier exFil)
        {
            // Needs at least six filter records, each with at least one band; only the first band
            // is used, and its wavelength is cast to ushort. Example: wavelength 485 with type 2
            // names the position "485 LP"; a wavelength of 0 leaves the name unchanged.
            for (uint pos = 0; pos < 6; pos++)
            {
                exFil[pos].ApplyTo = MapMeasuringMethod(filter[pos].MeasureType);
                exFil[pos].PolFilm = MapPolarization(filter[pos].Polarization);
                exFil[pos].Wavelength = (ushort)filter[pos].Band[0].CentralWavelengthOrTransition;
                exFil[pos].BandWidth = filter[pos].Band[0].Bandwidth;
                if (exFil[pos].Wavelength>0)
                    exFil[pos].Name = string.Format($"{exFil[pos].Wavelength}{GetSuffixForFilterType(filter[pos].Type)}");
            }
        }

        private string GetSuffixForFilterType(byte code)
        {
            // Code 1 and any code outside 1 to 5 give no suffix; codes 2 to 5 give LP, SP, MP and
            // U.
            string suffix = string.Empty;
            switch (code)
            {
                case 1:
                    suffix = "";
                    break;
                case 2:
                    suffix = " LP";
                    break;
                case 3:
                    suffix = " SP";
                    break;
                case 4:
                    suffix = " MP";
                    break;
                case 5:
                    suffix = " U";
                    break;

            }
            return suffix;
        }

        private FilterMeasureTech MapMeasuringMethod(byte method)
        {
            var filtTech = FilterMeasureTech.None;

            // Bit 0 is ignored and bits 1 to 4 each add one technique. Example: 0x0A (binary 1010)
            // sets bits 1 and 3, giving Fluorescence | Polarization.
            if ((method >> 1 & 0x1) == 0x1)
                filtTech |= FilterMeasureTech.Fluorescence;
            if ((method >> 2 & 0x1) == 0x1)
                filtTech |= FilterMeasureTech.Luminescence;
            if ((method >> 3 & 0x1) == 0x1)
                filtTech |= FilterMeasureTech.Polarization;
            if ((method >> 4 & 0x1) == 0x1)
                filtTech |= FilterMeasureTech.TimeResolved;
            return filtTech;
        }

        private PolarizationFilm MapPolarization(byte polarization)
        {
            var film = PolarizationFilm.None;
            // 0 and any unlisted value map to None, 1 to vertical and 2 to horizontal film.
            switch (polarization)
            {
                case 0x00:
                    film = PolarizationFilm.None;
                    break;
                case 0x01:
                    film = PolarizationFilm.Vertical;
                    break;
                case 0x02:
                    film = PolarizationFilm.Horizontal;
                    break;
            }

            return film;
        }
    }
}
