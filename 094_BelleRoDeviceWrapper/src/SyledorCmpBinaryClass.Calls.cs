using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Component Binary Class: the calls into the native component.
    /// </summary>
    public unsafe partial class SyledorCmpBinaryClass
    {
        /// <summary>
        /// Releases the native component once; the pointer is cleared so a second call does nothing.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (null != _component)
            {
                Module1.ReleaseInterface(_component);
                _component = null;
            }
        }

        /// <summary>
        /// Gets the general component interface of this component.
        /// </summary>
        /// <returns>A new SYLEDOR component wrapper, to be disposed by the caller.</returns>
        public SyledorComponentClass ToSyledorComponent()
        {
            return new SyledorComponentClass(Module1.QueryComponent(_component));
        }

        /// <summary>
        /// Gets the usage text of the component.
        /// </summary>
        /// <returns>The usage text.</returns>
        public string CmpGetUsage()
        {
            return Module1.TakeBSTR(Module1.CmpGetUsage(_component));
        }

        /// <summary>Gets the label of the true or false state.</summary>
        public string GetValueLabel(bool value)
        {
            return Module1.TakeBSTR(Module1.CmpBinaryGetValueLabel(_component, value));
        }

        public bool GetValue()
        {
            return Module1.CmpBinaryGetValue(_component);
        }

        /// <summary>Sets the state.</summary>
        /// <param name="value">The new state.</param>
        /// <param name="options">The driver's move options.</param>
        public void SetValue(bool value, int options)
        {
            Module1.CmpBinarySetValue(_component, value, options);
        }
    }
}
