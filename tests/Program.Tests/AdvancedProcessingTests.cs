/*
 * Checks the image-analysis parameters that switch other settings on and off, the defaults and
 * display names of several transforms, and the splitting of a class column into one column per
 * class. It also runs one full Lab colour separation through an in-memory source and sink. The
 * parameter tests call the static change handlers by hand and then read the states they set. The
 * Lab test feeds a two-pixel image of pure red and pure green and reads back the a plane.
 */
using System;
using System.Collections.Generic;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Translocation;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using Xunit;
using CellCycleBackground = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CellCycle.BackgroundMethod;

namespace Program.Tests
{
    /// <summary>
    /// Only the parameter side of the module runs here: the application modules (and so the
    /// module's MEF catalog as a whole) hold WPF colour tables, which Mono cannot load.
    /// </summary>
    public class AdvancedProcessingTests
    {
        [Fact]
        public void CellCycleChoicesSwitchTheirDependentSettings()
        {
            // The second name, "Mitotic", is the image that the mitotic method choice turns on or
            // off.
            var images = new MultipleInputImageNames(new[] { "DNA", "Mitotic", "Apoptotic" }, "Cell Cycle");
            var input = new CellCycleInputParameters(images);

            // Defaults: gray levels given by the user, mitotic cells found by DNA intensity.
            Assert.Equal(CellCycleBackground.UserGivenGrayLevels, input.BackgroundMethodUsed.EnumValue);
            Assert.Equal(MitoticMethodType.DnaAverageIntensity, input.MitoticMethod.EnumValue);
            // The handlers are called directly after each choice, and the asserts read the
            // availability and modifiability they set.
            CellCycleInputParameters.HandleBackgroundMethodChange(input.BackgroundMethodUsed, input.GrayLevels);
            CellCycleInputParameters.HandleMitoticMethodChange(input.MitoticMethod, images[1]);
            Assert.True(input.GrayLevels.GetIsModifiable());
            Assert.False(images[1].GetIsAvailable());

            // Switching to the default background locks the gray levels. Mitotic-specific staining
            // makes the mitotic image needed again.
            input.BackgroundMethodUsed.EnumValue = CellCycleBackground.DefaultValue;
            input.MitoticMethod.EnumValue = MitoticMethodType.MitoticSpecificStaining;
            CellCycleInputParameters.HandleBackgroundMethodChange(input.BackgroundMethodUsed, input.GrayLevels);
            CellCycleInputParameters.HandleMitoticMethodChange(input.MitoticMethod, images[1]);

            Assert.False(input.GrayLevels.GetIsModifiable());
            Assert.True(images[1].GetIsAvailable());
        }

        [Fact]
        public void AreaShapeTakesReconstructionAway()
        {
            // The default parameters of an open transform are a circle of size 5.
            var input = (AreaTransformParameters)new OpenTransform().CreateDefaultParameterList().InputParameters;

            Assert.Equal(5, input.Size.GetValue());
            Assert.Equal(ShapeWithArea.Circle, input.Shape.EnumValue);
            // Choosing the Area shape locks reconstruction, and going back to Square unlocks it.
            input.Shape.EnumValue = ShapeWithArea.Area;
            Assert.False(input.Reconstruction.GetIsModifiable());
            input.Shape.EnumValue = ShapeWithArea.Square;
            Assert.True(input.Reconstruction.GetIsModifiable());
        }

        [Fact]
        public void MaskTransformDefaultsListTheirInputMasks()
        {
            var transform = new LogicalProcessingTransform();
            // Initialize runs before the parameter list is created. Null arguments are enough for
            // building the defaults.
            transform.Initialize(null, null);

            var parameters = transform.CreateDefaultParameterList();

            Assert.IsType<MultipleInputMaskNames>(parameters.InputMaskNames);
            Assert.Equal(2, parameters.InputMaskNames.Count);
        }

