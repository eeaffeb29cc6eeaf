using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// AppUIParameter object: the calls into the native parameter.
    /// </summary>
    public unsafe partial class AppUIParameterClass
    {
        /// <summary>
        /// Releases the native parameter once; the pointer is cleared so a second call does nothing.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (null != _parameter)
            {
                Module1.ReleaseInterface(_parameter);
                _parameter = null;
            }
        }

        /// <summary>Gets the count of the values of an enumerated parameter.</summary>
        public int GetEnumItemCount()
        {
            return Module1.AppUIGetEnumItemCount(_parameter);
        }

        /// <summary>Gets the text of the value at an index of an enumerated parameter.</summary>
        public string GetEnumItemText(int index)
        {
            return Module1.TakeBSTR(Module1.AppUIGetEnumItemText(_parameter, index));
        }
    }
}
