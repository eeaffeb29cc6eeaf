/*
 * Serializable record of three strings: type, name and value.
 */
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class TestAnalysisCellInfo
    {
        public string Type { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
