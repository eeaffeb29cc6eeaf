/*
 * Chooses and builds the protocol object that fills a detect method's parameters for one
 * cartridge's measurement technique and read type. GetProtocol first adjusts the method itself:
 * spectrum reads switch it to wavelength scan, and the labware and layout are pushed in. It then
 * looks up the read-type settings and picks a protocol class, always at wavelength index 0.
 * Combinations it does not handle return null.
 */
using Apex.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using SoftMaxPro.MultiModeSettings;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    internal class MeasureTechProtocolFactory
    {
        internal static IProtocol GetProtocol(IDetectMethod detectMethod, ICartridgeMeasureTechSettingsSource cartridgeSettings, IProtocolSettings protocolSettings, ILabware labw, ILayout layout)
        {
            if (cartridgeSettings.GetReadType() == ReadType.Spectrum)
            {
                detectMethod.MeasType = MeasureTypes.WavelengthScan;
            }

            UpdateMethodWithPlateAndLayout(detectMethod, layout, labw);

            var settings = InternalSettingsContainer.GetReadTypeBasedInternalSettings(cartridgeSettings);

            // A cartridge with no read-type settings is an error, not a null protocol.
            if (null == settings)
            {
                throw new InvalidParameterException();
            }
            switch (cartridgeSettings.GetMeasureTech())
            {

                case MeasureTech.Absorbance:
                    // With path check on, well read order set and PMT optics in error, well order
                    // is forced on both the protocol settings and the layout so the two agree.
                    if (settings.IsPathCheckSelected() && settings.IsReadOrderWell() && cartridgeSettings.IsPmtOpticsInError())
                    {
                        protocolSettings.ReadOrder = ProcModes.Well;
                        layout.MeasurementDirection = ProcModes.Well;
                    }
                    switch (cartridgeSettings.GetReadType())
                    {
                        case ReadType.Endpoint:
                            // An endpoint read with path check uses the path-check protocol;
                            // without path check it uses the fly-mode multi-wavelength protocol.
                            if (settings.IsPathCheckSelected())
                                return AbsorbancePathCheckProtocol.Generate(detectMethod, settings, 0);
                            return MultiWavelengthwithFlyModeProtocol.Generate(detectMethod, settings, 0);
                        case ReadType.Kinetic:
                            return MultiWavelengthKineticModeProtocol.Generate(detectMethod, settings, 0);
                        case ReadType.Spectrum:
                            // A tunable method gets the tune spectrum protocol, and any other
                            // method gets the plain spectrum one.
                            if (detectMethod is ITunableWL)
                            {
                                return TuneSpectrumProtocol.Generate(detectMethod, settings, 0);
                            }
                            return SpectrumProtocol.Generate(detectMethod, settings, 0);
                        case ReadType.WellScan:
                            return AbsorbanceWellScanProtocol.Generate(detectMethod, settings, 0);
                    }
                    // Read types not listed above fall through to here and end with null.
                    break;
                case MeasureTech.FluorescenceIntensityTop:
                case MeasureTech.TimeResolvedFluorescence:
                case MeasureTech.Luminescence:
                    var readType = cartridgeSettings.GetReadType();
                    // For these techniques only spectrum reads get a protocol; every other read
                    // type returns null.
                    if (readType == ReadType.Spectrum)
                    {
                        if (detectMethod is ITunableWL)
                        {
                            return TuneLumiSpectrumProtocol.Generate(detectMethod, settings, 0);
                        }
                        return SpectrumProtocol.Generate(detectMethod, settings, 0);
                    }
                    break;
            }
            return null;
        }

        private static void UpdateMethodWithPlateAndLayout(IDetectMethod readMethod, ILayout layout, ILabware readLabware)
        {
            // Each interface is checked on its own, so a method may receive the labware, the
            // layout, both or neither.
            if (readMethod is ILabwareConsumer)
            {
                (readMethod as ILabwareConsumer).OnLabwareChanged(readLabware);
            }
            if (readMethod is ILayoutConsumer)
            {
                (readMethod as ILayoutConsumer).OnLayoutChanged(layout);
            }
        }
    }
}
