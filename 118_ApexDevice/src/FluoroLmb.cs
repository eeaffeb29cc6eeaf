/*
 * Adapts the FluoroNG reader to the LMB hardware. It swaps in an LmbConfig, answers plate queries
 * from the CKPL reply on the EMaxPlus family, and builds the absorbance and cartridge parameters
 * that go with measurement commands. Built-in cartridges resolve to slot numbers through the
 * LmbConfig monos and pellalin, while external ones fall back to the base reader.
 * DetectionMethodProviders prunes mono providers by the configured feature flags.
 * GetMethodController routes methods to injection, imaging or spectrum-scan controllers before
 * deferring to the base, and Eject and Load keep the simulated home-position flag in step with
 * carrier moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Device.Communication;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.Remoting;
using Nordanix.ResourceReader;
using static Nordanix.ResourceReader.Resources;
using Nordanix.Controls;

namespace Apex.Device
{
    public class FluoroLmb : FluoroNG
    {
        public FluoroLmb(InstrumentSkin skin, object parent)
            : base(skin, parent)
        {
            // FluoroConfig is replaced only after the base constructor has run, so anything that
            // constructor did with its own config used that config, not this LmbConfig.
            FluoroConfig = new LmbConfig(this, skin);
            //Take bigger timeout, FW is slower here
            mTimeoutInit = 80;
        }

        /// <summary>
        /// The as cast returns null if FluoroConfig ever holds something other than an LmbConfig.
        /// </summary>
        public LmbConfig LmbConfig { get { return FluoroConfig as LmbConfig; } }

        #region Overridden properties
        /// <summary>
        /// These three transport capabilities are fixed to false here, whatever the configuration
        /// says.
        /// </summary>
        public override bool HasLowerCartridgeDrawer { get { return false; } }
        public override bool CanLockPlateTransport { get { return false; } }
        public override bool HasLowerZTransport { get { return false; } }

        #endregion

        #region implemented from char reader

        /// <summary>
        /// Plate is placed on the copyboard
        /// </summary>
        public override bool IsPlateInserted()
        {
            if (Config.InstrumentIdentity.Family == InstrumentFamily.EMaxPlus)
            {
                // The reply is trimmed of outer spaces and split on single spaces, and the fourth
                // token is the inserted flag. A reply with fewer than four tokens, or any value
                // other than "1", counts as no plate.
                string result = _conn.Send(new InstrCmd("CKPL ?", 1, 10), true);
                string[] split = result.Trim(' ').Split(' ');
                if (split.Length > 3 && split[3] == "1")
                {
                    return true;
                }
                return false;
            }
            return base.IsPlateInserted();
        }

        public override double GetMeasuredPlateHeight(double defaultHeight = 0)
        {
            if (Config.InstrumentIdentity.Family == InstrumentFamily.EMaxPlus)
            {
                double height = 0;
                // This is the same CKPL query as in IsPlateInserted, read here for its second
                // token and parsed with invariant culture so a dot is the decimal separator. A
                // reply shorter than two tokens, or a token that won't parse, leaves height at 0
                // because TryParse writes 0 on failure.
                string result = _conn.Send(new InstrCmd("CKPL ?", 1, 10), true);
                string[] split = result.Trim(' ').Split(' ');
                if (split.Length > 1)
                {
                    double.TryParse(split[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out height);
                }
                return height;
            }

            return base.GetMeasuredPlateHeight();
        }

        /// <summary>
        /// This method returns all information for the source-command
        /// For example: "600 450 454"
        /// <returns>Command parameter for the FLUO_COMMAND "FLSC"</returns>
        /// </summary>
        public static string GetCommandParameter(ProcModes pm, PlateOrientation po, IDetectMethod dm)
        {
            // Only absorbance gets LMB-specific codes; every other technique uses the FluoroNG
            // parameter.
            if (dm.MeasTech != MeasureTech.Absorbance)
            {
                return FluoroNG.GetCommandParameter(pm, po, dm);
            }

            // For absorbance the code depends on the process mode and the orientation. Rows and
            // ReverseRows pick 7 in Aborbance mode but 6 in the default branch, so these two
            // branches are mirror images of each other.
            switch (pm)
            {
                case ProcModes.Aborbance:
                    if (po == PlateOrientation.Rows || po == PlateOrientation.ReverseRows ) return "7";
                    return "6";
                case ProcModes.Imaging:
                    // Imaging ignores orientation and checks the detection area after truncation
                    // to int. An area of 2 x 1 gives 13, while 1.9 x 1 truncates to 1 x 1 and
                    // gives 9.
                    if ((int)dm.DetectionArea.X > 1 || (int)dm.DetectionArea.Y > 1)  return "13";
                    return "9";
                default:
                    if (po == PlateOrientation.Rows || po == PlateOrientation.ReverseRows) return "6";
                    return "7";
            }
        }

        public override string GetCartridgeParams(IDetectMethod meth)
        {
            // The result is two space-separated numbers. Methods that are not DetectionMethodV2
            // get "0 0".
            var dm = meth as DetectionMethodV2;
            if (dm == null) return "0 0";

            // Only the first depending cartridge is consulted, so the list must hold at least one
            // entry; external cartridges go to the base reader.
            if (!dm.DependingCartridges[0].IsBuiltIn) return base.GetCartridgeParams(meth);

            Exception ex;
            // With an external light source, the pellalin transmitted-light slot comes first and
            // the built-in position second. Otherwise the built-in position comes first, followed
            // by 0. For example, a bottom mono in slot 13 without external light gives "19 0"
            // through the +6 offset in GetBuiltInCartridgePos.
            if (meth is IImagingParameters && (meth as IImagingParameters).UseExternalLightSource)
            {
                return string.Format("{0} {1}", GetPellalinTlCartridgePos(), GetBuiltInCartridgePos(dm.DependingCartridges[0], this, meth, out ex));
            }
            else
            {
                return string.Format("{0} 0", GetBuiltInCartridgePos(dm.DependingCartridges[0], this, meth, out ex));
            }
        }

        public override Exception CheckFilters(IDetectMethod mthd, bool onlyDefined, bool readFromdevice, bool exceptionOnError)
        {
            var method = mthd as DetectionMethodV2;
            // Built-in main cartridges are never filter-checked, and null means no error to
            // report. Base validation runs only for other cartridges or for non-V2 methods.
            if (method != null && method.MainCartridge.IsBuiltIn) return null;
            return base.CheckFilters(mthd, onlyDefined, readFromdevice, exceptionOnError);
        }

        private string GetPellalinTlCartridgePos()
        {
            // Each read of PellalinTransmittedLightCartridge builds a new instance, which is then
            // located in the top keeper with PositionOf. The found slot is formatted with
            // invariant culture; when the cartridge isn't found, "0" is returned.
            Cartridge pellalinTl = LmbConfig.PellalinTransmittedLightCartridge;

            int index = LmbConfig.TopKeeper.PositionOf(pellalinTl);
            if (index != -1) return LmbConfig.TopKeeper[index].Slot.ToString(System.Globalization.CultureInfo.InvariantCulture);
            new ApplicationException(string.Format(Text.GetText("Cartridge___0____NotInstalled"), pellalinTl.Name));
            return 0.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Can only measure from the top
        /// </summary>
        public override bool CanSetReadHeight(MeasureTech tech, IList<IDetectMethod> methods, bool readFromBottom)
        {
            // Bottom reads always answer false. For top reads the base check runs with
            // readFromBottom forced to false.
            return !readFromBottom && base.CanSetReadHeight(tech, methods, false);
        }

        public override bool CanOverridePlateHeightError
        {
            get
            {
                // On the EMaxPlus family this is always true, and other families take the base
                // answer. CanReadWithoutInsertedPlate below follows the same rule.
                return Config.InstrumentIdentity.Family == InstrumentFamily.EMaxPlus || base.CanOverridePlateHeightError;
            }
        }

        public override bool CanReadWithoutInsertedPlate
        {
            get
            {
                return Config.InstrumentIdentity.Family == InstrumentFamily.EMaxPlus || base.CanReadWithoutInsertedPlate;
            }
        }

        /// <summary>
        /// Ejects the carrier from the lmb.
        /// </summary>
        public override void Eject(int xPosition, int yPosition, bool locked)
        {
            // The flag is cleared before any command is sent, and Load sets it back.
            mPlateCarrierIsInHomePositionSimulated = false;

            if (xPosition > -1 && yPosition > -1)//waste state
            {
                // A programmed position needs both coordinates set. An x above 2900, or a y
                // outside 5200..6900, throws before anything is sent. For example, (2900, 5200)
                // passes, (2901, 6000) throws, and (-1, 5500) skips this block entirely.
                if (xPosition > 2900 || yPosition < 5200 || yPosition > 6900)
                    throw new ArgumentOutOfRangeException();

                var inCmd = string.Format("PROGEJ {0} {1}", xPosition, yPosition);

                // Validation runs even when disconnected, but PROGEJ is sent only while connected.
                if (Connected)
                {
                    _conn.Send(new InstrCmd(inCmd, 1, 5), true);
                }
            }
            // A locked eject sends DISP through the busy form. An unlocked eject first waits for
            // the instrument to be ready, and if that wait returns false, no eject command is
            // sent.
            if(locked)
            {
                SendCmdWithBusyForm("DISP", 20, 40);
            }
            else if (WaitForInstrumentIsReadyForNextCommand(30, 500))
            {
                SendSimpleCmd("E P", 20, 40);
            }
        }

        /// <summary>
        /// This method should only be called directly after the device is initialized. it loads the plateCarrier into the LMB.
        /// </summary>
        public override void Load()
        {
            // The carrier is marked as home before L P is sent, undoing the flag that Eject
            // clears.
            mPlateCarrierIsInHomePositionSimulated = true;
            SendCmdWithBusyForm("L P", 20, 40);
        }

        /// <summary>
        /// This method initializes the reader.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                // The timeout is mTimeoutInit, which the constructor sets to 80.
                SendCmdWithBusyForm("INIT", 15, mTimeoutInit);
            }
            catch (Exception ex)
            {
                //More measurements cycles in the queue, do not produce any message
                if (!(ex is DeviceException) || (ex as DeviceException).DeviceCode != "46")
                {
                    // Any other exception, including a DeviceException with a different code,
                    // propagates and Refresh is skipped. Code 46 is swallowed, and initialization
                    // continues to Refresh.
                    throw ex;
                }
            }

            Refresh();
        }
       
        public override CartridgeLevel GetSupportedLevelByCartridge(Cartridge cartridge)
        {
            // Built-in cartridges keep the base level; every external cartridge is reported as
            // top-level.
            if(cartridge.IsBuiltIn) return base.GetSupportedLevelByCartridge(cartridge);

            return  CartridgeLevel.Top;
        }

        public override List<PlateOrientation> GetSupportedPlateOrientation(ProcModes readingDirection, MeasureTech measTechnic)
        {
            // Both arguments are ignored: a new list holding only Rows is returned on each call.
            return new List <PlateOrientation>{PlateOrientation.Rows};
        }

        #endregion

        /// <summary>
        /// returns the detect method provider which works with the specified cartridge and measurement technique
        /// </summary>
        private static MethodProvider GetMethodProvider(FluoroLmb reader, Cartridge cart, MeasureTech measTech)
        {
            // This reads the filtered DetectionMethodProviders of the given reader, so providers
            // pruned by feature flags are never returned. The first provider that uses the
            // cartridge with the same technique wins, and null means none matched.
            MethodProvider[] allAvailable = reader.DetectionMethodProviders;
            foreach (var mp in allAvailable)
            {
                if (mp.IsUsing(cart) && mp.Technique == measTech) return mp;
            }
            return null;
        }

        public static FluoroLmb CreateReaderObjectWithAllCartridges(InstrumentSkin skin)
        {
            // The reader is built without a parent and then given the full cartridge pool for its
            // instrument identity. LmbConfig.UpdateCartridgePool then reassigns both monos from
            // that pool.
            FluoroLmb reder = new FluoroLmb(skin, null);
            reder.LmbConfig.UpdateCartridgePool(V2Config.GetAllCartridges(false,reder.Config.InstrumentIdentity));
            return reder;
        }

        /// <summary>
        /// return "0" if mono or injector could not be found.
        /// </summary>
        protected static int GetBuiltInCartridgePos(Cartridge car2Find, FluoroLmb instr, IDetectMethod method, out Exception err)
        {
            err = null;
            // A null instrument returns 0 and leaves err null, unlike the not-found path below,
            // which sets err.
            if (instr == null) return 0;

            // Top-level cartridges can match only the top mono, and not for Absorbance_Standard; a
            // top mono in slot 1 returns 1. Bottom-level cartridges match the bottom mono when it
            // exists, but not for Fluorescence_Standard or Absorbance, and they gain the +6
            // offset.
            if (car2Find.Level == CartridgeLevel.Top)
            {
                if (method.MeasTech != MeasureTech.Absorbance_Standard && instr.LmbConfig.TopMono.IsSame(car2Find)) 
                    return instr.LmbConfig.TopMono.Slot;
            }
            else if (method.MeasTech != MeasureTech.Fluorescence_Standard && method.MeasTech != MeasureTech.Absorbance &&
                instr.LmbConfig.BottomMono != null && instr.LmbConfig.BottomMono.IsSame(car2Find)) 
                    return instr.LmbConfig.BottomMono.Slot + 6;
            
            // The pellalin can match at either level and also gets the +6 offset, e.g. slot 14 gives
            // 20.
            if (car2Find.IsSame(instr.LmbConfig.Pellalin)) 
                return instr.LmbConfig.Pellalin.Slot + 6;


            // Nothing matched, so err carries a localized not-installed message and the position
            // is 0.
            err = new ApplicationException(string.Format(Text.GetText("Cartridge___0____NotInstalled"), car2Find.Name));
            return 0;
        }

        public override MethodProvider[] DetectionMethodProviders
        {
            get
            {
                // Non-mono providers, and mono techniques not listed below, pass through
                // unchanged. A listed mono technique is dropped when its flag is missing from
                // FluoroConfig.Features. For example, with features equal to LmbConfig.P3Features,
                // the time-resolved and polarization mono providers are removed, while the
                // luminescence ones stay.
                var retVal = new List<MethodProvider>();
                MethodProvider[] allAvailable = base.DetectionMethodProviders;

                foreach (var mp in allAvailable)
                {
                    if (mp.MainCartridge.Type == CartridgeType.LmbMono)
                    {
                        switch (mp.Technique)
                        {
                            case MeasureTech.FluorescenceIntensityTop:
                            case MeasureTech.Fluorescence_Standard:
                                if ((FluoroConfig.Features & FluoroFeatures.FITop) != FluoroFeatures.FITop) continue;
                                break;
                            case MeasureTech.Luminescence:
                            case MeasureTech.Luminescence_Standard:
                            case MeasureTech.AlphaScreen:
                                if ((FluoroConfig.Features & FluoroFeatures.Luminescence) != FluoroFeatures.Luminescence) continue;
                                break;
                            case MeasureTech.FluorescencePolarization:
                                if ((FluoroConfig.Features & FluoroFeatures.Polarization) != FluoroFeatures.Polarization) continue;
                                break;
                            case MeasureTech.TimeResolvedFluorescence:
                            case MeasureTech.TimeResolvedFRET:
                                if ((FluoroConfig.Features & FluoroFeatures.TimeResolved) != FluoroFeatures.TimeResolved) continue;
                                break;
                        }
                    }
                    retVal.Add(mp);
                }
                return retVal.ToArray();
            }
        }

        public override IMethodController GetMethodController(IMethod method, ILayout lt)
        {
            // The checks run in this order and the first match wins. A method with injection
            // sequences in use and a non-absorbance technique gets the injection controller even
            // if it would also match a later imaging or scan check.
            if (method is IFluidInjection && (method as IFluidInjection).SequencesInUse > 0 && method is DetectMethodBase &&
                (method as DetectMethodBase).MeasTech != MeasureTech.Absorbance)
            {
                return new MethodControllerFluidInjection(method as DetectionMethodV2, lt, this, _conn);
            }
            if (method is CCDWhiteLightMethodV2 && method.ProcessMode == ProcModes.Imaging)
            {
                return new MethodControllerImaging(method as DetectionMethodV2, lt, this, _conn);
            }
            if (method is TunableMethodV2 && method.ProcessMode == ProcModes.Imaging && (method as TunableMethodV2).IsWavelengthScan)
            {
                return new MethodControllerTunableExPrioritySpectrumScan(method as TunableMethodV2, lt, this, _conn);
            }
            if (method is AbsMethodLmb && (method as AbsMethodLmb).IsWavelengthScan)
            {
                return new MethodControllerSpectrumScan(method as AbsMethodLmb, lt, this, _conn);
            }
            return base.GetMethodController(method, lt);
        }
    }
}