        [Fact]
        public void EnhancedTranslocationLabelsItsClassifyChoices()
        {
            var input = new TranslocationEnhancedInputParameters();

            Assert.Equal(ClassifyMethod.Coefficient, input.ProbeClassifyMethod.EnumValue);
            // The display names are resource keys, one for each enum value in enum order.
            Assert.Equal(new[] { "TranslocationClassifyMethodOutInMean", "TranslocationClassifyMethodOutInMedian", "TranslocationClassifyMethodCoefficient" },
                         input.ProbeClassifyMethod.EnumDisplayNames);
            Assert.Equal(ClassifyRelation.GreaterThanOrEqual, input.ProbeClassifyRelation.EnumValue);
            // EnumDisplayNames is indexed by the enum's integer value.
            Assert.Equal("RelationGreaterEqual", input.ProbeClassifyRelation.EnumDisplayNames[(int)ClassifyRelation.GreaterThanOrEqual]);
            Assert.Equal(0.6, input.ProbeClassifyConstant.GetValue());
        }

        /// <summary>
        /// Two classes, 0 and 1, so each row gains two indicator columns.
        /// </summary>
        private enum Phase
        {
            Interphase = 0,
            Mitotic = 1,
        }

        [Fact]
        public void ClassColumnIsSpreadIntoOneColumnPerClass()
        {
            var rows = new[] { new double[] { 7, 1, 42 }, new double[] { 8, 0, 43 } };

            // The class column at index 1 is kept and followed by one column per class. Each
            // indicator column holds 1 where the row's class matches and 0 otherwise.
            var spread = AnalysisHelperFunctions.CreateClassificationColumns(rows, 1, typeof(Phase));

            // Row [7, 1, 42] has class 1 (Mitotic): the original 1 stays, then Interphase 0 and
            // Mitotic 1 follow, then 42.
            Assert.Equal(new double[] { 7, 1, 0, 1, 42 }, spread[0]);
            Assert.Equal(new double[] { 8, 0, 1, 0, 43 }, spread[1]);
            // Index 3 lies past the end of three-value rows.
            Assert.Throws<ArgumentOutOfRangeException>(() => AnalysisHelperFunctions.CreateClassificationColumns(rows, 3, typeof(Phase)));
            // A null row is rejected with an ArgumentException.
            Assert.Throws<ArgumentException>(() => AnalysisHelperFunctions.CreateClassificationColumns(new double[][] { null }, 0, typeof(Phase)));
        }

        [Fact]
        public unsafe void LabSeparationKeepsGreenBelowRedInTheAPlane()
        {
            // Two pixels wide and one high. image[0][x] addresses row 0, and the pixels are read
            // back as (x, 0).
            var image = new Pixels24(2, 1);
            image[0][0] = new RgbTriple24 { R = 255 };
            image[0][1] = new RgbTriple24 { G = 255 };
            var transform = new ColorSeparateLabTransform();
            transform.Initialize(null, null);
            var parameters = transform.CreateDefaultParameterList();
            // The input name must match the name the SimpleDataSource publishes the image under.
            parameters.InputImageNames[0].SetValue("Colour");

            // Disposing the sink at the end of the block releases the result planes it collected.
            using (var sink = new MemoryDataSink())
            {
                transform.Run(parameters, new SimpleDataSource("Colour", image, new PlaneMetadata(new Dictionary<string, object>())), sink);

                Pixels a;
                PlaneMetadata metadata;
                // OutputImageNames[1] is the a plane, which the asserts read.
                Assert.True(sink.GetResultPixelsData(parameters.OutputImageNames[1].GetValue(), out a, out metadata));
                // a is about 80 for red and -86 for green, stored 128 higher.
                Assert.Equal(208, ((Pixels16)a).GetPixelValue(0, 0));
                Assert.Equal(41, ((Pixels16)a).GetPixelValue(1, 0));
            }
        }
    }
}
