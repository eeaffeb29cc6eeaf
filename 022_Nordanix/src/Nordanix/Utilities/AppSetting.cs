/*
 * Keeps application settings in one process-wide DataSet that ApexConfig loads lazily from an XML
 * file and writes back on request. Each section, such as Software or System, is a DataTable whose
 * first column holds key names and whose other columns hold one value per user, with "All" as the
 * shared user, plus a Description column. AppSetting.User or AppSetting.All picks the user, a
 * SettingsBase section property picks the table, and a SettingBase indexer then reads or writes
 * through ApexConfig. User and section live in static fields shared by all instances, so a section
 * property must be read immediately before its indexer is used, as in
 * AppSetting.All.Software["Language"].
 */
namespace Nordanix.Utilities 
{
	using System;
	using System.Collections;
	using System.IO; 
	using System.Data;
    using System.Configuration;
    using Nordanix.ResourceReader;
    using System.Diagnostics;

    /// <summary>
    /// Offers static entry points only; the private constructor prevents instances.
    /// </summary>
    public class AppSetting : SettingsBase
	{

		// Local  variables
		#region Declartion of local variables
		protected static SettingsBase _user;
		protected static SettingsBase _all;

		static string _Name;

		#endregion
        #region AppSetting
        private AppSetting()
		{
		}


		/// <summary>
		/// The file is loaded once, on the first ApexConfig read or write, so a new name changes
		/// which file is loaded only if set before that; WriteConfigFile always uses the current
		/// name.
		/// </summary>
		public static string FileName
        {
            get
            {
                return ApexConfig.ConfigName;
            }
            set
            {
                ApexConfig.ConfigName = value;
            }
        }

        public static bool UdateConfigFile(string updFileName, bool testIt)
        {
            return ApexConfig.UpdateConfigFile(updFileName, testIt);
        }

        public static DataSet GetDataSet
        {
            get{
			return ApexConfig.Dataset;
			}
		}
		/// <summary>
		/// Returns "" until User or SetUserName creates _user; after that it returns the static
		/// name shared by every SettingsBase, so right after an AppSetting.All access it reads
		/// "All".
		/// </summary>
		public static string GetUserName
		{
			get
			{  if (_user == null)
					return "";
				else
					return _user.CurrUserName;
			}
		}

		/// <summary>
		/// Copies the name saved by SetUserName into the shared current name. Before SetUserName it
		/// copies null, which the section property turns into "All" through UserName, so User then
		/// reads and writes the same column as All.
		/// </summary>
		public static SettingsBase User
		{
			get
			{
				if (_user==null)
				{
					_user = new SettingsBase();
				}
				_user.CurrUserName = _Name;

				return _user;
			}
		}

		/// <summary>
		/// Sets the shared current name to "All", which also changes what the User instance reports
		/// until User is read again.
		/// </summary>
		public static SettingsBase All
		{
			get
			{
				if (_all==null)
				{
					_all = new SettingsBase();
				}
				_all.CurrUserName = "All";

				return _all;
			}
		}
		#region Helper functions for saving and reading the Configuration.xml file
		public static void Save()
		{
			ApexConfig.WriteConfigFile();
		}
		
		public static void Save(string fileName)
		{
			ApexConfig.WriteConfigFile(fileName);
		}

		
		#endregion
		#endregion
		/// <summary>
		/// Stores the name both for later User accesses and in the shared current name at once.
		/// </summary>
		public static void SetUserName(string userName)
		{
			if (_user==null)
			{
				_user = new SettingsBase();
			}
			_Name= userName;
			_user.CurrUserName = userName;
		}


	}

    /// <summary>
    /// Each section property lazily creates its own SettingBase, but what matters is the side
    /// effect: the getter stores the section name and current user in SettingBase's static fields,
    /// which every indexer reads.
    /// </summary>
    public class SettingsBase : SettingBase
	{
		// Local  variables
		protected static SettingBase _software;
		protected static SettingBase _system;
		protected static SettingBase _instrument;
		protected static SettingBase _printer;
		protected static SettingBase _license;
		protected static SettingBase _showAgainMsg;
		protected static SettingBase _autoInstall;
		
		// currently active username
		private static string _uName;
		
		// Public  properties
		public SettingsBase()
		{}
		public SettingBase ShowAgainMsg
		{
			get
			{  if(_showAgainMsg == null)
				   _showAgainMsg = new SettingBase();
				
				// KeyType and UserName are static, so these assignments apply to whichever
				// SettingBase is indexed next, not only to the returned object.
				KeyType = "ShowAgainMsg";	
				UserName = _uName;
				return _showAgainMsg; 
			}
		}

