/*
 * Keeps a list of ties, guarded by a lock, where each tie pairs a parameter with a callback taking
 * Facets. UpdateWeakTies calls every stored callback with the changed facets, and ForEach passes
 * each tied parameter plus a caller-supplied parameter to an action. Both loops run under the
 * lock, so the callbacks do too. An InvalidOperationException in either loop, such as a callback
 * adding or removing ties mid-enumeration, is reported as irrecoverable and rethrown as
 * TransactionFailedException.
 */
using System;
using System.Collections.Generic;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Parameters
{
  internal class WeakTies
  {
    private readonly object _tieListLock = new object();
    /// <summary>
    /// Created on the first Add. While it is null, Count returns 0 and Remove, Clear, ForEach and
    /// UpdateWeakTies return at once.
    /// </summary>
    private List<WeakTie> _weakTies;

    public int Count
    {
      get
      {
        if (_weakTies != null)
        {
          return _weakTies.Count;
        }
        return 0;
      }
    }

    public void Add(ParameterBase parameter, Action<Facets> dependentDelegate)
    {
      lock (_tieListLock)
      {
        if (_weakTies == null)
        {
          _weakTies = new List<WeakTie>();
        }
        var newWeakTie = new WeakTie(parameter, dependentDelegate);
        _weakTies.Add(newWeakTie);
      }
    }

    public void Remove(ParameterBase parameter)
    {
      lock (_tieListLock)
      {
        if (_weakTies == null)
        {
          return;
        }
        // Removes every tie matching by ==, so a parameter added twice and removed once leaves no
        // tie.
        _weakTies.RemoveAll(tie => tie.TiedParameter == parameter);
      }
    }

    public void Clear()
    {
      lock (_tieListLock)
      {
        if (_weakTies == null)
        {
          return;
        }
        _weakTies.Clear();
      }
    }

    public void ForEach(Action<ParameterBase, ParameterBase> action, ParameterBase inputParameter)
    {
      try
      {
        lock (_tieListLock)
        {
          if (_weakTies == null)
          {
            return;
          }
          foreach (var t in _weakTies)
          {
            action(t.TiedParameter, inputParameter);
          }
        }
      }
      catch (InvalidOperationException e)
      {
        ComponentManager.ExceptionReporter.HandleException(e, ExceptionStatus.Irrecoverable);
        throw new TransactionFailedException("dependency callbacks should not add or remove a dependency on the parameter they are depending on", e);
      }
    }

    public void UpdateWeakTies(Facets changedFacets)
    {
      try
      {
        lock (_tieListLock)
        {
          if (_weakTies == null)
          {
            return;
          }
          foreach (var tie in _weakTies)
          {
            tie.RecalculateFunction(changedFacets);
          }
        }
      }
      catch (InvalidOperationException e)
      {
        ComponentManager.ExceptionReporter.HandleException(e, ExceptionStatus.Irrecoverable);
        throw new TransactionFailedException("dependency callbacks should not add or remove a dependency on the parameter they are depending on", e);
      }
    }

    /// <summary>
    /// Holds ordinary references to both members, so a tie keeps its parameter and callback
    /// reachable until it is removed or cleared.
    /// </summary>
    private class WeakTie
    {
      private readonly ParameterBase _tiedParameter;
      private readonly Action<Facets> _recalculateFunction;

      public WeakTie(ParameterBase tiedParameter, Action<Facets> recalculateFunction)
      {
        // A null argument throws ArgumentNullException, so Add stores no partial tie, though it
        // may already have created the empty list.
        if (tiedParameter == null)
        {
          throw new ArgumentNullException("tiedParameter");
        }
        if (recalculateFunction == null)
        {
          throw new ArgumentNullException("recalculateFunction");
        }
        _tiedParameter = tiedParameter;
        _recalculateFunction = recalculateFunction;
      }

      public ParameterBase TiedParameter
      {
        get { return _tiedParameter; }
      }

      public Action<Facets> RecalculateFunction
      {
        get { return _recalculateFunction; }
      }
    }
  }
}
