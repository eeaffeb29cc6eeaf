using System;

namespace BelleRo.Globals
{
    /// <summary>
    /// This attribute explicitly identifies types, methods, and properties as being
    /// excluded from the code coverage namepace.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class CodeCoverageIgnoreAttribute : Attribute
    {
        // This attribute just signifies to the code coverage facility in VSTS to skip this.
        // It does not actually do anything else.
    }
}
