/*
 * Pairs an item Id with a Date; lists of these hold the recent experiments, analyses and templates
 * in the settings and filter models.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    [Serializable]
    public sealed class RecentModel
    {
        [DataType(DataType.Text)]
        public string Id { get; set; }
        
        [DataType(DataType.DateTime)]
        public DateTime Date { get; set; }
    }
}
