using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BelleRo.StatusOutput;
using BelleRo.Utilities.Image.Arithmetic;

namespace BelleRo.Utilities.Image
{
  /// <summary>
  /// Class used to convert various types of data into ObjectSegmentation instances (used to describe how objects are segmented).  
  /// This also provides functionality for converting an ObjectSegmentation of cell area and individual features to a single
  /// Pixels16 image that retains all of the features.  This Pixels16 image is referred to as a cell map.
  /// </summary>
  [CLSCompliant(false)]
  public static partial class SegmentationDataUtilities
  {
    private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(SegmentationDataUtilities));
    private const int UnassignedId = -1;
    private const int BackgroundObjectId = 0;

    /// <summary>
    /// Create a cell map from object segmentations.  A cell map is a Pixels16 image that has object ids instead of the
    /// original values for the image.  Each contiguous grouping of object ids corresponds to a single segmented object.
    /// This map allows much faster look up operations when assigning values to objects.
    /// </summary>
    /// <param name="cellMapWidth">Width of the cell map.</param>
    /// <param name="cellMapHeight">Height of the cell map.</param>
    /// <param name="objectSegmentations">Collection of object segmentations, keyed by object id.</param>
    /// <returns>A cell map corresponding to the segmentation data.</returns>
    public static Pixels16 CellMapFromObjectSegmentations(int cellMapWidth, int cellMapHeight, Dictionary<int, ObjectSegmentation> objectSegmentations)
    {
      Pixels16 cellMap = new Pixels16(cellMapWidth, cellMapHeight);
      PixelOperations.ZeroPixels(cellMap);

      if (objectSegmentations != null)
      {
        foreach (ObjectSegmentation dataForObject in objectSegmentations.Values)
        {
          IList<PixelRun> runList = dataForObject.GetFeatureRunList(SegmentationType.ShapeCellArea);
          foreach (PixelRun runData in runList)
          {
            int runLength = runData.Length;
            if (runLength <= 0)
            {
              throw new PixelsUtilitiesFailureException("The run length should be greater than 0");
            }

            // End pixel is X + Length - 1; a run at X 10 of length 5 covers 10..14 and needs width
            // of at least 15.
            if (runData.X + runLength - 1 >= cellMap.Width)
            {
              throw new PixelsUtilitiesFailureException("The run length extends beyond the cell map width");
            }

            if (runData.Y >= cellMap.Height)
            {
              throw new PixelsUtilitiesFailureException("The object y coordinate beyond the cell map height");
            }

            unsafe
            {
              ushort* dataRow = cellMap[runData.Y];
              for (int x = 0; x < runLength; x++)
              {
                // Ids are truncated to 16 bits, so ids above 65535 wrap. A later object overwrites
                // an earlier one where their runs overlap.
                dataRow[runData.X + x] = (ushort)dataForObject.ObjectId;
              }
            }
          }
        }
      }

      return cellMap;
    }

    private static unsafe PixelRun _GetNextRun(ushort* cellRow, ushort* featureRow, int width, int y, ref int currOffset, out int objectId, out int featureId)
    {
      PixelRun currentRun = null;
      // Pixels are skipped unless both the cell id and the feature id are nonzero, so features
      // outside any cell are ignored.
      while (currOffset < width && (cellRow[currOffset] == BackgroundObjectId || featureRow[currOffset] == BackgroundObjectId))
      {
        currOffset++;
      }

      if (currOffset < width)
      {
        objectId = cellRow[currOffset];
        featureId = featureRow[currOffset];

        int startOffset = currOffset;
        // A run ends where either the cell id or the feature id changes, so every run belongs to
        // exactly one (object, feature) pair.
        while (currOffset < width && cellRow[currOffset] == objectId && featureRow[currOffset] == featureId)
        {
          currOffset++;
        }

        currentRun = new PixelRun(startOffset, y, currOffset - startOffset);
      }
      else
      {
        objectId = BackgroundObjectId;
        featureId = BackgroundObjectId;
      }

      return currentRun;
    }

    private static unsafe PixelRun _GetNextRun(ushort* featureRow, int width, int y, ref int currOffset, out int featureId)
    {
      PixelRun currentRun = null;
      while (currOffset < width && featureRow[currOffset] == BackgroundObjectId)
      {
        currOffset++;
      }

      if (currOffset < width)
      {
        featureId = featureRow[currOffset];

        int startOffset = currOffset;
        while (currOffset < width && featureRow[currOffset] == featureId)
        {
          currOffset++;
        }

        currentRun = new PixelRun(startOffset, y, currOffset - startOffset);
      }
      else
      {
        featureId = BackgroundObjectId;
      }

      return currentRun;
    }

