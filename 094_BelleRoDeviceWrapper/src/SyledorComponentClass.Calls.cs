using System;
using BelleRo.Utilities.Image;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Component Class: the calls into the native component.
    /// </summary>
    public unsafe partial class SyledorComponentClass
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

        #region Component state

        /// <summary>Gets the name of the component.</summary>
        public string CmpGetName()
        {
            return Module1.TakeBSTR(Module1.CmpGetName(_component));
        }

        /// <summary>Gets whether the component has been initialized.</summary>
        public bool CmpGetInitialized()
        {
            return Module1.CmpGetInitialized(_component);
        }

        /// <summary>Locks the component for the device manager session with the given key.</summary>
        public void CmpLock(int dmsKey)
        {
            Module1.CmpLock(_component, dmsKey);
        }

        /// <summary>Unlocks the component locked under the given key.</summary>
        public void CmpUnlock(int dmsKey)
        {
            Module1.CmpUnlock(_component, dmsKey);
        }

        /// <summary>Initializes the component under the given key.</summary>
        public void CmpInitialize(int dmsKey)
        {
            Module1.CmpInitialize(_component, dmsKey);
        }

        /// <summary>Uninitializes the component under the given key.</summary>
        /// <param name="force">Uninitialize even while the component is in use.</param>
        /// <param name="dmsKey">The device manager session key.</param>
        public void CmpUninitialize(bool force, int dmsKey)
        {
            Module1.CmpUninitialize(_component, force, dmsKey);
        }

        /// <summary>
        /// Stops the component's position polling; the polling state it had is kept for
        /// ResumePolling.
        /// </summary>
        public void HaltPolling()
        {
            _defaultIsPolling = Module1.CmpGetPolling(_component);
            Module1.CmpSetPolling(_component, false);
        }

        /// <summary>
        /// Puts the polling back to the state it had before HaltPolling.
        /// </summary>
        public void ResumePolling()
        {
            Module1.CmpSetPolling(_component, _defaultIsPolling);
        }

        #endregion

        #region Interfaces

        public bool IsBinary()
        {
            return Module1.CmpSupportsInterface(_component, ComponentInterface.Binary);
        }

        public bool IsContinuousBasic()
        {
            return Module1.CmpSupportsInterface(_component, ComponentInterface.ContinuousBasic);
        }

        public bool IsContinuousExtended()
        {
            return Module1.CmpSupportsInterface(_component, ComponentInterface.ContinuousExtended);
        }

        public bool IsDiscrete()
        {
            return Module1.CmpSupportsInterface(_component, ComponentInterface.Discrete);
        }

        public bool IsGeneric()
        {
            return Module1.CmpSupportsInterface(_component, ComponentInterface.Generic);
        }

        /// <summary>Gets the binary view of the component, to be disposed by the caller.</summary>
        public SyledorCmpBinaryClass ToBinary()
        {
            return new SyledorCmpBinaryClass((IMM50_CmpBinary*)Module1.CmpQueryInterface(_component, ComponentInterface.Binary));
        }

        public SyledorCmpContinuousBasicClass ToContinuousBasic()
        {
            return new SyledorCmpContinuousBasicClass((IMM50_CmpContinuousBasic*)Module1.CmpQueryInterface(_component, ComponentInterface.ContinuousBasic));
        }

        public SyledorCmpContinuousExtendedClass ToContinuousExtended()
        {
            return new SyledorCmpContinuousExtendedClass((IMM50_CmpContinuousExtended*)Module1.CmpQueryInterface(_component, ComponentInterface.ContinuousExtended));
        }

        public SyledorCmpDiscreteClass ToDiscrete()
        {
            return new SyledorCmpDiscreteClass((IMM50_CmpDiscrete*)Module1.CmpQueryInterface(_component, ComponentInterface.Discrete));
        }

        public SyledorCmpGenericClass ToGeneric()
        {
            return new SyledorCmpGenericClass((IMM50_SYLEDORComponent*)Module1.CmpQueryInterface(_component, ComponentInterface.Generic));
        }

        /// <summary>
        /// Gets the application UI parameters of the component, or null when it has none.
        /// </summary>
        public AppUIParameterCollectionClass ToAppUIParameterCollection()
        {
            IAppUIParameterCollection* collection = (IAppUIParameterCollection*)Module1.CmpQueryInterface(_component, ComponentInterface.AppUIParameterCollection);
            return null == collection ? null : new AppUIParameterCollectionClass(collection);
        }

        #endregion

        #region Parameters and functions

        public bool IsParameterAvailable(DeviceParameterId parameterId)
        {
            return Module1.CmpIsParameterAvailable(_component, (int)parameterId);
        }

        /// <summary>Gets whether the parent of the component offers the parameter.</summary>
        public bool IsParentParameterAvailable(DeviceParameterId parameterId)
        {
            return Module1.CmpIsParentParameterAvailable(_component, (int)parameterId);
        }

        public bool IsFunctionAvailable(DeviceFunctionId functionId)
        {
            return Module1.CmpIsFunctionAvailable(_component, (int)functionId);
        }

        public void CallFunction(DeviceFunctionId functionId)
        {
            Module1.CmpCallFunction(_component, (int)functionId);
        }

        public double GetDoubleParameter(DeviceParameterId parameterId)
        {
            return Module1.CmpGetDoubleParameter(_component, (int)parameterId);
        }

        public void SetDoubleParameter(DeviceParameterId parameterId, double value)
        {
            Module1.CmpSetDoubleParameter(_component, (int)parameterId, value);
        }

        public int GetLongParameter(DeviceParameterId parameterId)
        {
            return Module1.CmpGetLongParameter(_component, (int)parameterId);
        }

        public void SetLongParameter(DeviceParameterId parameterId, int value)
        {
            Module1.CmpSetLongParameter(_component, (int)parameterId, value);
        }

        public bool GetBooleanParameter(DeviceParameterId parameterId)
        {
            return Module1.CmpGetBooleanParameter(_component, (int)parameterId);
        }

        public void SetBooleanParameter(DeviceParameterId parameterId, bool value)
        {
            Module1.CmpSetBooleanParameter(_component, (int)parameterId, value);
        }

        public string GetStringParameter(DeviceParameterId parameterId)
        {
            return Module1.TakeBSTR(Module1.CmpGetStringParameter(_component, (int)parameterId));
        }

        public void SetStringParameter(DeviceParameterId parameterId, string value)
        {
            using (WrappedBSTR text = new WrappedBSTR(value))
            {
                Module1.CmpSetStringParameter(_component, (int)parameterId, text.GetBSTR());
            }
        }

        public IntPtr GetParentIntPtrParameter(DeviceParameterId parameterId)
        {
            return new IntPtr(Module1.CmpGetParentPointerParameter(_component, (int)parameterId));
        }

        public void SetParentIntPtrParameter(DeviceParameterId parameterId, IntPtr value)
        {
            Module1.CmpSetParentPointerParameter(_component, (int)parameterId, value.ToPointer());
        }

        public bool GetParentBooleanParameter(DeviceParameterId parameterId)
        {
            return Module1.CmpGetParentBooleanParameter(_component, (int)parameterId);
        }

        public void SetParentBooleanParameter(DeviceParameterId parameterId, bool value)
        {
            Module1.CmpSetParentBooleanParameter(_component, (int)parameterId, value);
        }

        /// <summary>
        /// Sends an 8-bit mask image (for example a mosaic mask) to the component.
        /// </summary>
        public void SetMaskParameter(DeviceParameterId parameterId, Pixels8 mask)
        {
            Module1.CmpSetMaskParameter(_component, (int)parameterId, mask.PixelData.ToPointer(), mask.Width, mask.Height, mask.Stride);
        }

        #endregion
    }
}
