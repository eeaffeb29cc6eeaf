/*
 * String identifiers for device functions, grouped into one-shot autofocus, continuous autofocus,
 * laser pulsing and shape definition, Micropoint attenuation and mosaic mask handling. Every value
 * equals its constant name exactly, so the field name and the identifier text can be used
 * interchangeably.
 */
namespace BelleRo.Globals
{
    public static class DeviceFunctionIds
    {
        /// <summary>
        /// One-shot entries cover a single autofocus run and storing, removing or returning to
        /// memorized data.
        /// </summary>
        public const string AutofocusOneShot = "AutofocusOneShot";
        public const string AutofocusOneShotMemorizeData = "AutofocusOneShotMemorizeData";
        public const string AutofocusOneShotRemoveMemorizedData = "AutofocusOneShotRemoveMemorizedData";
        public const string AutofocusOneShotToMemorizedData = "AutofocusOneShotToMemorizedData";

        /// <summary>
        /// Continuous entries switch autofocus on and off and find, go to, initialize or memorize
        /// an offset.
        /// </summary>
        public const string AutofocusContinuousOn = "AutofocusContinuousOn";
        public const string AutofocusContinuousOff = "AutofocusContinuousOff";
        public const string AutofocusContinuousFindOffset = "AutofocusContinuousFindOffset";
        public const string AutofocusContinuousGoToOffsetMemory = "AutofocusContinuousGoToOffsetMemory";
        public const string AutofocusContinuousInitializeOffset = "AutofocusContinuousInitializeOffset";
        public const string AutofocusContinuousMemorizeOffset = "AutofocusContinuousMemorizeOffset";

        /// <summary>
        /// Pulse entries cover a plain pulse, a pulse at an XY point and pulsing shapes, with a
        /// separate start and halt pair for the asynchronous shape pulse.
        /// </summary>
        public const string LaserPulse = "LaserPulse";
        public const string LaserPulseAtXY = "LaserPulseAtXY";
        public const string LaserPulseShapes = "LaserPulseShapes";
        public const string LaserPulseShapesAsyncStart = "LaserPulseShapesAsyncStart";
        public const string LaserPulseShapesAsyncHalt = "LaserPulseShapesAsyncHalt";
        /// <summary>
        /// Shape entries add single vertices or define points, polygons and polylines, and
        /// LaserUploadDefinedShapes is the separate entry for uploading defined shapes.
        /// </summary>
        public const string LaserAddShapeVertexPoint = "LaserAddShapeVertexPoint";
        public const string LaserDefineShapePoints = "LaserDefineShapePoints";
        public const string LaserDefineShapePolygon = "LaserDefineShapePolygon";
        public const string LaserDefineShapePolyline = "LaserDefineShapePolyline";
        public const string LaserUploadDefinedShapes = "LaserUploadDefinedShapes";
        public const string LaserMoveToXY = "LaserMoveToXY";

        public const string MicropointLaserAdjustAttenuation = "MicropointLaserAdjustAttenuation";

        /// <summary>
        /// Mosaic entries wait for an asynchronous move, transfer a black, white or latest mask,
        /// and pulse the latest mask.
        /// </summary>
        public const string MosaicWaitUntilAsynchronousMoveComplete = "MosaicWaitUntilAsynchronousMoveComplete";
        public const string MosaicTransferBlackMask = "MosaicTransferBlackMask";
        public const string MosaicTransferWhiteMask = "MosaicTransferWhiteMask";
        public const string MosaicTransferLatestMask = "MosaicTransferLatestMask";
        public const string MosaicPulseLatestMask = "MosaicPulseLatestMask";
    }
}