    /// <summary>
    /// Convert feature and object (cell area) runs into an object segmentation.  This takes the two maps that represent
    /// cell area and features separately and uses them to create a segmentation defined by the cell area, but with all
    /// of the features included also.  The cell map is required to get an accurate segmentation by object (which is what
    /// the feature map has little information about), but the shape will always be reported by cell area.
    /// </summary>
    /// <param name="cellMap">Cell map that describes the cell/object segmentation of the image.</param>
    /// <param name="featureMap">Feature map that describes any of the various feature segmentations of the image due.</param>
    /// <param name="featureColorMapping">Mapping of feature ids to colors.  This is used to color the various feature types
    /// in the output segmentation.</param>
    /// <param name="cellAreaColor">Color to be returned for cell area.</param>
    /// <returns>Dictionary of object segmentations, keyed by object id.</returns>
    public static Dictionary<int, ObjectSegmentation> ObjectSegmentationsFromFeaturesAndCellMap(Pixels16 cellMap, Pixels16 featureMap, Dictionary<int, Color> featureColorMapping, Color cellAreaColor)
    {
      if (cellMap == null || featureMap == null || featureColorMapping == null)
      {
        return null;
      }

      Dictionary<int, ObjectSegmentation> objectSegmentations = ObjectSegmentationsFromCellMap(cellMap, cellAreaColor);
      for (int y = 0; y < cellMap.Height; y++)
      {
        bool reachedEndOfRow = false;
        int offset = 0;
        while (!reachedEndOfRow)
        {
          int objectId;
          int featureId;
          PixelRun newRun;
          unsafe
          {
            ushort* cellRow = cellMap[y];
            ushort* featureRow = featureMap[y];
            newRun = _GetNextRun(cellRow, featureRow, cellMap.Width, y, ref offset, out objectId, out featureId);
          }

          if (newRun == null)
          {
            reachedEndOfRow = true;
          }
          else
          {
            ObjectSegmentation objectSegmentation;
            // Feature runs whose object id has no cell-area segmentation are dropped.
            if (objectSegmentations.TryGetValue(objectId, out objectSegmentation))
            {
              List<PixelRun> runList = new List<PixelRun> { newRun };

              // featureColorMapping must hold every feature id found in the map, or the indexer
              // throws.
              objectSegmentation.AddFeature(featureId.ToString(CultureInfo.CurrentCulture), featureColorMapping[featureId], runList);
            }
          }
        }
      }

      return objectSegmentations;
    }

    /// <summary>
    /// Convert feature runs into an object segmentation.  This takes a map that represents the features for an image. The segmentation that 
    /// is retured by this method is colored appropriately for the features, but only the feature data is defined by shape.  This would typically 
    /// be used to segment images that are considered to be all one object (like locating nuclei in an image without distinguishing one nucleus from
    /// another.)
    /// </summary>
    /// <param name="featureMap">Feature map that describes the various feature segmentations of the image.</param>
    /// <param name="featureColorMapping">Mapping of feature ids to colors.  This is used to color the various feature types
    /// in the output segmentation.</param>
    /// <returns>Dictionary of object segmentations, keyed by object id.</returns>
    public static Dictionary<int, ObjectSegmentation> ObjectSegmentationsFromFeatures(Pixels16 featureMap, Dictionary<int, Color> featureColorMapping)
    {
      if (featureMap == null || featureColorMapping == null)
      {
        return null;
      }

      // The single object holds a zero-length placeholder run, so its cell-area shape stays empty
      // while features carry the pixels.
      List<PixelRun> backgroundRunList = new List<PixelRun> { new PixelRun(0, 0, 0) };
      ObjectSegmentation objectSegmentation = new ObjectSegmentation(1, SegmentationType.ShapeCellArea, FeatureColor.CellArea, backgroundRunList);
      for (int y = 0; y < featureMap.Height; y++)
      {
        bool reachedEndOfRow = false;
        int offset = 0;
        while (!reachedEndOfRow)
        {
          int featureId;
          PixelRun newRun;
          unsafe
          {
            ushort* featureRow = featureMap[y];
            newRun = _GetNextRun(featureRow, featureMap.Width, y, ref offset, out featureId);
          }

          if (newRun == null)
          {
            reachedEndOfRow = true;
          }
          else
          {
            List<PixelRun> runList = new List<PixelRun> { newRun };

            objectSegmentation.AddFeature(featureId.ToString(CultureInfo.CurrentCulture), featureColorMapping[featureId], runList);
          }
        }
      }

      return new Dictionary<int, ObjectSegmentation> { { 1, objectSegmentation } };
    }

