/*
 * Read parameters that combine the per-channel acquisition parameter list, the well bottom
 * thickness, the plate and site grid sizes and the site size.
 */
#region Using Directives

using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IZReadParameters
    {
        IList<IImageAcquisitionParameters> ImageAcquisitionParametersList { get; }

        int BottomThickness { get; }

        int PlateRowsCount { get; }

        int PlateColumnCount { get; }

        int SiteRows { get; }

        int SiteColumns { get; }

        int SiteSize { get; }

        /// <summary>
        /// The wells to read are listed by row and column position.
        /// </summary>
        IEnumerable<RowColumnBase> WellsToRead { get; }
    }
}
