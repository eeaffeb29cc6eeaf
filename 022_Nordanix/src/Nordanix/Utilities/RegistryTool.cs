/*
 * Reads and writes registry values in the hive chosen by Root, which defaults to LocalMachine. The
 * key is built from Section, CompanyName, SoftwareName, an optional AdditionalPath and a per-call
 * subkey. Each accessor sets the shared _writeAccess flag before OpenKey opens the key read-only
 * or writable. Overloads with a default return it when data is missing; the others expect the key
 * to exist. CreateName builds missing parent keys through CreateKey and then retries once.
 */
using System;
using Microsoft.Win32;

namespace Nordanix.Utilities
{
	public class RegistryTool
	{
		private RegistryHive		_root = RegistryHive.LocalMachine;
        private string				_swkey = "Software";
        private string				_compName = "Contoso Instruments, Inc.";
        private string				_swName = "Apex";
		private string				_addPath = string.Empty;
        /// <summary>
        /// Set by every accessor just before OpenKey; it decides whether the key is opened
        /// writable.
        /// </summary>
        private bool				_writeAccess;

		public	RegistryTool()
		{
			
		}

		public static System.Version HKLMGetVersion(string company, string software)
		{
			RegistryTool registry = new RegistryTool();
			try
			{
				registry.CompanyName = company;
				registry.SoftwareName = software;
				string version = registry.GetString("", "Version");
				if (!string.IsNullOrEmpty(version))
				{
					System.Version ver = new System.Version(version);
					return ver;
				}
			}
			catch (Exception )
			{
			}
			finally
			{
				registry.Close();
			}
			return null;
		}
		
		public RegistryHive Root 
		{ 
			get
			{
				return _root;
			}
			set
			{
				_root = value;
			}
		}

		public string Section 
		{ 
			get
			{
				return _swkey;
			}
			set
			{
				_swkey		= value;
			}
		}

		public string CompanyName 
		{ 
			get
			{
				return _compName;
			}
			set
			{
				_compName		= value;
			}
		}

		public string SoftwareName 
		{ 
			get
			{
				return _swName;
			}
			set
			{
				_swName		= value;
			}
		}

		public string AdditionalPath 
		{ 
			get
			{
				return _addPath;
			}
			set
			{
				_addPath		= value;
			}
		}
 
		private RegistryKey OpenKey(string name)
		{
			// Example: Section Software, company C, software S, AdditionalPath X and name Y give
			// Software\C\S\X\Y. An empty AdditionalPath, or a null or empty name, adds no level.
			// OpenSubKey returns null when the key does not exist.
			string subPath = _swkey + @"\" + _compName + @"\" + _swName;
			if (_addPath != string.Empty)
			{
				subPath += @"\" + _addPath;
			}

			if ((name != null) && (name != string.Empty))
			{
				subPath += @"\" + name;
			}

			RegistryHive root = this.Root;
			switch(root)
			{
				case RegistryHive.ClassesRoot:
					return Registry.ClassesRoot.OpenSubKey(subPath, _writeAccess);

				case RegistryHive.CurrentConfig:
					return Registry.CurrentConfig.OpenSubKey(subPath, _writeAccess);

				case RegistryHive.CurrentUser:
					return Registry.CurrentUser.OpenSubKey(subPath, _writeAccess);

				case RegistryHive.DynData:
					return Registry.DynData.OpenSubKey(subPath, _writeAccess);

				case RegistryHive.LocalMachine:
					return Registry.LocalMachine.OpenSubKey(subPath, _writeAccess);
			

				case RegistryHive.PerformanceData:
					return Registry.PerformanceData.OpenSubKey(subPath, _writeAccess);

				case RegistryHive.Users:
					return Registry.Users.OpenSubKey(subPath, _writeAccess);
			}

			// Hive values not listed above fall back to CurrentUser.
			return Registry.CurrentUser.OpenSubKey(subPath, _writeAccess);
		}

		public void Close()
		{	
			RegistryHive root = this.Root;
			switch(root)
			{
				case RegistryHive.ClassesRoot:
					Registry.ClassesRoot.Close();
					break;

				case RegistryHive.CurrentConfig:
					Registry.CurrentConfig.Close();
					break;

				case RegistryHive.CurrentUser:
				// Any other hive value closes CurrentUser, which matches the fallback in OpenKey.
				default:
					Registry.CurrentUser.Close();
					break;

				case RegistryHive.DynData:
					Registry.DynData.Close();
					break;

				case RegistryHive.LocalMachine:
					Registry.LocalMachine.Close();
					break;

				case RegistryHive.PerformanceData:
					Registry.PerformanceData.Close();
					break;

				case RegistryHive.Users:
					Registry.Users.Close();
					break;
			}	
				
		}

