/*
 * Defines two attributes: one tags classes with a category string, the other tags methods or
 * constructors with metadata.
 */
namespace GALRARIX.CommonComponents.PluginFramework
{
    using System;

    /// <summary>
    /// A class can carry several of these, and derived classes do not inherit them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class PluginAttribute : Attribute
    {
        public string Category { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = true, Inherited = false)]
    public sealed class PluginFactoryAttribute : Attribute
    {
        public string Metadata { get; set; }
    }
}
