/*
 * Holds a named set of device parameters keyed by parameter name, and keeps every constructed
 * suite in a static registry keyed by its unique ID so GetSuite can find it from anywhere.
 * Constructing a suite registers it, Dispose removes its ID from the registry, and ClearAll
 * empties the registry. Between those points, parameters can be added, replaced, removed, looked
 * up and enumerated. ToXml writes the suite as one XML element with each parameter's own XML
 * inside it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using BelleRo.Utilities.BaseTypes;
using static BelleRo.Utilities.ExceptionReporter;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Hardware
{
  #region DeviceParameterCollection

  public class DeviceParameterSuite : IDisposable
  {
    #region Data members

    /// <summary>
    /// Shared by all instances; each entry maps a UniqueID to the suite most recently constructed
    /// with that ID.
    /// </summary>
    static readonly Dictionary<int, DeviceParameterSuite> s_allParameterSuites
        = new Dictionary<int, DeviceParameterSuite>();
    readonly Dictionary<string, IDeviceParameter> _parameters;
    private bool _alreadyDisposed;

    #endregion

    public int UniqueID { get; protected set; }
    public string Name { get; protected set; }

    #region Constructor
    
    /// <summary>
    /// Registration is the last step, so a constructor that throws (null name, or two items with
    /// the same Name, which makes Dictionary.Add throw ArgumentException) leaves the registry
    /// unchanged. A new suite with an ID already in use replaces the earlier entry rather than
    /// failing.
    /// </summary>
    public DeviceParameterSuite(string name, int uniqueID, params IDeviceParameter[] items)
    {
      if (name == null)
        throw new ArgumentNullException("name");
      
      Name = name;

      _parameters = new Dictionary<string, IDeviceParameter>();
      // populate the dictionary with all the parameters
      foreach (IDeviceParameter item in items)
      {
        _parameters.Add(item.Name, item);
      }
      UniqueID = uniqueID;
      // add this parameter collection to the static list of all collections (this is used for get suite)
      s_allParameterSuites[uniqueID] = this;
    }
    #endregion

    #region Public API

    public static DeviceParameterSuite GetSuite(int deviceId)
    {
      DeviceParameterSuite parameterSuite = null;
      try
      {
        // TryGetValue does not throw for a missing key: an unknown deviceId leaves parameterSuite
        // null, and null is what the caller gets.
        s_allParameterSuites.TryGetValue(deviceId, out parameterSuite);
      }
      catch (KeyNotFoundException ex)
      {
        Reporter.HandleException(ex, ExceptionStatus.Error);
      }
      return parameterSuite;
    }

    public static void ClearAll()
    {
      s_allParameterSuites.Clear();
    }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static int TotalNumber
    {
      get
      {
        return s_allParameterSuites.Count;
      }
    }

    /// <summary>
    /// Returns its argument, so a caller can create, add and keep a parameter in one expression.
    /// </summary>
    public IDeviceParameter Add(IDeviceParameter newParameter)
    {
      if (newParameter == null) throw new ArgumentNullException("newParameter");
      try
      {
        _parameters.Add(newParameter.Name, newParameter);
      }
      catch (ArgumentException ex)
      {
        // On a duplicate name the existing parameter stays in place; the dictionary's exception is
        // reported as a warning and then rethrown inside a new ArgumentException that names both
        // the parameter and this suite.
        string msg = String.Format(CultureInfo.InvariantCulture,
            "Parameter '{0}' already exists in parameter collection '{1}'", newParameter.Name, Name);

        Reporter.HandleException(ex, ExceptionStatus.Warning);
        throw new ArgumentException(msg, ex);
      }
      return newParameter;
    }

    public virtual void Clear()
    {
      _parameters.Clear();
    }

    public virtual bool ContainsKey(string name)
    {
      return _parameters.ContainsKey(name);
    }

    public virtual bool Remove(string name)
    {
      IDeviceParameter value;
      // Returns true only when the name was present, for example false on a second Remove of the
      // same name.
      if (_parameters.TryGetValue(name, out value))
      {
        _parameters.Remove(name);
        return true;
      }
      return false;
    }

    public virtual int Count
    {
      get
      {
        return _parameters.Count;
      }
    }

    /// <summary>
    /// The getter throws KeyNotFoundException for an unknown name, while the setter adds the name
    /// if it is missing and overwrites it otherwise.
    /// </summary>
    public virtual IDeviceParameter this[string name]
    {
      get
      {
        return _parameters[name];
      }
      set
      {
        IDeviceParameter existingParam;
        _parameters.TryGetValue(name, out existingParam);

        _parameters[name] = value;
      }
    }

    public virtual bool TryGetValue(string name, out IDeviceParameter value)
    {
      return _parameters.TryGetValue(name, out value);
    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the first call has an effect. The registry entry is removed by UniqueID alone,
    /// whichever suite is currently stored under that ID.
    /// </summary>
    protected virtual void Dispose(Boolean isDisposing)
    {
      if (_alreadyDisposed) return;
      if (isDisposing)
      {
        // remove this parameter collection from the list of all collections
        s_allParameterSuites.Remove(UniqueID);
      }
      _alreadyDisposed = true;
    }
    #endregion

    #region ToXml

    /// <summary>
    /// Parameters are written in the dictionary's enumeration order, inside an element named
    /// deviceParameterCollection with name, uniqueId and itemType="collection" attributes.
    /// </summary>
    public void ToXml(XmlWriter xmlWriter)
    {
      _ToXmlPrologue(xmlWriter);
      foreach (IDeviceParameter deviceParameter in _parameters.Values)
      {
        deviceParameter.ToXml(xmlWriter);
      }

      _ToXmlEpilogue(xmlWriter);
    }

    void _ToXmlPrologue(XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("deviceParameterCollection");
      xmlWriter.WriteAttributeString("name", Name);
      xmlWriter.WriteAttributeString("uniqueId", UniqueID.ToString(CultureInfo.InvariantCulture));
      xmlWriter.WriteAttributeString("itemType", "collection");
    }

    static void _ToXmlEpilogue(XmlWriter xmlWriter)
    {
      xmlWriter.WriteEndElement();
    }
    #endregion

    #region Enumerator

    public IEnumerator<IDeviceParameter> GetEnumerator()
    {
      return new DeviceParameterCollectionEnumerator(this);
    }

    /// <summary>
    /// Wraps the dictionary's own enumerator, so changing the suite's parameters during enumeration
    /// makes MoveNext throw InvalidOperationException, as Dictionary enumerators do.
    /// </summary>
    class DeviceParameterCollectionEnumerator : IEnumerator<IDeviceParameter>
    {
      readonly IEnumerator<KeyValuePair<string, IDeviceParameter>> _innerEnumerator;
      private bool _alreadyDisposed;
      
      internal DeviceParameterCollectionEnumerator(DeviceParameterSuite parent)
      {
        _innerEnumerator = parent._parameters.GetEnumerator();
      }

      public IDeviceParameter Current
      {
        get { return _innerEnumerator.Current.Value; }
      }

      #region IDisposable Members

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(Boolean isDisposing)
      {
        if (_alreadyDisposed) return;
        if (isDisposing && _innerEnumerator != null)
        {
          _innerEnumerator.Dispose();
        }
        _alreadyDisposed = true;
      }
      #endregion

      #region IEnumerator Members

      object System.Collections.IEnumerator.Current
      {
        // Unlike the generic Current, the non-generic Current returns the whole KeyValuePair, name
        // included, not just the parameter.
        get { return _innerEnumerator.Current; }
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
  #endregion
}
