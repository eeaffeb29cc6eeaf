/*
 * Orders strings only by length, with longer strings first; strings of equal length compare as
 * equal, whatever their characters.
 */
using System;
using Nordanix.ResourceReader;

namespace Apex.LabwareLib.Graph
{
    class StringLengthComparer : StringComparer
    {
        public override int Compare(string x, string y)
        {
            if (x.Length == y.Length)
            {
                return 0;
            }

            // A shorter x sorts after y: "ab" against "abc" returns 1, so a sort gives descending
            // length.
            if (x.Length < y.Length)
            {
                return 1;
            }

            return -1;
        }

        public override bool Equals(string x, string y)
        {
            // Equality by length alone, so "ab" and "xy" are equal.
            if (x.Length == y.Length)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode(string obj)
        {
            throw new Exception(Resources.Text.GetText("LayoutViewBase_The_method_or_operation_is_not_implemented"));
        }
    }
}
