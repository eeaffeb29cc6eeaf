namespace BelleRo.Utilities.Parameters
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Globalization;
  using System.IO;
  using System.Security;

  using System.Xml;
  using System.Xml.Linq;
  using System.Xml.Schema;

  using BelleRo.Utilities.BaseTypes;

  /// <summary>
  /// Holds a reference of all Collections.
  /// </summary>
  public class ParameterSuiteRegistry<TKey>
  {
    private readonly Dictionary<TKey, ParameterSuite> _registry =
      new Dictionary<TKey, ParameterSuite>();
    
    /// <summary>
    /// Adds a new entry to the registry.
    /// </summary>
    /// <param name="collection">The collection to add.</param>
    /// <param name="key">The key to associate with that collection.</param>
    /// <returns>The ParameterCollection added (and stored).</returns>
    public ParameterSuite Register(
        ParameterSuite collection,
        TKey key)
    {
      if (collection == null)
      {
        throw new ArgumentNullException("collection");
      }

      try
      {
        // Dictionary.Add throws on a duplicate key; that error becomes one that names the suite
        // ID.
        _registry.Add(key, collection);
      }
      catch (ArgumentException ex)
      {
        string message = string.Format(
            CultureInfo.InvariantCulture,
            "Suite '{0}' already exists in registry",
            collection.ID);

        ComponentManager.ExceptionReporter.
            HandleException(
                ex,
                ExceptionStatus.NonSpecific);

        throw new ArgumentException(
            message,
            ex);
      }

      return collection;
    }

    /// <summary>
    /// Parameter collection look up by key.
    /// </summary>
    /// <param name="key">key value to search the registry for.</param>
    /// <param name="value">if found, the parameter to set.</param>
    /// <returns>True if found. False if not.</returns>
    public bool TryGetValue(
        TKey key,
        out ParameterSuite value)
    {
      return _registry.TryGetValue(key, out value);
    }

    /// <summary>
    /// The number of keys currently used in the suites dictionary.
    /// </summary>
    public int Count
    {
      get
      {
        return _registry.Count;
      }
    }

    /// <summary>
    /// Deletes a key/parameter suite pair from the registry.
    /// </summary>
    /// <param name="key">Key to remove from the registry.</param>
    /// <returns>True if key was found. False if not.</returns>
    public bool Remove(TKey key)
    {
      return _registry.Remove(key);
    }

    /// <summary>
    /// Clears the registry.
    /// </summary>
    public void ClearRegistry()
    {
      _registry.Clear();
    }

    /// <summary>
    /// Saves all registered suites to the specified file.
    /// </summary>
    /// <param name="fileName">The file to write.</param>
    public void SaveToFile(string fileName)
    {
      try
      {
        using (
            FileStream fs =
                new FileStream(
              fileName,
              FileMode.OpenOrCreate,
              FileAccess.Write,
              FileShare.None))
        {
          // Wipe out any previous contents
          fs.SetLength(0);

          XmlWriterSettings settings =
              new XmlWriterSettings
              {
                Indent = true,
              };

          XmlWriter xmlWriter =
              XmlWriter.Create(
                  fs,
                  settings);

          if (xmlWriter == null)
          {
            throw new IOException("ParameterSuite save could not create an XmlWriter");
          }

          xmlWriter.WriteStartDocument();

          // The root id "configuration" must match the check in LoadFromFile, or the saved file
          // cannot be loaded again.
          xmlWriter.WriteStartElement("parameterItem");
          xmlWriter.WriteAttributeString("id", "configuration");
          xmlWriter.WriteAttributeString("itemType", "collection");

          // Suites are written in dictionary order; on load they are matched by id, so order does
          // not matter.
          foreach (ParameterSuite suite in _registry.Values)
          {
            suite.ToXml(xmlWriter);
          }

          xmlWriter.WriteEndElement();

          xmlWriter.WriteEndDocument();

          xmlWriter.Close();

          fs.Close();
        }
      }
      catch (IOException ex)
      {
        ComponentManager.ExceptionReporter.
            HandleException(
                ex,
                ExceptionStatus.NonSpecific);

        // Each failure is reported, then raised again as IOException so callers only handle one
        // type; the inner exception is not attached.
        throw new IOException(
            "ParameterSuite save failed due to IOException");
      }
      catch (ArgumentException ex)
      {
        ComponentManager.ExceptionReporter.
            HandleException(
                ex,
                ExceptionStatus.NonSpecific);

        throw new IOException(
            "ParameterSuite save failed due to ArgumentException");
      }
      catch (SecurityException ex)
      {
        ComponentManager.ExceptionReporter.
            HandleException(
                ex,
                ExceptionStatus.NonSpecific);

        throw new IOException(
            "ParameterSuite save failed due to SecurityException");
      }
    }

    /// <summary>
    /// Loads the registered suites from the specified file.
    /// </summary>
    /// <param name="fileName">The file to read.</param>
    /// <exception cref="FileNotFoundException" />
    /// <exception cref="FileLoadException" />
    public void LoadFromFile(string fileName)
    {
      // The existence check happens before the read, so a file removed in between still fails
      // later, inside XElement.Load.
      if (!File.Exists(fileName))
      {
        throw new FileNotFoundException(
          "Parameter collection file does not exist", fileName);
      }

      try
      {
        XElement xmlElement = XElement.Load(fileName);

        XAttribute xmlAttribute = xmlElement.Attribute("id");

        if ((xmlAttribute == null) || ("configuration" != xmlAttribute.Value))
        {
          throw new FileFormatException(
            "The 'id' attribute is missing from the parameter collection.");
        }

        var parameterItemNodes = xmlElement.Elements("parameterItem");
        foreach (var parameterItemNode in parameterItemNodes)
        {
          xmlAttribute = parameterItemNode.Attribute("id");
          if (xmlAttribute == null)
          {
            throw new FileFormatException(
              "The 'id' attribute is missing from the parameter item.");
          }

          // The id text is converted to TKey with the type's converter, so non-string keys
          // such as integers or enums are supported.
          TKey key = (TKey)TypeDescriptor.GetConverter(typeof(TKey)).ConvertFromInvariantString(xmlAttribute.Value);
          ParameterSuite parameterSuite;
          // Items whose id is not registered are skipped silently, and registered suites missing
          // from the file keep their values.
          if (_registry.TryGetValue(key, out parameterSuite))
          {
            parameterSuite.FromXml(parameterItemNode);
          }
        }

        // Notices are sent only after every suite is loaded, so dependents see a complete set of
        // values.
        NotifyAllParameters();
      }
      catch (KeyNotFoundException ex)
      {
        ComponentManager.ExceptionReporter.
            HandleException(
                ex,
                ExceptionStatus.NonSpecific);

        throw new FileLoadException("ParameterSuite file could not be read", ex);
      }
      catch (ArgumentException ex)
      {
        ComponentManager.ExceptionReporter.
            HandleException(
                ex,
                ExceptionStatus.NonSpecific);

        throw new FileLoadException("ParameterSuite file could not be read", ex);
      }
      catch (FileFormatException ex)
      {
        ComponentManager.ExceptionReporter.
            HandleException(
                ex,
                ExceptionStatus.NonSpecific);

        throw new FileLoadException("ParameterSuite file could not be read", ex);
      }
    }

    public void NotifyAllParameters()
    {
      foreach (var kvp in _registry)
      {
        if(kvp.Value != null)
        {
          kvp.Value.BroadcastAllChangeNotifications();    
        }
      } 
    }

    #region IEnumerable<ParameterCollection> Members

    public IEnumerator<ParameterSuite> GetEnumerator()
    {
      // The enumerator yields only the suites, not the keys, and fails if the registry changes
      // while it is in use.
      return new ParameterCollectionEnumerator(this);
    }

    #endregion

    #region Nested type: ParameterCollectionEnumerator
    /// <summary>
    /// Enumerator class allowing encapsulation of the parameter collection
    /// enumerator.
    /// </summary>
    private class ParameterCollectionEnumerator : IEnumerator<ParameterSuite>
    {
      private readonly IEnumerator<KeyValuePair<TKey, ParameterSuite>>
          _innerEnumerator;

      private bool _alreadyDisposed;

      internal ParameterCollectionEnumerator(ParameterSuiteRegistry<TKey> parent)
      {
        _innerEnumerator = parent._registry.GetEnumerator();
      }

      #region IEnumerator<ParameterCollection> Members
      public ParameterSuite Current
      {
        get { return _innerEnumerator.Current.Value; }
      }
      #endregion

      #region IDisposable Members
      /// <summary>
      /// Release resources and prepare for garbage collection.
      /// </summary>
      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Disposes this object.
      /// </summary>
      /// <param name="isDisposing">True if user not system calling.</param>
      /// <remarks>If the user (not the system) is disposing of this
      /// resource, the managed resources should be disposed.  If it is
      /// the system, then do not dispose of the managed resources because
      /// they may be in use.</remarks>
      protected virtual void Dispose(bool isDisposing)
      {
        if (_alreadyDisposed)
        {
          return;
        }

        if (isDisposing)
        {
          // Dispose of managed objects since user initiated

          if (_innerEnumerator != null)
          {
            _innerEnumerator.Dispose();
          }
        }

        _alreadyDisposed = true;
      }
      #endregion

      #region IEnumerator Members

      object System.Collections.IEnumerator.Current
      {
        get
        {
          // The non-generic Current returns the whole key/value pair, not the suite that the
          // generic Current returns.
          return _innerEnumerator.Current;
        }
      }

      public bool MoveNext()
      {
        return _innerEnumerator.MoveNext();
      }

      public void Reset()
      {
        _innerEnumerator.Reset();
      }
      #endregion
    }
    #endregion
  }
}
