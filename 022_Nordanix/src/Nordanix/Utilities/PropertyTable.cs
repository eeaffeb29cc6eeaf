/*
 * Keeps property values in one hashtable keyed by property name. The string indexer and the
 * get/set value hooks share it, so both routes see the same values, and an unknown name yields
 * null.
 */
using System.Drawing.Design;
using System.Collections;

namespace Nordanix.Utilities
{
	public class PropertyTable : PropertyWrapper
	{
		private  Hashtable	propValues;

		public PropertyTable()
		{
			propValues	= new Hashtable();
		}

		public object this [string key]
		{
			set 
			{ 
				propValues[key] = value;
			}

			get 
			{ 
				return propValues[key];
			}
		}

		protected override void OnGetValue(PropertySpecEventArgs e) 
		{
			e.Value =  propValues[e.Property.Name];
			base.OnGetValue(e);
		}

		protected override void OnSetValue(PropertySpecEventArgs e) 
		{
			propValues[e.Property.Name]=e.Value;
			base.OnSetValue(e);
		}

	}
}
