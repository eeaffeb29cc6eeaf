using System;
using System.Globalization;
using Apex.Device;
using Apex.Device.Communication;
using Apex.Device.Filters;
using Apex.Remoting;
using ComPort = Apex.Device.Communication.ComPort;
using Nordanix.Utilities;

namespace Apex.Device
{
	/// <summary>
	/// Holds instrument identity, device type, serial number, firmware version and filter carriers;
	/// Init parses the configuration string.
	/// </summary>
	[Serializable]
	public abstract class ConfigBase
	{
		protected uint _devtype;
        /// <summary>
        /// "0000" means no serial number has been read yet; Set_SerialNr skips its mismatch check
        /// while this value is held.
        /// </summary>
        protected string _sernum = "0000";
        protected string _fwver = string.Empty;
		protected InstrumentBase _inst;

		protected FilterCarrier 		_carEm; // ems valid for measuring 
		protected FilterCarrier			_carEx; // exs valid for measuring 
		protected FilterCarrierCollection _availEmCarriers;
		protected FilterCarrierCollection _availExCarriers;

		protected ComPort		_port;
		protected bool			_barCode;
		protected bool			_tempContr;
		
        public InstrumentIdentity InstrumentIdentity { get; protected set; }

        #region Constructors

        public abstract void Init(string strConfig);

        /// <summary>
        /// Creates a ConfigBase instance with the given instrument identity
        /// </summary>
        /// <param name="instrumentIdentity"></param>
        protected ConfigBase(InstrumentIdentity instrumentIdentity)
        {
            InstrumentIdentity = instrumentIdentity;
        }

        /// <summary>
        /// Creates a new instance of ConfigBase
        /// </summary>
        /// <param name="instr"></param>
        /// <param name="devType"></param>
        /// <param name="port"></param>
        /// <param name="skin">Skin of the instrument; may be null</param>
        protected ConfigBase(InstrumentBase instr, uint devType, ComPort port, InstrumentSkin skin)
        {
            _inst = instr;
            _devtype = devType;
            _port = port;

            // With no skin the identity becomes Unknown family and the Evolution version.
            InstrumentIdentity = skin != null ? new InstrumentIdentity(skin.Family, skin.Version) : 
                new InstrumentIdentity(InstrumentFamily.Unknown, InstrumentVersion.Evolution);
        }

        #endregion

        public uint DeviceType
		{
			get {return _devtype;}
		}

		/// <summary>
		/// The check is off unless the CheckDeviceType setting enables it, and a device type of 0
		/// means no type has been set yet; otherwise a different type throws.
		/// </summary>
		protected void Set_DeviceType( uint dt )
		{
			bool checkDevType = bool.Parse( AppSetting.All.Instrument["CheckDeviceType", false].ToString() );

			if (checkDevType && _devtype!=0 && _devtype!=dt ) throw new ApplicationException("Invalid Device Type detected " + dt.ToString());
			_devtype = dt;
		}

		protected void Set_SerialNr( string sn )
		{
			// The check is on by default; a stored number that differs from the one reported
			// throws, unless nothing real has been stored yet (null, empty or "0000").
			bool checkSerialNr = bool.Parse( AppSetting.All.Instrument["CheckSerialNr", true].ToString() );
			if (checkSerialNr && _sernum!=null && _sernum!=string.Empty && _sernum!="0000" && _sernum!=sn) 
				throw new ApplicationException("Invalid device serial number detected: " + sn);
			_sernum = sn;
		}

		public string SerialNr
		{
			get {return _sernum;}
		}
		
		public ComPort Comport
		{
			get {return _port;}
		}

		public virtual bool SupportsSliders
		{
			get {return true;}
		}

		public FilterCarrierCollection ExCarrierPool
		{
			set {_availExCarriers = value;}
			get {return _availExCarriers;}
		}

		public FilterCarrierCollection EmCarrierPool
		{
			set {_availEmCarriers = value;}
			get {return _availEmCarriers;}
		}

		public bool TempControl
		{
			get {return _tempContr;}
		}
		
		public bool BarCode
		{
			get {return _barCode;}
		}

		public FilterCarrier EmissionFilters
		{
			get {return _carEm;}
		}

		public FilterCarrier ExcitationFilters
		{
			get {return _carEx;}
		}

		public string FWVersion
		{
			get {return _fwver;}
		}

		// parse fw version V2.15 25.10.02 why? max excitation filter wavelenth depends on the version
		// GIMLI V1.2.9 12.7.2005 15:12
        // IDENTICAL V1.45 08/20/2009 -14:24
        public double GetComparableFWVersion()
		{
			int idxV, idxSpace;
            // Returns 0 when the string has no "V", or no space after it, to take a version number
            // from.
            if ((idxV = _fwver.IndexOf("V")) == -1) return 0; // no comparable version
            if ((idxSpace = _fwver.IndexOf(" ", idxV)) == -1) return 0; // no comparable version
			// Takes the text between the first "V" and the next space after it, e.g. "V2.15 25.10.02"
			// gives "2.15".
			string strVer = _fwver.Substring(idxV+1, idxSpace-idxV-1);

			// Only the first dot is kept, so "1.2.9" becomes 1.2; a number with three or more dots
			// still has more than one dot left and will not parse.
			int idxPnt = strVer.IndexOf('.');
			int lastPnt = strVer.LastIndexOf('.');
			// remove last dot and following numbers
			if (idxPnt != lastPnt) strVer = strVer.Substring(0, lastPnt);

			// non language-localized read attempt
			return double.Parse(strVer, new CultureInfo("en-US", false));
		}

        /// <summary>
        /// Replaces the version of the instrument identity.
        /// </summary>
        /// <param name="version"></param>
        protected void UpdateInstrumentIdentityVersion(InstrumentVersion version)
        {
            // The identity is replaced with a new object that keeps the family and changes only
            // the version.
            InstrumentIdentity = new InstrumentIdentity(InstrumentIdentity.Family, version);
        }
	}
}
