/*
 * Serializable reply pairing a file name with its contents held as one CSV string.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class ExportTestAnalysisResult
    {
        public string FileName { get; set; }
        public string CsvData { get; set; }
    }
}