    private class AddNewRunParameters
    {
      public ObjectConnectivity ConnectivityType { get; set; }
      public List<RunWithObjectNumber> PreviousRowRuns { get; set; }
      public List<RunWithObjectNumber> CurrentRowRuns { get; set; }
    }

    private class RunWithObjectNumber : PixelRun
    {
      public int ObjectNumber { get; set; }

      public RunWithObjectNumber(int x, int y, int length)
        : base(x, y, length)
      {
        ObjectNumber = UnassignedId;
      }
    }

    private class ObjectRunList
    {
      public LinkedList<RunWithObjectNumber> Runs { get; private set; }
      public LinkedList<int> ChildObjectIds { get; private set; }
      public int HoleId { get; set; }
      public int ParentObjectId { get; set; }
      public int FinalId { get; set; }

      public ObjectRunList()
      {
        Runs = new LinkedList<RunWithObjectNumber>();
        ChildObjectIds = new LinkedList<int>();
        ParentObjectId = UnassignedId;
        FinalId = UnassignedId;
        HoleId = UnassignedId;
      }

      public void SortRuns()
      {
        // The second OrderBy re-sorts by Y alone; because LINQ ordering is stable, runs with equal
        // Y keep their X order from the first sort, giving row-major order (Y first, then X).
        IOrderedEnumerable<RunWithObjectNumber> sortedRuns = Runs.OrderBy(r => r.X).OrderBy(r => r.Y);

        LinkedList<RunWithObjectNumber> sortedLinkedList = new LinkedList<RunWithObjectNumber>();
        foreach (RunWithObjectNumber run in sortedRuns)
        {
          sortedLinkedList.AddLast(run);
        }

        Runs = sortedLinkedList;
      }

      public void MergeTouchingRuns()
      {
        for (LinkedListNode<RunWithObjectNumber> currentNode = Runs.First; currentNode != null; currentNode = currentNode.Next)
        {
          RunWithObjectNumber currentRun = currentNode.Value;

          // need to loop because once runs get combined it might allow another one that is touching to be combined
          LinkedListNode<RunWithObjectNumber> nextNode = currentNode.Next;
          while (nextNode != null)
          {
            RunWithObjectNumber nextRun = nextNode.Value;
            // Only the immediately following node is checked, so merging relies on SortRuns having
            // put same-row runs next to each other in X order. Runs that overlap rather than abut
            // are left as separate entries.
            if (currentRun.Y == nextRun.Y && currentRun.End == nextRun.X - 1)
            {
              // we want to see if they are touching
              currentRun.Length = nextRun.End - currentRun.X + 1;
              LinkedListNode<RunWithObjectNumber> removed = nextNode.Next;
              Runs.Remove(nextNode);
              nextNode = removed;
            }
            else
            {
              nextNode = null;
            }
          }
        }
      }
    }

    private class ObjectSet
    {
      public Dictionary<int, ObjectRunList> ObjectList { get; private set; }

      public ObjectSet()
      {
        ObjectList = new Dictionary<int, ObjectRunList>();
      }

      public void Add(int runNumber, ObjectRunList runList)
      {
        ObjectList.Add(runNumber, runList);
      }

      public void JoinObjects(int idToMaintain, int idToNegate)
      {
        // GetParentId follows only one ParentObjectId link, so the tree must stay one level deep.
        // Every former child of the negated root is re-pointed at the kept root below for that
        // reason.
        int parentOfObjToMaintainId = GetParentId(idToMaintain);
        int parentOfObjToNegateId = GetParentId(idToNegate);

        // check to see if the runs are already merged
        if (parentOfObjToMaintainId == parentOfObjToNegateId)
        {
          return;
        }

        // make the negated parent a child
        ObjectList[parentOfObjToMaintainId].ChildObjectIds.AddLast(parentOfObjToNegateId);

        // make things that were children of the old object now be connected to the new one
        foreach (int currentChild in ObjectList[parentOfObjToNegateId].ChildObjectIds)
        {
          ObjectList[currentChild].ParentObjectId = parentOfObjToMaintainId;
          ObjectList[parentOfObjToMaintainId].ChildObjectIds.AddLast(currentChild);
        }

        // detach the  object that is becoming a child
        ObjectList[parentOfObjToNegateId].ChildObjectIds.Clear();
        ObjectList[parentOfObjToNegateId].ParentObjectId = parentOfObjToMaintainId;
      }

