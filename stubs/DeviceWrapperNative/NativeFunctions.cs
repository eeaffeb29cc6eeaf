// Stand-in for the native driver layer that was compiled into the microscope device wrapper
// (BelleRo.DeviceWrapper, whose Module1 derives from this class): the SYLEDOR device manager
// sessions and super sessions, components and their interfaces, application UI parameters, the
// hardware-manager configurations and dialog launcher, the device and camera callback objects, the
// VInput camera drivers, and the Windows and C runtime calls the wrapper classes make on those
// paths. It behaves as a machine with no microscope attached: sessions open and hand out their
// keys, no component is available and no camera driver library loads, and the hardware-manager
// dialogs close with nothing installed. As no component or camera is ever handed out, a call on
// one answers as for a device that is not available: a call that returns a status gives the
// SDK's "not available" status (false, no interface, an unavailable parameter, a failed snap);
// any other fails with the COM error ERROR_DEVICE_NOT_CONNECTED, which the wrapper's callers
// catch as an ExternalException.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace DeviceWrapperNative
{
    /// <summary>
    /// Every session, super session, callback and hardware-manager object made here is one
    /// int-sized native block from AllocHGlobal, freed by ReleaseInterface, free or delete. A
    /// device manager session's block holds a key taken from the shared s_lastSessionKey by
    /// Interlocked.Increment, so keys differ across threads and start at 1 (first session 1, second
    /// 2), and DmsGetID reads that key back; every other object holds 0. Calls that take a
    /// component, component interface or VInput pointer never read it.
    /// </summary>
    public class NativeFunctions
    {
        /// <summary>HRESULT_FROM_WIN32(ERROR_DEVICE_NOT_CONNECTED).</summary>
        private const int DeviceNotConnected = unchecked((int)0x8007048F);

        /// <summary>ParameterAvailability.Unavailable: the driver does not offer the parameter.</summary>
        private const int ParameterUnavailable = 0;

        /// <summary>SnapStatus.Error.</summary>
        private const int SnapStatusError = 3;

        /// <summary>The key of the last device manager session opened.</summary>
        private static int s_lastSessionKey;

        private static Exception NotAvailable()
        {
            return new COMException("The device is not available.", DeviceNotConnected);
        }

        #region Objects and memory

        /// <summary>
        /// Makes a driver object: a native block that holds one value (a session's key), freed by
        /// ReleaseInterface or delete.
        /// </summary>
        private static unsafe T* CreateObject<T>(int value) where T : unmanaged
        {
            int* block = (int*)Marshal.AllocHGlobal(sizeof(int)).ToPointer();
            *block = value;
            return (T*)block;
        }

        /// <summary>Releases a driver object; no reference to it is left.</summary>
        public static unsafe uint ReleaseInterface(void* unknown)
        {
            // Unlike COM's IUnknown::Release, which decrements a reference count and frees the
            // object only when the count reaches zero, this frees the block at once and returns 0
            // however many references the caller took.
            delete(unknown);
            return 0;
        }

        public static unsafe IUIC_Component* QueryComponent(void* unknown)
        {
            throw NotAvailable();
        }

        public static unsafe char* CmpGetUsage(void* component)
        {
            throw NotAvailable();
        }

        /// <summary>Allocates a block; null when there is not enough memory.</summary>
        public static unsafe void* malloc(ulong size)
        {
            try
            {
                return Marshal.AllocHGlobal(new IntPtr((long)size)).ToPointer();
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }

        /// <summary>Frees a block from malloc; a null pointer is ignored.</summary>
        public static unsafe void free(void* pointer)
        {
            delete(pointer);
        }

        /// <summary>Frees a driver object or block; a null pointer is ignored.</summary>
        public static unsafe void delete(void* pointer)
        {
            if (pointer != null)
            {
                Marshal.FreeHGlobal(new IntPtr(pointer));
            }
        }

        #endregion

        #region Windows

        /// <summary>No driver library can be loaded here: the handle is null.</summary>
        public static unsafe HINSTANCE__* LoadLibraryW(char* fileName)
        {
            // Unlike the Windows LoadLibraryW, which loads the named module and returns its
            // handle, this never reads the file name and loads nothing.
            return null;
        }

        /// <summary>No library was loaded here, so freeing one fails (0).</summary>
        public static unsafe int FreeLibrary(HINSTANCE__* module)
        {
            return 0;
        }

        /// <summary>No native window is active: dialogs get no parent.</summary>
        public static unsafe HWND__* GetActiveWindow()
        {
            // The Windows GetActiveWindow returns the calling thread's active window when it has
            // one; here the answer is null on every thread, even while a window of the application
            // is active.
            return null;
        }

        #endregion

        #region Device manager sessions

        /// <summary>Opens a session with a key of its own.</summary>
        public static unsafe IUIC_DeviceManagerSessionClient* CreateDeviceManagerSessionClient()
        {
            return CreateObject<IUIC_DeviceManagerSessionClient>(Interlocked.Increment(ref s_lastSessionKey));
        }

        /// <summary>No driver is here to call back; the callback is not kept.</summary>
        public static unsafe void DmsSetApplicationCallback(IUIC_DeviceManagerSessionClient* session, DeviceCallback* callback)
        {
        }

        public static unsafe int DmsGetID(IUIC_DeviceManagerSessionClient* session)
        {
            return *(int*)session;
        }

        /// <summary>The profile's devices need drivers that are not installed: none is loaded.</summary>
        public static unsafe void DmsLoadHardwareProfile(IUIC_DeviceManagerSessionClient* session, char* hardwareProfilePath)
        {
        }

        public static unsafe void DmsServicePositionUpdateTimers(IUIC_DeviceManagerSessionClient* session)
        {
        }

        public static unsafe void DmsResolveDeferredComponentPositions(IUIC_DeviceManagerSessionClient* session)
        {
        }

        public static unsafe void DmsShutdown(IUIC_DeviceManagerSessionClient* session)
        {
        }

        public static unsafe int DmsGetNumberOfAvailableComponents(IUIC_DeviceManagerSessionClient* session)
        {
            return 0;
        }

        public static unsafe int DmsMapIndexToAvailableComponent(IUIC_DeviceManagerSessionClient* session, int index)
        {
            throw NotAvailable();
        }

        /// <summary>No component has the ID: null.</summary>
        public static unsafe IUIC_Component* DmsRequestComponentInterfaceByID(IUIC_DeviceManagerSessionClient* session, int componentId)
        {
            return null;
        }

        public static unsafe IUIC_SuperDeviceManagerSessionClient* CreateSuperDeviceManagerSessionClient()
        {
            return CreateObject<IUIC_SuperDeviceManagerSessionClient>(0);
        }

        public static unsafe void SuperDmsRegister(IUIC_SuperDeviceManagerSessionClient* superSession, int dmsKey)
        {
        }

        public static unsafe void SuperDmsUnregister(IUIC_SuperDeviceManagerSessionClient* superSession, int dmsKey)
        {
        }

        /// <summary>The listed instances need drivers that are not installed: none is loaded.</summary>
        public static unsafe void SuperDmsLoadMasterInstanceList(IUIC_SuperDeviceManagerSessionClient* superSession, char* masterInstanceListPath)
        {
        }

        public static unsafe DeviceCallback* CreateDeviceCallback()
        {
            return CreateObject<DeviceCallback>(0);
        }

        #endregion

        #region Hardware manager

        public static unsafe IHWManagerConfigurations* CreateHWManagerConfigurations()
        {
            return CreateObject<IHWManagerConfigurations>(0);
        }

        public static unsafe IHWManagerDlgLauncher* CreateHWManagerDlgLauncher()
        {
            return CreateObject<IHWManagerDlgLauncher>(0);
        }

        public static unsafe void HwConfigSetMasterListLocation(IHWManagerConfigurations* configurations, char* location)
        {
        }

        public static unsafe void HwConfigSetProfileName(IHWManagerConfigurations* configurations, int index, char* name)
        {
        }

        public static unsafe void HwConfigSetProfileLocation(IHWManagerConfigurations* configurations, int index, char* location)
        {
        }

        public static unsafe void HwDialogSetApplicationCallback(IHWManagerDlgLauncher* launcher, DeviceCallback* callback)
        {
        }

        /// <summary>No device driver is installed to offer: the dialog closes with nothing installed.</summary>
        public static unsafe void HwDialogStartInstall(IHWManagerDlgLauncher* launcher, IHWManagerConfigurations* configurations, HWND__* parent)
        {
        }

        /// <summary>No device is installed to set up: the dialog closes with nothing changed.</summary>
        public static unsafe void HwDialogStartUserSettings(IHWManagerDlgLauncher* launcher, IHWManagerConfigurations* configurations, HWND__* parent)
        {
        }

        #endregion

        #region Components

        public static unsafe char* CmpGetName(IUIC_Component* component)
        {
            throw NotAvailable();
        }

        public static unsafe bool CmpGetInitialized(IUIC_Component* component)
        {
            return false;
        }

        public static unsafe void CmpLock(IUIC_Component* component, int dmsKey)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpUnlock(IUIC_Component* component, int dmsKey)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpInitialize(IUIC_Component* component, int dmsKey)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpUninitialize(IUIC_Component* component, bool force, int dmsKey)
        {
            throw NotAvailable();
        }

        public static unsafe bool CmpGetPolling(IUIC_Component* component)
        {
            return false;
        }

        public static unsafe void CmpSetPolling(IUIC_Component* component, bool polling)
        {
            throw NotAvailable();
        }

        public static unsafe bool CmpSupportsInterface(IUIC_Component* component, ComponentInterface kind)
        {
            return false;
        }

        public static unsafe void* CmpQueryInterface(IUIC_Component* component, ComponentInterface kind)
        {
            return null;
        }

        public static unsafe bool CmpIsParameterAvailable(IUIC_Component* component, int parameterId)
        {
            return false;
        }

        public static unsafe bool CmpIsParentParameterAvailable(IUIC_Component* component, int parameterId)
        {
            return false;
        }

        public static unsafe bool CmpIsFunctionAvailable(IUIC_Component* component, int functionId)
        {
            return false;
        }

        public static unsafe void CmpCallFunction(IUIC_Component* component, int functionId)
        {
            throw NotAvailable();
        }

        public static unsafe double CmpGetDoubleParameter(IUIC_Component* component, int parameterId)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpSetDoubleParameter(IUIC_Component* component, int parameterId, double value)
        {
            throw NotAvailable();
        }

        public static unsafe int CmpGetLongParameter(IUIC_Component* component, int parameterId)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpSetLongParameter(IUIC_Component* component, int parameterId, int value)
        {
            throw NotAvailable();
        }

        public static unsafe bool CmpGetBooleanParameter(IUIC_Component* component, int parameterId)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpSetBooleanParameter(IUIC_Component* component, int parameterId, bool value)
        {
            throw NotAvailable();
        }

        public static unsafe char* CmpGetStringParameter(IUIC_Component* component, int parameterId)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpSetStringParameter(IUIC_Component* component, int parameterId, char* value)
        {
            throw NotAvailable();
        }

        public static unsafe void* CmpGetParentPointerParameter(IUIC_Component* component, int parameterId)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpSetParentPointerParameter(IUIC_Component* component, int parameterId, void* value)
        {
            throw NotAvailable();
        }

        public static unsafe bool CmpGetParentBooleanParameter(IUIC_Component* component, int parameterId)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpSetParentBooleanParameter(IUIC_Component* component, int parameterId, bool value)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpSetMaskParameter(IUIC_Component* component, int parameterId, void* pixels, int width, int height, int stride)
        {
            throw NotAvailable();
        }

        public static unsafe char* CmpBinaryGetValueLabel(IMM50_CmpBinary* component, bool value)
        {
            throw NotAvailable();
        }

        public static unsafe bool CmpBinaryGetValue(IMM50_CmpBinary* component)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpBinarySetValue(IMM50_CmpBinary* component, bool value, int options)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpContinuousGetPhysicalRange(IMM50_CmpContinuousBasic* component, double* minimum, double* maximum)
        {
            throw NotAvailable();
        }

        public static unsafe double CmpContinuousGetDeviceUnits(IMM50_CmpContinuousBasic* component)
        {
            throw NotAvailable();
        }

        public static unsafe char* CmpContinuousGetDeviceUnitsLabel(IMM50_CmpContinuousBasic* component)
        {
            throw NotAvailable();
        }

        public static unsafe double CmpContinuousGetUserUnits(IMM50_CmpContinuousBasic* component)
        {
            throw NotAvailable();
        }

        public static unsafe char* CmpContinuousGetUserUnitsLabel(IMM50_CmpContinuousBasic* component)
        {
            throw NotAvailable();
        }

        public static unsafe double CmpContinuousGetPosition(IMM50_CmpContinuousBasic* component)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpContinuousSetPositionAbsolute(IMM50_CmpContinuousBasic* component, double position, int options)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpExtendedGetUserLimits(IMM50_CmpContinuousExtended* component, double* minimum, double* maximum)
        {
            throw NotAvailable();
        }

        public static unsafe bool CmpExtendedGetUserLimitsEnforced(IMM50_CmpContinuousExtended* component)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpExtendedSetOriginToCurrentPosition(IMM50_CmpContinuousExtended* component)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpDiscreteGetPositionRange(IMM50_CmpDiscrete* component, int* minimum, int* maximum)
        {
            throw NotAvailable();
        }

        public static unsafe int CmpDiscreteGetNumberOfPositions(IMM50_CmpDiscrete* component)
        {
            throw NotAvailable();
        }

        public static unsafe char* CmpDiscreteGetPositionLabel(IMM50_CmpDiscrete* component, int position)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpDiscreteGetPositionParameter(IMM50_CmpDiscrete* component, int position, int parameterId, double* value)
        {
            throw NotAvailable();
        }

        public static unsafe int CmpDiscreteGetPosition(IMM50_CmpDiscrete* component)
        {
            throw NotAvailable();
        }

        public static unsafe void CmpDiscreteSetPositionAbsolute(IMM50_CmpDiscrete* component, int position, int options)
        {
            throw NotAvailable();
        }

        public static unsafe IAppUIParameter* AppUIGetParameterInfo(IAppUIParameterCollection* collection, int parameterId)
        {
            throw NotAvailable();
        }

        public static unsafe int AppUIGetEnumItemCount(IAppUIParameter* parameter)
        {
            throw NotAvailable();
        }

        public static unsafe char* AppUIGetEnumItemText(IAppUIParameter* parameter, int index)
        {
            throw NotAvailable();
        }

        #endregion

        #region VInput camera drivers

        public static unsafe VInputCallback* CreateVInputCallback(void* appNotify, void* messageBox)
        {
            return CreateObject<VInputCallback>(0);
        }

        /// <summary>Destructs the camera callback; it holds nothing to release.</summary>
        public static unsafe void alo(VInputCallback* self)
        {
        }

        /// <summary>No camera delivers live images; the layout is not kept.</summary>
        public static unsafe void SetLivePixels(VInputCallback* callback, int width, int height, int bitDepth, int stride)
        {
        }

        public static unsafe IVInput* CamCreateVInput(HINSTANCE__* library)
        {
            return null;
        }

        public static unsafe bool CamDestroyVInput(HINSTANCE__* library, IVInput* vinput)
        {
            return false;
        }

        public static unsafe void CamSetCallback(HINSTANCE__* library, VInputCallback* callback)
        {
            throw NotAvailable();
        }

        public static unsafe void CamConfigureVInput(HINSTANCE__* library, HWND__* parent)
        {
            throw NotAvailable();
        }

        public static unsafe bool CamOpen(IVInput* vinput)
        {
            return false;
        }

        public static unsafe void CamClose(IVInput* vinput)
        {
            throw NotAvailable();
        }

        public static unsafe bool CamIsInLiveMode(IVInput* vinput)
        {
            return false;
        }

        public static unsafe char* CamGetCameraName(IVInput* vinput)
        {
            throw NotAvailable();
        }

        public static unsafe bool CamOptionAvailable(IVInput* vinput, int option)
        {
            return false;
        }

        public static unsafe long CamExecuteOption(IVInput* vinput, int option, int arg1, int arg2, int arg3, int arg4)
        {
            throw NotAvailable();
        }

        public static unsafe ushort CamGetChannelCount(IVInput* vinput)
        {
            throw NotAvailable();
        }

        public static unsafe ushort CamGetChannel(IVInput* vinput)
        {
            throw NotAvailable();
        }

        public static unsafe void CamSetChannel(IVInput* vinput, ushort channel)
        {
            throw NotAvailable();
        }

        public static unsafe int CamGetChannelType(IVInput* vinput, ushort channel)
        {
            throw NotAvailable();
        }

        public static unsafe char* CamGetChannelName(IVInput* vinput, ushort channel)
        {
            throw NotAvailable();
        }

        public static unsafe bool CamFrameAvailable(IVInput* vinput, int frame)
        {
            return false;
        }

        public static unsafe ushort CamGetMaxFrameWidth(IVInput* vinput, int frame)
        {
            throw NotAvailable();
        }

        public static unsafe ushort CamGetMaxFrameHeight(IVInput* vinput, int frame)
        {
            throw NotAvailable();
        }

        public static unsafe ushort CamGetFrameWidth(IVInput* vinput, int frame)
        {
            throw NotAvailable();
        }

        public static unsafe ushort CamGetFrameHeight(IVInput* vinput, int frame)
        {
            throw NotAvailable();
        }

        public static unsafe ushort CamGetFrameDepth(IVInput* vinput, int frame)
        {
            throw NotAvailable();
        }

        public static unsafe uint CamGetFrameSeed(IVInput* vinput, int frame)
        {
            throw NotAvailable();
        }

        public static unsafe void CamGetFrameTime(IVInput* vinput, int frame, uint* julianDay, uint* millisecondsThisDay)
        {
            throw NotAvailable();
        }

        public static unsafe void CamReadRow(IVInput* vinput, int frame, short x, short y, ushort pixelLength, ushort bitDepth, byte* buffer)
        {
            throw NotAvailable();
        }

        public static unsafe int CamSnap(IVInput* vinput, int frame)
        {
            throw NotAvailable();
        }

        public static unsafe bool CamAsyncSnapStart(IVInput* vinput, int frame)
        {
            return false;
        }

        public static unsafe int CamAsyncSnapStatus(IVInput* vinput, int frame)
        {
            return SnapStatusError;
        }

        public static unsafe bool CamAsyncSnapHalt(IVInput* vinput)
        {
            return false;
        }

        public static unsafe bool CamSetupSequence(IVInput* vinput, int count)
        {
            return false;
        }

        public static unsafe bool CamStartSequence(IVInput* vinput)
        {
            return false;
        }

        /// <summary>No sequence runs: false, with no frame acquired.</summary>
        public static unsafe bool CamSequenceStatus(IVInput* vinput, int* numberOfFramesAcquired)
        {
            *numberOfFramesAcquired = 0;
            return false;
        }

        public static unsafe bool CamHaltSequence(IVInput* vinput)
        {
            return false;
        }

        public static unsafe bool CamEndSequence(IVInput* vinput)
        {
            return false;
        }

        public static unsafe void CamGetRoi(IVInput* vinput, bool live, short* x, short* y, ushort* width, ushort* height)
        {
            throw NotAvailable();
        }

        public static unsafe void CamSetRoi(IVInput* vinput, bool live, short x, short y, ushort width, ushort height)
        {
            throw NotAvailable();
        }

        public static unsafe bool CamGetRoiState(IVInput* vinput)
        {
            return false;
        }

        public static unsafe void CamEnableRoi(IVInput* vinput, bool enable)
        {
            throw NotAvailable();
        }

        public static unsafe int CamParameterAvailable(IVInput* vinput, int parameter)
        {
            return ParameterUnavailable;
        }

        public static unsafe int CamParameterType(IVInput* vinput, int parameter)
        {
            throw NotAvailable();
        }

        public static unsafe void CamGetParameterRange(IVInput* vinput, int parameter, double* minValue, double* maxValue, int* range)
        {
            throw NotAvailable();
        }

        public static unsafe double CamGetParameter(IVInput* vinput, int parameter)
        {
            throw NotAvailable();
        }

        public static unsafe void CamSetParameter(IVInput* vinput, int parameter, double value)
        {
            throw NotAvailable();
        }

        public static unsafe bool CamSetParameterPtr(IVInput* vinput, int parameter, void* value)
        {
            return false;
        }

        public static unsafe char* CamGetStringParameter(IVInput* vinput, int parameter)
        {
            throw NotAvailable();
        }

        public static unsafe void CamSetStringParameter(IVInput* vinput, int parameter, char* value)
        {
            throw NotAvailable();
        }

        public static unsafe void* CamGetParameterPtr(IVInput* vinput, int parameter)
        {
            throw NotAvailable();
        }

        public static unsafe double CamValidateParameter(IVInput* vinput, int parameter, double oldValue, double newValue)
        {
            throw NotAvailable();
        }

        public static unsafe int CamGetParameterValueCount(IVInput* vinput, int parameter)
        {
            throw NotAvailable();
        }

        public static unsafe char* CamGetParameterText(IVInput* vinput, int parameter, int value)
        {
            throw NotAvailable();
        }

        #endregion
    }
}
