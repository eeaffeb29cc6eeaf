using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    /// <summary>
    /// Undefined is the default value zero, before any status is known.
    /// </summary>
    public enum FocusStabilizerContinuousStatus
    {
        Undefined,
        Idle,
        Focusing,

        // The names 025 (BelleRo.Acquisition) uses.
        Off,
        On,
    }

    /// <summary>
    /// Defines a qualified frequency to acquire images in the channel dimension.
    /// </summary>
    public enum ChannelFrequency
    {
        /// <summary>
        /// Specifies that all channels should be collected in the channel dimension.
        /// </summary>
        AllChannels,

        /// <summary>
        /// Specifies that a specific channel should be collected in the channel dimension.
        /// </summary>
        SpecificChannel,

        // The names 025 (BelleRo.Acquisition) uses.
        Always,
        AllChannelSteps,
        FirstUsedChannel,
        SpecificStep,
    }

    /// <summary>
    /// Defines a qualified frequency to expose a camera over time.
    /// </summary>
    public enum TimeAcquisitionFrequency
    {
        /// <summary>
        /// Specifies that an image should be acquired from a camera for every time point.
        /// </summary>
        EveryPoint,

        /// <summary>
        /// Specifies that an image should be acquired from a camera at the first time point.
        /// </summary>
        First,

        /// <summary>
        /// Specifies that an image should be acquired from a camera every nth time point.
        /// </summary>
        EveryNthPoint,

        /// <summary>
        /// Specifies that an image should be acquired from a camera for the first and last time points.
        /// </summary>
        FirstAndLast,

        // The names 025 (BelleRo.Acquisition) uses.
        Once,
        Temporal,
    }

    /// <summary>
    /// Defines a qualified frequency to execute autofocus during acquisition.
    /// </summary>
    public enum AutofocusFrequency
    {
        /// <summary>
        /// Specifies that autofocus should be performed for every location.
        /// </summary>
        EveryPoint,

        /// <summary>
        /// Specifies that autofocus should be performed at the first location.
        /// </summary>
        First,

        /// <summary>
        /// Specifies that autofocus should be performed for every nth location.
        /// </summary>
        EveryNthPoint,

        // The names 025 (BelleRo.Acquisition) uses.
        Nplanes,
    }

    [Scriptable]
    public enum DisplayViewMode
    {
        TimeByZ,
        TimeByChannel,
        ChannelByZ,
        MultipleTime,
        MultipleZ,
        MultipleChannel,
        // All channels of a plane blended into one composite image.
        Blended,
    }

    [Scriptable]
    public enum FilmstripMode
    {
        Time,
        Z,
        Stage,
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        Dataset,
    }

    /// <summary>
    /// Defines a qualified frequency to acquire images in the time dimension.
    /// </summary>
    public enum TimeFrequency
    {
        /// <summary>
        /// Specifies that an image should be acquired for every time point.
        /// </summary>
        EveryPoint,

        /// <summary>
        /// Specifies that an image should be acquired at the first time point.
        /// </summary>
        First,

        /// <summary>
        /// Specifies that an image should be acquired for every nth time point.
        /// </summary>
        EveryNthPoint,

        /// <summary>
        /// Specifies that an image should be acquired for the first and last time points.
        /// </summary>
        FirstAndLast,
        /// <summary>
        /// Added after FirstAndLast, so earlier members keep their values.
        /// </summary>
        Never,

        // The names 025 (BelleRo.Acquisition) uses.
        AllTimeSteps,
        FirstTimeStep,
        NoTimeSteps,
        Periodic,
    }

    /// <summary>
    /// Defines a qualified frequency to acquire images in the Z dimension.
    /// </summary>
    public enum ZFrequency
    {
        /// <summary>
        /// Specifies that a series of Z slices should be collected for all time series.
        /// </summary>
        Series,

        /// <summary>
        /// Specifies that a single Z slice in the center position of the total Z stack.
        /// </summary>
        CenterOnly,

        /// <summary>
        /// Specifies that an image should have no Z dimension associated with it.
        /// </summary>
        Never,

        /// <summary>
        /// All and SpecificZ were added after Never, so Series, CenterOnly and Never keep values 0
        /// to 2.
        /// </summary>
        All,

        SpecificZ,

        // The names 025 (BelleRo.Acquisition) uses.
        AllZSteps,
        NoZSteps,
        SpecificStep,
        AllPlanes,
        TopPlane,
        BottomPlane,
        AtCorrectedZCenter,
        NoZAction,
    }

    /// <summary>
    /// Defines a qualified frequency to acquire images in the Z dimension.
    /// </summary>
    public enum ZAcquisitionFrequency
    {
        /// <summary>
        /// Specifies that a series of Z slices should be collected for a single time point.
        /// </summary>
        Series,

        /// <summary>
        /// Specifies that a single Z slice in the center position of the total Z stack.
        /// </summary>
        CenterOnly,
    }

    /// <summary>
    /// Used by ExportImageSettings to choose the output file format.
    /// </summary>
    public enum ImageFileType
    {
        Jpg,
        Tiff,
        Bmp,
    }

    public enum MovieCompressionLevel
    {
        High,
        Medium,
        Low,
    }

    /// <summary>
    /// Defines the image layers that can be displayed
    /// </summary>
    public enum ImageDisplayLayer
    {
        /// <summary>
        /// Values follow declaration order from zero.
        /// </summary>
        PixelData,
        Segmentation,
        Threshold,
        Region,
        // The overlay drawn over a live image.
        Graphical,
    }
}
