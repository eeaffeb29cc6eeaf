/*
 * Three settable switches for scatter-graph symbols, data coordinates and connecting lines.
 */
namespace SoftMaxPro.ViewController
{
    public interface IScatterGraphOptions
    {
        bool ShowSymbols { get; set; }

        bool ShowDataCoordinates { get; set; }

        bool ConnectPoints { get; set; }
    }
}
