/*
 * Holds a row and column pair as the result of a plate hit test.
 */
namespace GALRARIX.PlateControl
{
    public class PlateControlHitTestResult
    {
        public int Row { get; set; }
        public int Column { get; set; }
    }
}
