/*
 * An attribute placed on methods to carry display data for an operation: order, global name, image
 * name, tooltip, group, and an optional property name with a boolean value. The shorter
 * constructors chain into the full one. They fill Group with "General", and the property pair with
 * an empty string and false.
 */
namespace Apex.Extensibility
{
    using System;

    /// <summary>
    /// AllowMultiple keeps its default of false, so a method can carry at most one of these
    /// attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class OperationDescriptionAttribute : Attribute
    {
        private string _name;
        private string _imageName;
        private string _toolTip;
        private int _order;
        private string _grp;
        private bool _propvalue;

        public OperationDescriptionAttribute(int order, string GlobalName, string ImageName, string ToolTip)
            : this(order, GlobalName, ImageName, ToolTip, "General")
        {
        }

        public OperationDescriptionAttribute(int order, string GlobalName, string ImageName, string ToolTip, string Group)
            : this(order, GlobalName, ImageName, ToolTip, Group, String.Empty, false)
        {
        }

        private string _property = string.Empty;
        /// <summary>
        /// Values are stored as given, without checks. Every property is read-only, so the data is
        /// fixed once the attribute is built.
        /// </summary>
        public OperationDescriptionAttribute(int order, string GlobalName, string ImageName, string ToolTip, string Group, string property, bool propertyValue)
        {
            _name = GlobalName;
            _imageName = ImageName;
            _toolTip = ToolTip;
            _order = order;
            _grp = Group;
            _property = property;
            _propvalue = propertyValue;
        }

        public string Name
        {
            get { return _name; }
        }

        public string ImageName
        {
            get { return _imageName; }
        }

        public string ToolTip
        {
            get { return _toolTip; }
        }

        public int Order
        {
            get { return _order; }
        }

        public string Group
        {
            get { return _grp; }
        }

        public string Property
        {
            get { return _property; }
        }

        public bool PropertyValue
        {
            get { return _propvalue; }
        }
    }
}
