/*
 * Attaches a fixed display text to a member; ToString returns that text, which
 * EnumTools.GetDisplayString reads from enum fields.
 */
using System;

namespace GALRARIX.CommonComponents
{
    public class DisplayStringAttribute : Attribute
    {
        private readonly string _displayString;

        public DisplayStringAttribute(string displayString)
        {
            _displayString = displayString;
        }

        public override string ToString()
        {
            return _displayString;
        }
    }
}