      public ObjectRunList GetParentObject(int childId)
      {
        ObjectRunList parentOrChild = ObjectList[childId];

        // One hop is enough only while JoinObjects keeps every child pointing straight at a root.
        if (parentOrChild.ParentObjectId != UnassignedId)
        {
          // if we are a child, then go to the parent
          parentOrChild = ObjectList[parentOrChild.ParentObjectId];
        }

        return parentOrChild;
      }

      public ObjectRunList GetParentObject(ObjectRunList runList)
      {
        ObjectRunList parentOrChild = runList;

        if (parentOrChild.ParentObjectId != UnassignedId)
        {
          // if we are a child, then go to the parent
          parentOrChild = ObjectList[parentOrChild.ParentObjectId];
        }

        return parentOrChild;
      }

      public int GetParentId(int objectId)
      {
        int id = objectId;
        int parentId = ObjectList[objectId].ParentObjectId;

        if (parentId != UnassignedId)
        {
          id = parentId;
        }

        return id;
      }
    }

    private static void _AddNewRun(RunWithObjectNumber newRun, ObjectSet objectSet, AddNewRunParameters runData)
    {
      bool foundMatch = false;
      int currentRunStart = newRun.X;
      int currentRunEnd = newRun.End;

      // remove all the previous row runs (to the left of the current run)
      List<RunWithObjectNumber> previousRowRuns = runData.PreviousRowRuns;
      // Previous-row runs are in X order, so anything ending more than one pixel left of the new
      // run can never touch this run or any later one on the row. They are removed for good, which
      // requires new runs to arrive left to right.
      while (previousRowRuns.Count > 0 && previousRowRuns[0].End + 1 < currentRunStart)
      {
        previousRowRuns.RemoveAt(0);
      }

      // go through each run and see if we found a match, if we find more than one then we consider that
      // the first the next object number, but we also have to merge them
      int previousRunStart;
      // Several previous-row runs can touch one new run, for example the two arms of a "U" meeting
      // on a lower row. The first match gives the number and the rest are joined to it.
      foreach (RunWithObjectNumber previousRun in previousRowRuns)
      {
        previousRunStart = previousRun.X;

        // check to see if we have met the end of consideration for the run (our run is less than this
        // runs end which means that there is no possible way for them match since it is to the right)
        if (previousRunStart > currentRunEnd + 1)
        {
          break;
        }

        // check to see if the two are connected
        bool touching;
        if (runData.ConnectivityType == ObjectConnectivity.FourPoint)
        {
          // check before our runs start and end, both inclusive
          touching = currentRunEnd >= previousRunStart &&
                     currentRunStart <= previousRun.End;
        }
        else
        {
          // With eight-point connectivity a diagonal neighbour counts, so the range widens by one
          // on each side: a previous run ending at X 4 touches a new run starting at X 5. With
          // four-point it does not.
          touching = currentRunEnd >= previousRunStart - 1 &&
                     currentRunStart <= previousRun.End + 1;
        }

        if (touching)
        {
          if (foundMatch)
          {
            // we already found a match for the run we are on, so assign the current number as the same 
            // number as the other,
            if (newRun.ObjectNumber != previousRun.ObjectNumber)
            {
              _MergeObjects(objectSet, newRun.ObjectNumber, previousRun.ObjectNumber);
            }
          }
          else
          {
            newRun.ObjectNumber = previousRun.ObjectNumber;
            // Only the first match stores the run. Later matches merge object ids, so the run is
            // never listed under two objects.
            objectSet.ObjectList[newRun.ObjectNumber].Runs.AddLast(newRun);
          }

          foundMatch = true;
        }
      }

      // create the next object number, only if we didn't match
      if (!foundMatch)
      {
        // New numbers are the current count, so ids run 0,1,2,... with no gaps. The loop in
        // _AddObjectsToSegmentation relies on this when it indexes 0..Count-1.
        newRun.ObjectNumber = objectSet.ObjectList.Count;
        objectSet.Add(newRun.ObjectNumber, new ObjectRunList());
        objectSet.ObjectList[newRun.ObjectNumber].Runs.AddLast(newRun);
      }

      // add the current run to the list of the current row runs
      runData.CurrentRowRuns.Add(newRun);
    }

