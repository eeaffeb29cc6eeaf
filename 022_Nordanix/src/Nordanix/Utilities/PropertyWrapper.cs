/*
 * Stands in as its own type descriptor, so the PropertyGrid lists one row per PropertySpec instead
 * of this class's real members. GetProperties wraps each spec in a PropertySpecDescriptor, whose
 * reads and writes raise the wrapper's GetValue and SetValue events; each read starts from the
 * spec's default. Other descriptor queries fall back to the default TypeDescriptor lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Nordanix.Utilities
{
	/// <summary>
	/// Shows a list of PropertySpecs in its own PropertyGrid. The grid reads and writes the values
	/// through the GetValue and SetValue events, so the owner keeps the data.
	/// </summary>
	public class PropertyWrapper : ICustomTypeDescriptor
	{
		private readonly List<PropertySpec> _properties = new List<PropertySpec>();
		private readonly PropertyGrid _propGrid = new PropertyGrid();

		public event PropertySpecEventHandler GetValue;
		public event PropertySpecEventHandler SetValue;

		public List<PropertySpec> Properties
		{
			get { return _properties; }
		}

		public PropertyGrid PropGrid
		{
			get { return _propGrid; }
		}

		/// <summary>
		/// Shows the current Properties in the grid; call it again after changing the list.
		/// </summary>
		public void SetGrid()
		{
			// Assigning itself makes the grid query GetProperties below, building the rows from
			// the specs as they stand at that moment.
			_propGrid.SelectedObject = this;
		}

		protected virtual void OnGetValue(PropertySpecEventArgs e)
		{
			if (GetValue != null)
				GetValue(this, e);
		}

		protected virtual void OnSetValue(PropertySpecEventArgs e)
		{
			if (SetValue != null)
				SetValue(this, e);
		}

		#region ICustomTypeDescriptor

		/// <summary>
		/// Passing true skips this object's custom descriptor, so these calls return the type's
		/// plain metadata instead of recursing into this implementation.
		/// </summary>
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return null;
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			// The attribute filter is not applied: every spec gets a row, in list order, and fresh
			// descriptors are built on each call.
			List<PropertyDescriptor> props = new List<PropertyDescriptor>();
			foreach (PropertySpec spec in _properties)
			{
				props.Add(new PropertySpecDescriptor(spec, this));
			}
			return new PropertyDescriptorCollection(props.ToArray());
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		#endregion

		/// <summary>
		/// Presents one PropertySpec to the grid and passes reads and writes to the wrapper's events.
		/// </summary>
		private class PropertySpecDescriptor : PropertyDescriptor
		{
			private readonly PropertySpec _spec;
			private readonly PropertyWrapper _wrapper;

			public PropertySpecDescriptor(PropertySpec spec, PropertyWrapper wrapper)
				: base(spec.Name, BuildAttributes(spec))
			{
				_spec = spec;
				_wrapper = wrapper;
			}

			/// <summary>
			/// Category and description come first, then the spec's own attributes, such as a
			/// ReadOnlyAttribute or an editor.
			/// </summary>
			private static Attribute[] BuildAttributes(PropertySpec spec)
			{
				List<Attribute> attrs = new List<Attribute>();
				attrs.Add(new CategoryAttribute(spec.Category));
				attrs.Add(new DescriptionAttribute(spec.Description));
				if (spec.Attributes != null)
					attrs.AddRange(spec.Attributes);
				return attrs.ToArray();
			}

			public override Type ComponentType
			{
				get { return _wrapper.GetType(); }
			}

			public override bool IsReadOnly
			{
				// Read-only only when the spec supplied ReadOnlyAttribute.Yes among its
				// attributes.
				get { return Attributes.Matches(ReadOnlyAttribute.Yes); }
			}

			public override Type PropertyType
			{
				get { return _spec.Type; }
			}

			public override bool CanResetValue(object component)
			{
				// Reset is offered only when a default exists and the owner's current value
				// differs from it. With default 5 and a handler returning 7, Reset is enabled and
				// sends 5 through SetValue.
				return _spec.DefaultValue != null && !_spec.DefaultValue.Equals(GetValue(component));
			}

			public override object GetValue(object component)
			{
				// The default is the starting Value, so with no GetValue handler, or one that
				// leaves Value alone, the grid shows the spec's default.
				PropertySpecEventArgs e = new PropertySpecEventArgs(_spec, _spec.DefaultValue);
				_wrapper.OnGetValue(e);
				return e.Value;
			}

			public override void ResetValue(object component)
			{
				SetValue(component, _spec.DefaultValue);
			}

			public override void SetValue(object component, object value)
			{
				_wrapper.OnSetValue(new PropertySpecEventArgs(_spec, value));
			}

			public override bool ShouldSerializeValue(object component)
			{
				// Always false, so the grid never shows a value in bold as changed from its
				// default.
				return false;
			}
		}
	}
}
