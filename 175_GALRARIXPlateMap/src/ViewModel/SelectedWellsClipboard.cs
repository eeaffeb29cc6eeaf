/*
 * Keeps static clipboard state shared by every caller: copied wells, wells grouped by sample, and
 * plate blank wells. The blank and sample setters store new collections built from the input,
 * while SelectedWells keeps the given reference.
 */
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateMapModel;

namespace GALRARIX.PlateMap.ViewModel
{
    public static class SelectedWellsClipboard
    {
        private static RowColumnCollection mSelectedWells;

        private static Dictionary<Sample, RowColumnCollection> mPlateSample;

        private static RowColumnCollection mSelectedPlateBlanks;

        public static RowColumnCollection SelectedPlateBlanks
        {
            get => mSelectedPlateBlanks;

            set
            {
                // Null is ignored, so the earlier blanks stay stored.
                if (value != null)
                {
                    mSelectedPlateBlanks = new RowColumnCollection();

                    foreach (RowColumn row in value)
                    {
                        mSelectedPlateBlanks.Add(row);
                    }
                }
            }
        }

        public static RowColumnCollection SelectedWells
        {
            get => mSelectedWells;
            // Unlike the other setters, this keeps the caller's instance, so later changes to it
            // show through the getter.
            set => mSelectedWells = value;
        }

        public static void ClearClipboardSelectedWells()
        {
            SelectedWells = null;
            SelectedPlateBlanks = null;
            PlateSamples = null;
            // The copying setters skip null, so the backing fields are nulled directly to empty
            // them.
            mSelectedPlateBlanks = null;
            mPlateSample = null;
        }

        public static Dictionary<Sample, RowColumnCollection> PlateSamples
        {
            get => mPlateSample;
            set
            {
                if (value != null)
                {
                    mPlateSample = new Dictionary<Sample, RowColumnCollection>();

                    foreach (KeyValuePair<Sample, RowColumnCollection> keyValuePair in value)
                    {
                        // Each sample gets its own new collection, not the input dictionary's.
                        RowColumnCollection mrowColumnCollection = new RowColumnCollection();

                        foreach (RowColumn row in keyValuePair.Value)
                        {
                            mrowColumnCollection.Add(row);
                        }

                        mPlateSample.Add(keyValuePair.Key, mrowColumnCollection);
                    }
                }
            }
        }
    }
}
