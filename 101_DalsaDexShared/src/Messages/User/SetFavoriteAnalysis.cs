/*
 * Request setting an analysis favorite flag. AnalysisId is marked Required for data annotation
 * validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class SetFavoriteAnalysis
    {
        [Required]
        public string AnalysisId { get; set; }
        public bool Favorite { get; set; }
    }
}
