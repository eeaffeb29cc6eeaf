/*
 * Counts cells in one input image by running a separately registered nucleus-counting transform,
 * which is looked up by id on the first Run and then cached. Run first checks that the parameter
 * objects are this transform's own types. If the image metadata yields a region of interest, Run
 * crops to it. If the metadata wavelength is below 1.0, it swaps in an inverted copy of the image.
 * It then copies its intensity and width settings into the nucleus transform's parameters and runs
 * it. Results from a cropped run are written back into the caller's full-size sink at the region's
 * origin.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.ImageAnalysis.Core;
using BelleRo.ImageAnalysis.Transforms;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace Pellalin.Transforms
{
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    internal class PellalinCountCells : TransformBase
    {
        private const int _Version = 1;
        public const string CellImageId = "Cell Image";
        public const string ResultMaskId = "Result Mask";
        /// <summary>
        /// Stays null until the first Run resolves it from the catalog; after that the same
        /// instance is reused on every call.
        /// </summary>
        private ITransformFunction _countNucleiTransform;

        public PellalinCountCells()
            : base("PellalinCountCells", PellalinCountCells._Version)
        {
            // These measurement names are handed to the base properties as the analysis properties
            // this transform reports.
            var analysisProperties = new List<string> { "ObjectID", "Area", "Integrated Intensity", "Average Intensity" };
            this.Properties = new TransformBaseProperties(UserStrings.CountCellsDisplayName, PellalinCountCells._Version, false, true, analysisProperties, true, false, false, true);
        }

        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class CountCellsInputImageNames : InputImageNames
        {
            public ValueParameter<string> CellImage
            {
                get { return this[0]; }
            }

            public CountCellsInputImageNames()
            {
                this.AddName(PellalinCountCells.CellImageId, UserStrings.CountCellsSourceImageName, UserStrings.CountCellsSourceImageName, UserStrings.CountCellsDisplayName);
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class CountCellsOutputMaskNames : OutputMaskNames
        {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            public ValueParameter<string> ResultMask
            {
                get { return this[0]; }
            }

            public CountCellsOutputMaskNames()
            {
                this.AddName(PellalinCountCells.ResultMaskId, DefaultResultMaskName, UserStrings.CountCellsDisplayName, UserStrings.CountCellsDisplayName);
            }
        }

        /// <summary>
        /// Run casts the parameters back to these exact input, image-name and mask-name types, so a
        /// parameter set built anywhere else is rejected there with a mismatch error.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            var inputParameters = new CountCellsInputParameters();
            var inputImageNames = new CountCellsInputImageNames();
            var outputMaskNames = new CountCellsOutputMaskNames();
            var transformParameters = new TransformParameters(UserStrings.CountCellsDisplayName, this.UniqueId, PellalinCountCells._Version, inputParameters, inputImageNames, new InputMaskNames(), new OutputImageNames(), outputMaskNames);
            return transformParameters;
        }

        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            // The lookup runs only while the field is null, so a failed lookup is retried on the
            // next Run. The second null check turns a lookup that still fails into an error before
            // any work is done.
            if (this._countNucleiTransform == null)
            {
                this._countNucleiTransform = TransformCatalog.Catalog.GetTransformByUniqueId("Count Nuclei");
            }

            if (this._countNucleiTransform == null)
            {
                throw new TransformFunctionException(UserStrings.Error_RequiresCountNuclei);
            }

            base.Run(parameters, sourceData, resultData);

            var inputParameters = parameters.InputParameters as CountCellsInputParameters;
            if (inputParameters == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            var inputImageNames = parameters.InputImageNames as CountCellsInputImageNames;
            if (inputImageNames == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            var outputMaskNames = parameters.OutputMaskNames as CountCellsOutputMaskNames;
            if (outputMaskNames == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            Pixels source;
            PlaneMetadata sourceMetadata;
            // The source is read by the name stored in the cell image parameter, and the nucleus
            // transform is later pointed at that same name.
            sourceData.GetSourcePixelsData(inputImageNames.CellImage.GetValue(), out source, out sourceMetadata);
            if (source == null)
            {
                throw new ArgumentException("Source pixels null");
            }

            // The full-image size is captured before any cropping, because copying cropped results
            // back needs the uncropped width and height.
            int sourceWidth = source.Width;
            int sourceHeight = source.Height;

            IDataSource actualSourceData = sourceData;
            IDataSink actualDataSink = resultData;

            SiteRoi roi = inputParameters.GetRoiFromMetadata(sourceMetadata);

            // With a region of interest, reads come from a cropped source and writes go to a
            // CroppedDataSink. The source pixels and metadata are fetched again so that both
            // describe the cropped region.
            if (roi != null)
            {
                actualSourceData = sourceData.CreateCroppedDataSource(roi.OriginX.GetValue(), roi.OriginY.GetValue(), roi.Width.GetValue(), roi.Height.GetValue());
                actualDataSink = new CroppedDataSink();
                actualSourceData.GetSourcePixelsData(inputImageNames.CellImage.GetValue(), out source, out sourceMetadata);
            }

            if (sourceMetadata != null)
            {
                // Inversion happens only when the wavelength value is strictly below 1.0. For
                // example, 0.5 is inverted but 1.0 is not. The inverted pixels replace source
                // while the original metadata is kept.
                if (sourceMetadata.Data.ContainsKey("Wavelength") && Convert.ToDouble(sourceMetadata.Data["Wavelength"], CultureInfo.InvariantCulture) < 1.0)
                {
                    var invertTransform = this.Catalog.GetTransformByUniqueId("AdvancedProcessing.Invert") as InvertTransform;
                    if (invertTransform == null)
                    {
                        throw new TransformFunctionException();
                    }

                    var invertDataSink = new MemoryDataSink();
                    var invertParameters = invertTransform.CreateDefaultParameterList();
                    var invertDataSource = new SimpleDataSource(DefaultSourceImageName, source, sourceMetadata);
                    invertTransform.Run(invertParameters, invertDataSource, invertDataSink);
                    PlaneMetadata invertedMetadata = null;
                    invertDataSink.GetResultPixelsData(invertParameters.OutputImageNames[0].GetValue(), out source, out invertedMetadata);

                    // The inverted image is served under the cell image name, so the nucleus
                    // transform finds it exactly where it would look for the uninverted one. This
                    // replaces the cropped source, but source is already the cropped image at this
                    // point.
                    var invertedDataSource = new SimpleDataSource(inputImageNames.CellImage.GetValue(), source, sourceMetadata);
                    actualSourceData = invertedDataSource;
                }
            }

            // Hold and the Release at the end bracket the nucleus run. They apply to whichever
            // image source now refers to, whether cropped, inverted or original.
            source.Hold();

            double pixelWidth, pixelHeight;
            Calibration.GetCalibration(sourceMetadata, out pixelWidth, out pixelHeight);

            var countNucleiParameters = this._countNucleiTransform.CreateDefaultParameterList();
            var countInputs = countNucleiParameters.InputParameters as CountNucleiInputParameters;
            if (countInputs == null)
            {
                throw new TransformFunctionException(UserStrings.Error_InvalidCountNucleiInputsFromCellCounting);
            }

            // The root algorithm is always forced to Squared. Only intensity and the minimum and
            // maximum width are taken from this transform's own parameters.
            countInputs.RootAlgorithmType.SetValue((int)BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.RootAlgorithm.Squared);
            countInputs.Parameters.Intensity.SetValue(inputParameters.Parameters.Intensity.GetValue());
            countInputs.Parameters.ApproximateMinimumWidth.SetValue(inputParameters.Parameters.ApproximateMinimumWidth.GetValue());
            countInputs.Parameters.ApproximateMaximumWidth.SetValue(inputParameters.Parameters.ApproximateMaximumWidth.GetValue());
            // The nucleus transform's default source slot is renamed to the cell image name, which
            // is the name the actual source serves in every path.
            countNucleiParameters.InputImageNames[DefaultSourceImageName].SetValue(inputImageNames.CellImage.GetValue());
            this._countNucleiTransform.Run(countNucleiParameters, actualSourceData, actualDataSink);

            var actualDataSinkWithCroppingInfo = actualDataSink as CroppedDataSink;
            // Copy-back happens only for a cropped run. Results are placed into the caller's sink
            // at the region's origin within an image of the original size.
            if (actualDataSinkWithCroppingInfo != null && roi != null)
            {
                actualDataSinkWithCroppingInfo.CopyToUncroppedSink(resultData, sourceWidth, sourceHeight, roi.OriginX.GetValue(), roi.OriginY.GetValue());
            }

            source.Release();
        }
    }
}
