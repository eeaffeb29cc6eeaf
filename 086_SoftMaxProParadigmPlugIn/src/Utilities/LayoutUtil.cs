/*
 * Builds a read layout from reader settings. It marks each well to read as a sample numbered in
 * read order, takes orientation and lid state from the Paradigm plate settings, and sets the
 * measurement direction from the read order, except that an end-point well scan uses its scan
 * pattern instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;

using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;

using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.ParadigmPlugIn.Utilities
{
    public class LayoutUtil
    {
        /// <summary>
        ///     Creates a Apex Layout from the SMP Instrument Settings
        /// </summary>
        /// <param name="readerSettings"></param>
        /// <returns></returns>
        public static ILayout CreateLayout(ISMPReaderSettings readerSettings)
        {
            var numberOfCols = readerSettings.PlateNumberOfColumns;
            var numberOfRows = readerSettings.PlateNumberOfRows;

            // The layout is sized rows first, then columns.
            ILayout layout = new Layout(numberOfRows, numberOfCols, 0, 0, "Test");
            IList<RowColumnBase> wellsToRead = readerSettings.GetWellsToRead();
            layout.Wells = new WellIdentifierMap(numberOfRows, numberOfCols);
            // Wells are numbered from 1 in the order GetWellsToRead returns them. Zero-based
            // indices become one-based, so row 0, column 2 is added as (1, 3).
            int i = 1;
            foreach (RowColumnBase wellIndex in wellsToRead)
                layout.Wells.Add(wellIndex.RowIndex + 1, wellIndex.ColumnIndex + 1, "S", i++);
            // Called after all wells are added, so the layout's bounds cover every well.
            layout.SetMinMax();

            // Requires readerSettings.Plate to be ParadigmPlateDescriptorSettings.
            layout.Orientation = (readerSettings.Plate as ParadigmPlateDescriptorSettings).Orientation;
            layout.Lidded = (readerSettings.Plate as ParadigmPlateDescriptorSettings).IsLidded;
            layout.MeasurementDirection = GetReadOrder(readerSettings);

            // For well scans, a pattern containing "horizontal" means row order and one containing
            // "vertical" means column order, checked case-insensitively. Any other pattern keeps
            // the read order from GetReadOrder.
            if (readerSettings.ReadType == ReadType.EndPointWellScan)
            {
                if (readerSettings.WellScanPattern.ToLower().Contains("horizontal"))
                    layout.MeasurementDirection = ProcModes.Row;
                else if (readerSettings.WellScanPattern.ToLower().Contains("vertical"))
                    layout.MeasurementDirection = ProcModes.Column;
            }
            return layout;
        }

        /// <summary>
        ///     Gets Read Order from the setting object.
        /// </summary>
        /// <param name="settings">Instance of the setting class from where instrument setting values to be retrieved.</param>
        /// <returns>Measurement Direction value.</returns>                                                                                                                               
        private static ProcModes GetReadOrder(ICloneable settings)
        {
            // Reads MoreSettings through reflection and expects a ParadigmMoreSettings. Null
            // settings give column order.
            if (settings != null)
            {
                var moreSettingsObject = settings.GetType().GetProperty("MoreSettings").GetValue(settings, null);
                return ((ParadigmMoreSettings)moreSettingsObject).ReadOrder;
            }
            return ProcModes.Column;
        }
    }
}
