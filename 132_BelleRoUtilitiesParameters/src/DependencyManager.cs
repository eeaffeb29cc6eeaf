namespace BelleRo.Utilities.Parameters
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using BelleRo.Utilities.BaseTypes;

  /// <summary>
  /// Keeps both ends of every dependency link in step under one lock shared by all items of type T.
  /// </summary>
  internal static class DependencyManager<T> where T : class, IDependencySource<T>, IDependencyTarget<T>
  {
    private static readonly object s_lock = new object();

    /// <summary>
    /// Method returns the dependents as a T enumerable instead of
    /// IParameterDependency enumerable.
    /// </summary>
    /// <param name="item">Item to assume to be a IParameterDependency and return
    /// its dependents as a T enumerable instead of IParameterDependency enumerable.
    /// </param>
    /// <returns>Enumeration of dependents.</returns>
    internal static IEnumerable<T> GetDependencyTargets(IDependencySource<T> item)
    {
      IEnumerable<IDependencyTarget<T>> targets =
          item.DependencyTargets;

      if (targets == null)
      {
        return null;
      }

      // An empty list is reported as null, so callers only need a null check.
      if (targets.FirstOrDefault() != null)
      {
        return targets.Cast<T>();
      }

      return null;
    }

    /// <summary>
    /// Method returns the subjects as a T enumerable instead of
    /// IParameterDependency enumerable.
    /// </summary>
    /// <param name="item">Item to assume to be a IParameterDependency and return
    /// its subjects as a T enumerable instead of IParameterDependency enumerable.
    /// </param>
    /// <returns>Enumeration of subjects.</returns>
    internal static IEnumerable<T> GetDependencySources(IDependencyTarget<T> item)
    {
      IEnumerable<IDependencySource<T>> subjects =
          item.DependencySources;

      if (subjects == null)
      {
        return null;
      }

      if (subjects.FirstOrDefault() != null)
      {
        return subjects.Cast<T>();
      }

      return null;
    }

    /// <summary>Adds dependency from the subject destination parameter.</summary>
    /// <param name="dependentItem">The item 'depending' on the subject.</param>
    /// <param name="subjectItem">The item.</param>
    public static void AddDependency(
        IDependencyTarget<T> dependentItem,
        IDependencySource<T> subjectItem)
    {
      // Self links are refused because a change notice would call back into the same item.
      if (ReferenceEquals(dependentItem, subjectItem))
      {
        throw new ArgumentException(
            "Cannot add a self dependency.");
      }

      lock (s_lock)
      {
        // (re)synchronize both ends of the references on the way back in case
        // anyone got it, then added it back in.
        subjectItem.AddDependent(dependentItem);
        dependentItem.AddDependencyOn(subjectItem);
      }
    }

    /// <summary>
    /// Removes all dependencies for the specified item, whether it be the
    /// subject or the dependent.
    /// </summary>
    /// <param name="item">The dependent item or the subject item to be removed.</param>
    public static void RemoveAllDependenciesFor(T item)
    {
      lock (s_lock)
      {
        // See if it's a subject at all.
        IDependencySource<T> subject = item;
        if (subject != null)
        {
          IEnumerable<IDependencyTarget<T>> targets = subject.DependencyTargets;

          // If it had any dependents, try to get rid of them.
          if (targets != null)
          {
            // Iterates over a reversed copy, because RemoveDependency changes the same list during
            // the loop.
            foreach (IDependencyTarget<T> dependent in targets.Reverse())
            {
              RemoveDependency(dependent, subject);
            }
          }
        }

        // See if it's a dependent at all.
        IDependencyTarget<T> dependent1 = item;
        if (dependent1 != null)
        {
          IEnumerable<IDependencySource<T>> dependents1 = dependent1.DependencySources;

          if (dependents1 != null)
          {
            // Same as above: the reversed copy keeps the loop valid while links are removed.
            foreach (IDependencySource<T> subject1 in dependents1.Reverse())
            {
              RemoveDependency(dependent1, subject1);
            }
          }
        }
      }
    }

    /// <summary>Removes the dependency for a subject.</summary>
    /// <param name="dependentItem">The dependent item.</param>
    /// <param name="subjectItem">The subject.</param>
    public static void RemoveDependency(
        IDependencyTarget<T> dependentItem,
        IDependencySource<T> subjectItem)
    {
      if (ReferenceEquals(dependentItem, subjectItem))
      {
        throw new ArgumentException(
            "Cannot remove a self dependency.");
      }

      lock (s_lock)
      {
        subjectItem.RemoveDependent(dependentItem);
        dependentItem.RemoveDependencyOn(subjectItem);
      }
    }

    /// <summary>
    /// Notifies the dependents that the subject item has changed.
    /// </summary>
    /// <param name="subjectItem">The subject item to notify dependents about.</param>
    /// <param name="callback">The callback used to carry out notifications.</param>
    public static void NotifyDependents(
        T subjectItem,
        DependencyManagerCallback<T> callback)
    {
      if (subjectItem == null)
      {
        throw new ArgumentNullException("subjectItem");
      }

      if (callback == null)
      {
        throw new ArgumentNullException("callback");
      }

      IEnumerable<T> dependents =
          GetDependencyTargets(subjectItem);

      if (dependents == null)
      {
        return;
      }

      // Only guard the loop so no other thread can manipulate
      // the dependency list during the callbacks.
      try
      {
        // Callbacks run while the lock is held, so a callback that adds or removes a dependency on
        // the same list makes enumeration fail.
        lock (s_lock)
        {
          foreach (T value in dependents)
          {
            callback(value, subjectItem);
          }
        }
      }
      catch (InvalidOperationException ex)
      {
        ComponentManager.ExceptionReporter.
            HandleException(
                ex,
                ExceptionStatus.NonSpecific);

        // Promote exception that lock is taken into a Parameter transaction
        // failure.  This is a programming error
        throw new TransactionFailedException(
            "dependency callbacks should not add or remove " +
            "a dependency on the parameter they are depending on",
            ex);
      }
    }

    /// <summary>
    /// Notifies the subjects that the dependent item has changed.  Though included,
    /// this method is as important as notifying the dependents.
    /// </summary>
    /// <param name="dependentItem">Dependent item to notify subjects
    /// have changed.</param>
    /// <param name="callback">The callback used for this notification.</param>
    public static void NotifySubjects(
        T dependentItem,
        DependencyManagerCallback<T> callback)
    {
      if (dependentItem == null)
      {
        throw new ArgumentNullException("dependentItem");
      }

      if (callback == null)
      {
        throw new ArgumentNullException("callback");
      }

      IEnumerable<T> subjects =
          GetDependencySources(dependentItem);

      if (subjects == null)
      {
        return;
      }

      // Like the dependent notices, this loop runs under the lock.
      lock (s_lock)
      {
        foreach (T value in subjects)
        {
          callback(dependentItem, value);
        }
      }
    }
  }
}
