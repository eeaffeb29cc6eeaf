using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Threading;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// ImageAnalysisRunner initializes the transform catalog and runs analysis modules or custom transforms
    /// </summary>
    public static class ImageAnalysisRunner
    {
        #region Group 1 -- Initialization

        /// <summary>
        /// Initializes a catalog of transforms, each an implementation of ITransformFunction interface, within a catalog directory.
        /// </summary>
        /// <param name="analysisFunctionDirectory">The catalog directory that contains all the implementations of ITransformFunction interfaces.</param>
        /// <param name="reporter">The reporter that will receive transform creation exceptions</param>
        public static void Initialize(string analysisFunctionDirectory, IExceptionReporter reporter)
        {
            // One lock guards both Initialize and Shutdown, so the count check and the catalog
            // setup or teardown happen as one step; the Interlocked calls alone would not stop a
            // second caller from seeing a half-built catalog.
            lock (s_initializeLockObject)
            {
                // Calls are reference counted: only the first caller builds the catalog, and later
                // callers just raise the count. Each successful Initialize must be balanced by one
                // Shutdown.
                if (Interlocked.Increment(ref s_initializeCount) == 1)
                {
                    try
                    {
                        // Plug-in paths are resolved against this assembly's folder, not the
                        // process's current directory.
                        var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        // Add the transforms within this assembly.  It combines both built-in transforms and custom transforms into one catalog
                        // by having it directory in the same assembly.
                        var assemblycatalog = new AssemblyCatalog(executingAssembly);
                        var executingDir = Path.GetDirectoryName(executingAssembly.Location);
                        // An absolute analysisFunctionDirectory replaces executingDir here,
                        // because Path.Combine returns the second path when it is rooted.
                        var path = Path.Combine(executingDir, analysisFunctionDirectory);
                        if (!Directory.Exists(path))
                        {
                            var error = string.Format(CultureInfo.CurrentCulture, "Missing transforms directory error: {0}", path);
                            // This goes to the catch below, which reports it, undoes the count
                            // increment and rethrows.
                            throw new DirectoryNotFoundException(error);
                        }
                        // Since the directory doesn't have to be a subdirectory of the current directory we need to temporarily change the current directory
                        // for the directory catalog to work. It reads directory name relative to current directory. The path on the other hand is relative to
                        // the directory of the executing assembly. Once the catalog has been created we can set the current directory back.
                        var currentDir = Environment.CurrentDirectory;
                        // If DirectoryCatalog throws, the restore on the next-but-one line is
                        // skipped and the process keeps executingDir as its current directory.
                        Environment.CurrentDirectory = executingDir;
                        var directCatalog = new DirectoryCatalog(path);
                        Environment.CurrentDirectory = currentDir;
                       
                        // Built-in transforms in this assembly and plug-ins from the folder end up
                        // in one catalog, so a lookup by id searches both.
                        var aggregateCatalog = new AggregateCatalog(assemblycatalog, directCatalog);
                        // Create the CompositionContainer with the parts in the catalog
                        var container = new CompositionContainer(aggregateCatalog);
                        // With no parts given, this call has no extra parts to compose into the
                        // container.
                        AttributedModelServices.ComposeParts(container);
                        // The reporter is stored only after the catalog is set up, so a failed
                        // setup never leaves a reporter behind.
                        TransformCatalog.Catalog.Initialize(container, reporter);
                        s_exceptionReporter = reporter;
                    }
                    catch (Exception e)
                    {
                        // A null reporter is allowed; the error is then only rethrown.
                        if (reporter != null)
                            reporter.HandleException(e, ExceptionStatus.Recoverable);
                        // The count was already raised to 1, so Shutdown brings it back to 0 and a
                        // later Initialize can try again.
                        Shutdown();
                        // A bare throw keeps the original stack trace.
                        throw; 
                    }
                }
            }
        }

        /// <summary>
        /// Frees any "expensive" resources that are locked during the lifetime of the cache.
        /// </summary>
        public static void Shutdown()
        {
            lock (s_initializeLockObject)
            {
                // Calling Shutdown more times than Initialize throws instead of letting the count
                // go negative.
                if (!IsInitialized)
                    throw new NotSupportedException("Shutdown was called on non-initialized cache");

                // Only the last balancing Shutdown tears down the catalog; earlier calls only
                // lower the count.
                if (Interlocked.Decrement(ref s_initializeCount) == 0)
                {
                    s_exceptionReporter = null;
                    // If any cached transforms are IDisposable they should be disposed at this point
                    TransformCatalog.Catalog.Shutdown();
                }
            }
        }
        
        #endregion

        #region Group 2 -- Public Properties

        /// <summary>
        /// Gets whether the catalog has been initialized
        /// </summary>
        public static bool IsInitialized
        {
            // Read without the lock. Shutdown, which checks this inside the lock, gets a
            // consistent value.
            get { return s_initializeCount > 0; }
        }

        #endregion

        /// <summary>
        /// Gets the transform and parameters necessary to create a custom transform from the input parameters
        /// </summary>
        /// <param name="configuration">
        /// The XML configuration defining an analysis module or custom transform
        /// </param>
        public static CustomTransformDefinition GetTransformDefinition(string configuration)
        {
            var definition = new CustomTransformDefinition();
            try
            {
                // Defend in case there were parse errors with the configuration
                var xmlElement = System.Xml.Linq.XElement.Parse(configuration).Element("TypeParameter");
                // Only the custom-transform form (a TypeParameter child under the root) is
                // accepted here; standalone transform XML fails with this message.
                if (xmlElement == null)
                {
                    throw new TransformFunctionException(
                        "Failed to get definition: Unable to parse custom transform configuration");
                }
                // If parameterItem is missing, a null is passed on. Only ArgumentNullException and
                // FileFormatException are turned into TransformFunctionException; other errors,
                // including XML parse errors, pass through unchanged.
                definition.FromXml(xmlElement.Element("parameterItem"));
            }
            catch (ArgumentNullException e)
            {
                // A failure here is reported as FatalError, while an Initialize failure is
                // reported as Recoverable.
                if (s_exceptionReporter != null)
                    s_exceptionReporter.HandleException(e, ExceptionStatus.FatalError);
                throw new TransformFunctionException(
                    "Failed to get definition: Unable to parse custom transform configuration", e);
            }
            catch (FileFormatException e)
            {
                if (s_exceptionReporter != null)
                    s_exceptionReporter.HandleException(e, ExceptionStatus.FatalError);
                throw new TransformFunctionException(
                    "Failed to get definition: Unable to parse custom transform configuration", e);
            }
            return definition;
        }

        /// <summary>
        /// Gets the transform to apply based on information stored in the setting
        /// </summary>
        /// <param name="configuration">
        /// The XML configuration defining an analysis module or custom transform
        /// </param>
        public static ITransformFunction GetTransformFromConfiguration(string configuration)
        {
            var xmlElement = System.Xml.Linq.XElement.Parse(configuration);
            // XElement.Parse throws on bad input and never returns null, so malformed XML fails
            // with an XmlException, not this message.
            if (xmlElement == null)
            {
                throw new TransformFunctionException("Failed to run analysis: Setting is not a standalone transform");
            }
            var transformIDAttribute = xmlElement.Attribute("id");
            // The root element's id attribute chooses the catalog entry. With no id, or an id the
            // catalog does not know, the same exception follows.
            var transform = transformIDAttribute == null
                                ? null
                                : TransformCatalog.Catalog.GetTransformByUniqueId(transformIDAttribute.Value);
            if (transform == null)
                throw new TransformFunctionException(
                    "Transform is not available in transform catalog or configuration string is not properly formatted as a transform");
            return transform;
        }

        /// <summary>
        /// Gets the default parameter list filled from a configuration
        /// </summary>
        /// <param name="transform">
        /// The analysis module transform
        /// </param>
        /// <param name="configuration">
        /// The XML configuration defining an analysis module or custom transform
        /// </param>
        public static TransformParameters CreateParametersForTransform(ITransformFunction transform, string configuration)
        {
            var parameterList = transform.CreateDefaultParameterList();
            // The whole configuration root is given to FromXml, so values missing from the XML
            // keep the transform's defaults.
            parameterList.FromXml(System.Xml.Linq.XElement.Parse(configuration));
            return parameterList;
        }
        
        /// <summary>
        /// Runs the analysis module or custom transform specified by the configuration XML
        /// </summary>
        /// <param name="configuration">
        /// The configuration defining the analysis module or custom transform
        /// </param>
        /// <param name="dataSource">
        /// The source of all the inputs required by IDataSource
        /// </param>
        /// <param name="dataSink">
        /// The sink for the outputs produced by the successful execution of IDataSink
        /// </param>
        public static void RunAnalysis(string configuration, IDataSource dataSource, IDataSink dataSink)
        {
            // If a TypeParameter child exists, the configuration is treated as a custom transform;
            // if not, as a standalone catalog transform.
            var xmlElement = System.Xml.Linq.XElement.Parse(configuration).Element("TypeParameter");
            // Not custom transform, just use the system name
            if (xmlElement == null)
            {
                var transform = GetTransformFromConfiguration(configuration);
                // Parameters supplied by the data source take precedence over those read from the
                // configuration. SimpleDataSource always returns null here, so for it the
                // configuration is always used.
                var parameterList = dataSource.InputParameters ?? CreateParametersForTransform(transform, configuration);
                transform.Run(parameterList, dataSource, dataSink);
                return;
            }

            // Custom transform
            var customTransform = CustomTransform.CreateNewTransform(0);
            var customTransformDefinition = new CustomTransformDefinition();
            customTransformDefinition.FromXml(xmlElement.Element("parameterItem"));
            customTransform.SetTransformDefinition(customTransformDefinition);

            var inputNames = new InputImageNames();
            // Pull input from data source's inputs
            for (var index = 0; index < dataSource.SourcePixelsCount; index++)
            {
                var imageName = customTransform.Definition.TransformInputImageNames[index].GetValue();
                // Ids are generated in order: "image0", "image1" and so on.
                inputNames.AddName(string.Concat("image", index), string.Empty, imageName, "custom");
            }

            // Only the input image names come from the source. The masks, outputs and input
            // parameters are left empty.
            var parameters = new TransformParameters("custom", "custom", 1, new InputParameters(), inputNames,
                                                     new InputMaskNames(), new OutputImageNames(), new OutputMaskNames(),
                                                     null);
            customTransform.Run(parameters, dataSource, dataSink);
        }

        private static int s_initializeCount;
        private static IExceptionReporter s_exceptionReporter;
        private static readonly object s_initializeLockObject = new object();

        /// <summary>
        /// Private empty subclass that gives a concrete type for the abstract InputParametersBase
        /// when building custom-transform parameters.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class InputParameters : InputParametersBase
        {
        }
    }
}
