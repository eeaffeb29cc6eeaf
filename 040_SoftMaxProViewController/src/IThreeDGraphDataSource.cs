/*
 * Supplies a named 3D graph with float row, column and value arrays, their text labels, and row
 * and column counts.
 */
namespace SoftMaxPro.ViewController
{
    public interface IThreeDGraphDataSource
    {
        float[] GetRowsCollection();

        float[] GetColumnsCollection();

        float[] GetValuesCollection();

        string[] GetRowLabels();

        string[] GetColumnLabels();

        int NumberOfRows { get; }

        int NumberOfColumns { get; }

        string Name { get; }
    }
}
