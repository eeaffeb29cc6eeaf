using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Component ContinuousBasic Class: the calls into the native component.
    /// </summary>
    public unsafe partial class SyledorCmpContinuousBasicClass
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

        /// <summary>Gets the physical range of the position, in device units.</summary>
        public void GetPhysicalRange(ref double minimum, ref double maximum)
        {
            double min = minimum;
            double max = maximum;
            Module1.CmpContinuousGetPhysicalRange(_component, &min, &max);
            minimum = min;
            maximum = max;
        }

        public double GetDeviceUnits()
        {
            return Module1.CmpContinuousGetDeviceUnits(_component);
        }

        public string GetDeviceUnitsLabel()
        {
            return Module1.TakeBSTR(Module1.CmpContinuousGetDeviceUnitsLabel(_component));
        }

        public double GetUserUnits()
        {
            return Module1.CmpContinuousGetUserUnits(_component);
        }

        public string GetUserUnitsLabel()
        {
            return Module1.TakeBSTR(Module1.CmpContinuousGetUserUnitsLabel(_component));
        }

        public double GetPosition()
        {
            return Module1.CmpContinuousGetPosition(_component);
        }

        /// <summary>Moves to an absolute position.</summary>
        /// <param name="position">The position.</param>
        /// <param name="options">The driver's move options.</param>
        public void SetPositionAbsolute(double position, int options)
        {
            Module1.CmpContinuousSetPositionAbsolute(_component, position, options);
        }
    }
}
