/*
 * Extends the V2 cartridge configuration with fixed feature masks per model and a Version derived
 * from the current Features. It also holds the top mono, bottom mono, pellalin and injector
 * cartridges. Init and InitCartridges run the base parsing first, since the monos are picked from
 * TopKeeper and the raw cartridge chunks; InitCartridges then takes the injector from the third
 * top keeper entry. Whenever the features change, the instrument identity version is recomputed
 * from Version, and UpdateCartridgePool re-derives both monos from the pool's MONO entry.
 */
using System;
using System.Collections.Generic;
using Apex.Device.Cartridges;
using Apex.Device.Communication;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;

namespace Apex.Device
{
    /// <summary>
    /// LMB configuration: feature sets by model, and the mono, pellalin and injector cartridges derived
    /// from the cartridge config.
    /// </summary>
    public class LmbConfig : V2Config, IInjectorSupport
    {
        /// <summary>
        /// The masks build on each other. P3 is P2 plus Luminescence, P4 adds TimeResolved, and P5
        /// adds Polarization and PMT2Installed. P3X is P3 plus Dispenser. Version compares Features
        /// against these exact values.
        /// </summary>
        public const FluoroFeatures P2Features =
            FluoroFeatures.AbsorbanceVI
                       | FluoroFeatures.FITop
                       | FluoroFeatures.FIBottom
                       | FluoroFeatures.AbsorbanceUV
                       | FluoroFeatures.PMTRedSensitive
                       | FluoroFeatures.TempControl
                       | FluoroFeatures.FIBottomUV
                       | FluoroFeatures.Plate1536
                       | FluoroFeatures.AbsorbanceIR
                       | FluoroFeatures.PathCheck;

        public const FluoroFeatures P3Features =
            FluoroFeatures.AbsorbanceVI
                       | FluoroFeatures.FITop
                       | FluoroFeatures.Luminescence
                       | FluoroFeatures.FIBottom
                       | FluoroFeatures.AbsorbanceUV
                       | FluoroFeatures.PMTRedSensitive
                       | FluoroFeatures.TempControl
                       | FluoroFeatures.FIBottomUV
                       | FluoroFeatures.Plate1536
                       | FluoroFeatures.AbsorbanceIR
                       | FluoroFeatures.PathCheck;

        public const FluoroFeatures P4Features =
            FluoroFeatures.AbsorbanceVI
                       | FluoroFeatures.FITop
                       | FluoroFeatures.Luminescence
                       | FluoroFeatures.FIBottom
                       | FluoroFeatures.AbsorbanceUV
                       | FluoroFeatures.TimeResolved
                       | FluoroFeatures.PMTRedSensitive
                       | FluoroFeatures.TempControl
                       | FluoroFeatures.FIBottomUV
                       | FluoroFeatures.Plate1536
                       | FluoroFeatures.AbsorbanceIR
                       | FluoroFeatures.PathCheck;

        public const FluoroFeatures P5Features =
            FluoroFeatures.AbsorbanceVI
                       | FluoroFeatures.FITop
                       | FluoroFeatures.Luminescence
                       | FluoroFeatures.Polarization
                       | FluoroFeatures.FIBottom
                       | FluoroFeatures.AbsorbanceUV
                       | FluoroFeatures.TimeResolved
                       | FluoroFeatures.PMTRedSensitive
                       | FluoroFeatures.TempControl
                       | FluoroFeatures.FIBottomUV
                       | FluoroFeatures.PMT2Installed
                       | FluoroFeatures.Plate1536
                       | FluoroFeatures.AbsorbanceIR
                       | FluoroFeatures.PathCheck;

        public const FluoroFeatures P3XFeatures =
            FluoroFeatures.AbsorbanceVI
                       | FluoroFeatures.FITop
                       | FluoroFeatures.Luminescence
                       | FluoroFeatures.FIBottom
                       | FluoroFeatures.AbsorbanceUV
                       | FluoroFeatures.PMTRedSensitive
                       | FluoroFeatures.TempControl
                       | FluoroFeatures.Dispenser
                       | FluoroFeatures.FIBottomUV
                       | FluoroFeatures.Plate1536
                       | FluoroFeatures.AbsorbanceIR
                       | FluoroFeatures.PathCheck;

        public const string MonoName = "MONO";
        public const string InjectorName = "INJECTOR";


        public LmbConfig(InstrumentBase instrument, Remoting.InstrumentSkin skin)
            : base(instrument, null, skin)
        {
            mRecognizedNames.Add("iX");
            // EMaxPlus gets a fixed injector cartridge at construction. InitCartridges later
            // replaces Injector with the third top keeper entry for every family.
            if (InstrumentIdentity.Family == InstrumentFamily.EMaxPlus)
            {
                Injector = new Cartridge(CartridgeType.Injector, 1, CartridgeLevel.Top, 3);
            }
        }

        public override void Init(string config)
        {
            base.Init(config);
            InitMonoAndPellalin(GetCartridgesSubstring(config));
        }

        public override void InitCartridges(string config)
        {
            // EMax uses cartridge type 1 and every other family type 2. The value goes into slots
            // 1 and 13 of the default config.
            int filterDrawerCartridgeType = InstrumentIdentity.Family == InstrumentFamily.EMax ? 1 : 2;

            // An empty or null config is replaced by thirteen lines separated by carriage returns.
            // Slots 1 and 13 read "26 type serial", and slots 2 to 12 are all zeros. For example,
            // EMax with serial 123 gives the first line "1 26 1 123".
            if (string.IsNullOrEmpty(config))
                config = String.Format("1 {2} {3} {0}{1}2 0 0 0{1}3 0 0 0{1}4 0 0 0{1}5 0 0 0{1}6 0 0 0{1}7 0 0 0{1}8 0 0 0{1}9 0 0 0{1}10 0 0 0{1}11 0 0 0{1}12 0 0 0{1}13 {2} {3} {0}",
                    SerialNr, "\r", 26, filterDrawerCartridgeType);

            // Base parsing must come first, because InitMonoAndPellalin reads TopKeeper and
            // InitInjector reads TopKeeper[2].
            base.InitCartridges(config);
            InitMonoAndPellalin(GetCartridgesSubstring(config));
            InitInjector();
        }

