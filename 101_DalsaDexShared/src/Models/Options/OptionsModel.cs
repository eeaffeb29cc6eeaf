namespace DalsaDex.Shared.Models.Options
{
    using System;
    
    [Serializable]
    public class OptionsModel
    {
        public string Copyright { get; set; }
        public int Build { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Revision { get; set; }
        public DateTime Date { get; set; }
    }
}
