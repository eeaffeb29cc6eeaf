using System.Collections.Generic;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate
{
    /// <summary>
    /// The plate sizes a workflow may select with PlateSize, and their layouts.
    /// </summary>
    public class PlateTemplateFactory
    {
        public static readonly int DEFAULT_PLATE_SIZE = 96;

        public static readonly int[] SUPPORTED_PLATE_SIZES = { 6, 12, 24, 48, 96, 384, 1536 };

        /// <summary>
        /// Rows and columns of each supported size: 96 wells are 8 rows of 12.
        /// </summary>
        private static readonly IDictionary<int, int[]> Layouts = new Dictionary<int, int[]>
        {
            { 6, new[] { 2, 3 } },
            { 12, new[] { 3, 4 } },
            { 24, new[] { 4, 6 } },
            { 48, new[] { 6, 8 } },
            { 96, new[] { 8, 12 } },
            { 384, new[] { 16, 24 } },
            { 1536, new[] { 32, 48 } }
        };

        public static IPlateTemplate GetTemplate(int plateSize)
        {
            return new PlateTemplate(Layouts[plateSize][0], Layouts[plateSize][1]);
        }
    }
}
