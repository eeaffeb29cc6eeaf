/*
 * Serializable reply carrying a list of ColorModel entries, not initialised here.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Messages.Color
{
    [Serializable]
    public class GetColorTableResult
    {
        public IList<ColorModel> Colors { get; set; }
    }
}
