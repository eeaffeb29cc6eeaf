/*
 * Turns per-object result tables and 16-bit label images into the forms the data sink stores.
 * CreateClassificationColumns widens each object's row with one 0/1 column per enum value, placed
 * just after the classifier column. CreateObjectMaskFromCellMap and CreateResultMasks each do the
 * same few steps: build a PlaneSegmentation the size of the input, fill it from a binary Pixels16
 * mask, pass it to IDataSink.AddResultSegmentationData under a caller-given name with the source
 * metadata, and release it. CreateResultMasks fills each mask with _ModuleResultToMask for the
 * first listed value and _ModuleResultAddToMask for each further value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    public static class AnalysisHelperFunctions
    {
        /// <summary>
        /// Returns a new jagged array and only reads the input rows. Width comes from row 0, and
        /// every row must have at least that many entries. Example: row [7, 2, 5, 9],
        /// classifierIndex 1, enum values 0, 1, 2 gives [7, 2, 0, 0, 1, 5, 9]. Columns 0–1 are
        /// copied, then come three flags for the value 2, then columns 2–3 shifted right by three.
        /// </summary>
        public static double[][] CreateClassificationColumns(double[][] cellDataResults, int classifierIndex, Type classificationType)
        {
            if (cellDataResults == null)
            {
                return null;
            }

            if (cellDataResults.Length == 0)
            {
                // no objects to create classifications for
                return cellDataResults;
            }

            if (cellDataResults[0] == null)
            {
                throw new ArgumentException("No columns available in cell data", "cellDataResults");
            }

            if ((classifierIndex >= cellDataResults[0].Length) || (classifierIndex < 0))
            {
                throw new ArgumentOutOfRangeException("classifierIndex");
            }

            // Flags follow the order Enum.GetValues yields, which is sorted by the values'
            // unsigned magnitude rather than by declaration order.
            var enumValues = Enum.GetValues(classificationType);
            var additionalColumns = enumValues.Length;

            var columnCount = cellDataResults[0].Length + additionalColumns;
            var cellDataClassification = new double[cellDataResults.Length][];
            for (var objectIndex = 0; objectIndex < cellDataResults.Length; objectIndex++)
            {
                cellDataClassification[objectIndex] = new double[columnCount];
                // The inclusive bound copies the classifier column itself, so the original class
                // code stays in place just before its flags.
                for (var parametersIndex = 0; parametersIndex <= classifierIndex; parametersIndex++)
                {
                    cellDataClassification[objectIndex][parametersIndex] = cellDataResults[objectIndex][parametersIndex];
                }

                var dataIndex = classifierIndex;
                for (var i = 0; i < enumValues.Length; i++)
                {
                    // A flag is 1 only when the stored double equals the enum value exactly: 2.0
                    // matches value 2, but 2.5 matches nothing and leaves every flag 0. The (int)
                    // unbox needs an int-based enum; any other underlying type throws
                    // InvalidCastException.
                    cellDataClassification[objectIndex][dataIndex + 1 + i] = cellDataResults[objectIndex][classifierIndex] == (int)enumValues.GetValue(i) ? 1 : 0;
                }

                for (var parametersIndex = classifierIndex + 1; parametersIndex < cellDataResults[0].Length; parametersIndex++)
                {
                    cellDataClassification[objectIndex][parametersIndex + additionalColumns] = cellDataResults[objectIndex][parametersIndex];
                }
            }

            return cellDataClassification;
        }

        /// <summary>
        /// Stores the pixels that BinarizeImage keeps from a 16-bit cell map as one segmentation.
        /// All arguments are checked before any image is created, so a bad argument leaves the sink
        /// untouched.
        /// </summary>
        public static void CreateObjectMaskFromCellMap(Pixels cellMap, IDataSink dataSink, string resultMaskName, PlaneMetadata sourceMetadata)
        {
            if (cellMap == null)
            {
                throw new ArgumentNullException("cellMap");
            }

            if (dataSink == null)
            {
                throw new ArgumentNullException("dataSink");
            }

            if (string.IsNullOrEmpty(resultMaskName))
            {
                throw new ArgumentException("resultMaskName must be a valid string", "resultMaskName");
            }

            if (sourceMetadata == null)
            {
                throw new ArgumentNullException("sourceMetadata");
            }

            var cellMap16 = cellMap as Pixels16;
            if (cellMap16 == null)
            {
                throw new ArgumentException("cellMap must be Pixels16", "cellMap");
            }

            var moduleResultMask = PlaneSegmentation.Create(cellMap16.Width, cellMap16.Height);
            moduleResultMask.Hold();
            var streamMask = new Pixels16(cellMap16);
            streamMask.Hold();
            PixelOperations.BinarizeImage(streamMask);
            moduleResultMask.AddBinaryCellMask(streamMask);
            // The sink gets the segmentation while both images are still held. Each Hold is
            // matched by one Release after the call.
            dataSink.AddResultSegmentationData(resultMaskName, moduleResultMask, sourceMetadata);
            streamMask.Release();
            moduleResultMask.Release();
        }

        /// <summary>
        /// Builds one stored mask per entry of maskLevels, named by the entry at the same index of
        /// resultMaskNames; both lists must have the same count. A mask marks each pixel whose
        /// value is in its list, so lists may overlap. Example: levels {1, 2, 4} mark pixels valued
        /// 2 and 4 but not 3. With an empty level list nothing is written into the Pixels16, so it
        /// is stored as its constructor left it.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static void CreateResultMasks(Pixels resultPixels, System.Collections.Generic.IList<System.Collections.Generic.IList<int>> maskLevels, IDataSink dataSink, System.Collections.Generic.IList<string> resultMaskNames, PlaneMetadata sourceMetadata)
        {
            if (resultPixels == null)
            {
                throw new ArgumentNullException("resultPixels");
            }

            if (maskLevels == null)
            {
                throw new ArgumentNullException("maskLevels");
            }

            if (dataSink == null)
            {
                throw new ArgumentNullException("dataSink");
            }

            if (resultMaskNames == null)
            {
                throw new ArgumentNullException("resultMaskNames");
            }

            if (sourceMetadata == null)
            {
                throw new ArgumentNullException("sourceMetadata");
            }

            var resultPixels16 = resultPixels as Pixels16;
            if (resultPixels16 == null)
            {
                throw new ArgumentException("resultPixels must be Pixels16", "resultPixels");
            }

            if (maskLevels.Count != resultMaskNames.Count)
            {
                throw new ArgumentException("maskLevels count must match resultMaskNames count", "maskLevels");
            }

            for (var maskNameIndex = 0; maskNameIndex < maskLevels.Count; maskNameIndex++)
            {
                var moduleResultMask = PlaneSegmentation.Create(resultPixels16.Width, resultPixels16.Height);
                moduleResultMask.Hold();
                var streamMask = new Pixels16(resultPixels16.Width, resultPixels16.Height);
                for (var levelIndex = 0; levelIndex < maskLevels[maskNameIndex].Count; levelIndex++)
                {
                    // Only the first pass writes every pixel, with 1 or 0; later passes only add
                    // 1s, so the order of the two helpers matters.
                    if (levelIndex == 0)
                    {
                        _ModuleResultToMask(resultPixels16, streamMask, (ushort)maskLevels[maskNameIndex][levelIndex]);
                    }
                    else
                    {
                        _ModuleResultAddToMask(resultPixels16, streamMask, (ushort)maskLevels[maskNameIndex][levelIndex]);
                    }
                }

                moduleResultMask.AddBinaryCellMask(streamMask);
                dataSink.AddResultSegmentationData(resultMaskNames[maskNameIndex], moduleResultMask, sourceMetadata);
                moduleResultMask.Release();
            }
        }

        /// <summary>
        /// Writes 1 where the result equals intensityValue and 0 elsewhere, over moduleResult's
        /// size, so mask must be at least that large.
        /// </summary>
        private static unsafe void _ModuleResultToMask(Pixels16 moduleResult, Pixels16 mask, ushort intensityValue)
        {
            for (var line = 0; line < moduleResult.Height; line++)
            {
                var resultLine = moduleResult[line];
                var maskLine = mask[line];

                for (var col = 0; col < moduleResult.Width; col++)
                {
                    maskLine[col] = (resultLine[col] == intensityValue) ? (ushort)1 : (ushort)0;
                }
            }
        }

        /// <summary>
        /// Sets matching pixels to 1 and leaves every other pixel as it was. Called after
        /// _ModuleResultToMask, this ORs one more value into the mask.
        /// </summary>
        private static unsafe void _ModuleResultAddToMask(Pixels16 moduleResult, Pixels16 mask, ushort intensityValue)
        {
            for (var line = 0; line < moduleResult.Height; line++)
            {
                var resultLine = moduleResult[line];
                var maskLine = mask[line];

                for (var col = 0; col < moduleResult.Width; col++)
                {
                    if (resultLine[col] == intensityValue)
                    {
                        maskLine[col] = 1;
                    }
                }
            }
        }
    }
}
