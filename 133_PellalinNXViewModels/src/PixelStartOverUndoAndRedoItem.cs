/*
 * Represents a start-over of the drawn regions as one undo step: Redo clears every region of the
 * grid display, and Undo replays the items collected through AddUndoState. Nothing is stored for
 * redo, since clearing needs no state.
 */
using System;
using System.Collections.Generic;
using BelleRo.Utilities;

namespace Pellalin.NX.ViewModels
{
  /// <summary>
  /// This is class is for Implementing The IUndoAndRedoItem interface for StartOver case only
  /// </summary>
  class PixelStartOverUndoAndRedoItem : IUndoAndRedoItem
  {
    //*********************************************************************
    // Constructor
    //*********************************************************************
    public PixelStartOverUndoAndRedoItem(WellGridDisplayViewModel gridDisplay)
    {
      if (gridDisplay == null)
      {
        throw new ArgumentNullException("gridDisplay",
                                        "The gridDisplay can't be null");
      }
      _gridDisplay = gridDisplay;
      _undoItems = new List<IUndoAndRedoItem>();
    }

    #region IUndoAndRedoItem Members

    //*********************************************************************
    // Method: Undo
    //*********************************************************************
    public void Undo()
    {
      // Undo of this step calls Redo on each stored item, newest first, reversing the order in
      // which they were added.
      for (int i = _undoItems.Count - 1; i > -1; i--)
      {
        _undoItems[i].Redo();
      }
    }

    //*********************************************************************
    // Method: Redo
    //*********************************************************************
    public void Redo()
    {
      _gridDisplay.RegionManager.ClearAllRegions();
    }

    //*********************************************************************
    // Method: AddUndoState
    //*********************************************************************
    public void AddUndoState(object undoState)
    {
      // Any object that does not implement IUndoAndRedoItem, not only null, is rejected with
      // ArgumentNullException.
      IUndoAndRedoItem currentState = undoState as IUndoAndRedoItem;
      if (currentState == null)
      {
        throw new ArgumentNullException("undoState", "The undo state should not be null.");
      }
      _undoItems.Add(currentState);
    }

    //*********************************************************************
    // Method: AddRedoState
    //*********************************************************************
    public void AddRedoState(object redoState)
    {
      // do nothing
    }
    //*********************************************************************
    // Property: SequenceNumber
    //*********************************************************************
    public int SequenceNumber { get; set; }

    #endregion
    #region Fields
    private readonly WellGridDisplayViewModel _gridDisplay;
    /// <summary>
    /// These are the stored steps in the order they were added; Undo walks them backwards.
    /// </summary>
    private readonly IList<IUndoAndRedoItem> _undoItems;
    #endregion
  }
}
