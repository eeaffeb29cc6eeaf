/*
 * Holds experiment search criteria, paging and sorting settings, and the user's favorite and
 * recent lists. Most criteria are nullable so that each can be left unset. The copy constructor
 * copies every property by reflection, so it picks up new properties without changes.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Labware;
    using User;

    [Serializable]
    public class ExperimentFilterModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Creator { get; set; }
        public int? Public { get; set; }
        public int? Colorimetric { get; set; }
        public LabwareCategory? Type { get; set; }
        public int? Favorite { get; set; }
        public int? Recent { get; set; }
        //pagination
        public int? Start { get; set; }
        public int? Count { get; set; }
        public string Sort { get; set; }

        public string LabwareType { get; set; }
        public uint? LabwareSectionsX { get; set; }
        public uint? LabwareSectionsY { get; set; }

        public int? HasImages { get; set; }
        public int? HasAnalysis { get; set; }
        public int? Shared { get; set; }
        public string TimeType { get; set; }
        public long? TimeFrom { get; set; }
        public long? TimeTo { get; set; }
        public string Order { get; set; }
        /// <summary>
        /// The copy constructor shares these collections rather than cloning them.
        /// </summary>
        public ICollection<string> FavoriteExperiments { get; set; }
        public ICollection<string> FavoriteAnalyses { get; set; }
        public ICollection<RecentModel> Recents { get; set; }

        public ExperimentFilterModel()
        {
        }

        /// <summary>
        /// Copies each property of modelBase's runtime type onto the public property of the same
        /// name on this. Precondition: each one must exist here as a public property with a setter;
        /// otherwise GetProperty returns null or SetValue throws. A null modelBase throws
        /// NullReferenceException.
        /// </summary>
        public ExperimentFilterModel(ExperimentFilterModel modelBase)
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
