/*
 * Serializable reply holding three plain integers, Min, Max and Intensity, each set through a
 * public setter.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class ClickToFindResult
    {
        public int Min { get; set; }
        public int Max { get; set; }
        public int Intensity { get; set; }
    }
}
