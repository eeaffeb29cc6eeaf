using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// A class containing all of the parameters for a transform function.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class TransformParameters : ParameterSuite
    {
        // This is the previous version of the parameters containing the name of the parameters
        private static readonly String[] s_oldInputParametersNames = new[] 
            { 
                "MeasureRegionArguments",
                "MeasureUsingThresholdArguments",
                "SimpleThresholdArguments",
                "CountNuclei"
            };
        /// <summary>
        /// These are the ids of older parameterItem elements. FromXml renames them to
        /// "inputImageNames" before loading.
        /// </summary>
        private static readonly String[] s_oldInputImagesNames = new[] 
            { 
                "Measure Regions",
                "Measure Using Threshold",
                "Simple Threshold",
                "Count Nuclei"
            };
        /// <summary>
        /// The extension check converts the path's extension to upper case first, so ".nxmms" also
        /// matches this constant.
        /// </summary>
        private const string _MeasurementSettingFileExtension = ".NXMMS";

        // Function to update some values after the copy operation
        private readonly Action<IParameterBase> _updateFunction;

        /// <summary>
        /// Version of this instance of the transform parameters. Used to determine if this instance of the 
        /// transform parameters is valid with the attached numerical functions.
        /// </summary>
        /// <value>version ID</value>
        public ValueParameter<Int32> TransformVersion { get; private set; }

        /// <summary>
        /// An instance of the input parameters for this transform.
        /// </summary>
        /// <value>instance of the input parameters</value>
        public InputParametersBase InputParameters { get; private set; }

        /// <summary>
        /// An instance of the input image names for this transform.
        /// </summary>
        /// <value>instance of of the input image names</value>
        public InputImageNames InputImageNames { get; private set; }

        /// <summary>
        /// An instance of the input mask names for this transform.
        /// </summary>
        /// <value>instance of of the input mask names</value>
        public InputMaskNames InputMaskNames { get; private set; }

        /// <summary>
        /// An instance of the output image names for this transform.
        /// </summary>
        /// <value>instance of of the output image names</value>
        public OutputImageNames OutputImageNames { get; private set; }

        /// <summary>
        /// An instance of the output mask names for this transform.
        /// </summary>
        /// <value>instance of of the output mask names</value>
        public OutputMaskNames OutputMaskNames { get; private set; }

        /// <summary>
        /// Holds the ProgId of this transform.
        /// </summary>
        /// <value>ProgId of this transform</value>
        public ValueParameter<String> TransformId { get; private set; }

        /// <summary>
        /// Constructor for the transform function parameters. 
        /// </summary>
        /// <remarks>Should contain the necessary parameters to get an outline of the draw chain
        /// as well as the version of the parameters and the attached numerical code.
        /// </remarks>
        /// <param name="displayName">Display name of the parameter suite.</param>
        /// <param name="transformId">The unique ID of the transform function.</param>
        /// <param name="version">The version of the XML Schema.</param>
        /// <param name="inputParameters">Input parameters for the transform function.</param>
        /// <param name="inputImageNames">Names of the widgets which are responsable for providing 
        /// source image inputs for the transform function.</param>
        /// <param name="inputMaskNames">Names of the widgets which are responsable for providing 
        /// source mask inputs for the transform function.</param>
        /// <param name="outputImageNames">Names of the widgets which are responsable for outputting 
        /// the result image of the transform function.</param>
        /// <param name="outputMaskNames">Names of the widgets which are responsable for outputting 
        /// the result mask of the transform function.</param>
        /// <param name="updateFunction">Function to update some values after the copy operation</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public TransformParameters(String displayName, String transformId, int version, InputParametersBase inputParameters, InputImageNames inputImageNames,
            InputMaskNames inputMaskNames, OutputImageNames outputImageNames, OutputMaskNames outputMaskNames,
            Action<IParameterBase> updateFunction = null)
            : base(transformId, displayName)
        {
            // Each name collection is added as a child parameter below, so none of them may be
            // null.
            if (inputParameters == null)
                throw new ArgumentNullException("inputParameters");
            if( inputImageNames == null )
                throw new ArgumentNullException("inputImageNames");
            if( inputMaskNames == null )
                throw new ArgumentNullException("inputMaskNames");
            if( outputImageNames == null )
                throw new ArgumentNullException("outputImageNames");
            if( outputMaskNames == null )
                throw new ArgumentNullException("outputMaskNames");

            // Version and TransformId are persisted but hidden. FromXml compares the saved
            // TransformId against ID.
            TransformVersion = ValueParameter<Int32>.Create(this, "Version", string.Empty, string.Empty, version);
            TransformVersion.SetIsPersistent(true);
            TransformVersion.SetIsVisible(false);

            TransformId = ValueParameter<String>.Create(this, "TransformId", string.Empty, string.Empty, transformId);
            TransformId.SetIsPersistent(true);
            TransformId.SetIsVisible(false);

            InputParameters = inputParameters;
            AddParameter(InputParameters);

            InputImageNames = inputImageNames;
            AddParameter(InputImageNames);

            InputMaskNames = inputMaskNames;
            AddParameter(InputMaskNames);

            OutputImageNames = outputImageNames;
            AddParameter(OutputImageNames);

            OutputMaskNames = outputMaskNames;
            AddParameter(OutputMaskNames);

            // This runs only after CopyValuesFrom. It does not run on FromXml.
            _updateFunction = updateFunction;
        }

        /// <summary>
        /// Reads the state of the parameters from an XML stream.
        /// </summary>
        /// <param name="xmlElement">Stream to read states from.</param>
        public override void FromXml(System.Xml.Linq.XElement xmlElement)
        {
            // First, check to see if the TransformId match
            if (xmlElement.Elements("parameterItem").Where(x => x.Attribute("id").Value == "TransformId").Any(item => item.Value != ID))
            {
                // An item with no "id" attribute makes this check throw NullReferenceException
                // before any other validation runs.
                throw new System.IO.FileFormatException("The import file type is not the type of current measurement module");
            }

            // Update the xml if  the none valid input Parameters
            foreach (var item in xmlElement.Elements("parameterItem").Where(x => s_oldInputParametersNames.Contains(x.Attribute("id").Value)))
            {
                // Older files are rewritten in memory so that base.FromXml finds the current ids.
                item.Attribute("id").SetValue("inputParameters");
            }

            // Update the xml if  the none valid input Images names
            foreach (var item in xmlElement.Elements("parameterItem").Where(x => s_oldInputImagesNames.Contains(x.Attribute("id").Value)))
            {
                item.Attribute("id").SetValue("inputImageNames");
            }

            base.FromXml(xmlElement);
            // Listeners are notified once, after all values have loaded, not once per item.
            BroadcastAllChangeNotifications();
        }

        /// <summary>
        /// Do a deep copy of the ParameterSuiteBase. This goes depth-first through all
        /// children on the parameter suite and executes the transform function chain.
        /// </summary>
        /// <param name="sourceItem">Source item to copy from.</param>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            // Copy values from source
            base.CopyValuesFrom(sourceItem);

            // Execute any update that is present
            if (_updateFunction != null)
            {
                // The update runs after the base copy, so it sees the copied values.
                _updateFunction(this);
            }
        }

        // A list of handlers that make sure certain parameters are enabled / disabled in the UI based on
        // the source parameters
        private IList<ParameterEnableHandler> _parameterEnableHandlers;

        // Make sure that changes to the source parameter trigger the value updater to adjust the the mutable property
        // of the dependent parameter
        private class ParameterEnableHandler
        {
            /// <summary>
            /// These handlers stay referenced from _parameterEnableHandlers for the lifetime of the
            /// suite.
            /// </summary>
            private readonly ValueParameter _sourceParameter;
            private readonly ValueParameter _dependentParameter;
            private readonly ValueUpdater _valueUpdater;

            public ParameterEnableHandler(ValueParameter sourceParameter, ValueParameter dependentParameter, ValueUpdater valueUpdater)
            {
                _sourceParameter = sourceParameter;
                _dependentParameter = dependentParameter;
                _valueUpdater = valueUpdater;
                _dependentParameter.AddDependencyOn(_sourceParameter, _HandleValueChange);
            }

            private void _HandleValueChange(Facets facet)
            {
                // Only changes to the Value facet trigger a re-evaluation. Other facets are
                // ignored.
                if (facet == Facets.Value)
                {
                    _valueUpdater(_sourceParameter, _dependentParameter);
                }
            }            
        }

        /// <summary>
        /// Add an enabling rule between two value parametersn by specifing the enabling function/>
        /// </summary>
        /// <param name="sourceParameter">source parameter</param>
        /// <param name="dependentParameter">dependent parameter</param>
        /// <param name="valueUpdater">value udpater</param>
        public void AddParameterEnabler(ValueParameter sourceParameter, ValueParameter dependentParameter, ValueUpdater valueUpdater)
        {
            if (_parameterEnableHandlers == null)
            {
                _parameterEnableHandlers = new List<ParameterEnableHandler>();
            }

            _parameterEnableHandlers.Add(new ParameterEnableHandler(sourceParameter, dependentParameter, valueUpdater));
            // The updater runs once right away, so the dependent parameter's state matches the
            // current source value before any change happens.
            valueUpdater(sourceParameter, dependentParameter);
        }

        private void _PathValidityCheck(String path)
        {
            var parameterFileExtension = System.IO.Path.GetExtension(path);
            if (parameterFileExtension != null)
            {
                // For example, "a.nxmms" passes. A path with no extension gives an empty string,
                // which fails here with FileFormatException rather than the ArgumentException
                // below.
                if (!parameterFileExtension.ToUpper(CultureInfo.InvariantCulture).Equals(_MeasurementSettingFileExtension))
                {
                    throw new System.IO.FileFormatException("The file format is not correct");
                }
            }
            else
            {
                // GetExtension returns null only for a null path.
                throw new ArgumentException("path should not be null", "path");
            }
        }
        
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule",
                         Justification = "Call is made in _ExceptionHelper")]
        private void _ImportMeasurementSettingsFromDisk(string path)
        {
            var success = true;
            _PathValidityCheck(path);

            if (!System.IO.File.Exists(path))
            {
                var exceptionMessage = String.Format(CultureInfo.InvariantCulture,
                    "Parameter file {0} does not exist", path);
                throw new TransformFunctionException(exceptionMessage);
            }

            var currentInputImageNames = new List<String>();
            // The current input image names are saved first so they survive the import. An
            // imported file never changes which images feed the module.
            foreach (ValueParameter<string> currentInputImageName in InputImageNames)
            {
                currentInputImageNames.Add(currentInputImageName.GetValue());
            }

            // This snapshot is taken before loading, so a failed import can roll back to it.
            var origXmlNode = ParameterSerialization.ExportParameterToStream(this);
            try
            {
                System.Xml.Linq.XElement xmlNode;
                // DTD processing is prohibited and there is no resolver, so the file cannot pull
                // in external entities.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
                using (var reader = XmlReader.Create(path, readerSettings))
                {
                    xmlNode = System.Xml.Linq.XElement.Load(reader);
                }
                ParameterSerialization.ImportParameterFromStream(this, xmlNode);
                for (var index = 0; index < InputImageNames.Count; index++)
                {
                    // This assumes the import leaves the InputImageNames count unchanged. If the
                    // count grows, this indexing goes out of range.
                    InputImageNames[index].SetValue(currentInputImageNames[index]);
                }
            }
            catch (XmlException exception)
            {
                success = false;
                _ExceptionHelper(exception, "Fail to import the settings from disk");
            }
            catch (ParameterReadFailureException exception)
            {
                success = false;
                _ExceptionHelper(exception, "Fail to import the settings from disk");
            }
            finally
            {
                if (!success)
                {
                    // Rollback covers only XML and read failures. Other exceptions leave the
                    // values partly imported.
                    ParameterSerialization.ImportParameterFromStream(this, origXmlNode);
                }
            }
        }

        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule", 
                         Justification = "Call is made in _ExceptionHelper")]
        private void _CreateDirectoryIfDoesNotExist(string parameterFilePath)
        {
            try
            {
                //get the directory
                var parameterDirectory = System.IO.Path.GetDirectoryName(parameterFilePath);
                //test to see if directory does not exist
                if (parameterDirectory != null && !System.IO.Directory.Exists(parameterDirectory))
                {
                    //create the directory if it does not exist
                    System.IO.Directory.CreateDirectory(parameterDirectory);
                }
            }
            catch (System.IO.IOException ex)
            {
                _ExceptionHelper(ex, "Failed to create a folder where the configuration file should be written to");
            }
            catch (UnauthorizedAccessException ex)
            {
                _ExceptionHelper(ex, "Failed to create a folder where the configuration file should be written to");
            }
            catch (ArgumentException ex)
            {
                _ExceptionHelper(ex, "Failed to create a folder where the configuration file should be written to");
            }
            catch (NotSupportedException ex)
            {
                _ExceptionHelper(ex, "Failed to create a folder where the configuration file should be written to");
            }

        }

        private void _ExceptionHelper(Exception ex, string errorMessage)
        {
            // The original exception is reported, then wrapped. This method always throws, so
            // callers never continue past it.
            ComponentManager.ExceptionReporter.HandleException(ex, ExceptionStatus.Rethrown);
            throw new TransformFunctionException(errorMessage, ex);
        }

        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule",
                         Justification = "Call is made in _ExceptionHelper")]
        private void _ExportMeasurementSettingsToDisk(string path)
        {
            try
            {
                // The public caller has already validated the path, so this check only repeats it.
                _PathValidityCheck(path);
            }
            catch (ArgumentException ex)
            {
                _ExceptionHelper(ex, "path should not be empty");
            }
            catch (System.IO.FileFormatException ex)
            {
                _ExceptionHelper(ex, "The file format is not correct");
            }

            _CreateDirectoryIfDoesNotExist(path);
            try
            {
                // OpenOrCreate keeps the existing content until SetLength truncates it.
                // FileShare.None blocks other readers during the write.
                using (var writer = (new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate,
                    System.IO.FileAccess.Write, System.IO.FileShare.None)))
                {
                    // Explicitly set the length to zero to truncate the file before writing to it; this guarantees
                    // that the file won't partially retain its prior content
                    writer.SetLength(0);
                    var xmlSetting = new XmlWriterSettings {Indent = true};
                    var xmlWriter = XmlWriter.Create(writer, xmlSetting);
                    xmlWriter.WriteStartDocument();
                    var xmlNode = ParameterSerialization.ExportParameterToStream(this);
                    xmlNode.WriteTo(xmlWriter);
                    xmlWriter.WriteEndDocument();
                    // The writer is closed before the stream so that buffered XML is flushed to
                    // the file.
                    xmlWriter.Close();
                    writer.Close();
                }
            }
            catch (System.IO.IOException ex)
            {
                _ExceptionHelper(ex, "Failed to save the parameter file.");
            }
            catch (UnauthorizedAccessException ex)
            {
                _ExceptionHelper(ex, "Failed to save the parameter file.");
            }
            catch (ArgumentException ex)
            {
                _ExceptionHelper(ex, "Failed to save the parameter file.");
            }
            catch (NotSupportedException ex)
            {
                _ExceptionHelper(ex, "Failed to save the parameter file.");
            }
        }

        /// <summary>
        /// Export the settings to a file.
        /// </summary>
        /// <param name="path">The path of the saving file.</param>
        public void ExportMeasurementSettings(string path)
        {
            // The path is validated before any directory is created or any file is opened.
            _PathValidityCheck(path);
            _ExportMeasurementSettingsToDisk(path);
        }

        /// <summary>
        /// Import the settings from a file.
        /// </summary>
        /// <param name="path">The full path of the source file</param>
        public void ImportMeasurementSettings(string path)
        {
            // An invalid extension is rejected before the file's existence is checked.
            _PathValidityCheck(path);
            _ImportMeasurementSettingsFromDisk(path);
        }
    }
}
