using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// AppUI Parameter Collection Class: the calls into the native collection.
    /// </summary>
    public unsafe partial class AppUIParameterCollectionClass
    {
        /// <summary>
        /// Releases the native collection once; the pointer is cleared so a second call does nothing.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (null != _collection)
            {
                Module1.ReleaseInterface(_collection);
                _collection = null;
            }
        }

        /// <summary>
        /// Gets the UI description of a parameter, or null when the collection has none for it.
        /// </summary>
        public AppUIParameterClass GetAppUIParameterInfo(DeviceParameterId parameterId)
        {
            IAppUIParameter* parameter = Module1.AppUIGetParameterInfo(_collection, (int)parameterId);
            return null == parameter ? null : new AppUIParameterClass(parameter);
        }
    }
}
