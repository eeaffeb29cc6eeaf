/*
 * Holds the configuration of a fluorescence plate reader: emission and excitation filter carrier
 * pools, the carrier currently in each slot, a feature bitmask, instrument parameters and device
 * flags. One constructor builds it from an identity with a fixed feature set. The other builds it
 * from a skin, which supplies the features, parameters, a slider definition file and the
 * connection management mode. Init parses the device's CR-separated status text to fill in its
 * fields, and SetCurrentSlider keeps the inserted flags consistent, raising UndefinedSlideInserted
 * for unknown carriers. The pools can be saved and loaded as XML or written as numbered sections
 * of a .sld file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Nordanix.ResourceReader;
using static Nordanix.ResourceReader.Resources;

using Apex.Device;
using Apex.Device.Filters;
using Apex.Device.Communication;
using Apex.Extensibility.Device;

namespace Apex.Device {


	/// <summary>
	/// FluoroConfig describes a Fluoroskan device.
	/// </summary>
	[Serializable()]
	public class FluoroConfig : ConfigBase {

          /// <summary>
          /// Set by Init from the device text; after that, PlateControl pushes any change to the
          /// device.
          /// </summary>
          protected bool _plateContr;
          /// <summary>
          /// Stays empty until Init reads the PIC version.
          /// </summary>
          protected string _picver = string.Empty;
          protected FluoroFeatures _features;

        /// <summary>
        /// Only the skin constructor sets this; built from an identity, it keeps the enum's default
        /// value.
        /// </summary>
        private Apex.Remoting.ConnectionManagementType connectionManagement;

        /// <summary>
        /// Parameters read from the Skin
        /// </summary>
        private Dictionary<string, MethodParameter> _params = new Dictionary<string,MethodParameter>();

        /// <summary>
        /// Each pool starts with one carrier, ID 1, named "1", which also becomes the current
        /// carrier; features are fixed to every listed flag.
        /// </summary>
        public FluoroConfig(InstrumentIdentity identity, int maxSliderCount, uint maxFilterCount)
            : base(identity)
        {
            base._availEmCarriers = new FilterCarrierCollection(FilterType.Emission, maxSliderCount, maxFilterCount);
            base._availEmCarriers.Add(new FilterCarrier("1", 1, FilterType.Emission, maxFilterCount));

            base._availExCarriers = new FilterCarrierCollection(FilterType.Excitation, maxSliderCount, maxFilterCount);
            base._availExCarriers.Add(new FilterCarrier("1", 1, FilterType.Excitation, maxFilterCount));

            base._carEm = base._availEmCarriers[0];
            base._carEx = base._availExCarriers[0];

            this._features = FluoroFeatures.AbsorbanceVI | FluoroFeatures.FITop | FluoroFeatures.Luminescence |
                FluoroFeatures.Polarization | FluoroFeatures.FIBottom | FluoroFeatures.AbsorbanceUV |
                FluoroFeatures.TimeResolved | FluoroFeatures.Plate1536;
        }

		/// <summary>
		/// Parameters are read before the slider definition file, which may replace both carrier
		/// pools after the defaults are set up.
		/// </summary>
		public FluoroConfig(InstrumentBase ins, Apex.Remoting.InstrumentSkin skin, ComPort port, int maxSliderCount, uint maxFilterCount)
			: base(ins, Convert.ToUInt32(skin.TypeCode), port, skin)
		{
          	base._availEmCarriers = new FilterCarrierCollection(FilterType.Emission, maxSliderCount, maxFilterCount);
			base._availEmCarriers.Add(new FilterCarrier("1", 1, FilterType.Emission, maxFilterCount));

			base._availExCarriers = new FilterCarrierCollection(FilterType.Excitation, maxSliderCount, maxFilterCount);
			base._availExCarriers.Add(new FilterCarrier("1", 1, FilterType.Excitation, maxFilterCount));

			base._carEm = base._availEmCarriers[0];
			base._carEx = base._availExCarriers[0];

			// The skin's raw feature value is cast straight to the flag set, so unknown bits are
			// kept.
			this._features = (FluoroFeatures)skin.Features;

			ReadInstrumentParameters(skin);
			LoadSlideDefs(skin.FilterConfig);
            this.connectionManagement = skin.ConnectionManagement;
		}

        public override void Init(string strConfig)
        {
            Trace.WriteLine("FluoroConfig:Init()");

            // The text is split on '\r' only, so a "\r\n" ending leaves '\n' at the start of each
            // element; hence the Trim calls and substring searches. At least 12 elements are
            // needed, or indexing throws IndexOutOfRangeException.
            string[] arrConfig = strConfig.Split('\r');

            // Check Instrument type like "Device type: Fluoro MDR-xxxx"
            if (arrConfig[1].IndexOf("Fluoro") == -1)
            {
                throw new ApplicationException("Invalid Device");
            }

            // Element 3 must be numeric, or Convert throws FormatException.
            this.Set_DeviceType(Convert.ToUInt32(arrConfig[3].Trim()));
            this.Set_SerialNr(arrConfig[4].Trim());
            this._fwver = arrConfig[2].Trim();

            // Current sliders
            FilterCarrier fc = null;
            // The type parsed from each string decides which slot it fills, so elements 6 and 5
            // may each be either slot.
            fc = this.InitCarrierHlp(arrConfig[6]);
            this.SetCurrentSlider(fc);
            fc = this.InitCarrierHlp(arrConfig[5]);
            this.SetCurrentSlider(fc);

            // Any text that lacks "not" counts as present, e.g. "Barcode reader installed" sets
            // the flag.
            if (arrConfig[7].IndexOf("not") == -1)
                this._barCode = true;
            else
                this._barCode = false;

            if (arrConfig[8].IndexOf("not") == -1)
                this._tempContr = true;
            else
                this._tempContr = false;

            // Takes the text two characters past the first colon, e.g. "Features: 12" yields 12;
            // Int32.Parse throws if the rest is not a number.
            int val = Int32.Parse(arrConfig[9].Substring(arrConfig[9].IndexOf(":") + 2));
            this._features = (FluoroFeatures)val;

            // coding switched: TRUE means PlateReader control ENABLED
            if (arrConfig[10].IndexOf("FALSE") == -1)
                this._plateContr = true;
            else
                this._plateContr = false;

            // Takes the text after "+ "; if that is absent, IndexOf gives -1 and the substring
            // starts at the second character.
            this._picver = arrConfig[11].Substring(arrConfig[11].IndexOf("+ ") + 2);
        }



        /// <summary>
        /// Clears the inserted flag on the old carrier first. A carrier the pool matches by IndexOf
        /// is replaced by the pool's own instance and marked inserted. Any other carrier is used as
        /// given, left unmarked and not added to the pool.
        /// </summary>
        public void SetCurrentSlider(FilterCarrier fc)
        {
            int curIndex;

            if (fc.Type == FilterType.Emission)
            {
                curIndex = base._availEmCarriers.IndexOf(fc);
                if (base._carEm != null)
                    base._carEm.SetInserted(false);
                if (curIndex != -1)
                {
                    base._carEm = base._availEmCarriers[curIndex];
                    base._carEm.SetInserted(true);
                }
                else
                {
                    // For emission the event fires when the ID differs from the current carrier's
                    // or there is no current carrier, unless the ID is 0 (not inserted).
                    if ((base._carEm != null) && (base._carEm.ID != fc.ID) || (base._carEm == null))
                    {
                        if (fc.ID != 0)
                        {
                            if (UndefinedSlideInserted != null)
                                UndefinedSlideInserted(fc, new EventArgs());
                        }
                    }
                    base._carEm = fc;
                    SetDefaultName(base._carEm);
                }
            }
            else
            {
                curIndex = base._availExCarriers.IndexOf(fc);
                if (base._carEx != null)
                    base._carEx.SetInserted(false);
                if (curIndex != -1)
                {
                    base._carEx = base._availExCarriers[curIndex];
                    base._carEx.SetInserted(true);
                }
                else
                {
                    // For excitation the event fires only if a current carrier exists, so nothing
                    // is raised while _carEx is null.
                    if ((base._carEx != null) && (base._carEx.ID != fc.ID) && (fc.ID!= 0))
                    {
                       if (UndefinedSlideInserted != null)
                            UndefinedSlideInserted(fc, new EventArgs());
                   }
                    base._carEx = fc;
                    SetDefaultName(base._carEx);

                }
            }
        }

        public void WriteSlidersXml(string fileName)
        {
            // The dataset returned by the excitation save is passed into the emission save, so
            // both pools end up in one XML file.
            DSFilterSlider ds = base._availEmCarriers.Save(base._availExCarriers.Save(null));
            ds.WriteXml(fileName);
        }
        public void ReadSlidersXml(string fileName)
        {
            DSFilterSlider ds = new DSFilterSlider();
            ds.ReadXml(fileName);
            // Load returns new collections that replace the pools; _carEm and _carEx are not
            // reassigned here.
            base._availExCarriers = base._availExCarriers.Load(ds);
            base._availEmCarriers = base._availEmCarriers.Load(ds);
        }

        /// <summary>
        /// Section numbers run on across both pools: with 2 excitation and 3 emission carriers,
        /// they are 1–2 and then 3–5.
        /// </summary>
        public void WriteSlidersSld(string fileName)
        {
            StreamWriter sw = null;
            try
            {

                if (File.Exists(fileName))
                    File.Delete(fileName);
                sw = File.CreateText(fileName);

                int cnt = 1;
                foreach (FilterCarrier carrier in base._availExCarriers)
                {
                    sw.Write(carrier.ToIniString(cnt++));
                }
                foreach (FilterCarrier carrier in base._availEmCarriers)
                {
                    sw.Write(carrier.ToIniString(cnt++));
                }
            }
            finally
            {
                // Runs even when a write throws, so the file handle is always released.
                if (sw != null)
                    sw.Close();
            }
        }

        public string PICVersion
        {
            get
            {
                return _picver;
            }
        }


        #region FluoroSpecific

        public bool PlateControl
        {
            get
            {
                return this._plateContr;
            }
            set
            {
                // The device is called only on a real change. The field is updated after the call,
                // so if the call throws the old value stays. The cast throws InvalidCastException
                // if _inst is not a Fluoro.
                if (this._plateContr != value)
                {
                    ((Fluoro)base._inst).SetPlateControl(value);
                    this._plateContr = value;
                }
            }
        }

        public FluoroFeatures Features
        {
            get
            {
                return _features;
            }
        }

        /// <summary>
        /// Kept out of serialization, so subscribers are not saved with the config.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler UndefinedSlideInserted;

        /// <summary>
        /// Only adds bits; nothing here clears a feature.
        /// </summary>
        internal void SetFeature(FluoroFeatures ft)
        {
            _features |= ft;
        }

        #endregion FluoroSpecific

        /// <summary>
        /// "not inserted" text gives a carrier with ID 0 and 6 filter positions, whose type is
        /// still parsed from the same string.
        /// </summary>
        protected FilterCarrier InitCarrierHlp(string strCarr)
        {
            FilterCarrier ret;
            if (strCarr.IndexOf("not inserted") != -1)
            {
                ret = new FilterCarrier("", 0, new FilterCarrier(strCarr).Type, 6);
            }
            else
            {
                ret = new FilterCarrier(strCarr);
            }
            return ret;
        }

        /// <summary>
        /// ID 0 gets the "not inserted" label; any other ID the "not defined" label.
        /// </summary>
        protected void SetDefaultName(FilterCarrier fc)
        {
            if (fc.ID == 0)
            {
                fc.Name = Text.GetText("SlideNotInserted");
            }
            else
            {
                fc.Name = Text.GetText("SlideNotDefined");
            }
        }

        #region Slider files
        private void LoadSlideDefs(string fileName)
        {
            // A null fileName joins as empty text, and the next check returns before any read.
            string fullPath = DirectoryLookup.GetAllUsersBaseDir + "filters\\" + fileName;
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fullPath)) return;

            // Errors are swallowed; a pool assigned before the failure keeps its new contents.
            try
            {
                DSFilterSlider ds = new DSFilterSlider();
                ds.ReadXml(fullPath);
                ExCarrierPool = ExCarrierPool.Load(ds);
                EmCarrierPool = EmCarrierPool.Load(ds);
            }
            catch
            {}
        }
        #endregion

        /// <summary>
        /// Only names already read from the skin are updated, and only their Value is copied;
        /// unknown names are ignored.
        /// </summary>
        public void SetInstrumentParameter(string paramName, MethodParameter defaultParam)
        {
            if (_params.ContainsKey(paramName))
            {
                _params[paramName].Value = defaultParam.Value;
            }
        }

        /// <summary>
        /// Returns the stored instance itself, so a caller's changes to it affect later lookups.
        /// </summary>
        public MethodParameter GetInstrumentParameter(string paramName, MethodParameter defaultParam)
        {
            if (!_params.ContainsKey(paramName))
            {
                return defaultParam;
            }
            return _params[paramName];
        }

        private void ReadInstrumentParameters(Apex.Remoting.InstrumentSkin skin)
        {
            // Add throws on duplicate or null names and the error is swallowed, so the first
            // parameter with a given name wins.
            _params.Clear();
            foreach (MethodParameter p in skin.Parameters)
            {
                try
                {
                    _params.Add(p.Name, p);
                }
                catch { }
            }

        }
        public bool IsConnectionSelfManaged
        {
            get
            {
                return this.connectionManagement == Apex.Remoting.ConnectionManagementType.SelfManaged;
            }
        }
	}

    //
    // Instrument identity classes are used to detect instrument type.
    //

    public class F3Identity : InstrumentIdentity
    {
        /// <summary>
        /// Each identity pairs an instrument family with a version, used to tell instrument types
        /// apart.
        /// </summary>
        public F3Identity()
            : base(Apex.Remoting.InstrumentFamily.FluoroskanAscent, Apex.Remoting.InstrumentVersion.V1)
        { }
    }

    public class F5Identity : InstrumentIdentity
    {
        public F5Identity()
            : base(Apex.Remoting.InstrumentFamily.FluoroskanAscent, Apex.Remoting.InstrumentVersion.V2)
        { }
    }

    public class Reader2010Identity : InstrumentIdentity
    {
        public Reader2010Identity()
            : base(Apex.Remoting.InstrumentFamily.PlateReader, Apex.Remoting.InstrumentVersion.V1)
        { }
    }


}