		public string[] GetKeyNames(string name)
		{
			_writeAccess = false;
			RegistryKey key = this.OpenKey(name);
			if (key == null)
			{
				// A missing key gives an empty array rather than null.
				return new string[0];
			}
			return key.GetSubKeyNames();
		}

		public void SetString(string key, string name, string Value)
		{
			_writeAccess = true;
			RegistryKey reg = this.OpenKey(key);
			// Throws when the key does not exist, because reg is then null; CreateName relies on
			// this to trigger key creation.
			reg.SetValue(name, Value);
		}

		public void DeleteKey(string key, string name)
		{
			_writeAccess = true;
			RegistryKey reg = this.OpenKey(key);
			reg.DeleteValue(name, false);
		}

		public string GetString(string key, string name)
		{
			_writeAccess = false;
			RegistryKey reg = this.OpenKey(key);
			// Expects the key to exist. A missing value gives null, and a non-string value fails
			// the cast.
			return (string)reg.GetValue(name);
			
		}

		public string GetString(string key, string name, string defValue)
		{
			_writeAccess = false;
			RegistryKey reg = this.OpenKey(key);
			if (reg == null)
			{
				return defValue;
			}
			// Returns defValue when either the key or the value is missing.
			return (string)reg.GetValue(name, defValue);
			
		}

		public bool KeyExists(string key)
		{
			_writeAccess = false;
			RegistryKey reg = this.OpenKey(key);
			if (reg != null)
			{
				return true;
			}		
			return false;			
		}

		public string[] GetMultiString(string key, string name, string defValue)
		{
			_writeAccess = false;
			RegistryKey reg = this.OpenKey(key);
			object value = reg.GetValue(name);
			if (value == null)
			{
				// A missing value gives null for a null default, or else a one-element array
				// holding the default. An existing value must be a multi-string to pass the cast.
				return (defValue == null) ? null : new string[] { defValue };
			}
			return (string[])value;

		}

		public void SetInt(string key, string name, int Value)
		{
			_writeAccess = true;
			RegistryKey reg = this.OpenKey(key);
			reg.SetValue(name, Value);

		}

		public int GetInt(string key, string name)
		{
			_writeAccess = false;
			RegistryKey reg = this.OpenKey(key);
			// Unboxing fails when the value is missing, so both the key and the value must exist.
			return (int)reg.GetValue(name);

		}

		public int GetInt(string key, string name, int defValue)
		{
			_writeAccess = false;
			RegistryKey reg = this.OpenKey(key);
			if (reg == null)
			{
				return defValue;
			}
			return (int)reg.GetValue(name, defValue);

		}

		public void CreateName(string key, string name, int Value)
		{
			_writeAccess = true;
			try
			{
				// Any exception from the first attempt leads to CreateKey and one retry; a second
				// failure propagates.
				SetInt(key, name, Value);
			}
			catch
			{
				CreateKey();
				SetInt(key, name, Value);
			}			
		}

		public void CreateName(string key, string name, string Value)
		{
			_writeAccess = true;
			try
			{
				SetString(key, name, Value);
			}
			catch
			{
				CreateKey();
				SetString(key, name, Value);
			}			
		}

		/// <summary>
		/// Works under LocalMachine whatever Root is, and creates the company and software levels
		/// below Section if they are absent. AdditionalPath and the per-call subkey are not
		/// created. Errors are swallowed, so a failure shows up only in the retry in CreateName.
		/// </summary>
		private void CreateKey()
		{
			RegistryKey key = null;
			try
			{
				string path = _swkey;
				key = Registry.LocalMachine.OpenSubKey(path, _writeAccess);
				if (key.OpenSubKey(_compName) == null)
				{
					key.CreateSubKey(_compName);
				}
				
				path += @"\" + _compName;
				key = Registry.LocalMachine.OpenSubKey(path, _writeAccess);
				if (key.OpenSubKey(_swName) == null)
				{
					key.CreateSubKey(_swName);
				}	
				
				path += @"\" + _swName;
				key = Registry.LocalMachine.OpenSubKey(path, _writeAccess);

			}
			catch
			{
			}
			if (key != null)
			{
				key.Close();
			}

		}
	}
}
