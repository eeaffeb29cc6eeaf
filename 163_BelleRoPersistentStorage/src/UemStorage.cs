using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using BelleRo.ErrorHandling;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.PersistentStorage
{
    /// <summary>
    /// Represents an Exception that occurred while attempting to do an operation on the Uem subsystem.
    /// </summary>
    [Serializable]
    public class UemFailureException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the UemFailureException class.
        /// </summary>
        public UemFailureException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UemFailureException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public UemFailureException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the UemFailureException class with a specified error message and a
        /// reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference
        /// if no inner exception is specified.</param>
        public UemFailureException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the UemFailureException class with serialized data.
        /// </summary>
        /// <param name="info"><see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context"><see cref="StreamingContext" /> that contains contextual information about the source
        /// or destination.</param>
        protected UemFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Manages paris configuration
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502", Justification = "Very simple method which deals with serialization on many classes")]
    public static class UemStorage
    {
        // warnings
        private const int LoadConfigurationError = 1000;
        /// <summary>
        /// Message ids passed to s_notification for the UserEnvironmentManager facility.
        /// </summary>
        private const int DuplicateIdError = 1001;
        private const int LoadAndTrackConfigurationError = 1002;
        private const int LoadConfigurationFileError = 1003;
        private const int VersionIncompatibilityWarning = 1004;

        /// <summary>
        /// Guards the reference count and the first-time setup in Initialize and the final save in
        /// Shutdown. Other members read the dictionaries without taking this lock.
        /// </summary>
        private static readonly object s_initializationCounterLock = new object();
        private static int s_initializationCounter;

        /// <summary>
        /// Used only for the shutdown info message.
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(UemStorage));

        /// <summary>
        /// A null value disables the automatic save at shutdown; see _IsSaveConfigurationEnabled.
        /// </summary>
        private static string s_defaultConfigurationFileSavePath;

        // XML element constants
        private const string _headConfigurationElementName = "ParisUemConfiguration";
        /// <summary>
        /// Element and attribute names of the configuration file. Loading and saving must agree on
        /// them, so renaming one makes existing files unreadable.
        /// </summary>
        private const string _specificElementName = "Specific";
        private const string _typeConfigurationElementName = "TypeConfiguration";
        private const string _generalElementName = "General";
        private const string _idAttributeName = "ID";
        private const string _typeAttributeName = "Type";
        private const string _dateTimeAttributeName = "DateTime";

        // this one comes from the parameter code
        private const string _parameterConfigurationElementName = "parameterItem";

        /// <summary>
        /// Facility name under which all notifications from this class are posted.
        /// </summary>
        private const string _resourceFacilityName = "UserEnvironmentManager";
        private static readonly NotificationHelper s_notification = new NotificationHelper(_resourceFacilityName);

        // Uem internal dictionaries
        // This one is used to keep the configuration read from the
        // configuration file but for which the parameter has not been instantiated.
        // Parameters are added here when they are loaded using the
        // LoadConfiguration() function to one that is already tracked
        private static Dictionary<string, Dictionary<string, XElement>> s_configurations;

        // This one keep track of parameters (that has Load and Save
        // Configuration functionality) that has been instantiated, and which
        // configuration is still required to be saved at the end of
        // the application hosting this dll.
        private static Dictionary<string, Dictionary<string, IParameterBase>> s_trackedParameters;

        /// <summary>
        /// Initializes the Uem internals.
        /// </summary>
        /// <param name="loadFilePath">The file path to load configuration data from.</param>
        /// <param name="saveFilePath">The file path to save configuration data to.</param>
        public static void Initialize(string loadFilePath, string saveFilePath)
        {
            // Initialize is reference counted. Only the first call sets the paths and loads the
            // file; later calls just increment the count and ignore their arguments.
            lock (s_initializationCounterLock)
            {
                if (s_initializationCounter == 0)
                {
                    s_defaultConfigurationFileSavePath = saveFilePath;
                    // Both dictionaries are keyed first by the full runtime type name and then by
                    // id. The empty id holds the general configuration for that type.
                    s_configurations = new Dictionary<string, Dictionary<string, XElement>>();
                    s_trackedParameters = new Dictionary<string, Dictionary<string, IParameterBase>>();
                    // read from file
                    if (loadFilePath != null)
                    {
                        // A bad configuration file is reported but does not stop initialization.
                        // Entries read before the failure stay in s_configurations.
                        try
                        {
                            _LoadConfigurationFromDisk(loadFilePath);
                        }
                        catch (UemFailureException exception)
                        {
                            ExceptionReporter.Reporter.HandleException(exception);
                            s_notification.Error(LoadConfigurationFileError, loadFilePath);
                        }
                    }
                }
                // Incremented even when loading failed, so every Initialize call must be matched
                // by one Shutdown.
                ++s_initializationCounter;
            }
        }

        /// <summary>
        /// Gets a value indicating that save configuration is enabled
        /// </summary>
        private static bool _IsSaveConfigurationEnabled { get { return s_defaultConfigurationFileSavePath != null; } }

        /// <summary>
        /// Shuts down Uem. This saves the internal configuration to file.
        /// </summary>
        /// <exception cref="UemFailureException">Thrown when this method is called to shutdown Uem when it is not initialized
        /// OR If a failure occurred while saving the configuration to file.</exception>
        public static void Shutdown()
        {
            lock (s_initializationCounterLock)
            {
                // More Shutdown calls than Initialize calls are rejected here.
                if (s_initializationCounter == 0)
                {
                    var errormsg = "Uem.Shutdown called for non-initialized Uem";
                    throw new UemFailureException(errormsg);
                }

                // The file is written only when the last holder shuts down. The dictionaries are
                // not cleared, so a later Initialize replaces them.
                if (s_initializationCounter == 1 && _IsSaveConfigurationEnabled)
                {
                    try
                    {
                        // A save failure is reported and swallowed, so the count still drops and
                        // shutdown completes.
                        SaveConfigurationToDisk();
                    }
                    catch (UemFailureException exception)
                    {
                        ExceptionReporter.Reporter.HandleException(exception);
                    }

                    s_log.Info("Finished Shutting down the Uem");
                }

                // Decremented whether or not the save succeeded.
                --s_initializationCounter;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Uem has already been initialized or not.
        /// </summary>
        public static bool IsInitialized { get { return s_initializationCounter > 0; } }

        /// <summary>
        /// Loads the configuration for the supplied object from the internally stored configuration.
        /// This method calls the general configuration method.
        /// </summary>
        /// <param name="suite">The object to load the configuration into.</param>
        /// <exception cref="UemFailureException">Thrown if Uem the parameter supplied does not have the necessary
        /// Load interface.</exception>
        public static void LoadConfiguration(IParameterBase suite)
        {
            // The empty id selects the general configuration for the parameter's type, not the
            // configuration stored under suite.ID.
            try
            {
                LoadConfiguration(suite, String.Empty);
            }
            catch (FileFormatException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                // Only FileFormatException is turned into a notification. UemFailureException from
                // an uninitialized Uem still propagates.
                s_notification.Error(LoadConfigurationError, suite.ID);
            }
        }

        // this method cannot check if the object supplied is the general or the one that belongs to the same ID.
        // The caller should be aware of it.

        /// <summary>
        /// Loads the saved configuration associated with the <paramref name="id"/> supplied into
        /// the object <paramref name="suite"/>.
        /// </summary>
        /// <param name="suite">The object to load the configuration into.</param>
        /// <param name="id">The ID to be used to check if a configuration is already
        /// loaded from the configuration file
        /// </param>
        /// <exception cref="UemFailureException">Thrown if the Uem is not initialized
        /// or if the parameter supplied does not have the necessary Load interface.</exception>
        public static void LoadConfiguration(IXmlSerializable suite, string id)
        {
            // When nothing is stored for this type and id, the suite is left unchanged and nothing
            // is reported.
            _VerifyInitialized();
            var parameterType = suite.GetType().ToString();
            if (s_configurations.ContainsKey(parameterType))
            {
                if (s_configurations[parameterType].ContainsKey(id))
                {
                    // Version errors are collected in a shared static list. It is cleared first so
                    // that only errors from this load get reported.
                    s_versionErrors.Clear();
                    // Gracefully ignore incompatible Xml versions while loading,
                    // but report them after loading.
                    var oldHandler = ParameterSuite.SetVersionErrorHandler(_VersionErrorHandler);
                    // The previous handler is restored and errors are posted even when FromXml
                    // throws, so the global handler never stays replaced.
                    try
                    {
                        suite.FromXml(s_configurations[parameterType][id]);
                    }
                    finally
                    {
                        ParameterSuite.SetVersionErrorHandler(oldHandler);
                        _CheckAndPostVersionErrors();
                    }
                }
            }
        }

        /// <summary>
        /// Verifies Uem already initialized.
        /// </summary>
        private static void _VerifyInitialized()
        {
            if (!IsInitialized)
            {
                var errormsg = "The Uem is not initialized";
                throw new UemFailureException(errormsg);
            }
        }

        /// <summary>
        /// Converts a parameter into a stored Parameter Configuration XML container, and appends
        /// the XML container into the Uem internal configuration container, at the section of
        /// Specific parameter configuration where is its Id corresponds to the parameter ID.
        /// </summary>
        /// <param name="parameter">The Parameter to store into Uem configuration.</param>
        /// <exception cref="UemFailureException">Thrown if Uem is not initialized</exception>
        public static void SaveSpecificConfiguration(IParameterBase parameter)
        {
            // This stores under parameter.ID, while LoadAndTrackConfiguration(parameter, ...)
            // without an id uses the empty id, so the two address different slots.
            _SaveConfiguration(parameter, parameter.ID);
        }

        /// <summary>
        /// Converts a parameter into a stored Parameter Configuration XML container, and appends
        /// the XML container into the Uem internal configuration container, at the section of
        /// General parameter configuration, which will be associated with all the parameters
        /// which do not have a specific configuration.
        /// </summary>
        /// <param name="parameter">The Parameter to be stored into Uem configuration.</param>
        /// <exception cref="UemFailureException">Thrown if Uem is not initialized</exception>
        public static void SaveGeneralConfiguration(IXmlSerializable parameter)
        {
            // The empty id is the slot that the save code writes as the General element.
            _SaveConfiguration(parameter, String.Empty);
        }

        /// <summary>
        /// Converts a parameter into a stored Parameter Configuration XML container, and appends
        /// the XML container into the Uem internal configuration container, at the section of
        /// Specific parameter configuration where is its Id corresponds to the file supplied
        /// Id. This is used by ExportConfiguration.
        /// </summary>
        /// <param name="parameter">The Parameter to store into Uem configuration.</param>
        /// <param name="id">The Id to be used as the Parameter Id.</param>
        /// <exception cref="UemFailureException">Thrown if Uem is not initialized</exception>
        private static void _SaveConfiguration(IXmlSerializable parameter, string id)
        {
            // Overwrites any earlier entry for the same type and id, including one loaded from the
            // file.
            _VerifyInitialized();
            var parameterType = parameter.GetType().ToString();
            // Type names come from GetType().ToString(), so generic types give keys like
            // Name`1[Arg]. These keys must match the Type attribute written to disk and the names
            // produced by TransformData.
            if (!s_configurations.ContainsKey(parameterType))
            {
                s_configurations[parameterType] = new Dictionary<string, XElement>();
            }

            s_configurations[parameterType][id] = _GetParameterXml(parameter);
        }

        /// <summary>
        /// Creates and returns XElement representing the supplied XML Serializable parameter.
        /// </summary>
        /// <param name="parameter">The parameter to create XElement for.</param>
        /// <returns>Returns the XElement created.</returns>
        private static XElement _GetParameterXml(IXmlSerializable parameter)
        {
            // The parameter is serialized through ToXml and parsed back, so the stored element is
            // a copy taken at this moment. Later changes to the parameter are not reflected in it.
            var xmlString = new StringBuilder();

            using (var stringWriter = XmlWriter.Create(xmlString))
            {
                parameter.ToXml(stringWriter);
            }

            return XElement.Parse(xmlString.ToString());
        }

        /// <summary>
        /// Checks if the directory path supplied exists, if note it attempts to create it.
        /// </summary>
        /// <param name="parameterFilePath">The directory path to check/create.</param>
        /// <exception cref="UemFailureException">Thrown if there is an exception during attempt to create the directory path.</exception>
        private static void _CreateDirectoryIfDoesNotExist(string parameterFilePath)
        {
            // A path without a directory part makes GetDirectoryName return empty or null. Nothing
            // is created then, and the file is written relative to the working directory.
            try
            {
                var directoryName = Path.GetDirectoryName(parameterFilePath);
                if (!String.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
            }
            catch (IOException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to create a folder where the configuration file should be written to", exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to create a folder where the configuration file should be written to", exception);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to create a folder where the configuration file should be written to", exception);
            }
            catch (NotSupportedException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to create a folder where the configuration file should be written to", exception);
            }
        }

        /// <summary>
        /// Saves the current configuration to the specified location
        /// </summary>
        /// <param name="configurationFileSavePath">The configuration file path to write the saved configuration.</param>
        /// <param name="parameterType">The type of parameter. Just this type will be written to the file</param>
        /// <exception cref="UemFailureException"> Thrown if Uem is not initialized
        /// OR If an exception occurred during accessing or writing the file.</exception>
        private static void _SaveConfigurationToSpecifiedLocation(string configurationFileSavePath, string parameterType)
        {
            // Before writing, every live tracked parameter is serialized again into
            // s_configurations, so the file holds their current values rather than the values they
            // were loaded with.
            _VerifyInitialized();

            // update saved configurations
            foreach(var pair in s_trackedParameters.SelectMany(typeCollectionPair => typeCollectionPair.Value))
            {
                _SaveConfiguration(pair.Value, pair.Key);
            }

            // With a null path, for example when no save path was given to Initialize and
            // SaveConfigurationToDisk is called directly, opening the file stream below throws
            // ArgumentException, which is reported as UemFailureException.
            _CreateDirectoryIfDoesNotExist(configurationFileSavePath);
            try
            {
                // OpenOrCreate followed by SetLength(0) truncates an existing file. Without the
                // truncation, a shorter new document would leave stale bytes at the end of the old
                // one.
                using (var stream = new FileStream(configurationFileSavePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                {
                    stream.SetLength(0);
                    var xmlWriterSettings = new XmlWriterSettings { Indent = true };
                    var writer = XmlWriter.Create(stream, xmlWriterSettings);

                    writer.WriteStartDocument();
                    writer.WriteStartElement(_headConfigurationElementName);
                    // The time is written in the current culture's format.
                    writer.WriteAttributeString(_dateTimeAttributeName, DateTime.Now.ToString());

                    // A null parameterType writes every type. Otherwise only the matching type is
                    // written; the public overload always passes null.
                    foreach (var allParameterCollection in s_configurations)
                    {
                        if (parameterType != null && allParameterCollection.Key != parameterType)
                        {
                            continue;
                        }

                        var type = allParameterCollection.Key;

                        writer.WriteStartElement(_typeConfigurationElementName);
                        writer.WriteAttributeString(_typeAttributeName, type);

                        var typedParameterCollection = allParameterCollection.Value ;

                        // For each type, the General element is written before any Specific
                        // element, and at most one is written, taken from the empty id.
                        if (typedParameterCollection.ContainsKey(String.Empty))
                        {
                            writer.WriteStartElement(_generalElementName);

                            typedParameterCollection[String.Empty].WriteTo(writer);

                            // close general parameters
                            writer.WriteEndElement();
                        }

                        foreach (var typedParameterConfiguration in typedParameterCollection)
                        {
                            var id = typedParameterConfiguration.Key;

                            // A null or empty id marks the general entry, which was already
                            // written above, so it is skipped here.
                            if (!String.IsNullOrEmpty(id))
                            {
                                writer.WriteStartElement(_specificElementName);
                                writer.WriteAttributeString(_idAttributeName, id);

                                typedParameterConfiguration.Value.WriteTo(writer);
                                // close specific element
                                writer.WriteEndElement();
                            }
                        }

                        writer.WriteEndElement();
                    }

                    // close head configuration element
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    // The writer is closed explicitly and is not disposed by a using block, so it
                    // must be flushed here before the stream closes.
                    writer.Close();

                    stream.Close();
                }
            }
            catch (IOException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to save the configuration file.", exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to save the configuration file.", exception);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to save the configuration file.", exception);
            }
            catch (NotSupportedException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to save the configuration file.", exception);
            }
        }

        /// <summary>
        /// Saves the current configuration to the specified location
        /// </summary>
        /// <param name="configurationFileSavePath">The configuration file path to write the saved configuration.</param>
        public static void SaveConfigurationToSpecifiedLocation(string configurationFileSavePath)
        {
            _SaveConfigurationToSpecifiedLocation(configurationFileSavePath, null);
        }

        /// <summary>
        /// Saves the current configuration to the file path loaded in the Initialize() function.
        /// This method will automatically be called the Uem is Shutdown.
        /// </summary>
        /// <exception cref="UemFailureException">Thrown in addition to the exceptions thrown by the
        /// _SaveConfigurationToSpecifiedLocation() and Initialize() functions.</exception>
        public static void SaveConfigurationToDisk()
        {
            SaveConfigurationToSpecifiedLocation(s_defaultConfigurationFileSavePath);
        }

        /// <summary>
        /// Exports the parameter supplied to the file path supplied.
        /// </summary>
        /// <param name="parameter">The parameter to export to file.</param>
        /// <param name="parameterFilePath">The file path to export the parameter supplied to.</param>
        /// <exception cref="UemFailureException">Thrown if the file/directory path cannot be written.</exception>
        public static void ExportParameterToDisk(IXmlSerializable parameter, string parameterFilePath)
        {
            // Any directory needed for the file is created first. Failures there surface as
            // UemFailureException before the file is opened.
            _CreateDirectoryIfDoesNotExist(parameterFilePath);

            try
            {
                using (var stream = new FileStream(parameterFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                {
                    // Truncates an existing file for the same reason as in the full save.
                    stream.SetLength(0);
                    var xmlWriterSettings = new XmlWriterSettings { Indent = true };
                    var writer = XmlWriter.Create(stream, xmlWriterSettings);
                    writer.WriteStartDocument();
                    var element = ParameterSerialization.ExportParameterToStream(parameter);
                    element.WriteTo(writer);
                    writer.WriteEndDocument();
                    writer.Close();

                    stream.Close();
                }
            }
            catch (IOException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to save the parameter file.", exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to save the parameter file.", exception);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to save the parameter file.", exception);
            }
            catch (NotSupportedException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Failed to save the parameter file.", exception);
            }
        }

        /// <summary>
        /// Loads configurations from the file path supplied.
        /// </summary>
        /// <param name="configurationFilePath">The configuration file path to load configurations from</param>
        /// <exception cref="UemFailureException">Thrown if the file path/configuration cannot be setup.</exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "First pass")]
        private static void _LoadConfigurationFromDisk(string configurationFilePath)
        {
            // A missing file is not an error. The Uem then simply starts with no stored
            // configurations.
            if (File.Exists(configurationFilePath))
            {
                try
                {
                    var element = XElement.Load(configurationFilePath);

                    // Transform
                    XElement element2;
                    // Old type names are rewritten before the Type attributes are used as
                    // dictionary keys. Otherwise entries saved under obsolete names would never
                    // match a live parameter type.
                    element2 = TransformData.Transform(element);

                    // Only a root named ParisUemConfiguration is accepted. Unknown child elements
                    // of the root are ignored.
                    if (element2.Name != _headConfigurationElementName)
                    {
                        throw new UemFailureException("Error in configuration file");
                    }

                    foreach (var allParameterCollection in element2.Elements(_typeConfigurationElementName))
                    {
                        var typeAttribute = allParameterCollection.Attribute(_typeAttributeName);
                        if (typeAttribute == null)
                        {
                            throw new UemFailureException("Error in configuration file");
                        }
                        // Types repeated in the file are merged, and a later entry with the same
                        // id overwrites an earlier one.
                        if (!s_configurations.ContainsKey(typeAttribute.Value))
                        {
                            s_configurations[typeAttribute.Value] = new Dictionary<string, XElement>();
                        }

                        var typedParameterCollection = allParameterCollection.Element(_generalElementName);
                        if (typedParameterCollection != null)
                        {
                            // Only the first parameterItem under General is kept, and a General
                            // element without one makes the whole file invalid.
                            var typedParameterConfiguration = typedParameterCollection.Element(_parameterConfigurationElementName);
                            if (typedParameterConfiguration == null)
                            {
                                throw new UemFailureException("Error in configuration file");
                            }
                            // The element stays attached to the loaded tree and is stored by
                            // reference.
                            s_configurations[typeAttribute.Value][String.Empty] = typedParameterConfiguration;
                        }

                        foreach (var specificParameterCollection in allParameterCollection.Elements(_specificElementName))
                        {
                            var idAttribute = specificParameterCollection.Attribute(_idAttributeName);
                            if(idAttribute == null)
                            {
                                throw new UemFailureException("Error in configuration file");
                            }
                            var typedParameterConfigurations = specificParameterCollection.Element(_parameterConfigurationElementName);
                            if(typedParameterConfigurations == null)
                            {
                                throw new UemFailureException("Error in configuration file");
                            }
                            // The ID value is used as read, so an empty ID attribute overwrites
                            // the general entry of this type.
                            s_configurations[typeAttribute.Value][idAttribute.Value] = typedParameterConfigurations;
                        }
                    }
                }
                catch (XmlException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                    throw new UemFailureException("Error in configuration file", exception);
                }
            }
        }

        /// <summary>
        /// Imports the parameter XML element supplied into the Parameter Supplied.
        /// </summary>
        /// <param name="parameter">The parameter to import configurations to.</param>
        /// <param name="element">The XElement to import from.</param>
        /// <exception cref="UemFailureException">Thrown if the parameter configurations cannot be setup.</exception>
        private static void _ImportParameterFromXml(IXmlSerializable parameter, XElement element)
        {
            // Same version-error handling as in LoadConfiguration; the previous handler is always
            // restored in finally.
            s_versionErrors.Clear();
            // Gracefully ignore incompatible Xml versions while importing.
            var oldHandler = ParameterSuite.SetVersionErrorHandler(_VersionErrorHandler);

            try
            {
                // Transform
                XElement element2;
                // Files exported under old type names are rewritten before import, in the same way
                // as the main configuration file.
                element2 = TransformData.Transform(element);

                ParameterSerialization.ImportParameterFromStream(parameter, element2);
            }
            catch (XmlException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Error in parameter file", exception);
            }
            catch (ParameterReadFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Error in parameter file", exception);
            }
            finally
            {
                ParameterSuite.SetVersionErrorHandler(oldHandler);
                _CheckAndPostVersionErrors();
            }
        }

        /// <summary>
        /// Imports a parameter's configuration from the file path supplied.
        /// </summary>
        /// <param name="parameter">The parameter to import configurations to.</param>
        /// <param name="parameterFilePath">The parameter file path to load data from.</param>
        /// <exception cref="UemFailureException">Thrown if the parameter configurations cannot be setup.</exception>
        public static void ImportParameterFromDisk(IXmlSerializable parameter, string parameterFilePath)
        {
            // Unlike the main configuration file, a missing parameter file is an error.
            if (!File.Exists(parameterFilePath))
            {
                var errormsg = "Parameter file " + parameterFilePath + " does not exist";
                throw new UemFailureException(errormsg);
            }

            XElement element;
            try
            {
                element = XElement.Load(parameterFilePath);
            }
            catch (XmlException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Information);
                throw new UemFailureException("Error in parameter file", exception);
            }

            _ImportParameterFromXml(parameter, element);
        }

        /// <summary>
        /// Loads the saved configuration associated with the parameters ID in to the parameter
        /// and keeps track of the the parameter in case StoppedTracking function is not called before
        /// Uem is shutdown.
        /// </summary>
        /// <param name="parameter">The parameter to load configuration into.</param>
        /// <param name="broadcastChangeNotifications">Specifies wether to automatically broadcast
        /// change notifications on load or not.</param>
        /// <exception cref="UemFailureException">Thrown in addition to exceptions thrown by the initialize
        /// and load configuration method called when there already a tracked parameter of the
        /// same type and Id.</exception>
        public static void LoadAndTrackConfiguration(IParameterBase parameter, bool broadcastChangeNotifications)
        {
            _VerifyInitialized();
            var parameterType = parameter.GetType().ToString();
            // Only the general slot is checked for duplicates. A duplicate gives a notification
            // here, and the call below then throws for the same type and id.
            if (s_trackedParameters.ContainsKey(parameterType))
            {
                if (s_trackedParameters[parameterType].ContainsKey(String.Empty))
                {
                    s_notification.Error(DuplicateIdError, parameter.ID);
                }
            }

            try
            {
                // The empty id means a second instance of a type tracked without an id cannot be
                // tracked at the same time.
                LoadAndTrackConfiguration(parameter, String.Empty, broadcastChangeNotifications);

            }
            catch (FileFormatException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                s_notification.Error(LoadAndTrackConfigurationError, parameter.ID);
            }
        }

        /// <summary>
        /// Loads the saved configuration associated with a parameters Id and passed Id, and
        /// keeps track of the the parameter in case StoppedTracking function is not called before
        /// Uem is shutdown.
        /// </summary>
        /// <param name="parameter">The parameter to load configuration into.</param>
        /// <param name="id">Specifies the Id into associate the parameter with.</param>
        /// <param name="broadcastChangeNotifications">Specifies wether to automatically broadcast
        /// change notifications on load or not.</param>
        /// <exception cref="UemFailureException">Thrown in addition to exceptions thrown by the initialize
        /// and load configuration method called when there already a tracked parameter of the
        /// same type and Id.</exception>
        public static void LoadAndTrackConfiguration(IParameterBase parameter, string id, bool broadcastChangeNotifications)
        {
            _VerifyInitialized();

            var parameterType = parameter.GetType().ToString();
            // Only one instance can be tracked per type and id. A second one is rejected before
            // any state changes.
            if (s_trackedParameters.ContainsKey(parameterType) && s_trackedParameters[parameterType].ContainsKey(id))
            {
                throw new UemFailureException("A parameter of the same type and Id is already tracked: " + id);
            }

            if (!s_trackedParameters.ContainsKey(parameterType))
            {
                s_trackedParameters[parameterType] = new Dictionary<string, IParameterBase>();
            }

            // save the parameter intended to be tracked
            s_trackedParameters[parameterType][id] = parameter;

            // With no stored entry, the parameter keeps its current values, and it is still
            // tracked and broadcast.
            if(s_configurations.ContainsKey(parameterType) && s_configurations[parameterType].ContainsKey(id))
            {
                s_versionErrors.Clear();
                // Gracefully ignore incompatible Xml versions while loading,
                // but report them after loading.
                var oldHandler = ParameterSuite.SetVersionErrorHandler(_VersionErrorHandler);
                try
                {
                    parameter.FromXml(s_configurations[parameterType][id]);
                }
                finally
                {
                    ParameterSuite.SetVersionErrorHandler(oldHandler);
                    _CheckAndPostVersionErrors();
                }
            }

            // boardcast change notifications if specified
            if (broadcastChangeNotifications)
            {
                // Runs after loading, so listeners see the loaded values. It also runs when
                // nothing was loaded.
                parameter.BroadcastAllChangeNotifications();
            }
        }

        /// <summary>
        /// Stop tracking a configuration associated with a an instance of a parameter.
        /// </summary>
        /// <param name="parameter">The instance of the parameter to stop tracking.</param>
        public static void StopTracking(IParameterBase parameter)
        {
            StopTracking(parameter, String.Empty);
        }

        /// <summary>
        /// Stop tracking a configuration associated with a an instance of a parameter and Id pair.
        /// </summary>
        /// <param name="parameter">The instance of the parameter to stop tracking.</param>
        /// <param name="id">The Id of the parameter configuration to stop tracking.</param>
        /// <exception cref="UemFailureException">Thrown if the Uem is not initialized.</exception>
        public static void StopTracking(IParameterBase parameter, string id)
        {
            _VerifyInitialized();
            // The entry is matched by type and id only. Any instance of the same type under that
            // id is untracked, whichever instance was passed in.
            var parameterType = parameter.GetType().ToString();

            // remove parameter from track
            if (s_trackedParameters.ContainsKey(parameterType) 
                && s_trackedParameters[parameterType].ContainsKey(id))
            {
                s_trackedParameters[parameterType].Remove(id);

                // remove deduplicate remaining branch
                if (s_trackedParameters[parameterType].Count < 1)
                {
                    s_trackedParameters.Remove(parameterType);
                }
            }
        }

        // collect version errors during deserialization
        // do not store this anywhere as a return value from callbacks, since it is supposed to be caught by Uem offline
        [SuppressMessage("Microsoft.Maintainability", "CA1507:UseNamedArgumentsForThisMethodCall", Justification = "Callback method")]
        private static bool _VersionErrorHandler(string error, XElement element, ParameterSuite suite)
        {
            // Collects into the shared static list; this assumes loads do not run concurrently.
            s_versionErrors.Add(error);

            // we are not really handling the error, just collecting it
            return false;
        }

        // called after Deserialization
        private static void _CheckAndPostVersionErrors()
        {
            // The collected errors are posted as one warning, one per line, and the list is then
            // cleared for the next load.
            if (s_versionErrors.Count == 0)
            {
                return;
            }

            s_notification.Warning(VersionIncompatibilityWarning, String.Join(Environment.NewLine, s_versionErrors));
            s_versionErrors.Clear();
        }

        private static readonly List<String> s_versionErrors = new List<String>();
    }
}
