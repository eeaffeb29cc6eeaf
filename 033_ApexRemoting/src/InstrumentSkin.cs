/*
 * Description of one instrument type, built from a row of the skin dataset. It holds the type's
 * identity, the assembly and class to instantiate, communication settings and its method
 * parameters. Null columns fall back to fixed defaults in the constructor, and ReadParameters
 * turns each parameter row into a typed MethodParameter.
 */
using System;
using Apex.Extensibility.Device;
using Nordanix.ResourceReader;

namespace Apex.Remoting
{
	public class InstrumentSkin
	{
		private InstrumentFamily _fam;
		private InstrumentVersion _ver;
		private uint   _devCode;
		private string _filterCfg;
		private string _implAssebly;
		private string _implClass;
		private string _instrName;
		private string _defAlias;
		private string _cmpyName;
		private int _baudRate;
		private bool _installableManually;
		private CommunicationProtocol _commProtocol;
		private System.Collections.Generic.List<MethodParameter> _params = new System.Collections.Generic.List<MethodParameter>();
		private ConnectionManagementType _connectionManagement;

		public InstrumentSkin(DSInstrumentSkin.InstrumentSkinRow skinRow)
		{
			_devCode = skinRow.DeviceTypeCode;
			_filterCfg = skinRow.DefaultFiltersFile;
			_implAssebly = skinRow.ImplementingAssembly;
			_implClass = skinRow.ImplementingType;
			_instrName = skinRow.ProductName;
			_cmpyName = skinRow.CompanyName;
			// A null or empty alias falls back to the product name.
			_defAlias = (string.IsNullOrEmpty(skinRow.DefaultAlias)) ? _instrName : skinRow.DefaultAlias;
			_fam  = (InstrumentFamily)skinRow.DeviceFamily;
			_ver  = (InstrumentVersion)skinRow.DeviceVersion;
			// Defaults when columns are null: 38400 baud, not installable manually, protocol value
			// 1, connection management 0 and features 1.
			_baudRate = skinRow.IsSerialBaudRateNull() ? 38400 : skinRow.SerialBaudRate;
			_installableManually = !skinRow.IsInstallableManuallyNull() && skinRow.InstallableManually;
			_commProtocol = (CommunicationProtocol)( skinRow.IsCommProtocolNull() ? 1 : skinRow.CommProtocol);
			ReadParameters(skinRow);
			_connectionManagement = (ConnectionManagementType)(skinRow.IsConnectionManagementNull() ? 0 : skinRow.ConnectionManagement);
			Features = skinRow.IsFeaturesNull() ? 1 : skinRow.Features;
		}

		public InstrumentFamily Family {get { return _fam;}}
		public InstrumentVersion Version {get { return _ver;}}
		public uint TypeCode {get { return _devCode;}}
		public string FilterConfig {get { return _filterCfg;}}
		public string ImplementingAssembly {get { return _implAssebly;}}
		public string ImplementingClass {get { return _implClass;}}
		public string Name {get { return _instrName;}}
		public string DefaultName {get { return _defAlias;}}
		public string Company {get { return _cmpyName;}}
		public int SerialBaudRate {get { return _baudRate;}}
		public bool InstallableManually {get {return _installableManually; }}
		public CommunicationProtocol Protocol {get {return _commProtocol; }}
		/// <summary>
		/// Returns the live list, not a copy, so a caller that changes it changes the skin.
		/// </summary>
		public System.Collections.Generic.List<MethodParameter> Parameters {get { return _params; }}
		public ConnectionManagementType ConnectionManagement {get {return _connectionManagement; }}
		public int Features { get; protected set; }

		private void ReadParameters(DSInstrumentSkin.InstrumentSkinRow r)
		{
			// A fixed en-US culture makes numbers in the skin file parse the same on every
			// machine, e.g. "0.5" means one half whatever the user's locale.
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US", false);

			foreach (DSInstrumentSkin.ParameterRow p in r.GetParameterRows())
			{
				// A row whose type name or value fails to convert is dropped without a trace, so
				// Parameters can hold fewer entries than the file.
				try
				{
					MethodParameter param;

					if (!p.IsLegalValuesNull())
					{
						// Legal values are pipe-separated and each is converted to the type named
						// in the row, e.g. "1|2|4" with type System.Int32 gives three ints; rows
						// without legal values use Min, Max and Step instead.
						string[] vals = p.LegalValues.Split('|');
						object[] objectVals = new object[vals.Length];
						for (int i=0; i<vals.Length; i++)
							objectVals[i] = Convert.ChangeType(vals[i], Type.GetType(p.Type), culture);

						param = new MethodParameter(p.Name, Nordanix.ResourceReader.Resources.Text.GetText(p.Description), 
							Convert.ChangeType(p.Value, Type.GetType(p.Type), culture), objectVals);
					}
					else
					{
						param = new MethodParameter(p.Name, Nordanix.ResourceReader.Resources.Text.GetText(p.Description), 
							Convert.ChangeType(p.Value, Type.GetType(p.Type), culture),
							p.Min, p.Max, p.Step);
					}

					_params.Add(param);
				}
				catch
				{}
			}
		}
	}
}
