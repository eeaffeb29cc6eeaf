using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;

using BelleRo.CacheManager;
using BelleRo.FileEngine;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.ErrorHandling;

namespace BelleRo.ExperimentManager
{
  /// <summary>
  /// Base class that represents an experiment realized as directory of <see cref="Dataset"/>s described by an
  /// xml file, as well as directories containing magnified versions (thumbnails) of these datasets.
  /// Derived classes specify the type of the Datasets created for the experiment, and the calling context
  /// may further subclass this class to add functionality to its type hierarchy.
  /// </summary>
  [Scriptable]
  public abstract class ExperimentBase : IDisposable, INamedItem
  {
    #region Constants

    /// <summary>
    /// These defaults are both the version written to files and the highest major version that can
    /// be read.
    /// </summary>
    private const int DefaultMajorVersion = 1;
    private const int DefaultMinorVersion = 0;
    private const int DefaultReleaseVersion = 0;
    private const string _ExperimentElementName = "experiment";
    private const string _SummaryElementName = "summary";
    private const string _CatalogTag = "catalog";
    private const string _VersionAttributeName = "version";

    /// <summary>
    /// Relative to the experiment directory.
    /// </summary>
    private const string _ThumbnailSubdirectory = @"Cached Data\Thumbnails";

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    protected const string DatasetTag = "dataset";

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    protected const string DatasetNameAttribute = "id";

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    protected const string DatasetInfoFileNameAttribute = "infofile";
    #endregion Constants

    #region Fields

    private string _experimentFilePath;
    #endregion Fields

    #region Events
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public event EventHandler<ExperimentDatasetCollectionChangedEventArgs> ExperimentDatasetCollectionChanged;

    #endregion Events

    #region Properties

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    protected abstract Type DatasetType { get; }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification="Suppressed since we want to return a List to that this can be sorted.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
    public List<IDataset> Datasets
    {
      get { return _datasets; }
    }

    /// <summary>
    /// The name of the experiment, may not include path.
    /// </summary>
    public string Name { get; protected set; }

