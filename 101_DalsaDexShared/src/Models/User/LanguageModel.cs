/*
 * Pairs a language name with its locale string.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;

    [Serializable]
    public sealed class LanguageModel
    {
        public string Name { get; set; }
        
        public string Locale { get; set; }
    }
}
