/*
 * Declares two contracts: one maps a screen point to a plate hit-test result, the other adds or
 * removes points and reports how many points there are.
 */
using GALRARIX.PlateControl.WellControls.ViewModel;
using System.Windows;

namespace GALRARIX.PlateControl
{
    public interface IPlateControlHitTest
    {
        PlateControlHitTestResult DoHitTest(Point point);
    }
    public interface IPointCollectionModifier
    {
        void AddPoint(Point point);
        void RemovePoint(Point point);

        int CurrentPointCount { get; }
    }
}
