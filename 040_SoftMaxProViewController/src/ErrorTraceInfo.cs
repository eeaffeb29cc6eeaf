/*
 * Immutable record of a named point and its optional error value, all set once in the constructor.
 */
using System.Windows;

namespace SoftMaxPro.ViewController
{
    public class ErrorTraceInfo
    {
        public ErrorTraceInfo(string name, Point dataValue, double errorValue = 0.0d)
        {
            Name = name;
            DataValue = dataValue;
            ErrorValue = errorValue;
            // Only an exact zero counts as no error, so omitting the argument and passing 0 behave
            // the same. Negative values count as present.
            HasErrorValue = errorValue != 0.0d;
        }

        public string Name { get; private set; }
        public Point DataValue { get; private set; }
        public double ErrorValue { get; private set; }
        public bool HasErrorValue { get; private set; }
    }
}
