/*
 * Memoizes clones during one copy of a group hierarchy. Each template plate or sample is cloned at
 * most once per manager, keyed by its Id, and later requests for the same Id return that first
 * clone, so an object referenced from several places stays shared in the copy. Template plates
 * receive this manager so their own clone can reuse it.
 */
using System;
using System.Collections.Generic;

namespace GALRARIX.PlateMapModel
{
    public class GroupHierarchyCloneManager
    {
        Dictionary<Guid, Sample> clonedSamples = new Dictionary<Guid, Sample>();
        Dictionary<Guid, TemplatePlate> clonedTemplatePlates = new Dictionary<Guid, TemplatePlate>();
        
        public TemplatePlate GetTemplatePlateClone(TemplatePlate plate)
        {
            if (!clonedTemplatePlates.ContainsKey(plate.Id))
                clonedTemplatePlates.Add(plate.Id, plate.Clone(this) as TemplatePlate);
            return clonedTemplatePlates[plate.Id];
        }

        public Sample GetSampleClone(Sample sample)
        {
            if (!clonedSamples.ContainsKey(sample.Id))
                clonedSamples.Add(sample.Id, sample.Clone() as Sample);
            return clonedSamples[sample.Id];
        }
    }
}