        private void InitInjector()
        {
            Injector = TopKeeper[2];
        }

        protected override void OnFeaturesUpdated()
        {
            // Whenever the features change, the identity version is recomputed from them.
            // P2 to P5 are the instrument versions V2 to V5.
            UpdateInstrumentIdentityVersion((InstrumentVersion)((int)Version + (int)InstrumentVersion.V2));
        }

        protected virtual void InitMonoAndPellalin(string config)
        {
            // The top mono is always the first top keeper entry, even when the bottom mono can't
            // be read.
            TopMono = TopKeeper[0];
            var slot0Info = V2Config.ExtractChunksFromCartridgeConfig(config);
            // With fewer than 13 chunks, BottomMono is left unchanged. Otherwise the 13th chunk
            // (index 12) supplies its type and version, and the cartridge is created at bottom
            // level in position 13 and initialized from that same chunk.
            if (slot0Info.Length < 13) return;

            var slot13 = Cartridge.FromConfigChunk(slot0Info[12]);
            BottomMono = CreateCartridge(slot13.Type, slot13.Version, CartridgeLevel.Bottom, 13);
            BottomMono.InitCartridge(slot0Info[12]);
        }

        /// <summary>
        /// Adds the pellalin to the config. the pellalin config string is created internally
        /// </summary>
        /// <param name="serialNumber"></param>
        public void AddPellalinToConfig(int serialNumber)
        {
            // ex: "14 27 1 INSTRUMENTportserialnummer", position 14 as hard coded number 14 -> this is the propper hardware position
            string pellalinPositionHelpLine = string.Format("14 27 1 {0}", serialNumber);
            var slot14 = Cartridge.FromConfigChunk(pellalinPositionHelpLine);

            // Any previous pellalin is taken out of the pool first, so repeated calls do not leave a
            // duplicate.
            if (Pellalin != null) _pool.Remove(Pellalin);


            // The cartridge is created from the parsed type and version at bottom level, position
            // 14. It is then initialized from the same help line, so its serial number comes from
            // that string.
            Pellalin = CreateCartridge(slot14.Type, slot14.Version, CartridgeLevel.Bottom, 14);
            Pellalin.InitCartridge(pellalinPositionHelpLine);

            // The pellalin is always assigned, but it goes into the pool only if it was recognized.
            if (Pellalin.Recognized) AddCartridgeToPool(Pellalin);
        }

        public Cartridge TopMono { get; protected set; }
        public Cartridge BottomMono { get; protected set; }
        public Cartridge Pellalin { get; protected set; }
        public Cartridge Injector {get; protected set;} 

        public LmbVersion Version
        {
            get
            {
                // EMaxPlus always counts as P3. Otherwise an exact P5 match wins; next,
                // Polarization is masked out and the rest is compared with P2 and P4, and anything
                // else, P3X included, falls back to P3. For example, P4Features plus Polarization
                // masks to P4Features and gives P4, and P5Features without PMT2Installed gives P4
                // as well.
                if (InstrumentIdentity.Family == InstrumentFamily.EMaxPlus) return LmbVersion.P3;
                if ( Features == P5Features)
                {
                    return LmbVersion.P5;
                }
                else
                {
                    FluoroFeatures temp = Features;
                    temp &= ~FluoroFeatures.Polarization;

                    if (temp== P2Features) return LmbVersion.P2;

                    if (temp == P4Features)
                        return LmbVersion.P4;
                }
                return LmbVersion.P3;
            }
        }

        internal override void UpdateCartridgePool(List<Cartridge> newPool)
        {
            // After the base swaps in the new pool, both monos are obtained through GetCartridge
            // from the same MONO entry and moved to positions 1 and 13.
            base.UpdateCartridgePool(newPool);
            Cartridge mono = GetMonoFromPool();
            TopMono = GetCartridge(mono, InstrumentIdentity);
            TopMono.SetPosition(1);
            BottomMono = GetCartridge(mono, InstrumentIdentity);
            BottomMono.SetPosition(13);
        }

        private Cartridge GetMonoFromPool()
        {
            foreach (var cartridge in CartridgePool)
            {
                // Names are compared with ordinal, case-sensitive equality. The first match wins,
                // and null is returned when no cartridge is named MONO.
                if (cartridge.Name.Equals(MonoName )) return cartridge;
            }

            return null;
        }

        /// <summary>
        /// Returns the "pseudo" cartridge representing the transmitted-light source
        /// </summary>
        public static Cartridge PellalinTransmittedLightCartridge
        {
            // Each access builds a new instance, so no state is shared between callers.
            get { return new Cartridge(CartridgeType.ImagingLight, 1, CartridgeLevel.Top, 0); }
        }
        #region IInjectorSupport implementation

        public virtual bool InjectorsSupported
        {
            // This is true once any injector is assigned, whether by the EMaxPlus constructor path
            // or by InitInjector.
            get { return Injector != null; }
        }

        public virtual IInjectorMaintenance GetInjectorMaintenance()
        {
            // With no injector assigned, null is returned instead of a maintenance object.
            if (!InjectorsSupported) return null;
            return LmbInjectorMaintenance.Generate(Injector, _inst);
        }
        #endregion
    }
}