    private static bool _ExcludeObject(bool excludeBorderObjects, ObjectSegmentation segmentation, Rect borderRectangle)
    {
      if (excludeBorderObjects)
      {
        // The object is kept only when none of its four bounding edges lies on the matching edge
        // of the border rectangle. Sharing any one edge value excludes it.
        if (segmentation.BoundingRectangle.Top != borderRectangle.Top && segmentation.BoundingRectangle.Left != borderRectangle.Left &&
            segmentation.BoundingRectangle.Bottom != borderRectangle.Bottom && segmentation.BoundingRectangle.Right != borderRectangle.Right)
        {
          return false;
        }
        
        return true;
      }
      return false;
    }

    private static void _AddParentAndChildrenToRunList(ObjectRunList destinationRunList, ObjectSet objects, int idToAdd)
    {
      int parentId = idToAdd;

      ObjectRunList parentObject = objects.ObjectList[idToAdd];
      foreach (RunWithObjectNumber run in objects.ObjectList[parentId].Runs)
      {
        destinationRunList.Runs.AddLast(run);
      }

      foreach (int idOfChild in parentObject.ChildObjectIds)
      {
        foreach (RunWithObjectNumber childRun in objects.ObjectList[idOfChild].Runs)
        {
          destinationRunList.Runs.AddLast(childRun);
        }
      }
    }

    private static void _AddObjectsToSegmentation(IDictionary<int, ObjectSegmentation> segmentation, bool createHolesSegmentation, ObjectSet objects, ObjectSet holes, bool excludeBorderObjects, Rect borderRect, bool fillHoles)
    {
      for (int runNum = 0; runNum < objects.ObjectList.Count; runNum++)
      {
        ObjectRunList destinationRunList = new ObjectRunList();

        // FinalId is read from each entry itself, not from its root. Joined children keep
        // UnassignedId and are skipped here; their runs reach the output through their root's
        // child list.
        int finalId = objects.ObjectList[runNum].FinalId;

        // FinalId 0 marks hole groups that touch the border, which are not reported.
        if (finalId != UnassignedId && finalId != BackgroundObjectId)
        {
          _AddParentAndChildrenToRunList(destinationRunList, objects, runNum);

          if (fillHoles)
          {
            // find the hole of this object and add the entire hole too
            int holeId = objects.ObjectList[runNum].HoleId;
            if (holeId != UnassignedId)
            {
              // the runs of this id are categorized as holes, so add them here
              _AddParentAndChildrenToRunList(destinationRunList, holes, holes.GetParentId(holeId));
            }
          }
        }

        // only add objects that have runs to it
        if (destinationRunList.Runs.Count > 0)
        {
          destinationRunList.SortRuns();

          if (fillHoles)
          {
            // Merging happens only with filled holes, since only then do object and hole runs
            // interleave on a row and abut end to end.
            destinationRunList.MergeTouchingRuns();
          }

          List<PixelRun> runs = destinationRunList.Runs.Select(run => new PixelRun(run.X, run.Y, run.Length)).ToList();
          SegmentationType featureType = createHolesSegmentation ? SegmentationType.ShapeParisHoles : SegmentationType.ShapeCellArea;
          Color typeColor = createHolesSegmentation ? FeatureColor.Holes : FeatureColor.CellArea;
          ObjectSegmentation newObjectSegmentation = new ObjectSegmentation(finalId, featureType, typeColor, runs);

          // make a segmentation of the object unless it is excluded for touching the border
          if (!_ExcludeObject(excludeBorderObjects, newObjectSegmentation, borderRect))
          {
            if (createHolesSegmentation)
            {
              ObjectSegmentation foundSegmentation;
              // Hole runs are attached only to objects already present from the object pass. Holes
              // whose owner was excluded or never created are dropped.
              if (segmentation.TryGetValue(finalId, out foundSegmentation))
              {
                // only the holes should be returned in this segmentation, don't add feature and replace what was already in
                // the segmentation
                foundSegmentation.AddFeature(SegmentationType.ShapeParisHoles.ToString(), FeatureColor.Holes, runs);
              }
            }
            else
            {
              // Assigning by index means a later entry with the same FinalId replaces an earlier
              // one.
              segmentation[finalId] = newObjectSegmentation;
            }
          }
        }
      }
    }

