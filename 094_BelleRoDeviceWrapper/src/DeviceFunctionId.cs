/*
 * Names numeric device function codes grouped by autofocus, laser, attenuation and mosaic; None is
 * 0 and so is the default value.
 */
namespace BelleRo.DeviceWrapper
{
    public enum DeviceFunctionId
    {
        // DeviceCallback.
        None,

        // DeviceFunctionId.
        InitializeOriginAndReferencePoint = 0x00000FB4,

        // AutofocusFunctionId.
        AutofocusOneShot = 0x00001771,
        /// <summary>
        /// The one-shot and continuous autofocus codes share 0x1771 to 0x177A but are declared out
        /// of numeric order; AutofocusOneShotRemoveMemorizedData is implicitly 0x1779.
        /// </summary>
        AutofocusOneShotMemorizeData = 0x00001778,
        AutofocusOneShotRemoveMemorizedData,
        AutofocusOneShotToMemorizedData = 0x00001777,
        AutofocusContinuousOn = 0x00001772,
        AutofocusContinuousOff = 0x00001773,
        AutofocusContinuousGoToOffsetMemory = 0x00001774,
        AutofocusContinuousInitializeOffset = 0x00001776,
        AutofocusContinuousMemorizeOffset = 0x00001775,
        AutofocusContinuousFindOffset = 0x0000177A,

        LaserPulse = 0x00001F41,
        /// <summary>
        /// LaserPulseAtXY through LaserPulseShapesAsyncHalt are 0x1F42 to 0x1F45. After
        /// LaserMoveToXY, the run continues from 0x1F4C up to LaserSetPulseOffsetToXY at 0x1F52.
        /// </summary>
        LaserPulseAtXY,
        LaserPulseShapes,
        LaserPulseShapesAsyncStart,
        LaserPulseShapesAsyncHalt,
        LaserMoveToXY = 0x00001F4B,
        LaserSetRestPositionToX,
        LaserSetRestPositionToY,
        LaserSetRestPositionToXY,
        LaserMoveToRestPositionX,
        LaserMoveToRestPositionY,
        LaserMoveToRestPositionXY,
        LaserSetPulseOffsetToXY,
        LaserAddShapeVertexPoint = 0x00001F55,
        LaserDefineShapePoints,
        LaserDefineShapePolygon,
        LaserDefineShapePolyline,
        LaserUploadDefinedShapes,

        // MicropointLaserAdjustAttenuationFuncId.
        MicropointLaserAdjustAttenuation = 0x00002EE1,

        // MosaicControllerFunctionID.
        MosaicWaitUntilAsynchronousMoveComplete = 3,
        MosaicTransferBlackMask = 0x00003139,
        MosaicTransferWhiteMask,
        MosaicTransferLatestMask,
        MosaicPulseLatestMask
    }
}
