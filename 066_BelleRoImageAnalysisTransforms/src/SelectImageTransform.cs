namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Xml;

    using BelleRo.ImageAnalysis.Core;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Transforms;
    using BelleRo.Utilities.Parameters;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// This transform retrieves a given channel and selects a specific plane of the channel.
    /// 
    /// This transform is designed so that it depends on the transform that sets its parameters.  In other
    /// words, it's designed to be compatible with the Channel Selector and the Stack Z-plane selector.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SelectImageTransform : TransformBase
    {
        /// <summary>
        /// The version of this transform
        /// </summary>
        private const int _version = 1;



        /// <summary>
        /// Initializes a new instance of the SelectImageTransform class
        /// </summary>
        public SelectImageTransform()
            : base("Transform.SelectImage", _version)
        {
            this.Properties = new TransformBaseProperties(
                UserStrings.SelectImageTransformDisplayName,
                1,
                false, 
                false, 
                new List<string>(),
                true,
                true,
                false,
                false);
        }

        /// <summary>
        /// This method returns a TransformParameters object for this transform, containing default 
        /// values, etc.
        /// </summary>
        /// <returns>A TransformParameters object with default values</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Ensure that builtin names are created first
            base.CreateDefaultParameterList();

            // The plane to select comes from SpecifiedLocation. It is meant to be set indirectly
            // by an upstream selector transform, not typed in by the user.
            var inputParams = new SelectImageInputParameters();
            var inputImageNames = new SelectImageInputNames();

            var outputImageNames = new OutputImageNames();
            // "result" is the only output name, and Run reads it as OutputImageNames[0].
            outputImageNames.AddName("result", DefaultResultImageName, UserStrings.SelectImageTransformDisplayName, UserStrings.SelectImageTransformDisplayName);

            // When we create these default settings, the user can view them in the transform settings display,
            // so we set default names for the user commands
            var result = 
                new TransformParameters(
                    UserStrings.SelectImageTransformDisplayName,
                    this.UniqueId,
                    _version,
                    inputParams,
                    inputImageNames,
                    new InputMaskNames(),
                    outputImageNames,
                    new OutputMaskNames());

            return result;
        }

        /// <summary>
        /// This method will run the transform on the given source data using the given transform parameters and, 
        /// generate the results which it will store in the given results storage object
        /// </summary>
        /// <param name="parameters">Parameters for the transform</param>
        /// <param name="sourceData">The data we should run the transform on</param>
        /// <param name="resultData">The storage for storing cached results produced from this transform</param>
        public override void Run(
            TransformParameters parameters, 
            IDataSource sourceData, 
            IDataSink resultData)
        {
            // Let the base class process the parameters and data first; the casts below assume the
            // caller passed parameters built by this transform's CreateDefaultParameterList.
            base.Run(parameters, sourceData, resultData);
            // An "as" cast is used so a parameter list belonging to another transform gives an
            // ArgumentException instead of an InvalidCastException.
            var inputParams = parameters.InputParameters as SelectImageInputParameters;
            if (inputParams == null)
            {
                throw new ArgumentException("Invalid parameters");
            }

            var inputImageNames = parameters.InputImageNames as SelectImageInputNames;
            if (inputImageNames == null)
            {
                throw new ArgumentException("Parameters do not match transform");
            }

            // The channel's current location gives the reference point. The stored specifier may
            // be relative to it, so it is resolved to an absolute plane before anything is read.
            SinglePlaneLocation currentGlobalLocation = sourceData.GetSourcePixelsLocation(inputImageNames.Channel.GetValue());

            // The same channel name is used for the lookup and the read below, so the plane always
            // comes from the channel whose location was resolved.
            SinglePlaneLocation absoluteLocation =
                inputParams.SpecifiedLocation.GetAbsolutePlaneLocation(currentGlobalLocation);

            Pixels resultPixels;
            PlaneMetadata resultMetadata;
            // The pixels and metadata are passed to the output unchanged. This transform only
            // picks a plane and does no image processing of its own.
            sourceData.GetSourceDatasetPixelsData(inputImageNames.Channel.GetValue(), absoluteLocation, out resultPixels, out resultMetadata);

            // The output name is read by index, so it relies on the single "result" name added in
            // CreateDefaultParameterList being at position 0.
            resultData.AddResultPixelsData(
                parameters.OutputImageNames[0].GetValue(),
                resultPixels,
                resultMetadata);
        }

        /// <summary>
        /// Defines the input image names for this transform
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class SelectImageInputNames : InputImageNames
        {
            // Image names used in this transform
            private const string ChannelSourceId = "channelSource";                 // Channel image

            /// <summary>
            /// Gets the parameter for the name of the image source
            /// </summary>
            public ValueParameter<string> Channel => this[0];

            /// <summary>
            /// Initializes a new instance of the SelectImageInputNames class
            /// </summary>
            public SelectImageInputNames()
            {
                // Channel reads this[0], so this must remain the first name added.
                this.AddName(
                    ChannelSourceId,
                    UserStrings.SelectImageChannelDisplayName,
                    UserStrings.SelectImageChannelDisplayName,
                    UserStrings.SelectImageTransformDisplayName);
                // The channel choice is limited to the module's inputs. Setting this before
                // AddName would fail, because Channel reads this[0].
                this.Channel.SetExtendedData("RestrictToModuleInputs", true);
            }
        }
    }
}
