// Stand-in for the native driver-manager interfaces (device manager sessions, components, the
// hardware-manager dialog and configurations, application UI parameters) and the device callback
// object that BelleRo.DeviceWrapper holds by pointer. The wrapper only passes pointers to them to
// the native functions, so each one is an opaque value type here.
public struct IUIC_DeviceManagerSessionClient { }
public struct IUIC_SuperDeviceManagerSessionClient { }
public struct IUIC_Component { }
public struct IMM50_SYLEDORComponent { }
public struct IMM50_CmpBinary { }
public struct IMM50_CmpContinuousBasic { }
public struct IMM50_CmpContinuousExtended { }
public struct IMM50_CmpDiscrete { }
public struct IHWManagerDlgLauncher { }
public struct IHWManagerConfigurations { }
public struct IAppUIParameter { }
public struct IAppUIParameterCollection { }
public struct DeviceCallback { }
