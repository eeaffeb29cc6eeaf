using System;
using System.Drawing;
using System.Windows.Forms;
using Nordanix.Controls;

namespace Nordanix.Utilities
{
	/// <summary>
	/// Provides a form utility repository.
	/// </summary>
	/// <remarks>
	/// <pic>FormUtil.bmp</pic>
	/// </remarks>
	public class FormUtil
	{
		#region Public Static Methods

		/// <summary>
		/// Gets the windows position in the <B>AppSetting.User.Software</B> hashtable.
		/// </summary>
		/// <param name="f">The object <see cref="System.Windows.Forms.Form" />.</param>
		/// <remarks>
		/// <para>
		/// Explicit usage:<br/>
		/// <CODE>
		///  FormUtil.GetWindowPosition(this);
		/// </CODE>
		///  </para>
		/// </remarks>
		public static void GetWindowPosition(Form f)
		{
			try
			{
				// An empty stored left value means no position was saved yet, so the form is
				// centred and then maximized; any failure in this method leaves the form
				// unchanged.
				if(AppSetting.User.Software[f.Name + "Left"].ToString()==string.Empty)
				{
					CenterFormToScreen(f);
					f.WindowState = FormWindowState.Maximized;
				}
				else
				{
					// Each value falls back to the form's current coordinate when the stored entry
					// is missing, non-numeric or not above zero.
					f.Location = new Point(GetLocation(f.Name + "Left", f.Location.X), GetLocation(f.Name + "Top", f.Location.Y));
					f.Size = new System.Drawing.Size(GetLocation(f.Name + "Width", f.Size.Width), GetLocation(f.Name + "Height", f.Size.Height));
				
					// The indexer is given "Maximized" as a second argument, so a form with no
					// saved state still opens maximized.
					if(AppSetting.User.Software[f.Name + "WindowState",Convert.ToString(FormWindowState.Maximized)].ToString() == Convert.ToString(FormWindowState.Maximized))
					{
						f.WindowState = FormWindowState.Maximized;
					}		
				}
			}
			catch{}
		}

		/// <summary>
		/// Saves the windows position to the <B>AppSetting.User.Software</B> hashtable.
		/// </summary>
		/// <param name="f">The object <see cref="System.Windows.Forms.Form" />.</param>
		/// <remarks>
		/// <para>
		/// Explicit usage:<br/>
		/// <CODE>
		///  FormUtil.SaveWindowPosition(this);
		/// </CODE>
		///  </para>
		/// </remarks>
		public static void SaveWindowPosition(Form f)
		{
			try
			{
				// Values are stored as strings; GetWindowPosition reads them back through
				// GetLocation.
				AppSetting.User.Software[f.Name + "Left"] = Convert.ToString(f.Location.X);
				AppSetting.User.Software[f.Name + "Top"] = Convert.ToString(f.Location.Y);
				AppSetting.User.Software[f.Name + "Width"] = Convert.ToString(f.Size.Width);
				AppSetting.User.Software[f.Name + "Height"] = Convert.ToString(f.Size.Height);
				// Stored as the enum name, which is what GetWindowPosition compares against.
				AppSetting.User.Software[f.Name + "WindowState"] = Convert.ToString(f.WindowState);
			}
			catch{}
		}
		#endregion 

		#region Private methods
		private static void CenterFormToScreen(Form f)
		{
			// The working area is taken for an empty rectangle at the origin, so centring uses the
			// screen containing that point.
			Rectangle r = Screen.GetWorkingArea(new Rectangle());
			// Example: a 1920x1040 area and an 800x600 form give a location of (560, 220).
			f.Location = new Point(r.Width / 2 - f.Size.Width / 2, r.Height / 2 - f.Size.Height / 2);
		}

		/// <summary>
		/// Retrieves the value of specified key from AppSettings.User hashtable.
		/// </summary>
		/// <param name="type">Specified key from AppSettings.User hashtable.</param>
		/// <param name="def">Default value</param>
		/// <returns>Integer value the looked up key.</returns>
		/// <remarks>
		/// <para>
		/// Explicit usage:<br/>	
		/// <CODE lang="cs">
		///  int i=GetLocation("MainFormLeft", 128);
		/// </CODE>
		/// </para>
		/// </remarks>
		protected static int GetLocation(string type, int def)
		{
			object tmpObject = AppSetting.User.Software[type];
			int iOut = 0;

			if(tmpObject!=null)
			{
				// An entry whose value equals its own key is treated as unset, so the default is
				// used.
				if(tmpObject.ToString()!=type)
				{
					try
					{
						iOut = Convert.ToInt32(tmpObject);		
					}
					catch(Exception)
					{
						iOut = def;
					}
				}
			}
			// Zero and negative values also fall back to the default, so a window saved at a
			// negative or zero coordinate is restored at its current position instead.
			if(iOut>0)
				return iOut;

			return def;
		}
		#endregion
	}
}
