using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.User;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Фильтр для страницы "Recent"
    /// </summary>
    [Serializable]
    public class RecentFilter
    {
        /// <summary>
        /// Что вернуть последние(постранично)
        /// </summary>
        public int? Start { get; set; }

        /// <summary>
        /// Сколько вернуть  назад
        /// </summary>
        public int? Count { get; set; }

        /// <summary>
        /// Recent experiments and analyses, plus favourite ids, sent with the paging request.
        /// </summary>
        public ICollection<RecentModel> RecentExperiments { get; set; }

        public ICollection<RecentModel> RecentAnalysis { get; set; }

        public ICollection<string> FavoriteExperiments { get; set; }

        public ICollection<string> FavoriteAnalysis { get; set; }
    }
}
