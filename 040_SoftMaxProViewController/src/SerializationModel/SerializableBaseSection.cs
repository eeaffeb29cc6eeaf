/*
 * Copies the state that every section shares (name, selection, expansion, print flag, size, lock
 * flag and ID) between a live section and its serializable data, in both directions. It also pulls
 * the value part out of a reader's details line. Saving stores sizes without the resize thumb
 * margins, and both directions skip the lock flag for experiment sections.
 */
using System;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableBaseSection
    {
       internal static void CopyToSerializableProperties(ISection section,
                                                         SerializableBaseSectionData data)
        {
            data.Name = section.Name;
            data.IsSelected = section.IsSelected;
            data.IsExpanded = section.IsExpanded;
            data.IsSelectedSectionToBePrinted = section.IsSelectedSectionToBePrinted;
            // NaN means there is no known size and stays NaN. Any other size is stored with the
            // thumb margin subtracted, so a height of 300 is stored as 300 minus
            // TopBottomResizeThumbMargin.
            data.KnownHeight = Double.IsNaN(section.KnownHeight) ? double.NaN : section.KnownHeight -
                               BaseSection.TopBottomResizeThumbMargin;
            data.KnownWidth = Double.IsNaN(section.KnownWidth) ? double.NaN : section.KnownWidth -
                              BaseSection.LeftRightResizeThumbMargin;
            ExperimentSection experimentSection = section as ExperimentSection;
            // Only non-experiment sections carry the lock flag; for an experiment section,
            // data.IsSectionLocked keeps whatever value it already had.
            if (experimentSection == null)
            {
                data.IsSectionLocked = section.IsSelectedSectionLocked;
            }
            data.ID = section.UniqueID;
        }
        internal static void CopyFromDeserializedProperties(SerializableBaseSectionData data, ISection section) 
        {
            if (data.Name != null)
            {
                section.Name = data.Name;
            }
            // Selection is cleared before size, print and lock values are applied, and is set from
            // the data only near the end of the copy.
            section.IsSelected = false;
            section.KnownHeight = data.KnownHeight;
            section.KnownWidth = data.KnownWidth;
            section.IsSelectedSectionToBePrinted = data.IsSelectedSectionToBePrinted;
            ExperimentSection experimentSection = section as ExperimentSection;
            if (experimentSection == null)
            {     
                section.IsSelectedSectionLocked = data.IsSectionLocked;
            }
            section.IsSelected = data.IsSelected;
            section.IsExpanded = data.IsExpanded;
            section.UniqueID = data.ID;
        }

        /// <summary>
        /// The Read time is stored in PlateRead.Details in following format by reader
        /// Id         : 282137
        /// End Time   : Dec 20 2011  7:09AM
        /// Read Time  : Dec 20 2011  6:59AM
        /// Layout     : 96
        /// </summary>

        internal static string ParseReadTime(string details)
        {
            if (!string.IsNullOrEmpty(details))
            {
                // Takes everything from two characters past the first colon, which skips the colon
                // and one space, so "Read Time  : Dec 20 2011  6:59AM" gives "Dec 20 2011
                // 6:59AM". Null, empty or colon-less text, or a colon at the start or within the
                // last two characters, returns the input unchanged.
                int index = details.IndexOf(":", StringComparison.Ordinal);
                if (index > 0 && index < details.Length - 2)
                    return details.Substring(index + 2);
            }
            return details;
        }
   }
}
