/*
 * Immutable value for one bar: its X/Y position, color, optional label and error value, all set
 * only by the constructors.
 */
using System.Windows;
using System.Windows.Media;

namespace SoftMaxProApp
{
    public class BarGraphPoint
    {
        #region Constructors

        /// <summary>
        /// Label stays null with this constructor, and the error value defaults to zero when none
        /// is given.
        /// </summary>
        public BarGraphPoint(Point dataValue, Color color, double errorValue = 0)
        {
            DataValue = dataValue;
            Color = color;
            ErrorValue = errorValue;
        }

        public BarGraphPoint(Point dataValue, string label, Color color, double errorValue = 0)
        {
            DataValue = dataValue;
            Label = label;
            Color = color;
            ErrorValue = errorValue;
        }

        #endregion Constructors


        #region Properties

        public string Label { get; private set; }

        public Color Color { get; private set; }

        public double ErrorValue { get; private set; }

        public Point DataValue { get; private set; }

        #endregion // Properties
    }
}
