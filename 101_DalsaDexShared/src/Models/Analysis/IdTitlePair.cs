/*
 * Serializable id and display title pair, set through the properties or given both at once through
 * the second constructor.
 */
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class IdTitlePair
    {
        public IdTitlePair()
        {
        }

        public IdTitlePair(string id, string title)
        {
            this.Id = id;
            this.Title = title;
        }

        public string Id { get; set; }
        public string Title { get; set; }
    }
}
