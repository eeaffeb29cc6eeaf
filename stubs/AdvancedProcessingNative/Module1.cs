// Stands in for the native image-processing library behind the managed wrappers (the Module1
// functions of their mixed-mode module: binary, morphology, filter and laser-spot routines). The
// library is not here: buffer lists wrap the caller's memory for real, start-up and shutdown
// succeed, and every image operation does nothing and returns 0, which the wrappers report as
// failure. The segmentation routines and the application modules are stood in for the same way.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
    public static unsafe class Module1
    {
        public static bool Initialize()
        {
            return true;
        }

        public static void Shutdown()
        {
        }

        /// <summary>No test function exists here; the null result reads as an empty string.</summary>
        public static sbyte* RunTest(sbyte* testName, sbyte* path)
        {
            return null;
        }

        public static MBufferList* BufferListFromPixelData(void* pixels, int width, int height, int depth)
        {
            MBufferList* list = (MBufferList*)Marshal.AllocHGlobal(sizeof(MBufferList)).ToPointer();
            list->Pixels = new IntPtr(pixels);
            list->Width = width;
            list->Height = height;
            list->Depth = depth;
            return list;
        }

        /// <summary>Frees the list only; the pixel memory stays the caller's.</summary>
        public static void CleanupBufferList(MBufferList* list, int depth)
        {
            Marshal.FreeHGlobal(new IntPtr(list));
        }

        public static ushort ParisBinaryGrow(MBufferList* src, MBufferList* dest, ushort distance, bool ultimate, bool shouldAllowTouching) { return 0; }
        public static ushort ParisBinaryShrink(MBufferList* src, MBufferList* dest, ushort distance) { return 0; }
        public static ushort ParisKeepOrRemoveMarkedObjects(MBufferList* src, MBufferList* marker, MBufferList* dest, bool keep) { return 0; }
        public static ushort ParisBinaryOperation(MBufferList* src, MBufferList* src2, MBufferList* dest, int binaryOperator) { return 0; }

        public static ushort ParisLoGFilter(MBufferList* src, MBufferList* dest, int lowScale, int highScale) { return 0; }
        public static ushort ParisGaussianFilter(MBufferList* src, MBufferList* dest, int sigma) { return 0; }
        public static ushort ParisAverageFilter(MBufferList* src, MBufferList* dest, int width, int height) { return 0; }
        public static ushort ParisDownSampleMedianFilter(MBufferList* src, MBufferList* dest, int kernelSize) { return 0; }

        public static ushort MorphologyOpDilate(MBufferList* src, MBufferList* dest, int size, int shape) { return 0; }
        public static ushort MorphologyOpErode(MBufferList* src, MBufferList* dest, int size, int shape) { return 0; }
        public static ushort MorphologyOpClose(MBufferList* src, MBufferList* dest, int size, int shape, bool reconstruction) { return 0; }
        public static ushort MorphologyOpOpen(MBufferList* src, MBufferList* dest, int size, int shape, bool reconstruction) { return 0; }
        public static ushort MorphologyOpCloseOpen(MBufferList* src, MBufferList* dest, int size, int shape, bool sequential, bool reconstruction) { return 0; }
        public static ushort MorphologyOpOpenClose(MBufferList* src, MBufferList* dest, int size, int shape, bool sequential, bool reconstruction) { return 0; }
        public static ushort MorphologyOpCenterFilter(MBufferList* src, MBufferList* dest, int size, int shape, bool sequential, bool reconstruction) { return 0; }
        public static ushort MorphologyOpInvert(MBufferList* src, MBufferList* dest) { return 0; }
        public static ushort MorphologyOpGradient(MBufferList* src, MBufferList* dest, int size, int shape) { return 0; }
        public static ushort MorphologyOpTopHat(MBufferList* src, MBufferList* dest, int size, int shape, bool reconstruction) { return 0; }
        public static ushort MorphologyOpBottomHat(MBufferList* src, MBufferList* dest, int size, int shape, bool reconstruction) { return 0; }
        public static ushort MorphologyOpRegionalMax(MBufferList* src, MBufferList* dest) { return 0; }
        public static ushort MorphologyOpRegionalMin(MBufferList* src, MBufferList* dest) { return 0; }
        public static ushort MorphologyOpHDome(MBufferList* src, MBufferList* dest, int threshold) { return 0; }
        public static ushort MorphologyOpHBasin(MBufferList* src, MBufferList* dest, int threshold) { return 0; }
        public static ushort MorphologyOpDistanceXform(MBufferList* src, MBufferList* dest) { return 0; }
        public static ushort MorphologyOpBorderObjects(MBufferList* src, MBufferList* dest, bool detect, bool brightObjects) { return 0; }
        public static ushort MorphologyOpHoles(MBufferList* src, MBufferList* dest, bool detect, bool brightHoles) { return 0; }

        public static ushort FindLaserSpot(MBufferList* src, MBufferList* dest, bool option) { return 0; }

        /// <summary>Finds no spot, so the lists stay empty.</summary>
        public static ushort FindLaserSpotCentroids(MBufferList* src, MBufferList* dest, List<double> centroidsX, List<double> centroidsY, List<int> areas) { return 0; }

        public static ushort ParisBlobSegmentation(MBufferList* src, MBufferList* dest, int minWidth, int maxWidth, int localIntensity) { return 0; }
        public static ushort ParisRoundObjectSegmentation(MBufferList* src, MBufferList* dest, int minWidth, int maxWidth, int localIntensity) { return 0; }
        public static ushort ParisFindFibersSegmentation(MBufferList* src, MBufferList* dest, int minWidth, int maxWidth, int localIntensity) { return 0; }
        public static ushort ParisAdaptiveThreshold(MBufferList* src, MBufferList* dest, int minWidth, int maxWidth, int localIntensity) { return 0; }
        public static ushort ParisAutoBlobSegmentation(MBufferList* src, MBufferList* dest, bool autoCalculation, bool shadingCorrection, int minWidth, int maxWidth) { return 0; }
        public static ushort ParisGraphCutBinarization(MBufferList* src, MBufferList* dest) { return 0; }
        public static ushort ParisWatershedSegmentation(MBufferList* src, MBufferList* marker, MBufferList* dest, bool markerBased) { return 0; }

        /// <summary>Finds no object, so the outline lists stay empty and area and radius are 0.</summary>
        public static ushort ParisSeededBlobSegmentation(MBufferList* src, MBufferList* dest, int seedX, int seedY, bool findDarkObjects, List<int> outlineX, List<int> outlineY, out int area, out int radius)
        {
            area = 0;
            radius = 0;
            return 0;
        }

        /// <summary>
        /// The biology application modules (count nuclei, cell cycle, translocation …) are not here
        /// either: a run does nothing and returns 0, which their wrappers report as failure.
        /// </summary>
        public static ushort RunApplicationModule(string moduleName) { return 0; }
    }
}