    /// <summary>
    /// The path to the the experiment's configuration XML file.
    /// </summary>
    /// 
    [ScriptableAttribute]
    public string FullPath
    {
      get
      {
        // Empty until a path has been loaded or assigned.
        return _experimentFilePath ?? string.Empty;
      }

      protected set
      {
        // Stored as a full path, so later Path.GetDirectoryName calls work on an absolute
        // location. Path.GetFullPath throws on null or an invalid path.
        _experimentFilePath = Path.GetFullPath(value);
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public int DatasetCount { get { return Datasets.Count; } }

    /// <summary>
    /// The major version field used in reading and writing experiment files.
    /// </summary>
    protected int MajorVersion { get; set; }

    /// <summary>
    /// The minor version field used in reading and writing experiment files.
    /// </summary>
    protected int MinorVersion { get; set; }

    /// <summary>
    /// The release version field used in reading and writing experiment files.  
    /// </summary>
    protected int ReleaseVersion { get; set; }
    #endregion Properties

    #region Constructors

    /// <summary>
    /// generates the next available name in the experiments directory that begins with the value of <paramref name="experimentNamePrefix"/>.
    /// </summary>
    /// <param name="experimentsBaseDirectory">Is the directory.</param>
    /// <param name="experimentNamePrefix">
    /// The required prefix that all experiment names must have. The method is called with this name without a number,
    /// the method then determines what number is available for usage (i.e. an un-existing directory with this name).
    /// The numbers begin at 0 (no number) and continue by incrementing sequentially upward until  an unused number is
    /// determined.
    /// </param>
    /// <returns>
    /// The path of experiment to be created next within the path in <c>experimentsBaseDirectory</c>
    /// </returns>
    protected static string GenerateNextExperimentFilePath(string experimentsBaseDirectory, string experimentNamePrefix)
    {
      return ExperimentBase.GenerateNextExperimentFilePath(experimentsBaseDirectory, experimentNamePrefix, null);
    }

    protected delegate string ExperimentPathProvider(string experimentsDirectory, string experimentName);

    protected static string GenerateNextExperimentFilePath(
      string experimentsBaseDirectory, string experimentNamePrefix, ExperimentPathProvider getExperimentPath)
    {
      string[] foundDirs;
      try
      {
        // The pattern matches every top-level directory whose name starts with the prefix. Names
        // containing the prefix elsewhere are not matched.
        foundDirs = Directory.GetDirectories(experimentsBaseDirectory, experimentNamePrefix + "*", SearchOption.TopDirectoryOnly);
      }
      catch (ArgumentException e) // see MSDN references for Directory.GetDirectories()
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unknown);
        // On any listing failure the listing is replaced by the single name prefix + "0", for
        // example "Exp0". Name generation then continues without disk information instead of
        // failing.
        foundDirs = new[] { experimentNamePrefix + "0" };
      }
      catch (PathTooLongException e) // see MSDN references for Directory.GetDirectories()
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unknown);
        foundDirs = new[] { experimentNamePrefix + "0" };
      }
      catch (IOException e) // see MSDN references for Directory.GetDirectories()
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unknown);
        foundDirs = new[] { experimentNamePrefix + "0" };
      }
      catch (UnauthorizedAccessException e) // see MSDN references for Directory.GetDirectories()
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unknown);
        foundDirs = new[] { experimentNamePrefix + "0" };
      }

      var experimentDirectoryNames = from directoryPath in foundDirs
                                     select Path.GetFileName(directoryPath);

      string experimentName = FileUtilities.FindUnusedFileName(experimentDirectoryNames, experimentNamePrefix, ExceptionReporter.Reporter);
      if (getExperimentPath == null)
      {
        // A null provider falls back to the default layout <base>\<name>\<experiment file name>.
        getExperimentPath = _GetExperimentPath;
      }
      return getExperimentPath(experimentsBaseDirectory, experimentName);
    }

    // collection that associates a key with a value, usually used to ensure names are unique
    protected IDictionary<string, string> Catalog { get; private set; }

    protected ExperimentBase()
    {
      MajorVersion = DefaultMajorVersion;
      MinorVersion = DefaultMinorVersion;
      ReleaseVersion = DefaultReleaseVersion;
    }
    #endregion Constructors

    #region Methods

    /// <summary>
    /// For example, base "C:\Exps" and name "Exp3" give "C:\Exps\Exp3\" followed by
    /// UserStrings.ExperimentFileName.
    /// </summary>
    private static string _GetExperimentPath(string experimentsDirectory, string experimentName)
    {
      string experimentDirectory = Path.Combine(experimentsDirectory, experimentName);
      return Path.Combine(experimentDirectory, UserStrings.ExperimentFileName);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification="This list is to be kept sorted before usage, and a collection cannot be.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="This returns a new list, and thus should not be a property.")]
    public List<string> GetDatasetNameList()
    {
      // Returns a new list on each call. Changing it does not affect the experiment.
      return ((from dataset in Datasets
               select dataset.Name)).ToList();
    }

    /// <summary>
    /// Deletes an experiment (i.e. an experiment represented as an xml file).
    /// </summary>
    /// <param name="path">The path to the xml file - called path to match our naming conventions.</param>
    /// <exception cref="ArgumentNullException">
    /// When <paramref name="path"/> is null or empty.
    /// </exception>
    /// <exception cref="FileWriteException">
    /// When an operation for deleting the directory containing the experiment fails.
    /// </exception>
    public static void DeleteExperimentFile(string path)
    {
      if (string.IsNullOrEmpty(path))
        throw new ArgumentNullException("path");

      Exception exception = null;
      try
      {
        string directory = Path.GetDirectoryName(path);
        // The whole directory holding the experiment file is deleted recursively, including every
        // other file in it.
        Directory.Delete(directory, true);
      } catch (DirectoryNotFoundException exp)
      {
        exception = exp;
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exception, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
      } catch (PathTooLongException exp)
      {
        exception = exp;
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exception, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
      } catch (IOException exp)
      {
        exception = exp;
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exception, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
      } catch (UnauthorizedAccessException exp)
      {
        exception = exp;
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exception, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
      }

      // All four failure types are reported first and then surface as one FileWriteException with
      // the original as inner exception.
      if (exception != null)
        throw new FileWriteException("Error deleting experiment data from disk", exception);
    }

    #endregion Methods
    #region construction/serialization methods

    // list that contains all of the currently loaded Datasets

    private readonly List<IDataset> _datasets = new List<IDataset>();

    // locking object to make this object threadsafe when manipulating CurrentDatasets
    private readonly object _lockDataset = new object();

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool isDisposing)
    {
      // Repeated Dispose calls are no-ops after the first.
      if (_alreadyDisposed)
        return;
      if (isDisposing)
      {
        // all managed objects should get disposed
        _RemoveAllDatasets();
      }
      _alreadyDisposed = true;
    }

    /// <summary>
    /// Call this to add a <see cref="IDataset"/> to the currently loaded experiment's list of <see cref="IDataset"/>s.
    /// </summary>
    /// <param name="index">the index in the <see cref="IDataset"/> list to add a new element</param>
    /// <param name="dataset">the new <see cref="IDataset"/> to be added</param>
    private void _AddDatasetToDatasetList(int index, IDataset dataset)
    {
      lock (_lockDataset)
      {
        // OnDatasetListChanged runs after the lock is released here. When the caller itself holds
        // the lock, as AddDataset does, overrides still run while the lock is held.
        Datasets.Insert(index, dataset);
      }
      OnDatasetListChanged();
    }

    /// <summary>
    /// Call this to remove a <see cref="IDataset"/> from the currently loaded experiment's list of
    /// <see cref="IDataset"/>s.
    /// </summary>
    /// <param name="dataset">the <see cref="IDataset"/> to be removed</param>
    /// <returns>true on success, false if not in list or fail</returns>
    private bool _RemoveDatasetFromDatasetList(IDataset dataset)
    {
      bool wasRemoved;
      lock (_lockDataset)
      {
        // Remove uses Equals and takes out only the first matching entry.
        wasRemoved = Datasets.Remove(dataset);
      }
      // The change hook runs only when an item was actually removed.
      if (wasRemoved)
        OnDatasetListChanged();
      return wasRemoved;
    }

    #region Events
    /// <summary>
    /// Should be called by <see cref="ExperimentBase"/> subclasses when the <see cref="Datasets"/> list has changed:
    /// Datasets are added, removed, moved to a new location in the list, or when the ordering of the Datasets is
    /// otherwise changed.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    protected virtual void OnDatasetListChanged()
    {
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
    private void _RaiseExperimentDatasetCollectionChangedEvent(ExperimentDatasetCollectionChangedEventArgs args)
    {
      // The delegate is copied to a local so an unsubscribe on another thread between the null
      // check and the call cannot cause a null invocation.
      EventHandler<ExperimentDatasetCollectionChangedEventArgs> handlers = ExperimentDatasetCollectionChanged;
      if (handlers != null)
      {
        handlers(this, args);
      }
    }
    #endregion
    /// <summary>
    /// Call this method to determine if a given string is name of an existing <see cref="IDataset"/> in
    /// this experiment.
    /// </summary>
    /// <param name="name">the name of the <see cref="IDataset"/> to find (exact match)</param>
    /// <returns>true if in the list of <see cref="IDataset"/>s, false otherwise (to include invalid strings)</returns>
    private bool _DoesNameExist(string name)
    {
      bool doesExist;
      lock (_lockDataset)
      {
        doesExist = Datasets.Any(dataset => dataset.Name == name);
      }
      return doesExist;
    }
    #endregion construction/serialization methods

    /////////////////////////////////////////////////////

    #region dataset/experiment management methods

    /// <summary>
    /// Call this method to add a new <see cref="IDataset"/> to the end of the current <see cref="ExperimentBase"/>'s
    /// <see cref="IDataset"/> list. This method will perform the proper <see cref="IDataset"/> addition validation on
    /// the new <see cref="IDataset"/>
    /// and update both the <see cref="IDataset"/> list and the experiment Xml file based on the new <see cref="IDataset"/>.
    /// </summary>
    /// <param name="dataset">the object reference for the new <see cref="IDataset"/></param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    public void AddDataset(IDataset dataset)
    {
      // Passing the current count appends at the end.
      AddDataset(DatasetCount, dataset);
    }

    /// <summary>
    /// Call this method to add a new <see cref="IDataset"/> to some arbitrary place in the current
    /// <see cref="ExperimentBase"/>'s <see cref="IDataset"/> list. This method will perform the proper
    /// <see cref="IDataset"/> addition validation on the new <see cref="IDataset"/> and update both
    /// the <see cref="IDataset"/> list and the experiment Xml file based on the new <see cref="IDataset"/>.
    /// </summary>
    /// <param name="index">
    /// an integer index that says where the new dataset should be put, operation is not done is a value valid value is
    /// passed in where 0 &lt;= index &lt;= Count - 1
    /// </param>
    /// <param name="newDataset">the object reference for the newly minted <see cref="IDataset"/></param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public void AddDataset(int index, IDataset newDataset)
    {
      if (newDataset == null)
      {
        throw new ArgumentNullException("newDataset");
      }

      lock (_lockDataset)
      {
        // The name check, the range check and the insert all run under _lockDataset. No other
        // locked insert can slip in between the check and the insert. The lock is re-entrant, so
        // the nested locks in _DoesNameExist and _AddDatasetToDatasetList do not block.
        if (_DoesNameExist(newDataset.Name))
        {
          s_log.Warn("Tried to add a Dataset to the experiment with a name that already exists");
          throw new ArgumentException("Tried to add a Dataset to the experiment with a name that already exists");
        }
        // Index equal to Count is accepted and appends. The valid range is 0 to Count inclusive.
        if (index < 0 || index > Datasets.Count)
          throw new ArgumentException("index out of range");

        // add dataset to list
        _AddDatasetToDatasetList(index, newDataset);

        // save the experiment
        SaveToFile();
        // The event is raised only after the list update and the save have both succeeded. If
        // SaveToFile throws, the dataset stays in the list and no Add event is raised.
        _RaiseExperimentDatasetCollectionChangedEvent(new ExperimentDatasetCollectionChangedEventArgs(ExperimentDatasetCollectionChangedEventType.Add,
                                                                                                      newDataset, index));
      }
    }

    /// <summary>
    /// Call this method to load the <see cref="ExperimentBase"/> object with the data found from the experiment
    /// at the full file path spevified in the argument.
    /// </summary>
    /// <param name="filePath">the full path name of the experiment to be loaded</param>
    /// <exception cref="ExperimentManagerFailureException">If the experiment file cannot be loaded.</exception>
    protected void LoadFromFile(string filePath)
    {
      try
      {
        // FileLoadException and FileNotFoundException derive from IOException, so they must be
        // caught before it. All three are reported and rethrown as
        // ExperimentManagerFailureException.
        _LoadFromFile(filePath);
      }
      catch (FileLoadException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new ExperimentManagerFailureException(exp.Message, exp);
      }
      catch (FileNotFoundException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new ExperimentManagerFailureException(exp.Message, exp);
      }
      catch (IOException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new ExperimentManagerFailureException(exp.Message, exp);
      }
    }

    /// <summary>
    /// Call this method to load the <see cref="ExperimentBase"/> object with the data found from the experiment
    /// at the full file path spevified in the argument.
    /// </summary>
    /// <param name="filePath">the full path name of the experiment to be loaded</param>
    private void _LoadFromFile(string filePath)
    {
      // make sure the experiment xml file exists
      if (!File.Exists(filePath))
      {
        // The existence check runs before FullPath is assigned, so a missing file leaves any
        // previous path unchanged.
        throw new FileNotFoundException("Experiment configuration file does not exist", filePath);
      }
      // if it exists, stash the path to this experiment file
      FullPath = filePath;
      try
      {
        // DTDs are prohibited and no resolver is set, so no external entities or documents are
        // fetched while reading.
        var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
        using (XmlReader reader = XmlReader.Create(FullPath, readerSettings))
        {
          XElement xmlDataset = XElement.Load(reader);
          _LoadFromXml(Path.GetDirectoryName(FullPath), xmlDataset);
        }
      }
      catch (FileFormatException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        // A FileLoadException thrown from a catch block is not caught by the sibling IOException
        // clause below, even though it derives from IOException. It reaches LoadFromFile, which
        // wraps it in ExperimentManagerFailureException.
        throw new FileLoadException(exp.Message, exp);
      }
      catch (XmlException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new FileLoadException("Experiment file could not be read", exp);
      }
      catch (IOException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new IOException("Experiment file could not be opened", exp);
      }
      // Reset is raised only after a complete load. Any exception above skips it.
      _RaiseExperimentDatasetCollectionChangedEvent(new ExperimentDatasetCollectionChangedEventArgs(ExperimentDatasetCollectionChangedEventType.Reset, null, 0));
    }

    /// <summary>
    /// Call this method to load the <see cref="ExperimentBase"/> object with the data found from the experiment
    /// at the full file path spevified in the argument.
    /// </summary>
    /// <param name="baseDirectory">the path to the directory that contains the xml file to be loaded</param>
    /// <param name="experimentData">the XML data that is to be loaded into the current <see cref="ExperimentBase"/></param>
    private void _LoadFromXml(string baseDirectory, XElement experimentData)
    {
      // Datasets are first collected into this local list. A format error partway through the file
      // then leaves the current Datasets untouched, because the old list is cleared only after
      // every element has parsed.
      var loadedDatasets = new List<IDataset>();
      try
      {
        // Get experiment tag and verify it has the Experiment name 
        if (experimentData.Name != XName.Get(_ExperimentElementName))
        {
          s_log.Error("Experiment file format error: no experiment tag");
          throw new FileFormatException("Experiment file format error: no experiment tag");
        }

        // A file without a version attribute is treated as this class's current version.
        var fileVersion = new ThreeDigitVersion(MajorVersion, MinorVersion, ReleaseVersion);
        XAttribute versionAttribute = experimentData.Attribute(_VersionAttributeName);
        if (versionAttribute != null)
        {
          try
          {
            fileVersion = new ThreeDigitVersion(versionAttribute.Value);
          }
          catch (FormatException e)
          {
            ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.UnexpectedLogicError);
            // Provide specific details in the exception message
            throw new FileFormatException(@"Experiment file format error: Incorrect experiment version format");
          }
          catch (ArgumentException e)
          {
            ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.UnexpectedLogicError);
            // Provide specific details in the exception message
            throw new FileFormatException(@"Experiment file format error: Incorrect experiment version format");
          }
        }

        // Only a newer major version is rejected; newer minor or release numbers are read as
        // usual. With the defaults 1.0.0, a file marked "1.5.2" loads, while "2.0.0" throws
        // FileFormatException.
        if (fileVersion.MajorVersion > MajorVersion)
        {
          string message = string.Format(CultureInfo.CurrentCulture,
              "Experiment file format error: Unable to read version {0}", fileVersion.MajorVersion);
          throw new FileFormatException(message);
        }

        // If a catalog exists in the experiment file, load it and then iterate through the experiment,
        // loading the datasets as they are encountered.

        XElement catalogElement = experimentData.Element(_CatalogTag);
        if (catalogElement != null)
          _LoadCatalog(catalogElement);

        // Descendants matches dataset elements at any depth below the root, not only direct
        // children.
        IEnumerable<XElement> datasets = experimentData.Descendants(DatasetTag);
        foreach (XElement datasetElement in datasets)
        {
          XAttribute nameAttribute = datasetElement.Attribute(DatasetNameAttribute);
          if (nameAttribute == null)
          {
            throw new FileFormatException("Dataset name attribute missing");
          }

          string name = nameAttribute.Value;
          XAttribute datasetFile = datasetElement.Attribute(DatasetInfoFileNameAttribute);
          IDataset dataset;
          if (datasetFile == null)
          {
            // assume it is in the default location with the default name
            dataset = Dataset.Create(DatasetType,
              Path.Combine(baseDirectory, name),
              Path.Combine(baseDirectory, _ThumbnailSubdirectory, name),
              name, "Info.dataset");
          }
          else
          {
            // infofile is taken relative to the experiment directory. For example,
            // "Sub\Set1\custom.info" gives data directory <base>\Sub\Set1 and info file
            // custom.info. An absolute infofile is returned unchanged by Path.Combine. Thumbnails
            // are still keyed by the dataset name.
            dataset = Dataset.Create(DatasetType,
              Path.GetDirectoryName(Path.Combine(baseDirectory, datasetFile.Value)),
              Path.Combine(baseDirectory, _ThumbnailSubdirectory, name),
              name, Path.GetFileName(datasetFile.Value));
          }

          // Verify the dataset name is not a duplicate
          if (loadedDatasets.Any(dataSet => dataSet.Name == name))
          {
            throw new FileFormatException("Duplicate dataset id attribute value");
          }

          loadedDatasets.Add(dataset);
        }

        // Lock the data set while we do the replace
        _RemoveAllDatasets();

        // add the Datasets that have been loaded without an error
        foreach (IDataset info in loadedDatasets)
        {
          _AddDatasetToDatasetList(Datasets.Count, info);
        }

        // UseCatalog runs only after the new datasets are in place and only for a non-empty
        // catalog.
        if (Catalog != null && Catalog.Count != 0)
          UseCatalog();
      }
      catch (ArgumentException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new FileFormatException("Experiment file format error; loading failed ", exp);
      }
      catch (FileFormatException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.PreconditionError);
        throw;
      }
      catch (FileNotFoundException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new FileNotFoundException("Experiment file could not be found", exp);
      }
    }

    /// <summary>
    /// call this method to further load data after the basic experiment has loaded
    /// </summary>
    protected virtual void UseCatalog()
    {
    }
    /// <summary>
    /// Call this method handle the catalog when read as part of the experiment
    /// </summary>
    /// <param name="catalogElement">the catalog element to be read</param>
    private void _LoadCatalog(XContainer catalogElement)
    {
      // Every element nested anywhere under the catalog counts as an entry, whatever its name.
      // Elements missing either the key or the value attribute are skipped.
      List<XElement> entries = catalogElement.Descendants().ToList();
      Catalog = new Dictionary<string, string>(entries.Count());

      foreach (var entryElement in entries)
      {
        XAttribute keyAttribute = entryElement.Attribute("key");
        XAttribute valueAttribute = entryElement.Attribute("value");

        if (keyAttribute != null && valueAttribute != null)
        {
          // ToString with a culture on a string returns the same string. Keys stay case-sensitive.
          Catalog.Add(keyAttribute.Value.ToString(CultureInfo.InvariantCulture),
                          valueAttribute.Value.ToString(CultureInfo.InvariantCulture));
        }
      }
    }

    /// <summary>
    /// Dispose the <see cref="ExperimentBase"/>'s current list of <see cref="IDataset"/>s and clear the
    /// <see cref="IDataset"/> list.
    /// </summary>
    private void _RemoveAllDatasets()
    {
      List<IDataset> clonedDatasets;
      lock (_lockDataset)
      {
        // The list is iterated as a copy because removing items from Datasets while enumerating it
        // would throw InvalidOperationException.
        clonedDatasets = new List<IDataset>(Datasets);
        foreach (IDataset dataset in clonedDatasets)
        {
          // Each removal calls OnDatasetListChanged once, so clearing n datasets fires the hook n
          // times. Each dataset is disposed only after it has left the list.
          _RemoveDatasetFromDatasetList(dataset);
          dataset.Dispose();
        }
      }
    }
    #endregion dataset/experiment management methods

    /////////////////////////////////////////////////////

    #region dataset creation methods

    /// <summary>
    /// generates the next available name in the current experiment's directory that begins with the value of the
    /// argument.
    /// </summary>
    /// <param name="datasetNamePrefix">
    /// The required prefix that all dataset names must have. The method is called with this name without a number,
    /// the method then determines what number is available for usage (i.e. an un-existing directory with this name).
    /// The numbers begin at 0 (no number) and continue by incrementing sequentially upward until  an unused number is
    /// determined.
    /// </param>
    /// <returns>the name for the next available <see cref="Dataset"/> path in the experiment</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    protected string GenerateNextDatasetName(string datasetNamePrefix)
    {
      // The query is deferred and only evaluated at the final FindUnusedFileName call, after the
      // union.
      var existingDatasetNames = from dataset in Datasets
                                 select dataset.Name;

      string[] foundDatasets;
      try
      {
        // Directories on disk are included, so folders not in the list still count as taken names.
        foundDatasets = Directory.GetDirectories(Path.GetDirectoryName(FullPath), datasetNamePrefix + "*",
                                                         SearchOption.TopDirectoryOnly);
      }
      catch (DirectoryNotFoundException exp)
      {
        // this can happen if the experiment directory has been deleted before a move, for instance
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedInformationalError);
        // If the experiment directory is missing, the listing becomes just prefix + "0", and only
        // in-memory names plus that one are treated as taken.
        foundDatasets = new[] { datasetNamePrefix + "0" };
      }

      var datasetDirectoryNames = from directoryPath in foundDatasets
                                  select Path.GetFileName(directoryPath);

      // Union drops names that appear both in the list and on disk.
      existingDatasetNames = existingDatasetNames.Union(datasetDirectoryNames);

      return FileUtilities.FindUnusedFileName(existingDatasetNames, datasetNamePrefix, ExceptionReporter.Reporter);
    }

    /// <summary>
    /// Determines the next unused name for a <see cref="Dataset"/> and attempts to create an empty one with the
    /// specified properties.
    /// </summary>
    /// <param name="datasetName">
    /// a string that is the prefix name for the Dataset being created, if it was named "Dataset" then the first
    /// created Dataset would be named "Dataset0" (assuming no such name exists yet), the second "Dataset1"
    /// (assuming that name), etc.
    /// </param>
    /// <param name="channelList">
    /// list of channels that this data set will contain, creating the initial list and number of channels for this
    /// data set
    /// </param>
    /// <param name="numberOfZSteps">
    /// Specifies the number of levels in the Dataset. Set to 1 for 2D datasets.
    /// </param>
    /// <param name="numberOfStageSteps">
    /// Specifies the number of stage positions in the Dataset.
    /// </param>
    /// <param name="addToExperiment">
    /// a boolean flag, if true the <see cref="IDataset"/> that is created will be added to the experiment
    /// </param>
    /// <param name="forInteractiveAcquisition">
    /// a boolean flag, if true then the info file will not yet include the info for the TIME axis
    /// </param>
    /// <returns><see cref="IDataset"/> once the <see cref="IDataset"/> succeeds in being created</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    protected IDataset CreateNewDataset(string datasetName, IList<Channel> channelList, int numberOfZSteps, int numberOfStageSteps, bool addToExperiment, bool forInteractiveAcquisition)
    {
      if (string.IsNullOrEmpty(datasetName))
      {
        throw new ArgumentException("No name specified for a new dataset", "datasetName");
      }

      if (numberOfZSteps < 1)
      {
        throw new ArgumentOutOfRangeException("numberOfZSteps");
      }
      // The stage step count is validated, and passed on, only for non-interactive acquisition.
      if (forInteractiveAcquisition == false && numberOfStageSteps < 1)
      {
        throw new ArgumentOutOfRangeException("numberOfStageSteps");
      }
      if (channelList == null)
      {
        throw new ArgumentNullException("channelList");
      }

      string nextName = GenerateNextDatasetName(datasetName);

      // Thumbnails go under <experiment dir>\Cached Data\Thumbnails\<nextName>.
      string thumbnailSubdirectory = Path.Combine(Path.Combine(Path.GetDirectoryName(FullPath), _ThumbnailSubdirectory), nextName);

      IDataset newset;
      if (forInteractiveAcquisition)
      {
        newset = Dataset.Create(DatasetType, 
          Path.Combine(Path.GetDirectoryName(FullPath), nextName),
          thumbnailSubdirectory,
          nextName, 
          channelList, numberOfZSteps); 
      }
      else
      {
        newset = Dataset.Create(DatasetType,
          Path.Combine(Path.GetDirectoryName(FullPath), nextName),
          thumbnailSubdirectory,
          nextName,
          channelList, numberOfZSteps, numberOfStageSteps); 
      }
      if (addToExperiment)
      {
        // With addToExperiment false, the dataset is neither listed nor saved, and the caller owns
        // it.
        AddDataset(newset); 
      }
      return newset;
    }

    public static bool IsMultipleImagesFile(string fileName)
    {
      if (string.IsNullOrEmpty(fileName))
      {
        throw new ArgumentNullException("fileName");
      }
      // A missing file yields false rather than an exception. Only a null or empty name throws.
      if (File.Exists(fileName) == false)
      {
        return false;
      }
      try
      {
        int numberOfSets = SynchronousImageIODataAccess.GetNumberOfSets(fileName);
        if (numberOfSets > 1)
        {
          return true;
        }
        PlaneTuple tuple;
        string[] dimensions, units;
        SynchronousImageIODataAccess.GetImageSetSize(fileName, 0, out tuple, out dimensions, out units);
        // The tuple is read as per-dimension sizes of set 0. Any size above 1 counts as multiple
        // images, for example 5 Z levels gives true.
        return (tuple.TimeIndex > 1 || tuple.ChannelIndex > 1 || tuple.StageIndex > 1 || tuple.ZIndex > 1);
      }
      catch (ExperimentManagerFailureException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.PreconditionError);
        throw;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public void LinkImageSeriesAsDataset(string datasetNamePrefix, IEnumerable<string> imageFileNames, ImageSeriesType imageSeriesType)
    {
      string firstGroupName;
      try
      {
        // Only set 0 of the first file names the dataset. First() throws InvalidOperationException
        // on an empty sequence.
        firstGroupName = SynchronousImageIODataAccess.GetSetName(imageFileNames.First(), 0);
      }
      catch (FileEngineException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new ExperimentManagerFailureException("Error linking dataset", exp);
      }

      if (string.IsNullOrEmpty(firstGroupName))
      {
        // note that Imported Datasets apparently can have an empty grouptag
        firstGroupName = GenerateNextDatasetName(datasetNamePrefix);
      }
      else
      {
        var datasetNames = from dataset2 in Datasets
                           select dataset2.Name;
        // A collision is checked only against the in-memory list. If the name is taken, it is then
        // used as the prefix for GenerateNextDatasetName, which also looks at directories on disk.
        if (datasetNames.Contains(firstGroupName))
        {
          firstGroupName = GenerateNextDatasetName(firstGroupName);
        }
      }
      try
      {
        DatasetInfoFile.LinkImageSeries(
          Path.Combine(Path.GetDirectoryName(FullPath), firstGroupName), "Info.dataset", imageFileNames, imageSeriesType);
      }
      catch (UnsupportedPixelBitDepthException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.Unknown);
        // On failure nothing is added to the list. The user is notified with set number 0 and the
        // first file name, and the method returns normally.
        s_notificationHelper.Post(_CannotLoadCertainBitDepthImages, NotificationSeverity.Info, 0.ToString(CultureInfo.CurrentCulture), imageFileNames.First());
        return;
      }
      catch (ExperimentManagerFailureException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.Unknown);
        s_notificationHelper.Post(_CannotLoadImage, NotificationSeverity.Info, 0.ToString(CultureInfo.CurrentCulture), imageFileNames.First());
        return;
      }
      IDataset ds = Dataset.Create(DatasetType,
        Path.Combine(Path.GetDirectoryName(FullPath), firstGroupName),
        Path.Combine(Path.GetDirectoryName(FullPath), _ThumbnailSubdirectory, firstGroupName),
        firstGroupName, "Info.dataset");
      // The dataset is appended directly rather than through AddDataset. Its name was already made
      // unique above.
      Datasets.Insert(Datasets.Count, ds); 
      SaveToFile();
      OnDatasetListChanged();
      var index = Datasets.Count - 1;
      // The new dataset is the last element, so the Add event reports index Count - 1.
      _RaiseExperimentDatasetCollectionChangedEvent(new ExperimentDatasetCollectionChangedEventArgs(ExperimentDatasetCollectionChangedEventType.Add, Datasets[index], index));
    }

    private const int _CannotLoadCertainBitDepthImages = 1002;
    private const int _CannotLoadImage = 1003;
    private const int _OpenImageProgressId = 1200;
    private const string _FacilityID = "ExperimentFacility";

    private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ExperimentBase));

    private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_FacilityID);

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    public void LinkImagesAsDatasets(string datasetNamePrefix, IEnumerable<string> imageFileNames)
    {
      int datasetsLinkedCount = 0;
      int fileNumber = 0;
      // Count() enumerates the sequence once here, and the foreach below enumerates it again.
      int fileCount = imageFileNames.Count();
      var status = ProgressStatusService.ProgressBegin(s_notificationHelper.FacilityId, _OpenImageProgressId, ProgressStatusOptions.None, 0, fileCount);
      try
      {
        foreach (string imageFileName in imageFileNames)
        {
          int numberOfSets;
          try
          {
            numberOfSets = SynchronousImageIODataAccess.GetNumberOfSets(imageFileName);
          }
          catch (ExperimentManagerFailureException exp)
          {
            BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.PreconditionError);
            // An unreadable file aborts the whole batch. Sets already inserted stay in the list
            // and were already saved, but OnDatasetListChanged and the collection event are
            // skipped. The finally block still completes the progress status.
            throw;
          }
          for (int setNumber = 0; setNumber < numberOfSets; setNumber++)
          {
            try
            {
              var firstGroupName = SynchronousImageIODataAccess.GetSetName(imageFileName, setNumber);

              if (string.IsNullOrEmpty(firstGroupName))
                // note that Imported Datasets apparently can have an empty grouptag
                firstGroupName = GenerateNextDatasetName(datasetNamePrefix);
              else
              {
                var datasetNames = from dataset2 in Datasets
                                   select dataset2.Name;
                if (datasetNames.Contains(firstGroupName))
                {
                  firstGroupName = GenerateNextDatasetName(firstGroupName);
                }
              }

              DatasetInfoFile.LinkImageFile(
                Path.Combine(Path.GetDirectoryName(FullPath), firstGroupName), "Info.dataset", imageFileName, setNumber);

              IDataset ds = Dataset.Create(DatasetType,
                                                      Path.Combine(Path.GetDirectoryName(FullPath), firstGroupName),
                                                      Path.Combine(Path.GetDirectoryName(FullPath),
                                                                   _ThumbnailSubdirectory, firstGroupName),
                                                      firstGroupName, "Info.dataset");
              // The save below runs after every successfully linked set. A failure later in the
              // batch therefore leaves the earlier sets persisted.
              Datasets.Insert(Datasets.Count, ds);
            } catch (UnsupportedPixelBitDepthException exp)
            {
              BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.Unknown);
              s_notificationHelper.Post(_CannotLoadCertainBitDepthImages, NotificationSeverity.Info, setNumber.ToString(CultureInfo.CurrentCulture), imageFileName);
              // A failed set skips both the save and the linked count, and the loop moves on to
              // the next set of the same file.
              continue;  //-->> go to the next setNumber in the for-loop
            } catch (ExperimentManagerFailureException exp)
            {
              BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.Unknown);
              s_notificationHelper.Post(_CannotLoadImage, NotificationSeverity.Info, setNumber.ToString(CultureInfo.CurrentCulture), imageFileName);
              continue;  // -->> go to the next setNumber in the for-loop
            }
            SaveToFile();
            ++datasetsLinkedCount;
          }
          // update progress for each FILE that we're processing
          ++fileNumber;
          if (status != null)
          {
            // The progress update is skipped when fileNumber would exceed fileCount.
            if (fileNumber <= fileCount)
              ProgressStatusService.ProgressContinue(status, fileNumber, fileCount);
          }
        }
        OnDatasetListChanged();
        // More than one linked dataset produces a single Reset event. Exactly one produces an Add
        // event at the last index. None produces no event.
        if (datasetsLinkedCount > 1)
          _RaiseExperimentDatasetCollectionChangedEvent(new ExperimentDatasetCollectionChangedEventArgs(ExperimentDatasetCollectionChangedEventType.Reset, null, 0));
        else if (datasetsLinkedCount > 0)
        {
          var index = Datasets.Count - 1;
          _RaiseExperimentDatasetCollectionChangedEvent(new ExperimentDatasetCollectionChangedEventArgs(ExperimentDatasetCollectionChangedEventType.Add, Datasets[index], index));
        }
      } finally
      {
        if (status != null)
          ProgressStatusService.ProgressComplete(status);
      }
    }

    /// <summary>
    /// Deletes the <see cref="IDataset"/> with the given name from the experiment.
    /// </summary>
    /// <param name="datasetName">the name of the <see cref="IDataset"/> to be deleted</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public void DeleteDatasetByName(string datasetName)
    {
      if (string.IsNullOrEmpty(datasetName))
      {
        throw new ArgumentNullException("datasetName");
      }

      if (Datasets == null)
      {
        throw new DeleteDatasetException("No datasets in experiment to delete");
      }

      IDataset dataset;
      dataset = GetDatasetByName(datasetName);
      if (dataset == null)
      {
        throw new DeleteDatasetException("Requested dataset does not exist in experiment");
      }
      DeleteDataset(dataset);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public void DeleteDatasetForMove(IDataset dataset)
    {
      if (dataset == null)
      {
        throw new ArgumentNullException(DatasetTag);
      }
      // Unlike DeleteDataset, this leaves the data and thumbnail directories on disk and does not
      // dispose the dataset. The caller keeps ownership of the object.
      _DeleteDataset(dataset);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public void DeleteDataset(IDataset dataset)
    {
      if (dataset == null)
      {
        throw new ArgumentNullException(DatasetTag);
      }
      // Both directories are read before the dataset is disposed, because the dataset object is no
      // longer used once Dispose has run.
      var thumbnailDirectory = dataset.ThumbnailDirectory;
      var dataDirectory = dataset.DataDirectory;
      // The removal is saved to the experiment file before any disk deletion. If a directory
      // delete then fails, the dataset is already gone from the file and the list, and the error
      // surfaces as DeleteDatasetException.
      _DeleteDataset(dataset);
      dataset.Dispose();
      Exception exception = null;
      try
      {                
        if (Directory.Exists(dataDirectory))
        {
          Directory.Delete(dataDirectory, true);
        }
        if (Directory.Exists(thumbnailDirectory))
        {
          Directory.Delete(thumbnailDirectory, true);
        }
      } catch (DirectoryNotFoundException exp)
      {
        exception = exp;
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exception, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
      } catch (IOException exp)
      {
        exception = exp;
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exception, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
      } catch (UnauthorizedAccessException exp)
      {
        exception = exp;
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exception, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
      }

      if (exception != null)
      {
        throw new DeleteDatasetException("IO error deleting dataset from disk", exception);
      }
    }

    private void _DeleteDataset(IDataset dataset)
    {
      if (_RemoveDatasetFromDatasetList(dataset))
      {
        SaveToFile();
        // The Remove event always reports index 0, not the position the dataset held in the list.
        _RaiseExperimentDatasetCollectionChangedEvent(new ExperimentDatasetCollectionChangedEventArgs(ExperimentDatasetCollectionChangedEventType.Remove, dataset, 0));
      }
    }

    #endregion dataset creation methods

    #region file memory IO methods
    /// <summary>
    /// Call this method to write a the <see cref="ExperimentBase"/> object to the specified <see cref="XmlWriter"/>.
    /// </summary>
    /// <param name="xmlWriter">the .Net XML writer object</param>
    private void _WriteXml(XmlWriter xmlWriter)
    {
      // The lock is held for the whole write so the list cannot change midway. SaveToFile is also
      // called from inside AddDataset's lock, which is fine because the lock is re-entrant.
      lock (_lockDataset)
      {
        if (xmlWriter == null)
          throw new ArgumentNullException("xmlWriter");

        try
        {
          xmlWriter.WriteStartDocument();
          xmlWriter.WriteStartElement(_ExperimentElementName);
          ThreeDigitVersion currentVersion = new ThreeDigitVersion(MajorVersion, MinorVersion, ReleaseVersion);
          xmlWriter.WriteAttributeString(_VersionAttributeName, currentVersion.VersionString);
          // An empty summary element is always written.
          xmlWriter.WriteElementString(_SummaryElementName, string.Empty);

          // create the catalog if this has been initialized
          if (Catalog != null && Catalog.Count != 0)
            _WriteCatalog(xmlWriter);

          // for each dataset write into the file but only if we make it through the entire list, and the file
          // is open and such
          foreach (IDataset dataset in Datasets)
          {
            // Overrides of WriteDatasetXmlElement decide what each dataset element contains, for
            // example an infofile attribute for the loader.
            WriteDatasetXmlElement(xmlWriter, dataset);
          }

          xmlWriter.WriteEndElement();
          xmlWriter.WriteEndDocument();
        }
        catch (InvalidOperationException exp)
        {
          BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
          throw new IOException("WriteXml failed due to InvalidOperationException", exp);
        }
        catch (ArgumentException exp)
        {
          BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
          throw new IOException("WriteXml failed due to ArgumentException", exp);
        }
        catch (IOException exp)
        {
          BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
          throw new IOException("WriteXml failed due to IOException");
        }
      }
    }

    /// <summary>
    /// this is called when the catalog is required to be written into the file. can be overriden to create a custom catalog
    /// </summary>
    protected virtual IDictionary<string, string> CreateCatalog()
    {
      // Null means no catalog element is written.
      return null;
    }

    /// <summary>
    /// Call this method to write the <see cref="Catalog"/> property to the experiment file.
    /// </summary>
    /// <param name="xmlWriter">the writer object to which the catalog is to be written</param>
    private void _WriteCatalog(XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement(_CatalogTag);

      foreach (string key in Catalog.Keys)
      {
        xmlWriter.WriteStartElement("entry");
        xmlWriter.WriteAttributeString("key", key);
        xmlWriter.WriteAttributeString("value", Catalog[key]);
        xmlWriter.WriteEndElement();
      }
      xmlWriter.WriteEndElement();
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    protected virtual void WriteDatasetXmlElement(XmlWriter xmlWriter, IDataset dataset)
    {
      xmlWriter.WriteStartElement(DatasetTag);
      // The base class writes only the id attribute. On reload such a dataset has no infofile
      // attribute and is resolved to the default location. A subclass that stores its datasets
      // elsewhere must override this method to add the infofile attribute.
      xmlWriter.WriteAttributeString(DatasetNameAttribute, dataset.Name);
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Provides a valid file path to a <see cref="Dataset"/>.
    /// </summary>
    /// <param name="datasetName">the name of the <see cref="Dataset"/></param>
    /// <returns>the file path</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public string GetPathToDataset(string datasetName)
    {
      if (!_DoesNameExist(datasetName))
      {
        throw new ArgumentException("The provided Dataset name doesn't exist in the experiment", "datasetName");
      }
      string directoryPath = Path.GetDirectoryName(FullPath);
      // The path is derived from the name alone as <experiment dir>\<name>, whatever infofile
      // location the dataset was loaded from.
      return Path.Combine(directoryPath, datasetName);
    }

    /// <summary>
    /// call this method in order to perform a method immediately before writing to a file, will allow the user to update the <see cref="IDataset"/>s
    /// for instance by updating the history
    /// </summary>
    protected virtual void Saving()
    {
    }

    /// <summary>
    /// Call this to write the current experiment to the file it was loaded from (or, if it was a new experiment
    /// to the file name it was assigned).  If the file already exists it will be overwritten.
    /// </summary>
    protected virtual void SaveToFile()
    {
      try
      {
        // Creates the experiment directory on first save of a new experiment.
        if (!Directory.Exists(Path.GetDirectoryName(FullPath)))
          Directory.CreateDirectory(Path.GetDirectoryName(FullPath));

        // Saving runs before the catalog is built and before the file is opened, so changes it
        // makes are included in the write.
        Saving();

        // create a catalog to save inside the experiment file
        Catalog = CreateCatalog();

        // FileShare.None keeps other readers and writers out until the save finishes.
        using (Stream fileStream = new FileStream(FullPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
        {
          // because we are not deleting a file, we must make its length zero before writing so that the old data
          // is not accidentally included after the new data if new data is shorter than the old data
          fileStream.SetLength(0);
          // since we will generally be writing only once when we close the experiment, we might as well set indentation
          // so the file is readable by the human eye
          var settings = new XmlWriterSettings { Indent = true };
          // create the actual .net xml writer
          XmlWriter xmlWriter = XmlWriter.Create(fileStream, settings);
          _WriteXml(xmlWriter);	// write the xml directly by specifying each xml element
          // Closing the writer flushes its buffer before the stream is closed.
          xmlWriter.Close();
          fileStream.Close();
        }
      }
      catch (IOException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new FileWriteException("Save failed due to IOException", exp);
      }
      catch (ArgumentException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new FileWriteException("Save failed due to ArgumentException", exp);
      }
      catch (SecurityException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new FileWriteException("Save failed due to SecurityException", exp);
      }
      catch (UnauthorizedAccessException exp)
      {
        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exp, BelleRo.Utilities.BaseTypes.ExceptionStatus.UnexpectedLogicError);
        throw new FileWriteException("Save failed due to UnauthorizedAccessException", exp);
      }

    }
    #endregion file memory IO methods

    #region Single dataset access methods

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public IDataset GetDatasetByIndex(int index)
    {
      lock (_lockDataset)
      {
        // Only the upper bound is checked here. A negative index reaches the list indexer, which
        // throws its own ArgumentOutOfRangeException.
        if (index < Datasets.Count)
        {
          return Datasets[index];
        }
      }
      throw new ArgumentOutOfRangeException("index", "Index greater than number of Datasets");
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public IDataset GetDatasetByName(string name)
    {
      IDataset dataset;
      lock (_lockDataset)
      {
        // Returns the first exact name match, or null when there is none.
        dataset = Datasets.FirstOrDefault(_dataset => _dataset.Name == name);
      }
      return dataset;
    }

    #endregion Single dataset access methods

    // flag to indicate that multiple Dispose() calles are all right
    private bool _alreadyDisposed;
  }
}
