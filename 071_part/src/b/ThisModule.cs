namespace b
{
    /// <summary>
    /// Marks this module, so Module1.GetModuleHandle resolves method tokens against it.
    /// </summary>
    internal class ThisModule
    {
    }
}