    private static bool _DoesRunListTouchBorder(ObjectRunList runList, Rect border)
    {
      // The right and bottom tests compare with the rectangle's Right and Bottom, which equal the
      // last pixel index here because the rectangle is built as width-1 by height-1 from origin 0.
      // Left and top are tested against 0, not against the rectangle.
      return runList.Runs.Any(runWithObjectNumber => runWithObjectNumber.X == 0 || runWithObjectNumber.Y == 0 || runWithObjectNumber.End == border.Right || runWithObjectNumber.Y == border.Bottom);
    }

    private static bool _DoesObjectTouchBorder(ObjectSet objects, ObjectRunList runList, Rect border)
    {
      ObjectRunList parentRunList = objects.GetParentObject(runList);

      // if the parent touches the border, return true
      if (_DoesRunListTouchBorder(parentRunList, border))
      {
        return true;
      }

      // return true if any of the children touch the border
      return parentRunList.ChildObjectIds.Any(id => _DoesRunListTouchBorder(objects.ObjectList[id], border));
    }

    // determine if the holes and objects in the list with their respective index numbers are nested
    private static void _OrganizeNestedObjects(IDictionary<int, IList<RunWithObjectNumber>> objectListsByRow, IDictionary<int, IList<RunWithObjectNumber>> holeListByRow, ObjectSet objects, ObjectSet holes, Rect imageRect, bool allowObjectsWithinObjects)
    {
      int currentFinalId = 1;
      // Rows are read by key 0..Count-1, so both row maps must hold an entry for every row,
      // possibly empty, or the lookup throws.
      for (int row = 0; row < objectListsByRow.Count; row++)
      {
        IList<RunWithObjectNumber> runListEven = objectListsByRow[row];
        IList<RunWithObjectNumber> runListOdd = holeListByRow[row];

        bool firstIsObject = false;

        // start with the holes, and figure out which list starts with right and
        // left edges
        IList<RunWithObjectNumber> finalRunList = runListOdd;
        int lastObjOnRow = UnassignedId;

        bool currentlyInHole = true;

        //check to see if the holes array starts with a pixel that should be in the odd (object) array
        if (runListEven.Count > 0 && runListEven[0].X == 0)
        {
          // there is only an object on this row get it 
          firstIsObject = true;

          finalRunList = runListEven;

          lastObjOnRow = runListEven[0].ObjectNumber;

          // FinalId is handed out in the order of first sighting in row-major scan, starting at 1,
          // so 0 stays free for border holes and -1 for unassigned.
          if (objects.GetParentObject(lastObjOnRow).FinalId < 1)
          {
            // if we are already part of an existing hole, then don't worry about adding a final id.
            // we are only interested in the holes that we are not currently in.
            objects.GetParentObject(lastObjOnRow).FinalId = currentFinalId;
            currentFinalId++;
          }
        }

        int currentPosition = 0;

        bool oddArrayNextTime = true;
        while (currentPosition < finalRunList.Count)
        {
          //get the current pixel element
          RunWithObjectNumber element = finalRunList[currentPosition];

          if (firstIsObject)
          {
            // if we are already recorded to have a final id, then don't worry about adding it again
            if (objects.GetParentObject(element.ObjectNumber).FinalId < 0)
            {
              // if we are in an object after not being in one, or we are allowing objects to be returned within other objects
              // which is very inefficient, (hence can be set so only objects not completely encompassed by holes will be found
              // since holes are returned first), then we want to add another object.  This allows for a hole to cover up a hole
              // and also for objects within holes.

              // if we are in an object already somehow and we don't allow objects within objects
              // then make this piece part of the other object
              if (currentlyInHole || allowObjectsWithinObjects)
              {
                objects.GetParentObject(element.ObjectNumber).FinalId = currentFinalId;
                currentFinalId++;
              }
              else
              {
                // this should just be a possible edge case we are safe guarding against, but it shouldn't actually occur
                _MergeObjects(objects, lastObjOnRow, element.ObjectNumber);
              }
            }

            lastObjOnRow = element.ObjectNumber;
          }
          else
          {
            // if we are already part of an existing id, don't worry about it anymore
            int potentialFinalId = holes.GetParentObject(element.ObjectNumber).FinalId;
            if (potentialFinalId < 0)
            {
              // does the object touch the border
              if (_DoesObjectTouchBorder(holes, holes.ObjectList[element.ObjectNumber], imageRect))
              {
                // it does, don't record it as a hole
                holes.GetParentObject(element.ObjectNumber).FinalId = BackgroundObjectId;
                currentlyInHole = true;
              }
              else
              {
                // this run should be part of a hole (does not touch the border and has not be claimed by another object or hole) 
                if (objects.GetParentObject(lastObjOnRow).HoleId == UnassignedId)
                {
                  // if this is the first hole found then name it
                  objects.GetParentObject(lastObjOnRow).HoleId = element.ObjectNumber;
                  // The hole takes its owner's FinalId so the hole pass later files its runs under
                  // the same key as the object.
                  holes.GetParentObject(element.ObjectNumber).FinalId = objects.GetParentObject(lastObjOnRow).FinalId;
                }
                else
                {
                  // if this is not the first hole this is the case where one hole is being divided into two (the 
                  // middle is missing) we want to call the holes merged because they are from one hole
                  _MergeObjects(holes, objects.GetParentObject(lastObjOnRow).HoleId, element.ObjectNumber);
                }
              }
            }
            else
            {
              // A recorded FinalId of 0 means a border-touching region is being crossed, which
              // makes the next object run start a new object.
              currentlyInHole = potentialFinalId == 0;
            }
          }

          // if we run out of the current list of runs we want to switch to the next
          finalRunList = firstIsObject ? runListOdd : runListEven;
          firstIsObject = !firstIsObject;

          // the position only advances every second pass, so each run position is visited once from each list
          if (oddArrayNextTime)
          {
            oddArrayNextTime = false;
          }
          else
          {
            currentPosition++;
            oddArrayNextTime = true;
          }
        }
      }
    }

