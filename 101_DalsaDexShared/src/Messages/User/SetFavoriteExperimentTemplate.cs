/*
 * Request setting a template favorite flag. Id is marked Required for data annotation validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class SetFavoriteExperimentTemplate
    {
        [Required]
        public string Id { get; set; }
        public bool Favorite { get; set; }
    }
}
