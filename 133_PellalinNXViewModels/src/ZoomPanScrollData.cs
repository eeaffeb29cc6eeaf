/*
 * Groups a zoom factor and a center point, all three persistent parameters, into one parameter
 * suite.
 */
using BelleRo.Utilities.Parameters;

namespace Pellalin.NX.ViewModels
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ZoomPanScrollData : ParameterSuite
    {
        public ValueParameter<double> Zoom { get; private set; }
        public ValueParameter<double> CenterX { get; private set; }
        public ValueParameter<double> CenterY { get; private set; }

        private const string _ZoomId = "ZoomId";
        private const string _CenterXId = "CenterXId";
        private const string _CenterYId = "CenterYId";


        public ZoomPanScrollData()
        {
            // Zoom starts at 1.0, but both center coordinates start at NaN rather than 0. Code
            // that reads them must check for NaN first, since any arithmetic with NaN yields NaN.
            // For example, CenterX plus 10 stays NaN.
            Zoom = ValueParameter<double>.Create(this, _ZoomId, string.Empty, string.Empty, 1.0);
            // Each parameter is marked persistent right after creation, so that all three are kept
            // together.
            Zoom.SetIsPersistent(true);

            CenterX = ValueParameter<double>.Create(this, _CenterXId, string.Empty, string.Empty, double.NaN);
            CenterX.SetIsPersistent(true);

            CenterY = ValueParameter<double>.Create(this, _CenterYId, string.Empty, string.Empty, double.NaN);
            CenterY.SetIsPersistent(true);
        }
    }
}
