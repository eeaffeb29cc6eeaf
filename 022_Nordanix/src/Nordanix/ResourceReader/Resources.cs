namespace Nordanix.ResourceReader
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Resources;
	using System.Windows.Forms;
	using Nordanix.Controls;

	/// <summary>
	/// This class retrieves the text for the controls in an application and provide functionality to
	/// auto localize all controls on a form
	/// </summary>
	public class Resources
	{

		// Member variables	
		// -----------------
		protected static CultureInfo _curCulture = CultureInfo.CurrentCulture;
		/// <summary>
		/// One ResourceManager per instance, tied to the base name passed to the constructor.
		/// _curCulture and _resPath are static, so the Text and Images instances share them.
		/// </summary>
		protected ResourceManager	_resManager;
		protected static string		_resPath		= null;

		protected static Resources	_resText;
		protected static Resources	_resImage;

		protected string _resName		= "Apex";

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="BaseName">Resource file name. Defaults to 'Apex' if null.
		/// Must be located in the 'resources' sub folder of the application base directory.</param>
		private Resources(string BaseName)
		{
			// Default resource file name
			if (BaseName == null )
			{
				BaseName = "Apex";
			}

			// Determine the resource path once
			if (_resPath == null)
				_resPath	= FindResourcePath();

			this._resName = BaseName;

			// Prepare ResourceManager and set default language culture
			this._resManager = ResourceManager.CreateFileBasedResourceManager(BaseName, _resPath, null);
			// The start-up language comes from the Language key of the All user in the Software
			// section, not from the thread culture.
			string Culture = Nordanix.Utilities.AppSetting.All.Software["Language"].ToString();
			// don't  set culture if it is the same
			if(_curCulture.Name.ToString() != Culture.ToString())
			{
				// This goes through the Culture setter. An unknown culture name is only traced,
				// and the current culture stays in effect.
				this.Culture = Culture.ToString();
			}
		}

		private Resources() : this(null)
		{		}

		public void Dispose()
		{
			if (_resManager != null)
			{
				_resManager.ReleaseAllResources();
			}
		}

		public Image GetImage(string Image_ID)
		{
			// Image_ID must not be null. An empty ID returns null without touching the resource
			// file.
			if (Image_ID.Length>0)
			{
				try
				{   // obj is an image or a icon and will be converted to a bitmap
					// Any lookup or cast failure, such as a resource that is neither an Icon nor
					// an Image, ends in the catch and yields null.
					Image img = ConvertToImage(_resManager.GetObject(Image_ID, Resources._curCulture));
					// if not found, reobtain disabled image
					if (img == null && Image_ID.EndsWith("__Disabled"))
					{
						// A missing disabled variant falls back to the normal image, e.g.
						// "Save__Disabled" is retried as "Save".
						img = ConvertToImage(this._resManager.GetObject(Image_ID.Replace("__Disabled", ""), Resources._curCulture));
					}
					return img;
				}
				catch
				{
					return null;
				}
			}
			else
				return null;
		}

		/// <summary>
		/// An Icon is converted to a new Bitmap. Any other object is cast to Image, which throws
		/// for non-image types.
		/// </summary>
		private Image ConvertToImage(object obj)
		{
			if (obj == null)
				return null;
			if (obj.GetType() == typeof(Icon))
				return ((Icon)obj).ToBitmap();
			else if (obj.GetType() == typeof(Bitmap))
				return (Bitmap)obj;
			else
				return (Image)obj;
		}

		public Icon GetIcon(string Icon_ID)
		{
			if (Icon_ID.Length>0)
			{
				try
				{
					if (this._resManager.GetObject(Icon_ID, Resources._curCulture) == null)
						return null;
					else
						return (Icon)this._resManager.GetObject(Icon_ID, Resources._curCulture);
				}
				catch
				{
					return null;
				}
			}
			else
				return null;
		}

		public string GetText(string Text_ID)
		{
			if (Text_ID.Length>0)
			{
				// Texts do not come from this instance's resource file but from PropertieClass. An
				// empty ID is returned unchanged.
				return Nordanix.Controls.PropertieClass.GetText(Text_ID);
			}
			else
				return Text_ID;
		}

		public System.Collections.ArrayList Languages()
		{
			System.Collections.ArrayList arrList = new System.Collections.ArrayList();
			string filename = null; 
			foreach(CultureInfo cl in CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures))
			{
				// A language counts as available only if its satellite file exists, e.g.
				// resources\Apex.de-DE.resources.
				filename = _resPath + _resName + "." + cl.Name + ".resources";
				if(File.Exists(filename))
					arrList.Add(cl.DisplayName.ToString());
			}
			return (arrList);
		}

		public System.Data.DataSet CulturLanguages(System.Data.DataSet ds)
		{
			string filename = null; 
			Nordanix.Utilities.DSSelection selDs = new Nordanix.Utilities.DSSelection();
			// The DataSet passed in is replaced by a new four-column Languages table.
			ds = selDs.GetDataSet("Languages", new string[]{"Index","ColumnName","ColumnCulture","ColumnFile"}, new Type[]{typeof(System.Int32), typeof(string), typeof(string), typeof(string)});
			
			foreach(CultureInfo cl in CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures))
			{
				filename = _resPath + _resName + "." + cl.Name + ".resources";
				if(File.Exists(filename))
				{
					System.Data.DataRow dr = ds.Tables[0].NewRow();
					ds.Tables[0].Rows.Add(dr);
					// Every row gets Index 1.
					dr[0] = 1;
					dr[1] = cl.EnglishName;
					dr[2] = cl.NativeName;
					dr[3] = _resName + "." + cl.Name + ".resources";
					dr.AcceptChanges();
				}
			}
			ds.AcceptChanges();
			return ds;
		}

		/// <summary>
		/// Returns the 'resources' folder below the application base directory.
		/// </summary>
		protected string FindResourcePath()
		{
			// The trailing backslash is required because file names are appended to this path
			// directly.
			return DirectoryLookup.GetBaseDir + "resources\\";
		}
		
		#region Accessing methods

		/// <summary>
		/// Static accessor for the singleton / factory pattern 
		/// </summary>
		public static Resources Text
		{
			get
			{
				if (_resText == null) 
					_resText = new Resources(null);
				return _resText;
			}			
		}

		public static Resources Images
		{
			get
			{
				if (_resImage == null) 
					_resImage = new Resources("Images");
				return _resImage;
			}			
		}

		/// <summary>
		/// Returns the full path for the language specific
		/// resource files
		/// </summary>
		public string ResourcePath{get{return _resPath;}}

		/// <summary>
		/// Read only accessor to find out what language culture is used
		/// </summary>
		public string CultureName{get{
		    string Culture = _curCulture.EnglishName;
		    return Culture;
		}}

		/// <summary>
		/// Set the language culture, i.e. 'en-GB, en-GB, de-DE'
		/// </summary>
		public object Culture
		{
			get{return _curCulture.Name;}
			set
			{  
				// An empty name, or the name already active, is ignored. A null value throws on
				// ToString.
				if (value.ToString().Length>0 && _curCulture.Name != value.ToString())
				{
				    try{
					    _curCulture = new CultureInfo(value.ToString());
					// The setting is persisted only after CultureInfo has accepted the name.
					Nordanix.Utilities.AppSetting.All.Software["Language"] = value.ToString();
				    }catch(Exception ex){ 
				          System.Diagnostics.Trace.WriteLine("Unable to set Culture: " + value.ToString() + " " + ex.Message);
				     }
				}		
			}
		}
		#endregion

		#region Helper funcions for customer controls

		/// <summary>
		/// Localize all child controls of container
		/// </summary>
		/// <param name="container"></param>
		public void LocalizeControl(Control container, ToolTip tooltip)
		{
			// This function recursively walks through the controls and subsontrols
			// associated with this control/form
			if (ValidContainerTypeForLocalize(container.GetType()))
			{
				// localize form
				container.Text = Text.GetText(container.Text);
				// The tooltip's current text is used as the lookup ID, so localizing twice looks
				// up the already translated text.
				if (tooltip != null && (tooltip.GetToolTip(container) != ""))
				{
					tooltip.SetToolTip(container, Text.GetText(tooltip.GetToolTip(container)));
				}

				// Iterate through contained controls
				foreach (Control Con in container.Controls)
				{
					if (tooltip != null && (tooltip.GetToolTip(Con) != ""))
					{
						tooltip.SetToolTip(Con, Text.GetText(tooltip.GetToolTip(Con)));
                    }

					// Children whose direct base type is UserControl are skipped because they
					// localize themselves. A UserControl passed in directly as container is still
					// localized.
					if (ValidContainedTypeForLocalize(Con.GetType()))
					{
						// Test for embeded controls
						if (Con.Controls.Count>0)
						{
							// If contol has childern, recursively test thes as well
							LocalizeControl(Con, tooltip);
						}
						// Localize current control
						if (ValidContainerTypeForLocalize(Con.GetType()))
						{
							// Only types accepted by ValidContainerTypeForLocalize get their Text
							// replaced. Other controls, e.g. a TextBox, keep their text.
							Con.Text = Text.GetText(Con.Text);
						}
					}
				} // foreach
			}
		}// LocalizeControl

		public void LocalizeControl(Control container)
		{
			// A fresh ToolTip holds no tips, so this overload only localizes Text properties.
			LocalizeControl(container, new ToolTip());
		}

		protected bool ValidContainerTypeForLocalize(System.Type t)
		{            
			// Base types are checked one level deep, and the listed control types only by exact
			// type. A subclass of Button or a form derived from another form subclass does not
			// match.
			if (t.BaseType == typeof(Form) ||
				t.BaseType == typeof(TabPage) ||
				t == typeof(Button) || 
				t == typeof(TabPage) || 
				t == typeof(Label) || 
				t == typeof(CheckBox) || 
				t == typeof(RadioButton) || 
				t == typeof(GroupBox) || 
				t == typeof(Panel)|| 
				t == typeof(TabControl) ||
				t.BaseType == typeof(UserControl) ||
				t.BaseType == typeof(MasterForm) ||
				t == typeof(TableLayoutPanel) ||
				t == typeof(SplitContainer) ||
				t == typeof(SplitterPanel))
			{
				return true;
			}
			else
				return false;
		}

		protected bool ValidContainedTypeForLocalize(System.Type t)
		{
			if (t.BaseType == typeof(UserControl))	// Customer controls will localize themselves
				return false;
			else
				return true;
		}
		#endregion

	}// class Resources
}//eons
