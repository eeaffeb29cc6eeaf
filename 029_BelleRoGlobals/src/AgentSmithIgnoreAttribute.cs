using System;

namespace BelleRo.Globals
{
    /// <summary>
    /// The attribute carries no members and no behaviour; it only marks a target for tools that
    /// read it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter)]
    public sealed class AgentSmithIgnoreAttribute : Attribute
    {
        // This attribute just signifies to the Agent Smith code generator to skip.
        // It does not actually do anything else.
    }
}
