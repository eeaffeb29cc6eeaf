/*
 * Configuration for this reader. It fixes six cartridge positions and strips an ExScanFirst entry
 * before the base parses the configuration. It keeps a bottom mono cartridge at position 7 and an
 * enhanced TRF Module at position 4. It also holds the excitation and emission filter carriers,
 * supplied by FluoroGimli or by the built-in defaults. UpdateCartridgePool prunes the pool before
 * the base sees it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordanix.Utilities;
using Apex.Remoting;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Device.Methods;
using JetBrains.Annotations;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.Logging;

namespace Apex.Device
{
    public class GimliConfig : LmbConfig
    {
        public GimliConfig(InstrumentBase instrument, InstrumentSkin skin)
            : base(instrument, skin)
        {
            MaxCartridgePos = 6;
            mRecognizedNames.Add("Gimli");
            // Diagnostics are on only when the GetInfoString setting reads "True" in any letter
            // case.
            ReadDiagnostic = AppSetting.All.Instrument["GetInfoString", false].ToString().ToUpperInvariant() == bool.TrueString.ToUpperInvariant();
        }

        public override void Init(string config)
        {
            config = config.Replace("\rExScanFirst", "");
            base.Init(config);
        }

        public Cartridge Module { get; protected set; }

        public override bool SupportsSliders
        {
            get
            {
                return !(InstrumentIdentity.Version == InstrumentVersion.Reader);
            }
        }

        protected override void InitMonoAndPellalin(string config)
        {
            base.InitMonoAndPellalin(config);

            var chunks = V2Config.ExtractChunksFromCartridgeConfig(config);
            // With fewer than seven chunks, BottomMono and Module keep their previous values.
            if (chunks.Length < 7)
            {
                return;
            }
            var chunk = chunks[6];
            // Every occurrence of "7 26 1 " in the seventh chunk becomes "7 26 10 " before that
            // chunk is parsed as the bottom mono cartridge at position 7.
            if (chunk.Contains("7 26 1 "))
            {
                chunk = chunk.Replace("7 26 1 ", "7 26 10 ");
            }

            var type = Cartridge.FromConfigChunk(chunk);
            BottomMono = CreateCartridge(type.Type, type.Version, CartridgeLevel.Bottom, 7);
            BottomMono.InitCartridge(chunk);
            // Module starts as the fourth top keeper entry; UpdateCartridgePool may replace it.
            Module = TopKeeper[3];
        }

        internal override void UpdateCartridgePool(List<Cartridge> newPool)
        {
            // Walks backwards so that RemoveAt does not shift items still to be visited.
            // EnhancedTRF entries stay in the pool and become Module at position 4; the
            // lowest-index one wins because it is visited last. Example: [LmbMono, EnhancedTRF,
            // other] leaves [LmbMono, EnhancedTRF].
            for (var i = newPool.Count -1; i > -1; i--)
            {
                if (newPool[i].Type == CartridgeType.EnhancedTRF)
                {
                    Module = V2Config.GetCartridge(newPool[i], InstrumentIdentity);
                    Module.SetPosition(4);
                }
                else
                {
                    if (newPool[i].Type != CartridgeType.LmbMono)
                    {
                        newPool.RemoveAt(i);
                    }
                }
            }

            base.UpdateCartridgePool(newPool);

            BottomMono.SetPosition(7);
        }

        public override bool InjectorsSupported
        {
            get
            {
                return Features.HasFlag(FluoroFeatures.Dispenser);
            }
        }

        public override IInjectorMaintenance GetInjectorMaintenance()
        {
            // Returns null without the Dispenser feature; otherwise the maintenance object is
            // built around TopMono.
            return InjectorsSupported ? GimliInjectorMaintenance.Generate(TopMono, _inst) : null;
        }

        /// <summary>
        /// Empty override, so the base's reaction to feature updates does not run.
        /// </summary>
        protected override void OnFeaturesUpdated()
        {
            
        }

        public void UpdateFilters(FilterCarrier ex, FilterCarrier em)
        {
            _carEx = ex;
            _carEm = em;
        }

        internal void UpdateFiltersWithDefault()
        {
            // Both default carriers mark positions 0 and 1 as unused and put horizontal and
            // vertical polarization at positions 4 and 5. Excitation uses position 3 for
            // fluorescence and time-resolved and also marks position 2 unused. Emission uses
            // positions 2 and 3 for fluorescence and time-resolved.
            var ex = new FilterCarrier("SL 1", 1, FilterType.Excitation, 6, false, "", "", "", "350", "", "");
            ex[0].ApplyTo = FilterMeasureTech.None;
            ex[1].ApplyTo = FilterMeasureTech.None;
            ex[2].ApplyTo = FilterMeasureTech.None;
            ex[3].ApplyTo = FilterMeasureTech.Fluorescence | FilterMeasureTech.TimeResolved;
            ex[3].BandWidth = 60;
            ex[4].ApplyTo = FilterMeasureTech.Polarization;
            ex[4].PolFilm = PolarizationFilm.Horizontal;
            ex[4].Name = "No Filter";
            ex[5].ApplyTo = FilterMeasureTech.Polarization;
            ex[5].PolFilm = PolarizationFilm.Vertical;
            ex[5].Name = "No Filter";

            var em = new FilterCarrier("SL 1", 1, FilterType.Emission, 6, false, "", "", "490", "616", "", "");
            em[0].ApplyTo = FilterMeasureTech.None;
            em[1].ApplyTo = FilterMeasureTech.None;
            em[2].ApplyTo = FilterMeasureTech.Fluorescence | FilterMeasureTech.TimeResolved;
            em[2].BandWidth = 10;
            em[3].ApplyTo = FilterMeasureTech.Fluorescence | FilterMeasureTech.TimeResolved;
            em[3].BandWidth = 10;
            em[4].ApplyTo = FilterMeasureTech.Polarization;
            em[4].PolFilm = PolarizationFilm.Horizontal;
            em[4].Name = "No Filter";
            em[5].ApplyTo = FilterMeasureTech.Polarization;
            em[5].PolFilm = PolarizationFilm.Vertical;
            em[5].Name = "No Filter";

            UpdateFilters(ex, em);
        }
    }
}