		public SettingBase Software
		{
			get{
				if (_software==null)
					_software = new SettingBase();
				
				KeyType = "Software";	
				UserName = _uName;
				return _software; 
			}
		}

		public SettingBase AutoInstallation
		{
			get
			{
				if (_autoInstall == null)
				{
					_autoInstall = new SettingBase();
				}
				KeyType = "AutoInstallation";
				UserName = _uName;
				return _autoInstall;
			}
		}
		
		public SettingBase License
		{
			get{
				if(_license == null)
					_license = new SettingBase();
				KeyType = "License";
				UserName = _uName;
				return _license;} 
		}
		public SettingBase System
		{
			get{
				if(_system == null)
					_system = new SettingBase();
				KeyType = "System";
				UserName = _uName;
				return _system;} 
		}
		public SettingBase Printer
		{	get{
				if(_printer == null)
					_printer = new SettingBase();
				KeyType = "Printer";
				UserName = _uName;
				return _printer;} 
		}
		public SettingBase Instrument
		{	get{
				if(_instrument == null)
					_instrument = new SettingBase();
				KeyType = "Instrument";
				UserName = _uName;
				return _instrument;}
		}
		/// <summary>
		/// Backed by a static field, so the User and All instances share one current name.
		/// </summary>
		public string CurrUserName
		{	get
			{
				return _uName;
			}
			set
			{
				_uName = value;
			}
		}

	}

	/// <summary>
	/// The static Singleton class holding the status and active config file throughout the 
	/// application.
	/// Retrieves values from a XmlDocument.The values are static i.e all components update
	/// this class and can query it as well
	/// </summary>
	public class ApexConfig
	{
		#region Declartion of local variables
		/// <summary>
		/// Relative file name; the loader also tries it under the all-users base directory.
		/// </summary>
		protected static string		_configName = "Apex2.Config";
		/// <summary>
		/// Null until the first GetValue, SetValue or GetAllKeys call triggers loading.
		/// </summary>
		static DataSet				_cfg = null;
		#endregion
		#region Properties
		public static string  ConfigName
		{	get{
				return _configName;}
			set{
				_configName = value;}
		}

		public static System.Data.DataSet Dataset
		{	get{return _cfg;}
		}
	  #endregion
		#region Functions for value management

		/// <summary>
		/// The indexer for all parameters
		/// </summary>
		/// <param name="user">Name of the user, or 'All'</param>
		/// <param name="section">The section is one of more uppermost tags in the config file:
		/// i.e. "Software", "Hardware", "User" </param>
		/// <param name="key">Key name i.e "BaseTheme", "UserSetting12"</param>
		/// <param name="description">Optional description to clarify the need for the key type</param>
		/// <returns>The value for a given key</returns>
		public static object GetValue(string user, string section, string key, string description)
		{
			// If the file is missing or unreadable the DataSet stays empty and every lookup
			// returns "".
			if (_cfg == null)
			{
				_cfg = new DataSet("Configuration");
				ReadConfigFile(_cfg, _configName);
			}

			// Commas and periods are stripped from the key, so "Win.Pos,X" is looked up as
			// "WinPosX"; an unknown section yields "" rather than null.
			if(_cfg.Tables[section] != null)
				return GetKeyValue(_cfg.Tables[section], user, 
				key != string.Empty ? key.Replace(",","").Replace(".","") : key);
			else
				return "";
		}

		/// <summary>
		/// the indexer setter for all values in the xml config file 
		/// </summary>
		/// <param name="user">Name of the user, or 'All'</param>
		/// <param name="section">One subtags of the root. 'Software', 'User',...</param>
		/// <param name="key">the value that identifies a given value</param>
		/// <param name="obj">The value beind set</param>
		/// <param name="description">Optional description of the key</param>
		public static bool SetValue(string user, string section, string key, object obj, string description)
		{
			if (_cfg == null)
			{
				_cfg = new DataSet("Configuration");
				ReadConfigFile(_cfg, _configName);
			}

			// Missing pieces are created in order, the table with key and All columns, then the
			// user's column, then Description, so SetKeyValue can index all three by name.
			if(_cfg.Tables[section] == null)
			{
				// Check for the existance of the table and add it
				CheckTable( section, _cfg);
			}

			if(!_cfg.Tables[section].Columns.Contains(user))
			{
				// Create User Colum
				CreateColumn(_cfg.Tables[section], user);
			}
            if (!_cfg.Tables[section].Columns.Contains("Description"))
            {
                // Create Description Colum
                CreateColumn(_cfg.Tables[section], "Description");
            }

        	// assign the given value
			return SetKeyValue(_cfg.Tables[section], user, key != string.Empty ? key.Replace(",","").Replace(".","") : key, obj, description);			
			
		}

