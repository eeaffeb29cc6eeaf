using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Component ContinuousExtended Class: the calls into the native component.
    /// </summary>
    public unsafe partial class SyledorCmpContinuousExtendedClass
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

        /// <summary>Gets the user limits of the position.</summary>
        public void GetUserLimits(ref double minimum, ref double maximum)
        {
            double min = minimum;
            double max = maximum;
            Module1.CmpExtendedGetUserLimits(_component, &min, &max);
            minimum = min;
            maximum = max;
        }

        public bool GetUserLimitsEnforced()
        {
            return Module1.CmpExtendedGetUserLimitsEnforced(_component);
        }

        public void SetOriginToCurrentPosition()
        {
            Module1.CmpExtendedSetOriginToCurrentPosition(_component);
        }
    }
}
