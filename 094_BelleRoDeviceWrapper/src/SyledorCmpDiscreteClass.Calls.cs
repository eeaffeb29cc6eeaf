using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Component Discrete Class: the calls into the native component.
    /// </summary>
    public unsafe partial class SyledorCmpDiscreteClass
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

        /// <summary>Gets the range of the positions.</summary>
        public void GetPositionRange(ref int minimum, ref int maximum)
        {
            int min = minimum;
            int max = maximum;
            Module1.CmpDiscreteGetPositionRange(_component, &min, &max);
            minimum = min;
            maximum = max;
        }

        public int GetNumberOfPositions()
        {
            return Module1.CmpDiscreteGetNumberOfPositions(_component);
        }

        public string GetPositionLabel(int position)
        {
            return Module1.TakeBSTR(Module1.CmpDiscreteGetPositionLabel(_component, position));
        }

        /// <summary>
        /// Reads a value the driver keeps for one position (for example the numerical aperture of
        /// an objective). The value is left as it is when the driver has none.
        /// </summary>
        public void GetPositionParameter(int position, DevicePositionParameterId parameterId, ref double value)
        {
            double result = value;
            Module1.CmpDiscreteGetPositionParameter(_component, position, (int)parameterId, &result);
            value = result;
        }

        public int GetPosition()
        {
            return Module1.CmpDiscreteGetPosition(_component);
        }

        /// <summary>Moves to a position.</summary>
        /// <param name="position">The position.</param>
        /// <param name="options">The driver's move options.</param>
        public void SetPositionAbsolute(int position, int options)
        {
            Module1.CmpDiscreteSetPositionAbsolute(_component, position, options);
        }
    }
}
