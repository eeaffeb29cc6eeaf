/*
 * Holds analysis search criteria, paging and sorting settings, and the user's favorite and recent
 * lists. Most criteria are nullable so that each can be left unset. The copy constructor fills a
 * new instance by reflection, so a property added later is copied with no extra code.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Labware;
    using User;

    [Serializable]
    public class AnalysisFilterModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Creator { get; set; }
        public string ExpCreator { get; set; }
        public string Modifier { get; set; }

        public int? Public { get; set; }
        public int? Colorimetric { get; set; }
        public LabwareCategory? Type { get; set; }
        public string LabwareType { get; set; }
        public uint? LabwareSectionsX { get; set; }
        public uint? LabwareSectionsY { get; set; }
        
        public int? Favorite { get; set; }
        public int? Recent { get; set; }

        //pagination
        public int? Sections { get; set; }
        public int? Start { get; set; }
        public int? Count { get; set; }
        public string Sort { get; set; }
        public string TimeType { get; set; }
        public long? TimeFrom { get; set; }
        public long? TimeTo { get; set; }
        public string Order { get; set; }
        /// <summary>
        /// The copy constructor shares these collections with the source rather than cloning them.
        /// </summary>
        public ICollection<string> FavoriteAnalyses { get; set; }
        public ICollection<string> FavoriteExperiments { get; set; }
        public ICollection<RecentModel> RecentExperiments { get; set; }
        public ICollection<RecentModel> RecentAnalysis { get; set; }

        public AnalysisFilterModel()
        {
        }

        /// <summary>
        /// Reads every public and non-public instance property of modelBase's runtime type and sets
        /// the public property of the same name on this. Precondition: each of those properties
        /// must exist here as a public property with a setter; otherwise GetProperty returns null
        /// or SetValue throws. A null modelBase throws NullReferenceException. Values are copied
        /// shallowly.
        /// </summary>
        public AnalysisFilterModel(AnalysisFilterModel modelBase)
        {
            var properties =
                modelBase.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            foreach (var property in properties)
            {
                GetType().GetProperty(property.Name).SetValue(this, property.GetValue(modelBase));
            }
        }
    }
}
