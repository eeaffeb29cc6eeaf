/*
 * Serializable reply holding a Rectangle area and a sequence of TestAnalysisCellInfo measurements,
 * which nothing here initialises, so it may be null.
 */
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.Analysis;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class FindTestAnalysisCellByCoordinatesResult
    {
        public Rectangle Area { get; set; }
        public IEnumerable<TestAnalysisCellInfo> Measurements { get; set; }
    }
}