    /// <summary>
    /// Converts a binary mask (1's representing the objects you want to save and 0's representing what you want to ignore) to object segmentations.
    /// Objects are based off of 8 point connectivity, so all points connected are the same object, even diagonally.
    /// </summary>
    /// <param name="pixels">The pixel data.</param>
    /// <param name="allowObjectsWithinObjects">If true, objects are allowed within objects (like an amoeba surrounding something), makes this method more inefficient. Can be set to false if all holes in an image
    /// are encapsulated completely (meaning empty space not associated with objects does not touch the border, and holes are found first and will be returned as segmentations).</param>
    /// <param name="fillHoles">If true, all holes will becomes object segmentations themselves. </param>
    /// <param name="excludeBorderObjects">If true, objects touching the edges of the image will be excluded from segmentations.</param>
    /// <param name="returnHoleSegmentation">If true, a hole segmentation will be created.</param>
    /// <returns>Collection of object segmentations keyed by its object id.</returns>
    public static Dictionary<int, ObjectSegmentation> ObjectSegmentationsFromBinaryMask(Pixels16 pixels, bool allowObjectsWithinObjects, bool fillHoles, bool excludeBorderObjects, bool returnHoleSegmentation)
    {
      // Right and Bottom become the last valid pixel index: a 512 by 512 image gives 0..511, which
      // is what the border tests compare against.
      Rect imageRect = new Rect(0, 0, pixels.Width - 1, pixels.Height - 1);
      // Int32.MaxValue puts no limit on the number of objects.
      return ObjectSegmentationsFromBinaryMask(pixels, allowObjectsWithinObjects, fillHoles, excludeBorderObjects, returnHoleSegmentation, imageRect, Int32.MaxValue);
    }

