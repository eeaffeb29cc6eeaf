using System;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    /// <summary>Marks a parameter that must not be null (code annotation only).</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    internal sealed class NotNullAttribute : Attribute
    {
    }
}
