/*
 * Records in static state, shared by all callers, which facets of which parameters were touched,
 * then replays them in one commit. AddToVisitList records a parameter and facet with a modified
 * flag, HasBeenVisited checks a facet, and NotifyAllItems calls ForceFinalizePropertyChange for
 * each facet of each modified parameter and then empties the list. During that replay, adding,
 * clearing or starting another commit throws TransactionFailedException.
 */
using System;
using System.Collections.Generic;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Parameters {
  internal static class VisitList {
    private static readonly Dictionary<ParameterBase, VisitListItem> s_visitedItems = new Dictionary<ParameterBase, VisitListItem>();
    /// <summary>
    /// True only while NotifyAllItems replays, and each of the three mutating entry points checks
    /// it first.
    /// </summary>
    private static bool s_inCommit;

    private class VisitListItem {
      /// <summary>
      /// Each facet is stored at most once, in first-recorded order, which is the order in which
      /// its notifications are replayed.
      /// </summary>
      private readonly List<Facets> _markedFacets;

      public VisitListItem(Facets type, bool isModified) {
        _markedFacets = new List<Facets> { type };
        IsModified = isModified;
      }

      public IEnumerable<Facets> Facets => _markedFacets;

      public bool IsModified { get; private set; }

      public void AddFacet(Facets newFacet, bool isModified) {
        if(!_markedFacets.Contains(newFacet)) {
          _markedFacets.Add(newFacet);
        }
        // The modified state is sticky: once any recording passes true, later recordings with
        // false do not reset it.
        if(isModified) {
          IsModified = true;
        }
      }

      public bool IsFacetPresent(Facets type) {
        return _markedFacets.Contains(type);
      }
    }

    public static bool IsNotInCommitMode => !s_inCommit;

    public static bool IsEmpty => s_visitedItems.Count == 0;

    public static void AddToVisitList(ParameterBase parameter, Facets type, bool isModified) {
      if(s_inCommit) {
        throw new TransactionFailedException("SetValue cannot be called directly as a result of a Parameter's PropertyChanged Event, parameter " +
                                            parameter.ID);
      }

      VisitListItem item;
      if(!s_visitedItems.TryGetValue(parameter, out item)) {
        item = new VisitListItem(type, isModified);
        s_visitedItems[parameter] = item;
      } else {
        item.AddFacet(type, isModified);
      }
    }

    public static bool HasBeenVisited(ParameterBase parameter, Facets facet) {
      var returnValue = false;
      VisitListItem item;
      if(s_visitedItems.TryGetValue(parameter, out item)) {
        returnValue = item.IsFacetPresent(facet);
      }
      return returnValue;
    }

    public static void Clear() {
      if(s_inCommit) {
        throw new TransactionFailedException("SetValue cannot be called directly as a result of a Parameter's PropertyChanged Event");
      }
      s_visitedItems.Clear();
    }

    public static void NotifyAllItems() {
      if(s_inCommit) {
        throw new TransactionFailedException("SetValue cannot be called directly as a result of a Parameter's PropertyChanged Event");
      }

      s_inCommit = true;
      try {
        foreach(var item in s_visitedItems) {
          foreach(var facet in item.Value.Facets) {
            // A parameter never recorded as modified gets no notifications at all, even if it has
            // facets recorded.
            if(item.Value.IsModified) {
              var parameter = item.Key;
              var facet1 = facet;
              parameter.ForceFinalizePropertyChange(facet1);
            }
          }
        }
      } finally {
        // The flag is reset before Clear, which would throw otherwise, and the list is emptied
        // even when a notification throws.
        s_inCommit = false;
        Clear();
      }
    }
  }
}
