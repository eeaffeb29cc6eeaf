using System;

namespace Nordanix.Utilities
{
	/// <summary>
	/// The property being read or written and its value; a GetValue handler sets Value, a SetValue
	/// handler reads it.
	/// </summary>
	public class PropertySpecEventArgs : EventArgs
	{
		public PropertySpecEventArgs(PropertySpec property, object value)
		{
			Property = property;
			Value = value;
		}

		public PropertySpec Property { get; private set; }

		public object Value { get; set; }
	}
}
