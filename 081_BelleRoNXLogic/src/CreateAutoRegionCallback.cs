/*
 * Callback receiving an auto-created region's point list, a single point and its region
 * measurement data.
 */
using System.Collections.ObjectModel;
using System.Windows;
using BelleRo.NX.DataVisualizationControls;

namespace BelleRo.NX.Logic
{
    public delegate void CreateAutoRegionCallback( Collection<Point> pointList, Point point, RegionMeasurementData data );
}
