/*
 * A measurement attribute with a selection flag, whose text form lists the flag, name and ID for
 * display and debugging.
 */
using System.Globalization;

namespace Pellalin.Analysis.Logic.AnalysisSettings
{
    internal class MeasurementAttributeProperty : MeasurementAttribute, IMeasurementAttributeProperty
    {
        internal MeasurementAttributeProperty(string name, string uniqueID, bool selected) : base(name, uniqueID)
        {
            IsSelected = selected;
        }

        public bool IsSelected { get; private set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "IsSelected: {0}, Name:{1}, Id:{2}", IsSelected, Name,
                UniqueID);
        }
    }
}