    /// <summary>
    /// Converts a binary mask (1's representing the objects you want to save and 0's representing what you want to ignore) to object segmentations.
    /// Objects are based off of 8 point connectivity, so all points connected are the same object, even diagonally.
    /// </summary>
    /// <param name="pixels">The pixel data.</param>
    /// <param name="allowObjectsWithinObjects">If true, objects are allowed within objects (like an amoeba surrounding something), makes this method more inefficient. Can be set to false if all holes in an image
    /// are encapsulated completely (meaning empty space not associated with objects does not touch the border, and holes are found first and will be returned as segmentations).</param>
    /// <param name="fillHoles">If true, all holes will becomes object segmentations themselves. </param>
    /// <param name="excludeBorderObjects">If true, objects touching the edges of the image will be excluded from segmentations.</param>
    /// <param name="returnHoleSegmentation">If true, a hole segmentation will be created.</param>
    /// <param name="roi">Rectangle that represents the part of the image to be thesholded.</param>
    /// <param name="maxObjectCount">The maximum object limit. Output will be returned as soon as the limit is reached. If the max is
    /// reached this function will still return results, but the segmentations won't be complete</param>
    /// <returns>Collection of object segmentations keyed by its object id.</returns>
    public static Dictionary<int, ObjectSegmentation> ObjectSegmentationsFromBinaryMask(Pixels16 pixels, bool allowObjectsWithinObjects, bool fillHoles, bool excludeBorderObjects, 
      bool returnHoleSegmentation, Rect roi, int maxObjectCount)
    {
      if (pixels == null)
      {
        return null;
      }

      Stopwatch transformTime = new Stopwatch();
      Stopwatch loopTime = new Stopwatch();
      Stopwatch innerLoopTime = new Stopwatch();
      transformTime.Start();

      s_log.Debug("Starting _BinaryMaskToSegmentation");

      // Create a mask map where each one represents a run, and each 0 is what we aren't interested in
      AddNewRunParameters objectRunData = new AddNewRunParameters
                                                {
                                                  ConnectivityType = ObjectConnectivity.EightPoint,
                                                  PreviousRowRuns = new List<RunWithObjectNumber>(),
                                                  CurrentRowRuns = new List<RunWithObjectNumber>()
                                                };
      AddNewRunParameters holesRunData = new AddNewRunParameters
                                               {
                                                 ConnectivityType = ObjectConnectivity.FourPoint,
                                                 PreviousRowRuns = new List<RunWithObjectNumber>(),
                                                 CurrentRowRuns = new List<RunWithObjectNumber>()
                                               };

      Dictionary <int, IList<RunWithObjectNumber>> objectRunListByRow = new Dictionary<int, IList<RunWithObjectNumber>>();
      Dictionary<int, IList<RunWithObjectNumber>> holesListByRow = new Dictionary<int, IList<RunWithObjectNumber>>();

      s_log.Debug("Creating runs");
      loopTime.Start();

      // an object set represents a 2D image of object being represented by runs
      ObjectSet objectSet = new ObjectSet();
      ObjectSet holesSet = new ObjectSet();
      _CreateRunList(pixels, objectRunListByRow, holesListByRow, objectSet, objectRunData, holesSet, holesRunData, maxObjectCount);
      
      loopTime.Stop();
      s_log.Debug("Creating runs end");

      // The row dictionaries are passed crosswise: the holes-by-row map goes in as the first
      // (object) argument and the object-by-row map as the second, so inside the organizer the
      // names are swapped relative to their contents; keep the two in this order or object and
      // hole runs trade roles.
      _OrganizeNestedObjects(holesListByRow, objectRunListByRow, objectSet, holesSet, roi, allowObjectsWithinObjects);

      s_log.Debug("Run list to segmentation");
      Dictionary<int, ObjectSegmentation> objectSegmentation = new Dictionary<int, ObjectSegmentation>();
      _AddObjectsToSegmentation(objectSegmentation, false, objectSet, holesSet, excludeBorderObjects, roi, fillHoles);
      s_log.Debug("Run list to segmentation end");

      if (returnHoleSegmentation)
      {
        // With filled holes the hole runs are already inside the object shapes, so the hole set is
        // emptied and the hole pass adds nothing.
        if (fillHoles)
        {
          holesSet.ObjectList.Clear();
        }

        // A null hole set is accepted only because fillHoles never reaches that lookup when the
        // objects passed are holes with no HoleId set.
        _AddObjectsToSegmentation(objectSegmentation, true, holesSet, null, false, roi, fillHoles);
      }

      s_log.Debug("Ending _BinaryMaskToSegmentation x");

      transformTime.Stop();

      s_log.DebugFormat("Total transform time: {0}", transformTime.ElapsedMilliseconds);
      s_log.DebugFormat("Total loop time: {0}", loopTime.ElapsedMilliseconds);
      s_log.DebugFormat("Total inner time: {0}", innerLoopTime.ElapsedMilliseconds);

      return objectSegmentation;
    }

    private static void _MergeObjects(ObjectSet objects, int idToMaintain, int idToRemove)
    {
      objects.JoinObjects(idToMaintain, idToRemove);
    }
  }
}
