/*
 * Checks slider and filter rows against the standard entries of a reference DSFilterSlider, and
 * builds that reference from a directory of XML files. GetAllStandardFilters reads each file into
 * its own dataset and hands it to MergeDataSet, which copies only the sliders and filters flagged
 * IsStandard into one target. The checks match sliders by ID and filters by equal WL and
 * Bandwidth. A standard filter with FixPosition set matches only at its own position. Read and
 * merge failures are written to Trace and swallowed.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Apex.Device.Filters
{
    public class FilterUtil
    {
        #region Public methods

        /// <summary>
        /// True when any row of source has mfRow's ID and an IsStandard value that is set and true.
        /// A null IsStandard counts as not standard, and an empty table or no ID match gives false.
        /// </summary>
        public bool IsStandardSlider(DSFilterSlider.MeasFilterSliderRow mfRow, DSFilterSlider source)
        {
            foreach (DSFilterSlider.MeasFilterSliderRow row in source.MeasFilterSlider)
            {
                if (mfRow.ID == row.ID)
                {
                    if (!row.IsIsStandardNull() && row.IsStandard)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds fRow's parent slider in source by ID and requires that slider to be standard
        /// before looking for a matching standard filter. Unlike IsPositionOK, a non-standard
        /// slider gives false even when its filters match.
        /// </summary>
        public bool IsStandardFilter(DSFilterSlider.FilterRow fRow, DSFilterSlider source)
        {
            foreach (DSFilterSlider.MeasFilterSliderRow msRow in source.MeasFilterSlider)
            {
                if (fRow.MeasFilterSliderRow.ID == msRow.ID)
                {
                    if (!msRow.IsIsStandardNull() && msRow.IsStandard)
                    {
                        if (HasStandardFilter(fRow, msRow))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches a standard filter with the same WL and Bandwidth whose FixPosition is null or
        /// false, or whose Position equals fRow's. Example: a standard filter fixed at position 2
        /// matches fRow at position 2 but not at position 3.
        /// </summary>
        private static bool HasStandardFilter(DSFilterSlider.FilterRow fRow, DSFilterSlider.MeasFilterSliderRow msRow)
        {
            foreach (DSFilterSlider.FilterRow row in msRow.GetFilterRows())
            {
                if (AreEqvivalent(fRow, row) &&
                    IsStandardFilter(row))
                {
                    if (row.IsFixPositionNull() || !row.FixPosition ||
                        (fRow.Position == row.Position))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// IsIsStandardNull is checked first so the typed getter never reads a null column, and a
        /// null value counts as false.
        /// </summary>
        private static bool IsStandardFilter(DSFilterSlider.FilterRow row)
        {
            return !row.IsIsStandardNull() && row.IsStandard;
        }

        /// <summary>
        /// Only WL and Bandwidth are compared; Name and Position are ignored here.
        /// </summary>
        private static bool AreEqvivalent(DSFilterSlider.FilterRow fRow, DSFilterSlider.FilterRow row)
        {
            return (fRow.WL == row.WL) && (row.Bandwidth == fRow.Bandwidth);
        }

        /// <summary>
        /// Same filter search as IsStandardFilter, but the parent slider does not have to be
        /// standard.
        /// </summary>
        public bool IsPositionOK(DSFilterSlider.FilterRow fRow, DSFilterSlider source)
        {
            foreach (DSFilterSlider.MeasFilterSliderRow msRow in source.MeasFilterSlider)
            {
                if (fRow.MeasFilterSliderRow.ID == msRow.ID)
                {
                    foreach (DSFilterSlider.FilterRow row in msRow.GetFilterRows())
                    {
                        if (AreEqvivalent(fRow, row) && IsStandardFilter(row))
                        {
                            if (IsFixPosNullOrNotFixPos(row))
                            {
                                return true;
                            }
                            if (fRow.Position == row.Position)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private static bool IsFixPosNullOrNotFixPos(DSFilterSlider.FilterRow row)
        {
            return row.IsFixPositionNull() || !row.FixPosition;
        }

        /// <summary>
        /// Copies each standard slider of source with its ID, Name, Type and IsStandard, then its
        /// standard filters, linked to the new slider row. A null FixPosition becomes false. An
        /// exception stops the copy at that point and leaves the rows added so far, and
        /// AcceptChanges still runs because it sits after the catch.
        /// </summary>
        public void MergeDataSet(DSFilterSlider source, ref DSFilterSlider target)
        {
            try
            {
                foreach (DSFilterSlider.MeasFilterSliderRow row in source.MeasFilterSlider)
                {
                    if (!row.IsIsStandardNull() && row.IsStandard)
                    {
                        DSFilterSlider.MeasFilterSliderRow newRow = target.MeasFilterSlider.NewMeasFilterSliderRow();
                        newRow.ID = row.ID;
                        newRow.Name = row.Name;
                        newRow.Type = row.Type;
                        newRow.IsStandard = row.IsStandard;
                        target.MeasFilterSlider.AddMeasFilterSliderRow(newRow);

                        foreach (DSFilterSlider.FilterRow filterRow in row.GetFilterRows())
                        {
                            if (!filterRow.IsIsStandardNull() && filterRow.IsStandard)
                            {
                                target.Filter.AddFilterRow(
                                    filterRow.Position,
                                    filterRow.ApplyTo,
                                    filterRow.WL,
                                    filterRow.Name,
                                    filterRow.Bandwidth,
                                    newRow,
                                    (!filterRow.IsIsStandardNull() && filterRow.IsStandard),
                                    (!filterRow.IsFixPositionNull() && filterRow.FixPosition),
                                    filterRow.MDNumber
                                    );
                            }
                        }
                    }
                }
            }
            catch (Exception xe)
            {
                Trace.WriteLine("MergeDataSet: " + xe.Message, "FilterUtil");
            }
            target.AcceptChanges();
        }

        /// <summary>
        /// Merges every *.xml file directly in path into one new dataset. A file that fails to read
        /// or merge is traced and skipped. If the directory cannot be listed, the empty dataset is
        /// returned.
        /// </summary>
        public DSFilterSlider GetAllStandardFilters(string path)
        {
            DSFilterSlider ds = new DSFilterSlider();
            try
            {
                DirectoryInfo filterDir = new DirectoryInfo(path);
                FileInfo[] filterFiles = filterDir.GetFiles("*.xml");

                foreach (FileInfo file in filterFiles)
                {
                    try
                    {
                        DSFilterSlider dsFs = new DSFilterSlider();
                        dsFs.ReadXml(file.FullName);
                        MergeDataSet(dsFs, ref ds);
                    }
                    catch (Exception exRead)
                    {
                        Trace.WriteLine("RemoveNonStandardSlidersAndFilters ReadFiles: " + exRead.Message, "LVController");
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("RemoveNonStandardSlidersAndFilters: " + ex.Message, "LVController");
            }
            return ds;
        }

        #endregion Public methods
    }
}
