using System.Collections.Generic;
using System.Windows.Media;

namespace BelleRo.Utilities.Image
{
  public static partial class SegmentationDataUtilities
  {
    /// <summary>
    /// Convert a cell map into object segmentations: every run of one non-zero id becomes part of
    /// the ShapeCellArea feature of the object with that id.
    /// </summary>
    /// <param name="cellMap">Cell map that holds an object id in every pixel, 0 for background.</param>
    /// <param name="cellAreaColor">Color of the cell area feature.</param>
    /// <returns>Dictionary of object segmentations, keyed by object id.</returns>
    public static Dictionary<int, ObjectSegmentation> ObjectSegmentationsFromCellMap(Pixels16 cellMap, Color cellAreaColor)
    {
      Dictionary<int, ObjectSegmentation> objectSegmentations = new Dictionary<int, ObjectSegmentation>();
      if (cellMap == null)
      {
        return objectSegmentations;
      }

      for (int y = 0; y < cellMap.Height; y++)
      {
        int offset = 0;
        while (true)
        {
          int objectId;
          PixelRun newRun;
          unsafe
          {
            newRun = _GetNextRun(cellMap[y], cellMap.Width, y, ref offset, out objectId);
          }
          if (newRun == null)
          {
            break;
          }

          ObjectSegmentation objectSegmentation;
          if (objectSegmentations.TryGetValue(objectId, out objectSegmentation))
          {
            objectSegmentation.AddFeature(SegmentationType.ShapeCellArea.ToString(), cellAreaColor, new List<PixelRun> { newRun });
          }
          else
          {
            objectSegmentations[objectId] = new ObjectSegmentation(objectId, SegmentationType.ShapeCellArea, cellAreaColor, new List<PixelRun> { newRun });
          }
        }
      }

      return objectSegmentations;
    }

    /// <summary>
    /// Split every row of a binary mask into alternating runs of background (holes, four-point
    /// connected) and foreground (objects, eight-point connected), numbering the connected groups
    /// in the two sets. Every row gets an entry, possibly empty, in both row maps; scanning stops
    /// after the row on which the object count reaches maxObjectCount.
    /// </summary>
    private static unsafe void _CreateRunList(Pixels16 pixels, IDictionary<int, IList<RunWithObjectNumber>> holeRunsByRow, IDictionary<int, IList<RunWithObjectNumber>> objectRunsByRow,
      ObjectSet objectSet, AddNewRunParameters objectRunData, ObjectSet holesSet, AddNewRunParameters holesRunData, int maxObjectCount)
    {
      for (int y = 0; y < pixels.Height && objectSet.ObjectList.Count < maxObjectCount; y++)
      {
        ushort* row = pixels[y];
        List<RunWithObjectNumber> objectRuns = new List<RunWithObjectNumber>();
        List<RunWithObjectNumber> holeRuns = new List<RunWithObjectNumber>();

        int x = 0;
        while (x < pixels.Width)
        {
          bool isObject = row[x] != BackgroundObjectId;
          int start = x;
          while (x < pixels.Width && (row[x] != BackgroundObjectId) == isObject)
          {
            x++;
          }

          RunWithObjectNumber run = new RunWithObjectNumber(start, y, x - start);
          if (isObject)
          {
            _AddNewRun(run, objectSet, objectRunData);
            objectRuns.Add(run);
          }
          else
          {
            _AddNewRun(run, holesSet, holesRunData);
            holeRuns.Add(run);
          }
        }

        objectRunsByRow[y] = objectRuns;
        holeRunsByRow[y] = holeRuns;

        objectRunData.PreviousRowRuns = objectRunData.CurrentRowRuns;
        objectRunData.CurrentRowRuns = new List<RunWithObjectNumber>();
        holesRunData.PreviousRowRuns = holesRunData.CurrentRowRuns;
        holesRunData.CurrentRowRuns = new List<RunWithObjectNumber>();
      }
    }
  }
}