        /// <summary>
        /// Reading keys also creates an empty table for an unknown section, so that section appears
        /// in the next saved file.
        /// </summary>
        public static ArrayList GetAllKeys(string section)
		{
			ArrayList AL = new ArrayList();
			if (_cfg == null)
			{
				_cfg = new DataSet("Configuration");
				ReadConfigFile(_cfg, _configName);
			}
			if(_cfg.Tables[section] == null)
			{
				// Check for the existance of the table and add it
				CheckTable( section, _cfg);
			}
			foreach(DataRow row in _cfg.Tables[section].Rows)
			{
				// Keys are taken from the first column by position.
				AL.Add( row[0].ToString());
			}

			return AL;
		}

        /// <summary>
        /// Assumes _cfg was already loaded by an earlier read or write. A removed row is committed
        /// with AcceptChanges and the file is rewritten at once.
        /// </summary>
        public static void RemoveUserEntry(string user, string section, string key)
        {
            if (_cfg.Tables[section] == null)
                return;
            if (RemoveEntry(_cfg.Tables[section],
                    key != string.Empty ? key.Replace(",", "").Replace(".", "") : key))
            {
                _cfg.AcceptChanges();
                WriteConfigFile();
            }
        }

        /// <summary>
        /// A null key clears every row. Otherwise rows are scanned from the end and only the first
        /// match found, the last in table order, is marked deleted; the caller's AcceptChanges then
        /// removes it.
        /// </summary>
        private static bool RemoveEntry(DataTable dt, string key)
        {
            if(key == null) // delete tthe entire thing
            {
                dt.Rows.Clear();
                return true;
            }
            for (int s = dt.Rows.Count - 1; s >= 0; s--)
            {
                DataRow row = dt.Rows[s];
                if (row["key"].ToString() == key)
                {
                    row.Delete();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike RemoveUserEntry, a null or empty key is passed through unchanged instead of being
        /// stripped.
        /// </summary>
        public static void ResetUserEntrys(string user, string section, string key)
        {
            if (_cfg.Tables[section] == null)
                return;
            if (ResetEntrys(_cfg.Tables[section], user,
                    string.IsNullOrEmpty(key) ? key : key.Replace(",", "").Replace(".", "")))
            {
                _cfg.AcceptChanges();
                WriteConfigFile();
            }
        }


        /// <summary>
        /// Returns false if the user has no column. A null key drops that user's whole column, so
        /// all of that user's values disappear; otherwise only the first matching row's cell for
        /// that user is cleared.
        /// </summary>
        private static bool ResetEntrys(DataTable dt, string colName, string key)
        {
            if(dt.Columns[colName] == null)
                return false;
            if (key == null)
            {
                dt.Columns.Remove(colName);
                return true;
            }
            
            foreach(DataRow dr in dt.Rows)
            {
                if(dr["key"].ToString() == key)
                {
                    dr[colName] = null;
                    return true;
                }
            }
            return false;
        }

		
		/// <summary>
		/// Updates the first row whose first column equals the key; an empty or null description
		/// keeps the existing one. With no match a new row is added and committed; if adding
		/// throws, the error is traced and false is returned.
		/// </summary>
		private static bool SetKeyValue(DataTable dt, string user, string key, object obj, string description)
		{
			foreach(DataRow dr in dt.Rows)
			{
				if(dr[0].ToString() == key)
				{
					dr[user] = obj;
                    if (!String.IsNullOrEmpty(description))
                    {
                        // not overwrite existing description with null
                        dr["Description"] = description;
                    }
                    return true;
				}
			}

            try
            {
                DataRow ddr = dt.NewRow();
                ddr[0] = key;
                ddr[user] = obj;
                ddr["Description"] = description;
                dt.Rows.Add(ddr);
                dt.AcceptChanges();
                return true;

            }
            catch(Exception ex)
            {
                Trace.WriteLine("AppPropertyHelper: " + ex.Message);
                return false;
            }
        }

        private static void CreateColumn(DataTable tbl, string colName)
        {
            DataColumn colUser = tbl.Columns.Add(colName);
        }

		/// <summary>
		/// Finds the row by first-column value, then the column named after the user; no row or no
		/// column returns "". A DBNull cell becomes "" through ToString in the indexers, so it
		/// counts as unset.
		/// </summary>
		private static object GetKeyValue(DataTable tbl, string user, string key)
		{
			foreach(DataRow dr in tbl.Rows)
			{
				if(dr[0].ToString() == key)
				{
					int c = tbl.Columns.Count;
					for(int d = 0; d< c;d++)
					{
						if (tbl.Columns[d].ToString() == user)
						{
							return dr[d];
						}
					}
				}
			}
			return "";
		}

		private static void ReadConfigFile(string fileName)
		{
			_configName = fileName;
			ReadConfigFile(_cfg, _configName);
		}

		/// <summary>
		/// Reads into the given DataSet rather than _cfg, so UpdateConfigFile can load a second
		/// file the same way.
		/// </summary>
		private static void ReadConfigFile(DataSet cfg, string configName)
		{
			DateTime st = DateTime.Now;

			try
			{
				// Use the given path, otherwise look in the all users base directory
				string confPath = configName;
				// A path that does not exist as given is retried under the all-users base
				// directory.
				if (!File.Exists(confPath))
					confPath = DirectoryLookup.GetAllUsersBaseDir + configName;

				// Read the entire file and then extract the key that has been asked for, this
				// is better than several read ss from file if e.g. both "USER" and SYSTEM is read
				if ( File.Exists(confPath))
				{
					// ReadXml merges into the DataSet, creating tables and columns from the file;
					// the NaturalNumberFormatter calls then post-process the loaded data.
					cfg.ReadXml( confPath);
					cfg = NaturalNumberFormatter.ReplaceDecimalSeperator(cfg);
					NaturalNumberFormatter.ReplaceSpecialCharactersForUsing(ref cfg);
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine("AppPropertyHelper: " + ex.Message);
			}
			// Elapsed time is traced in whole milliseconds, whether or not reading failed.
			TimeSpan ts = DateTime.Now.Subtract(st);
			Trace.WriteLine("ApexConfig, Retrieving Data: Time: " + string.Format("{0} ms",ts.TotalMilliseconds.ToString("0")));
		}


        /// <summary>
        /// Merges settings from another config file into the current one, or with testIt only
        /// reports whether anything differs. Each table name is taken as a section and each non-key
        /// column as a user name; only Instrument, System, License and Software tables are handled.
        /// </summary>
        public static bool UpdateConfigFile(string updFileName, bool testIt)
        {
            bool hasChanged = false;
            DataSet updDs = new DataSet();

            ReadConfigFile(updDs, updFileName);

            try
            {
                // An update file that is missing or empty yields no tables and ends here with
                // false.
                if (updDs.Tables.Count == 0)
                {
                    return false;
                } 
            }
            catch (Exception ex)
            {
                Trace.WriteLine("AppPropertyHelper::UpdateConfigFile " + ex.Message);
                return false;
            }
            
            foreach (DataTable table in updDs.Tables)
            {
                foreach (DataRow row in table.Rows)
                { 
                    foreach (DataColumn col in table.Columns)
                    {
                        if (col.ColumnName != "key")
                        {
                            string keyname = row["key"].ToString();
                            string user = col.ColumnName;

                            // Switching the shared user name routes the following AppSetting.User
                            // indexer calls to this column; the switch persists after the method
                            // returns.
                            if (AppSetting.GetUserName != col.ColumnName)
                                AppSetting.SetUserName(col.ColumnName);

                            switch (table.TableName)
                            {
                                case "Instrument":
                                    if (testIt)
                                    {
                                        // The three-argument indexer falls back to All and, if the
                                        // key is missing everywhere, writes "" into All before the
                                        // comparison.
                                        if (AppSetting.User.Instrument[keyname, "", ""].ToString() != row[col].ToString())
                                            hasChanged = true;
                                    }
                                    else
                                        AppSetting.User.Instrument[keyname] = row[col].ToString();
                                    break;
                                case "System":
                                    if (testIt && AppSetting.User.System[keyname, "", ""].ToString() != row[col].ToString())
                                        hasChanged = true;
                                    AppSetting.User.System[keyname] = row[col].ToString();
                                    break;
                                case "License":
                                    if (testIt && AppSetting.User.License[keyname, "", ""].ToString() != row[col].ToString())
                                        hasChanged = true;
                                    AppSetting.User.License[keyname] = row[col].ToString();
                                    break;
                                case "Software":
                                    if (testIt && AppSetting.User.Software[keyname, "", ""].ToString() != row[col].ToString())
                                        hasChanged = true;
                                    AppSetting.User.Software[keyname] = row[col].ToString();
                                    break;
                                default:
                                    break;
                            }
                            // In test mode the first difference ends the scan with true.
                            if (testIt && hasChanged)
                                return true;
                        }
                    }
                }
            }
            // All other paths return false; in merge mode the result is saved first.
            if (!testIt)
            {
                WriteConfigFile();
            }
            return false;
        }


        public static void WriteConfigFile(string fileName)
        {
            _configName = fileName;
            WriteConfigFile();
        }
        
        /// <summary>
        /// Does nothing before anything was loaded. Saving always targets the all-users base
        /// directory plus the current name, even when the file was read from a path given directly.
        /// </summary>
        public static void WriteConfigFile()
        {
    		if ( _cfg == null )
                return;
			DateTime st = DateTime.Now;
			try
			{
				NaturalNumberFormatter.ReplaceSpecialCharactersForSaving(ref _cfg);
				string confPath = DirectoryLookup.GetAllUsersBaseDir + _configName;
				_cfg.WriteXml(confPath);
			}
			catch(Exception ex)
			{
				Trace.WriteLine("AppPropertyHelper: " + ex.Message);
			}
			TimeSpan ts = DateTime.Now.Subtract(st);
			Trace.WriteLine("ApexConfig, Saving Data: Time: " + string.Format("{0} ms",ts.TotalMilliseconds.ToString("0")));
		}

		/// <summary>
		/// Traces every table, then each cell as column caption and value.
		/// </summary>
		private static void DisplayDS(DataSet ds)
		{
			if ( ds == null )
				return;
			foreach (DataTable dt in ds.Tables)
			{
				Trace.WriteLine("SQLDataStore: DataSet: " + ds.DataSetName + " Table: " + dt.TableName);
				foreach (DataRow dr in dt.Rows)
				{
					foreach (DataColumn dc in dt.Columns)
					{
						Trace.WriteLine(dc.Caption + " - " + dr.ItemArray[dc.Ordinal].ToString());
					}
				}
			}
		} //

		/// <summary>
		/// check if the given Table exists and create it if need be
		/// </summary>
		/// <param name="TableName">Name of the given Table</param>
		protected static bool  CheckTable(string TableName, DataSet dSet)
		{
			DataTableCollection dtC = dSet.Tables;
			bool rc = false;
			try
			{
				if(!dtC.Contains(TableName) )
				{
					DataTable dt = new DataTable(TableName);
					dt.Columns.Add("key");
					dt.Columns.Add("All");
					dSet.Tables.Add(dt);
					dSet.AcceptChanges();
					Trace.WriteLine("Adding Table to DataSet: " + TableName);
				}				
				rc = true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error: " + ex.Message);
			}
			return rc;
		}
		#endregion

	}
    /// <summary>
    /// Holds the section and user selection in static fields shared by every instance and subclass,
    /// and turns indexer calls into ApexConfig reads and writes.
    /// </summary>
    public class SettingBase
    {
        protected static string _userName = "";
        protected static string _keyType = "";
        protected static string _value = "";

        /// <summary>
        /// Separate from ApexConfig.ConfigName, which is the name the loader and writer use.
        /// </summary>
        protected static string _configName = "Apex2.Config";
        public SettingBase()
        {
        }
        /// <summary>
        /// Strips commas here and periods later in ApexConfig, and passes "" as default and
        /// description, so a key missing for both the user and All gets "" stored under All.
        /// </summary>
        public object this[string keyname]
        {
            get
            {
                return this[keyname != string.Empty ? keyname.Replace(",", "") : keyname, "", ""];
            }
            set
            {
                this[keyname != string.Empty ? keyname.Replace(",", "") : keyname, "", ""] = value;
            }

        }

        /// <summary>
        /// Gets a string value of all settings from the Apex config file
        /// </summary>
        /// <param name="keyname">Key to retrieve</param>
        /// <param name="defaultValue">The value of the most important users. Each user has their own version of config file. If
        /// a user value is not found then look in the 'All' version. If not found in 'All', create one with this parameter</param>
        /// <returns> A string holding the value </returns>
        public object this[string keyname, object defaultValue, string description]
        {
            get
            {
                // Lookup order is the current user's column, then All, then the default, which is
                // also written into All so the next read finds it. Example: a key absent
                // everywhere with default 5 returns "5" and stores "5" under All. Results are
                // always strings.
                string userVal = ApexConfig.GetValue(UserName, _keyType, keyname, description).ToString();
                if (userVal == "")
                {
                    userVal = ApexConfig.GetValue("All", _keyType, keyname, description).ToString();
                }
                if (userVal == "")
                {
                    userVal = defaultValue.ToString();
                    ApexConfig.SetValue("All", _keyType, keyname, userVal, description);
                }
                return userVal;
            }
            set
            {
                // Writes only the current user's column; the All value is left as it was.
                ApexConfig.SetValue(UserName, _keyType, keyname, value, description);
            }
        }

        public object this[string keyname, object defaultValue]
        {
            get
            {
                string userVal = ApexConfig.GetValue(UserName, _keyType, keyname, "").ToString();
                if (userVal == "")
                {
                    userVal = ApexConfig.GetValue("All", _keyType, keyname, "").ToString();
                }
                if (userVal == "")
                {
                    userVal = defaultValue.ToString();
                    ApexConfig.SetValue("All", _keyType, keyname, userVal, "");
                }
                return userVal;
            }
            set
            {
                ApexConfig.SetValue(UserName, _keyType, keyname, value, "");
            }
        }

        /// <summary>
        /// Read-only. The stored text is first tried as a color name, otherwise parsed as hex ARGB,
        /// so "FF0000FF" gives opaque blue. The default is stored by its Name, which for a named
        /// color is the name and otherwise its ARGB hex, so it parses back the same way.
        /// </summary>
        public System.Drawing.Color this[string keyname, System.Drawing.Color defaultColor]
        {
            get
            {
                string userVal = ApexConfig.GetValue(UserName, _keyType, keyname, "").ToString();
                if (userVal == "")
                {
                    userVal = ApexConfig.GetValue("All", _keyType, keyname, "").ToString();
                }
                if (userVal == "")
                {
                    userVal = defaultColor.Name;
                    ApexConfig.SetValue("All", _keyType, keyname, userVal, "");
                }
                if (userVal != "")
                {
                    System.Drawing.Color c = System.Drawing.Color.FromName(userVal);
                    if (!c.IsKnownColor)
                        c = System.Drawing.Color.FromArgb(int.Parse(userVal, System.Globalization.NumberStyles.AllowHexSpecifier));
                    return c;
                }
                return defaultColor;
            }
        }

        public ArrayList AllKeys
        {
            get
            {
                return ApexConfig.GetAllKeys(_keyType);
            }
        }

        /// <summary>
        /// The All user loses the whole row; any other user only has its own cell cleared, so the
        /// All value becomes its fallback again.
        /// </summary>
        public void Remove(string key)
        {
            if (_userName == "All")
                ApexConfig.RemoveUserEntry(_userName, _keyType, key);
            else
                ApexConfig.ResetUserEntrys(_userName, _keyType, key);
        }

        /// <summary>
        /// For any user other than All, that user's whole column is removed from the section.
        /// </summary>
        public void Remove()
        {
            if (_userName == "All")
                ApexConfig.RemoveUserEntry(_userName, _keyType, null);
            else
                ApexConfig.ResetUserEntrys(_userName, _keyType, null);
        }


        #region properties
        protected string ConfigName
        {
            get
            {
                return _configName;
            }
            set
            {
                _configName = value;
            }
        }

        /// <summary>
        /// The getter maps only null to "All", the setter both null and ""; the field starts as "",
        /// so until a section property sets it the user name is "".
        /// </summary>
        protected string UserName
        {
            get
            {

                if (_userName == null)
                    return "All";
                else
                    return _userName;
            }
            set
            {
                _userName = value;
                if (value == null || value == "")
                    _userName = "All";
            }
        }

        /// <summary>
        /// Starts as "", not null, so the "System" fallback applies only after null is assigned.
        /// </summary>
        protected string KeyType
        {
            get
            {
                if (_keyType == null)
                    return "System";
                else
                    return _keyType;
            }
            set
            {
                _keyType = value;
            }
        }

        #endregion
    }
}
