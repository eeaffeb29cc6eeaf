/*
 * Marks a class with the type name of its custom controller, kept as given and read back through
 * TypeName.
 */
namespace Apex.Device.Methods
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    internal class CustomControllerAttribute : Attribute
    {
        private string typeName;

        public CustomControllerAttribute(string controllerTypeName)
        {
            this.typeName = controllerTypeName;
        }

        public string TypeName =>
            this.typeName;
    }
}
