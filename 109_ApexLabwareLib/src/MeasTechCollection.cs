/*
 * Keeps an ordered list of measurement techniques on top of CollectionBase's List. Add appends
 * without checking for duplicates, and Remove deletes only the first exact match. Find returns the
 * first entry that shares any flag bit. Item and Remove throw localized exceptions for a bad index
 * or a missing value.
 */
using System;
using System.Collections.Generic;

using Nordanix.Controls;
using Apex.Extensibility.Interfaces;

namespace Apex.LabwareLib
{
    public class MeasTechCollection : System.Collections.CollectionBase
    {
        public MeasTechCollection()
        : base()
        {
        }

        public void Add(MeasureTech measTech)
        {
            List.Add(measTech);
        }

        public void Remove(MeasureTech measurementTechnique)
        {
            Int32 index;

            // find first occurance
            for (index = 0; index <= Count - 1; index++)
            {
                // This uses exact equality, unlike the bitwise test in Find. When nothing matches,
                // the loop ends with index equal to Count, which the check below turns into an
                // exception; an empty collection throws the same way.
                if (this.Item(index) == measurementTechnique)
                {
                    break;
                }
            }

            // raise an exception if not found
            if ((index > Count - 1) || (index < 0))
            {
                throw new System.Exception(PropertieClass.GetText("Measurement_Technique_is_not_supported_by_selected_labware"));
            }

            // otherwise, remove the item
            List.RemoveAt(index);
            return;
        }

        public MeasureTech Item(Int32 Index)
        {
            if ((Index > Count - 1) || (Index < 0))
            {
                throw new System.Exception(PropertieClass.GetText("Measurement_Technique_not_found"));
            }

            return (MeasureTech)List[Index];
        }

        public Int32 Find(MeasureTech measurementTechnique)
        {
            Int32 index;

            for (index = 0; index <= Count - 1; index++)
            {
                // Any shared bit counts as a match, so the first entry that overlaps the argument
                // wins; a zero argument matches nothing and gives -1.
                if ((Item(index) & measurementTechnique) != 0)
                {
                    return index;
                }
            }

            return -1;
        }

        //convert the semi-private list pointed to by 'List' into a Type[],
        //and return it.
        public MeasureTech[] GetItemList()
        {
            // Each call builds a new array in list order, so changing it does not alter the
            // collection's list.
            MeasureTech[] contents = new MeasureTech[List.Count];
            Int32 destinationIndex = 0;

            foreach (MeasureTech mt in List)
            {
                contents[destinationIndex++] = mt;
            }

            return contents;
        }
    }
}
