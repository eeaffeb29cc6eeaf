/*
 * Serializable description of an algorithm function: identifier, display title, function name,
 * string argument list and a visibility flag.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class AlgorithmFunction
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Func { get; set; }
        public IEnumerable<string> Args { get; set; }
        public bool Visible { get; set; }
    }
}
