using System;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Modules of the program that a reader model is left out of.
    /// </summary>
    public enum PluginModule
    {
        DistributionFile5X,
        PluginCalculations
    }

    /// <summary>
    /// Marks a reader model as left out of the given module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class PluginModuleExclusionAttribute : Attribute
    {
        public PluginModuleExclusionAttribute(PluginModule module)
        {
            Module = module;
        }

        public PluginModule Module { get; }
    }
}
