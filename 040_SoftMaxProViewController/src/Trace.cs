/*
 * Pairs a trace name given at construction with a chart symbol set afterwards.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ViewController
{
    public class Trace
    {
        public string TraceName { get; set; }
        public ChartSymbol SymbolName { get; set; }
        public Trace(string traceName)
        {
            TraceName = traceName;
        }
    }
}
