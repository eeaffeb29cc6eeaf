/*
 * Describes one link to a WizardPage: its caption, enabled and visible flags, colors, images,
 * section-header flag and traversed state. Every property setter except Tag calls Changed, and
 * only when the value actually differs. Changed forwards the link to its owning
 * PageLinkCollection's OnChanged, so a link with no owner notifies nothing. The nested converter
 * lets designer serialization emit a parameterless constructor call and then set properties.
 * Traverse hands the link to its owner for handling.
 */
namespace Nordanix.Controls
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Drawing;

	[TypeConverter(typeof(PageLink.PageLinkConverter))]
	public class PageLink
	{
		internal class PageLinkConverter : TypeConverter 
		{
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if(destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
					return true;
				return base.CanConvertTo (context, destinationType);
			}
			/// <summary>
			/// The descriptor is marked incomplete, so the serializer must also write the
			/// properties. If building it throws, the error is shown and the base conversion is
			/// used.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if(destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
				{
					System.Reflection.ConstructorInfo ci = (typeof(PageLink)).GetConstructor(new System.Type[0]);
					try { 
						return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, new object[0], false); 
					}
					catch(Exception x) 
					{
						System.Windows.Forms.MessageBox.Show(x.ToString());
					}
				}
				return base.ConvertTo (context, culture, value, destinationType);
			}
		}

		private PageLinkCollection _owner;
		#region Construction
		#region Properties
		#region Protected/Internal Props
		/// <summary>
		/// Changed runs before and after the swap, so both the old and the new owner are notified.
		/// Moving from A to B calls A.OnChanged and then B.OnChanged, while setting null notifies
		/// only the old owner.
		/// </summary>
		protected internal PageLinkCollection Owner 
		{
			get { return _owner; } 
			set 
			{
				if(value != _owner) 
				{
					Changed();
					_owner = value; 
					Changed();
				}
			}
		}

		/// <summary>
		/// Returns -1 when the link has no owner.
		/// </summary>
		protected internal int Index 
		{
			get 
			{ 
				if(Owner != null) return Owner.IndexOf(this);
				return -1;
			}
		}
		#endregion
		private WizardPage _targetPage;
		[DefaultValue(null)]
		public WizardPage TargetPage 
		{
			get { return _targetPage;} 
			set 
			{ 
				if(value != _targetPage) 
				{
					_targetPage = value;
					Changed();
				}
			}
		}

		private bool _enabled;
		[DefaultValue(true)]
		public bool Enabled 
		{
			get {return _enabled;}
			set 
			{
				if(value != this._enabled) 
				{
					_enabled=value;
					this.Changed();
				}
			}
		}
		private string _caption;
		[DefaultValue(null)]
		public string Caption 
		{
			get { return _caption;}
			set 
			{  
				if(value != _caption) 
				{
					_caption = value;
					Changed();
				}
			}
		}
		private bool _visible;
		[DefaultValue(true)]
		public bool Visible 
		{
			get {return _visible;}
			set 
			{
				if(value != this._visible) 
				{
					_visible = value;
					Changed();
				}
			}
		}
		private Color _color = Color.Empty;
		[Category("Colors")]
		public Color ForeColor
		{
			get {return _color;}
			set 
			{
				if(value != _color)
				{
					_color = value;
					Changed();
				}
			}
		}
		/// <summary>
		/// An empty color is left out of serialized code.
		/// </summary>
		public bool ShouldSerializeForeColor() {return _color != Color.Empty;}

		private Color _traversedColor = Color.Empty;
		[Category("Colors"),
		Description("The color to display the link when it has been traversed.")]
		public Color TraversedColor 
		{
			get { return _traversedColor; }
			set 
			{
				if(value != _traversedColor) 
				{
					_traversedColor = value;
					Changed();
				}
			}
		}
		public bool ShouldSerializeTraversedColor() {return _traversedColor != Color.Empty;}

		private bool _isSection;
		[DefaultValue(false)]
		[Category("Link")]
		[Description("If true, link acts as the beginning of a link group.")]
		public bool IsSectionHeader 
		{
			get {return _isSection;}
			set 
			{
				if(value != _isSection) 
				{
					_isSection = value;
					Changed();
				}
			}
		}

		private bool _traversed;
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HasTraversed 
		{
			get {return _traversed;}
			set 
			{
				if(value != _traversed) 
				{
					_traversed = value;
					Changed();
				}
			}
		}
		/// <summary>
		/// Traversal is runtime state and is never serialized.
		/// </summary>
		public bool ShouldSerializeHasTraversed() {return false;}
		private int _imageIndex = -1;
		[DefaultValue(-1)]
		[Category("Appearance"),
		Description("The image to display with the link.")]
		public int ImageIndex 
		{
			get { return _imageIndex;}
			set 
			{
				if(value != _imageIndex) 
				{
					_imageIndex = value;
					Changed();
				}
			}
		}

		private int _traversedImageIndex = -1;
		[DefaultValue(-1)]
		[Category("Appearance"),
		Description("The image to display with the link after traversal.")]
		public int TraversedImageIndex 
		{
			get {return _traversedImageIndex;}
			set 
			{
				if(value != _traversedImageIndex) 
				{
					_traversedImageIndex = value;
					Changed();
				}
			}
		}

		/// <summary>
		/// Changing Tag raises no change notification.
		/// </summary>
		private object _Tag;
		[DefaultValue(null)]
		[TypeConverterAttribute(typeof(System.ComponentModel.StringConverter))]
		public object Tag 
		{
			get { return _Tag; }
			set { _Tag = value; }
		}

	#endregion

		protected void Changed() 
		{
			if(this.Owner != null) this.Owner.OnChanged(this);
		}

		/// <summary>
		/// Sets the defaults that match the DefaultValue attributes.
		/// </summary>
		public PageLink() 
		{
			_enabled=true;
			_visible=true;
			_traversed=false;
			_color = Color.Empty;
		}
		public PageLink(WizardPage targetPage) : this()
		{
			_targetPage = targetPage;
		}
		/// <summary>
		/// Fields this constructor does not assign, such as the image indexes and traversed color,
		/// keep their field-initializer values of -1 and Color.Empty.
		/// </summary>
		public PageLink(WizardPage targetPage, bool enabled, string caption, bool visible) 
		{
			_targetPage = targetPage;
			_enabled = enabled;
			_caption = caption;
			_visible = visible;
		}
		public PageLink(WizardPage targetPage, bool enabled, string caption, bool visible, Color color) 
		{
			_targetPage = targetPage;
			_enabled=enabled;
			_caption=caption;
			_visible=visible;
			_color = color;
		}

		public PageLink(WizardPage targetPage, bool enabled, string caption, bool visible, Color foreColor, Color traversedColor, bool isSectionHeader) :
			this(targetPage, enabled, caption, visible, foreColor) 
		{
			_traversedColor = traversedColor;
			_isSection = isSectionHeader;
		}
		#endregion

		/// <summary>
		/// Memberwise copy, so the clone shares Owner, TargetPage and Tag with the original.
		/// </summary>
		public PageLink Clone() 
		{
			return (PageLink) this.MemberwiseClone();
		}

		/// <summary>
		/// Returns false when there is no owner; otherwise it notifies the owner and returns true.
		/// </summary>
		public bool Traverse() 
		{
			if(this.Owner == null) return false;
			this.Owner.OnTraverse(this);
			return true;
		}

	}

}
