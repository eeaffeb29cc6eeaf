namespace BelleRo.DeviceWrapper
{
    using System;

    /// <summary>
    /// A component that can be converted to a SYLEDOR component class and must be disposed of.
    /// </summary>
    public interface ICmpClassInterface : IDisposable
    {
        SyledorComponentClass ToSyledorComponent();
        string CmpGetUsage();
    }
}
