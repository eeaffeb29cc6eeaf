/*
 * Provides an extension method that builds a new Labware from an existing one. It assigns each
 * listed property in turn, re-adds the supported measurement techniques and calls DeepCopy on the
 * current lot.
 */
using System;
using System.Linq;
using Apex.Extensibility.Interfaces;

namespace Apex.LabwareLib
{
	/// <summary>
	/// Utility class for Labware. Includes a Deep Copy method.
	/// </summary>
    public static class LabwareUtility
    {
        public static Labware DeepCopy(this Labware from)
        {
            // The new instance gets the same Parent. The GUID is assigned too, so the copy carries
            // the source's GUID.
            Labware c = new Labware(from.Parent);
            c.Name = from.Name;
            c.DateCreated = from.DateCreated;
            c.DateEdited = from.DateEdited;
            c.Notes = from.Notes;
            // Techniques are tested one enum value at a time, so they are added in enum
            // declaration order.
            foreach (MeasureTech mt in Enum.GetValues(typeof(MeasureTech)))
            {
                if (from.isMeasureTechSupported(mt))
                {
                    c.addMeasureTech(mt);
                }
            }
            c.PlateLength_X = from.PlateLength_X;
            c.PlateLength_Y = from.PlateLength_Y;
            c.PlateHeight_Z = from.PlateHeight_Z;
            c.PlateHeightWithLid_Z = from.PlateHeightWithLid_Z;
            c.DefaultReadingHeight_Z = from.DefaultReadingHeight_Z;
            c.WellVolume = from.WellVolume;
            c.WellBottomThickness = from.WellBottomThickness;
            c.WellShape = from.WellShape;
            c.WellBottomShape = from.WellBottomShape;
            c.Wells_X = from.Wells_X;
            c.Wells_Y = from.Wells_Y;
            c.LabelType = from.LabelType;
            c.GUID = from.GUID;
            c.OverrideLabwareHeightError = from.OverrideLabwareHeightError;
            c.OverrideReadWithoutPlate = from.OverrideReadWithoutPlate;
            // The cast requires the current lot to be a LabwareLot; any other implementation
            // throws InvalidCastException.
            c.CurrentLabwareLot = ((LabwareLot)from.CurrentLabwareLot).DeepCopy();

            return c;
        }
    }
}
