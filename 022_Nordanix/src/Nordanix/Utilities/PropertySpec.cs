using System;

namespace Nordanix.Utilities
{
	/// <summary>
	/// Describes one property that a PropertyWrapper shows in its grid: name, type, category,
	/// description, default value and any further attributes (converters, editors, read-only).
	/// </summary>
	public class PropertySpec
	{
		public PropertySpec(string name, Type type, string category, string description, object defaultValue)
			: this(name, type, category, description, defaultValue, null)
		{
		}

		public PropertySpec(string name, Type type, string category, string description, object defaultValue, Attribute[] attributes)
		{
			Name = name;
			Type = type;
			Category = category;
			Description = description;
			DefaultValue = defaultValue;
			Attributes = attributes;
		}

		public string Name { get; private set; }

		public Type Type { get; private set; }

		public string Category { get; private set; }

		public string Description { get; private set; }

		public object DefaultValue { get; private set; }

		public Attribute[] Attributes { get; private set; }
	}
}
