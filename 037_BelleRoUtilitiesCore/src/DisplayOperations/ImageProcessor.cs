using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Utilities.Core.DisplayOperations
{
    /// <summary>
    /// Base class for all image processing.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [CLSCompliant(true)]
    public abstract class ImageProcessor : ParameterSuite
    {
        /// <summary>
        /// Constructor for abstract image processor base class.
        /// </summary>
        /// <param name="id">Id for the processor.</param>
        protected ImageProcessor(string id)
            : base(id)
        {

        }
    }

    /// <summary>
    /// Base class for image processors that scale bit-depth of raw data.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [CLSCompliant(true)]
    public abstract class ImageScaleProcessor : ImageProcessor
    {
        /// <summary>
        /// Scales the image.
        /// </summary>
        /// <param name="pixels">raw pixel data.</param>
        /// <param name="metadata">metadata from displayed data store.</param>
        /// <returns>Data rendered to bit depth scaling.</returns>
        public abstract Pixels Render(Pixels pixels, Dictionary<string, object> metadata);

        /// <summary>
        /// Constructor for abstract image scaling processor base class.
        /// </summary>
        /// <param name="id">Id for the processor.</param>
        protected ImageScaleProcessor(string id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// Scales source pixel depth to an 8 bit grayscale image using the camera bit depth and metadata.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [CLSCompliant(true)]
    public class CameraBitDepthScaleImageProcessor : ImageScaleProcessor
    {
        /// <summary>
        /// Constructor for CameraBitDepthScaleImageProcess class.
        /// </summary>
        public CameraBitDepthScaleImageProcessor()
            : base("CameraBitDepthScaleImageProcessor")
        {
        }

        /// <summary>
        /// Scales the image using the maximum pixel value from the bit depth specified in the metadata.
        /// </summary>
        /// <param name="pixels">Source pixel values.</param>
        /// <param name="metadata">image metadata (such as camera bit depth).</param>
        /// <returns> An 8 or 24 bit <see cref="Pixels"/> value.</returns>
        public override Pixels Render(Pixels pixels, Dictionary<string, object> metadata)
        {
            // Held for the whole call and released on every path, including the unsupported-depth
            // throw.
            pixels.Hold();

            // Create a default location to look for bit depth of the data.
            object result = null;
            if (metadata != null)
                metadata.TryGetValue("CameraBitDepth", out result);

            if (pixels.BitDepth == 8 || pixels.BitDepth == 16)
            {
                // Determine our maximum range using the camera BitDepth value or the bit depth of the pixeldata.
                int max = pixels.BitDepth == 16 ? ushort.MaxValue : byte.MaxValue;

                int bitDepth;
                // The parse uses the value's ToString, so both an int and a numeric string work. A
                // value that cannot be parsed falls back to the full range of the data's depth.
                if (result != null && int.TryParse(result.ToString(), out bitDepth))
                {
                    // The camera depth can only narrow the range. For example, 12-bit data in
                    // 16-bit pixels gives max = 4095, and 0 to 4095 maps to 0 to 255.
                    max = Math.Min((1 << bitDepth) - 1, max);
                }

                var pixel8 = new Pixels8(pixels.Width, pixels.Height);
                PixelOperations.ScaleTo8BitsUsingRange(pixels, 0, max, pixel8);
                pixels.Release();
                return pixel8;
            }

            // 24-bit data ignores the metadata and always uses the fixed range 0 to 255.
            if (pixels.BitDepth == 24)
            {
                var pixel24 = new Pixels24(pixels.Width, pixels.Height);
                PixelOperations.ScaleTo24BitsUsingRange(pixels, 0, 255, pixel24);
                pixels.Release();
                return pixel24;
            }

            pixels.Release();
            throw new NotSupportedException("Only 8, 16 and 24 bit pixels can be scaled");
        }
    }

    /// <summary>
    /// Implements a set of 3D rendering properties for an image.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [CLSCompliant(true)]
    public class ChannelRenderSettings : ParameterSuite, IChannelRenderSettings
    {
        // arbitrary name in laiu of reflection
        private const string _ColorFunctionId = "ColorFunction";

        /// <summary>
        /// Gets the <see cref="ThreeDChannelSetting"/> associated with this object.
        /// </summary>
        public ThreeDChannelSetting ThreeDSettings { get; private set; }

        /// <summary>
        /// Gets the image processor used for color rendering.
        /// </summary>
        public ImageScaleProcessor ScaleFunction { get; private set; }

        /// <summary>
        /// Gets the parameters for the fixed range pixel rendering processor.
        /// </summary>
        public FixedRangeScaleImageProcessor FixedRangeScaleFunction { get; set; }

        /// <summary>
        /// Gets the parameters for the MaskedScaleImageProcessor
        /// </summary>
        public MaskScaleImageProcessor MaskScaleFunction { get; set; }

        /// <summary>
        /// Gets the parameters for the percentage rendering image processor object.
        /// </summary>
        public PercentRangeScaleImageProcessor PercentRangeScaleFunction { get; set; }

        /// <summary>
        /// Gets the parameters for the bit depth info image processor object.
        /// </summary>
        public CameraBitDepthScaleImageProcessor CameraBitDepthScaleFunction { get; set; }

        /// <summary>
        /// Gets whether the scaling function uses the CameraBitDepth parameter to determine the maximum range of the histogram.
        /// </summary>
        public Boolean IsCameraBitDepthUsedForHistogramRange { get; set; }


        /// <summary>
        /// Current ColorFuncction on this Rendering Settings
        /// </summary>
        public Gray8ToRgb ColorFunction { get; private set; }

        /// <summary>
        /// Selected scaling function to use.
        /// If this value is 0 then CameraBitDepthScaleFunction is used.
        /// If this value is 1 then PercentRangeScaleFunction is used.
        /// If this value is 2 then FixedRangeScaleFunction is used.
        /// If this value is 3 then MaskedScaleFunction is used.
        /// </summary>
        public FixedEnumParameter<ScalingFunction> SelectedScalingFunction { get; private set; }

        /// <summary>
        /// Gets or sets whether this channel is diplayed in merged images.
        /// </summary>
        public ValueParameter<bool> IsDisplayed { get; private set; }

        /// <summary>
        /// Gets or sets whether this channel is produce via an image processing sequence.
        /// and is intended to be passed forward in or between sequence executions.
        /// </summary>
        public ValueParameter<bool> IsResult { get; private set; }

        /// <summary>
        /// Gets the name of the source channel that this setting is associated with.
        /// </summary>
        public ValueParameter<string> ChannelName { get; private set; }

        /// <summary>
        /// Coverts a scaling mode to a scaling function.
        /// </summary>
        /// <param name="mode">the <see cref="ScalingMode"/> to convert.</param>
        /// <returns>a <see cref="ScalingFunction"/></returns>
        public static ScalingFunction ScalingModeToScalingFunction(ScalingMode mode)
        {
            // A mode not listed here maps to Fixed.
            var function = ScalingFunction.Fixed;
            switch (mode)
            {
                case ScalingMode.ByCamera:
                    function = ScalingFunction.ByCamera;
                    break;
                case ScalingMode.ByPercent:
                    function = ScalingFunction.ByPercent;
                    break;
                case ScalingMode.Fixed:
                    function = ScalingFunction.Fixed;
                    break;
            }

            return function;
        }

        /// <summary>
        /// Creates an instance of this <see cref="ChannelRenderSettings"/> object.
        /// </summary>
        public ChannelRenderSettings()
            : base(Guid.NewGuid().ToString())
        {
            // set up members
            ScaleFunction = null;

            FixedRangeScaleFunction = new FixedRangeScaleImageProcessor();
            AddParameter(FixedRangeScaleFunction);

            PercentRangeScaleFunction = new PercentRangeScaleImageProcessor();
            AddParameter(PercentRangeScaleFunction);

            CameraBitDepthScaleFunction = new CameraBitDepthScaleImageProcessor();
            AddParameter(CameraBitDepthScaleFunction);

            MaskScaleFunction = new MaskScaleImageProcessor();
            AddParameter(MaskScaleFunction);

            // The initial value 0 corresponds to CameraBitDepth, which matches the ScaleFunction
            // set just below.
            SelectedScalingFunction = FixedEnumParameter<ScalingFunction>.Create(
                this, "SelectedScalingMode", string.Empty,
                string.Empty, Facets.ReadWriteSerialize, 0, _OnSetScalingFunction);

            // Set directly because creating the parameter is not shown to call
            // _OnSetScalingFunction with the initial value.
            ScaleFunction = CameraBitDepthScaleFunction;

            ColorFunction = new Gray8ToRgb(_ColorFunctionId);
            AddParameter(ColorFunction);

            IsDisplayed = ValueParameter<bool>.Create(
                this, "IsDisplayed", string.Empty, string.Empty,
                Facets.ReadWriteSerialize, true);

            ThreeDSettings = new ThreeDChannelSetting();
            AddParameter(ThreeDSettings);

            ChannelName = ValueParameter<string>.Create(
                this, "ChannelName", string.Empty, UserStrings.ChannelNameDescription,
                Facets.ReadWriteSerialize, "Channel 1");

            IsResult = ValueParameter<bool>.Create(
                this, "IsResult", string.Empty, string.Empty,
                Facets.Persistent, false);

            IsCameraBitDepthUsedForHistogramRange = false;

            // Raise a change notification when the plane color mode changes.
            IsDisplayed.AddDependencyOn(ColorFunction.PlaneColorMode, _HandleColorModeChanged);
        }

        private void _HandleColorModeChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                RaisePropertyChangedEvent(_ColorFunctionId);
            }
        }

        /// <summary>
        /// Unknown values leave ScaleFunction unchanged.
        /// </summary>
        private void _OnSetScalingFunction(ValueParameter<int> obj)
        {
            switch (obj.GetValue())
            {
                case (int)ScalingFunction.Fixed:
                    ScaleFunction = FixedRangeScaleFunction;
                    break;
                case (int)ScalingFunction.ByPercent:
                    ScaleFunction = PercentRangeScaleFunction;
                    break;
                case (int)ScalingFunction.ByCamera:
                    ScaleFunction = CameraBitDepthScaleFunction;
                    break;
                case (int)ScalingFunction.BinaryMask:
                    ScaleFunction = MaskScaleFunction;
                    break;
            }
        }

        /// <summary>
        /// Resets scaling values from the pixels given scaling mode.
        /// </summary>
        /// <param name="pixels"> The <see cref="Pixels"/> to reset scaling values from. </param>
        public void ResetScaling(Pixels pixels)
        {
            if (pixels != null)
                pixels.Hold();
            switch (SelectedScalingFunction.GetValueAsEnum())
            {
                case ScalingFunction.Fixed:
                    if (pixels != null)
                    {
                        var histoInfo = pixels.GetHistogramInfo();
                        // The margin is 10% of the observed span. For example, with min 100 and
                        // max 199 the span is 100 and the margin is 10, giving a range of 95 to
                        // 204, clamped to 0 and to 2^depth-1.
                        var fudge = (histoInfo.MaximumPixelValue - histoInfo.MinimumPixelValue + 1) / 10;
                        if (fudge < 0)
                            fudge = 0;
                        var minValue = Math.Max(0, histoInfo.MinimumPixelValue - fudge/2);
                        var maxPossibleValue = (int)Math.Pow(2, pixels.BitDepth)-1;
                        var maxValue = Math.Min(maxPossibleValue, histoInfo.MaximumPixelValue + fudge/2);
                        FixedRangeScaleFunction.MinimumPixelValue.SetValue(minValue);
                        FixedRangeScaleFunction.MaximumPixelValue.SetValue(maxValue);
                    }
                    break;
                // Percent mode resets to the full range, 0 to 100. The other modes keep their
                // settings.
                case ScalingFunction.ByPercent:
                    PercentRangeScaleFunction.LowPixelPercent.SetValue(0d);
                    PercentRangeScaleFunction.HighPixelPercent.SetValue(100d);
                    break;
            }
            if (pixels != null)
                pixels.Release();
        }


        /// <summary>
        /// Initializes a new instance from XML.
        /// </summary>
        /// <param name="xmlElement">The XML object to initialize with.</param>
        public override void FromXml(XElement xmlElement)
        {
            base.FromXml(xmlElement);
            // Loading bypasses the parameter callback, so ScaleFunction is re-synced with the
            // loaded selection.
            _OnSetScalingFunction(SelectedScalingFunction);
        }

        /// <summary>
        /// Handle parameter value copying for primitive types and
        /// <see cref="BelleRo.Utilities.Parameters.ParameterBase{T}"/>.
        /// </summary>
        /// <remarks>
        /// This routine can be overridden to make a more sophisticated copy.
        /// </remarks>
        /// <param name="sourceItem">IParameterBase to copy values from.</param>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            base.CopyValuesFrom(sourceItem);
            // Re-synced for the same reason as FromXml, since copying values does not update
            // ScaleFunction.
            _OnSetScalingFunction(SelectedScalingFunction);
        }
    }
}
