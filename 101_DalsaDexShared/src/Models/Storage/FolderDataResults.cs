/*
 * Maps each group key to the list of folder elements in that group.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Helpers;

    [Serializable]
    public class FolderDataResults
    {
        /// <summary>
        /// Each grouping is turned into a list with ToList. If two groups share a key, the later
        /// one replaces the earlier. An empty input gives an empty dictionary.
        /// </summary>
        public FolderDataResults(IEnumerable<IGrouping<string, FolderDataElem>> groupedList)
        {
            Folders = new Dictionary<string, List<FolderDataElem>>();
            foreach (var item in groupedList)
            {
                Folders[item.Key] = item.ToList();
            }
        }
        
        public FolderDataResults()
        {
            Folders = new Dictionary<string, List<FolderDataElem>>();
        }

        public Dictionary<string, List<FolderDataElem>> Folders { get; set; }
    }
}
