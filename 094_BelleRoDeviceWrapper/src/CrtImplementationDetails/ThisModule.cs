namespace CrtImplementationDetails
{
    /// <summary>
    /// Marks this module, so Module1.GetThisModuleHandle resolves method tokens against it.
    /// </summary>
    internal class ThisModule
    {
    }
}
